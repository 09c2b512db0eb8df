/*
 * Signature for handlers that take a sender and MessageEventArgs.
 */
namespace NamedPipes
{
    public delegate void MessageEventHandler(object sender, MessageEventArgs args);
}
