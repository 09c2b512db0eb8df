/*
 * Start and Stop contract for a media proxy server.
 */
namespace MelviNor.Client.Desktop.Application.View.Controls
{
    interface TOMediaProxyServer
    {
        void Start();

        void Stop();
    }
}
