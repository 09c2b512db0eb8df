/*
 * Main connection endpoints: Asterisk at zero and Turn at one.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal enum MainConnectionLocation
    {
        Asterisk,
        Turn
    }
}
