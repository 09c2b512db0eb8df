using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The checks a new password passes before it is sent to the server.
    /// </summary>
    internal static class PasswordHelper
    {
        public const int MinLength = 8;
        public const int MaxLength = 64;

        /// <summary>
        /// True when the new password may be sent; otherwise message says why not: a length out
        /// of MinLength..MaxLength, a character other than printable ASCII, a confirmation that
        /// differs, or no change from the old password.
        /// </summary>
        public static bool ValidatePassword(string oldPassword, string newPassword, string confirmPassword, out string message)
        {
            message = string.Empty;
            if (string.IsNullOrEmpty(newPassword) || newPassword.Length < MinLength || newPassword.Length > MaxLength)
            {
                message = Strings.ChangePassword_PasswordLengthError;
                return false;
            }

            foreach (char c in newPassword)
            {
                if (c < '!' || c > '~')
                {
                    message = Strings.Profile_InvalidPasswordFormat;
                    return false;
                }
            }

            if (newPassword != confirmPassword)
            {
                message = Strings.ERROR_PASSWORD_NOTMATCHED;
                return false;
            }

            if (newPassword == oldPassword)
            {
                message = Strings.ChangePassword_SamePasswordError;
                return false;
            }

            return true;
        }
    }
}
