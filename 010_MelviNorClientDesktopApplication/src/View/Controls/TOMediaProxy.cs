/*
 * Serves media through a local endpoint that hands each request on to a base URL. TOMediaProxy
 * builds its server once, on the first start. It uses a relay server when a separate web proxy
 * applies to the base URL, and otherwise a plain HTTP listener. The listener accepts requests in a
 * loop that re-arms itself, and it answers each request with a redirect to the same path on the
 * base URL.
 */
using MelviNor.Client.Desktop.Application.Helper;
using System;
using System.Net;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    class TOMediaProxy
    {
        TOMediaProxyServer server;
        string urlbase;
        string serverbase;
        public TOMediaProxy(string baseUrl, string baseServer)
        {
            this.urlbase = baseUrl;
            this.serverbase = baseServer;
        }
        /// <summary>
        /// Returns null when the proxy lookup gives back the same host as the target, meaning
        /// traffic goes direct; hosts are compared without regard to case.
        /// </summary>
        private Uri GetWebProxy(string server)
        {
            Uri serverProxy = new Uri(server);
            Uri proxy = ProxyHelper.GetProxy(serverProxy);

            if (proxy.Host.ToLower() == serverProxy.Host.ToLower())
            {
                proxy = null;
            }
            return proxy;
        }
       
        public void StartTOMediaProxy()
        {
            if (server == null)
            {
                // The choice is made only when no server exists yet, so later starts reuse the
                // same server type.
                if(GetWebProxy(this.urlbase) != null)
                {
                    this.server = new TOMediaRelayServer(this.urlbase, this.serverbase);
                }
                else
                {
                    this.server = new TOMediaHttpServer(this.urlbase, this.serverbase);
                }
              
            }
            this.server.Start();
        }
        public void StopTOMediaProxy()
        {
            this.server.Stop();
        }
    }

    class TOMediaHttpServer : TOMediaProxyServer
    {
        HttpListener listener;
        protected string urlbase;
        string serverbase;

        long nowBitrate;
        public long NowBitrate
        {
            get { return nowBitrate; }
        }
        
        public TOMediaHttpServer(string baseUrl, string serverUrl)
        {
            this.urlbase = baseUrl;
            this.serverbase = serverUrl;
        }

        public void Start()
        {
            // The bitrate counter is reset on every start, including restarts of an existing
            // listener.
            nowBitrate = 0;
            if (listener == null)
            {
                listener = new HttpListener();
                // serverbase is the local listening prefix, and urlbase is the remote target used
                // in redirects.
                listener.Prefixes.Add(serverbase);

                listener.Start();
                // A single asynchronous accept is armed here, and OnGetContext re-arms it after
                // each request.
                listener.BeginGetContext(new AsyncCallback(this.OnGetContext), listener);
            }
            else
            {
                listener.Start();
            }
        }

        public void Stop()
        {
            if (this.listener == null)
            {
                return;
            }
            this.listener.Stop();
            // Setting the listener to null makes the next Start build a new listener with its
            // prefix and accept loop.
            this.listener.Close();
            this.listener = null;
        }

        void OnGetContext(IAsyncResult ar)
        {
            try
            {
                // Once Stop has closed the listener, EndGetContext or the re-arm throws, and the
                // outer catch swallows it, which ends the loop.
                var context = ((HttpListener)ar.AsyncState).EndGetContext(ar);
                try
                {
                    this.OnRequest(context);
                }
                catch (Exception)
                {
                    //ignore
                }
                // The accept is re-armed even if OnRequest throws, so later requests are still
                // answered.
                this.listener.BeginGetContext(new AsyncCallback(this.OnGetContext), this.listener);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        protected virtual void OnRequest(HttpListenerContext context)
        {
            context.Response.ProtocolVersion = HttpVersion.Version11;
            context.Response.StatusCode = 302;
            context.Response.AddHeader("Location", this.urlbase + context.Request.RawUrl);
            context.Response.SendChunked = true;
            context.Response.ContentLength64 = 0;
            context.Response.Close();
        }
    }
}
