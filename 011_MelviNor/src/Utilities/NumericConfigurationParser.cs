/*
 * Turns configuration text into an int or long, and returns the caller's default when the text is
 * null, not a number or outside the type's range.
 */
namespace MelviNor.Utilities
{
    public class NumericConfigurationParser
    {
        public static int HandleInvalidValuesForIntParse(string keyValue, int defaultValue)
        {
            int parsedKeyValue = 0;

            // A value such as "3000000000" overflows int, so this method returns defaultValue,
            // while the long method accepts it.
            if (int.TryParse(keyValue, out parsedKeyValue))
            {
                return parsedKeyValue;
            }
            else
            {
                return defaultValue;
            }
        }

        public static long HandleInvalidValuesForLongParse(string keyValue, long defaultValue)
        {
            long parsedKeyValue = 0;

            if (long.TryParse(keyValue, out parsedKeyValue))
            {
                return parsedKeyValue;
            }
            else
            {
                return defaultValue;
            }
        }
    }
}
