/*
 * Argument with a string ID and a validity flag.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public interface ISubArgument
    {
        string ID { get; }
        bool IsValid { get; }
    }
}
