/*
 * Connection transports; TCP is zero and the default, WSS is one.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum MCConnectionType
    {
        TCP,
        WSS
    }
}
