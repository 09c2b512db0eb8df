using MelviNor.Client.Desktop.Application.Helper;
using System;
using System.IO;
using System.Net;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// The listener TOMediaProxy starts when a web proxy applies to the media server: instead of
    /// redirecting the player to the server, it fetches each request from the server through that
    /// proxy and hands the answer back.
    /// </summary>
    class TOMediaRelayServer : TOMediaHttpServer
    {
        public TOMediaRelayServer(string baseUrl, string serverUrl) : base(baseUrl, serverUrl)
        {
        }

        protected override void OnRequest(HttpListenerContext context)
        {
            Uri target = new Uri(this.urlbase + context.Request.RawUrl);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(target);
            request.Proxy = new WebProxy(ProxyHelper.GetProxy(target)) { UseDefaultCredentials = true };
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)ex.Response;
            }

            using (response)
            {
                context.Response.ProtocolVersion = HttpVersion.Version11;
                context.Response.StatusCode = (int)response.StatusCode;
                context.Response.ContentType = response.ContentType;
                context.Response.SendChunked = true;
                using (Stream body = response.GetResponseStream())
                {
                    body.CopyTo(context.Response.OutputStream);
                }
                context.Response.Close();
            }
        }
    }
}
