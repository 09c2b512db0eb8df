/*
 * Parses strings into Guids, mapping null or malformed text to Guid.Empty, and tests a Guid for
 * being empty.
 */
using System;

namespace MelviNor.Utilities
{
    public static class GuidHelpers
    {
        public static Guid ToGuid(this string stringGuid)
        {
            Guid netGuid;
            if (Guid.TryParse(stringGuid, out netGuid))
            {
                return netGuid;
            }

            return Guid.Empty;
        }

        public static bool IsEmpty(this Guid pGuid)
        {
            return Guid.Empty == pGuid;
        }
    }
}
