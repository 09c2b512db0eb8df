/*
 * Produces random keys from a shared cryptographic generator, either as alphanumeric text that
 * avoids look-alike characters or as Base64 of raw random bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

namespace MelviNor.Utilities
{
    public class RandomKeyGenerator
    {
        private static string INVALID_CHARS = "oO0I1";

        private static RandomNumberGenerator random = new RNGCryptoServiceProvider();

        /// <summary>
        /// Draws a value in 0..35 and maps 0-9 to '0'-'9' and 10-35 to 'A'-'Z'; for instance, 12
        /// gives 'C'. Excluded characters are redrawn rather than counted, so the result always has
        /// exactly size characters, and size zero or less gives an empty string.
        /// </summary>
        public static string RandomString(int size)
        {
            StringBuilder builder = new StringBuilder();
            char ch;
            int i = 0;
            while (i < size)
            {
                int a = Convert.ToInt32(Math.Floor(36 * NextDouble()));
                if (a < 10)
                {
                    ch = Convert.ToChar(a + 48);
                }
                else
                {
                    ch = Convert.ToChar((a - 10) + 65);
                }

                if (!INVALID_CHARS.Contains(ch))
                {
                    builder.Append(ch);
                    i++;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// The output length is 4 * ceil(byteSize / 3); 16 bytes give 24 characters.
        /// </summary>
        public static string GenerateRandomBase64String(int byteSize)
        {
            byte[] value = new byte[byteSize];

            random.GetBytes(value);
            return Convert.ToBase64String(value);
        }

        private static double NextDouble()
        {
            byte[] bytes = new byte[8];
            random.GetBytes(bytes);
            // Keeps the top 53 bits of a random 64-bit value and divides by 2^53, which gives a
            // double in [0, 1).
            return (BitConverter.ToUInt64(bytes, 0) >> 11) / (double)(1UL << 53);
        }
    }
}
