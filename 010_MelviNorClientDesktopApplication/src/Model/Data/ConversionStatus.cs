/*
 * Holds a conversion status and error value, fixed at construction because both setters are
 * private.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public class ConversionStatus
    {
        public ConversionStatusType Status { get; private set; }

        public ConversionErrorType Error { get; private set; }

        /// <summary>
        /// Stores both arguments as given, without any checks.
        /// </summary>
        public ConversionStatus(ConversionStatusType status, ConversionErrorType error)
        {
            Status = status;
            Error = error;
        }

    }
}
