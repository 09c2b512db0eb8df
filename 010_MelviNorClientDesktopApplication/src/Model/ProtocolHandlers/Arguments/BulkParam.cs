/*
 * Reads a bulk flag: exactly "yes" sets isBulk, exactly "no" clears it, and any other value,
 * including "Yes", leaves it false and records INVALID_OPTION.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class BulkParam : Argument // yes or no
    {
        public bool isBulk { get; private set; } = false;

        public BulkParam(string arg, string value) : base(arg)
        {
            isBulk = false;
            if (value == "yes")
                isBulk = true;
            else if (value == "no")
                isBulk = false;
            else
                Error.Add(new ArgumentError(ArgumentError.ErrorType.INVALID_OPTION, string.Format("Invalid option: {0}", value)));
        }
    }
}
