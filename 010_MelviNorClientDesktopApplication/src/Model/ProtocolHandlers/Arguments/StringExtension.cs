/*
 * Removes one pair of enclosing quotes when the whole string is quoted with no quote inside, e.g.
 * "abc" becomes abc; other strings come back unchanged.
 */
using System.Text.RegularExpressions;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    static class StringExtension
    {
        public static string StripQuotes(this string str)
        {
            if (str == "null")
                return str;

            // A null input throws ArgumentNullException from Regex.IsMatch.
            Regex test = new Regex("^\"(?:[^\\\"]|\\.)*\"$");
            if (test.IsMatch(str))
            {
                str = str.Substring(1, str.Length - 2);
            }
            return str;
        }
    }
}
