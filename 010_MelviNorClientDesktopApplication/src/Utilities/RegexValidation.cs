using System.Text.RegularExpressions;

namespace MelviNor.Utilities
{
    /// <summary>
    /// Checks of text the user types.
    /// </summary>
    public static class RegexValidation
    {
        /// <summary>
        /// The longest address the server takes.
        /// </summary>
        public const int MaxEmailLength = 256;

        private static readonly Regex AsciiEmail = new Regex(
            @"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?)+$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// True for an e-mail address made of ASCII characters only ("name@example.com"); false
        /// for null, empty, too long, or any other character (spaces, full-width letters).
        /// </summary>
        public static bool IsValidEmailNoASCII(string email)
        {
            if (string.IsNullOrEmpty(email) || email.Length > MaxEmailLength)
            {
                return false;
            }

            return AsciiEmail.IsMatch(email);
        }
    }
}
