using System.Collections.Generic;

namespace MelviNor.Utilities.DiffMatchPatch
{
    /// <summary>
    /// Helpers that reproduce Java list and string behaviour.
    /// </summary>
    static class CompatibilityExtensions
    {
        // These methods provide a way to perform Java operations in C#.

        public static List<T> Splice<T>(this List<T> input, int start, int count, params T[] objects)
        {
            // GetRange throws when start plus count goes past the end, before the list is changed.
            List<T> deletedRange = input.GetRange(start, count);

            input.RemoveRange(start, count);
            input.InsertRange(start, objects);

            return deletedRange;
        }

        // Java substring function has two arguments (start and end) instead of one (length). 
        public static string JavaSubstring(this string s, int begin, int end)
        {
            // JavaSubstring("hello", 1, 3) gives "el"; end below begin throws.
            return s.Substring(begin, end - begin);
        }
    }
}
