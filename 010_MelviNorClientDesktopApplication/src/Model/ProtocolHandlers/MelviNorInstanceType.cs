/*
 * Instance kinds: First at zero and Duplicate at one.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers
{
    internal enum MelviNorInstanceType
    {
        First,
        Duplicate
    }
}
