/*
 * Conversion failure reasons; NoError is zero and the default, and Unknown and Undefine are
 * separate members at one and ten.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum ConversionErrorType
    {
        NoError,
        Unknown,
        ServerError,
        PageLimitExceeded,
        NoPages,
        PasswordProtected,
        Corrupted,
        Unsupported,
        NonExistentSourceFile,
        VideoPlayTimeLimitExceeded,
        Undefine
    }
}
