using System;
using System.Web;

namespace MelviNor.Utilities
{
	public class CustomHeaderModule : IHttpModule
	{
		public void Init(HttpApplication context)
		{
			context.PreSendRequestHeaders += OnPreSendRequestHeaders;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Runs for every response just before headers are sent, overwriting the Server header
		/// value.
		/// </summary>
		private void OnPreSendRequestHeaders(object sender, EventArgs e)
		{
			// this will replace the default IIS header to ASP.NET
			HttpContext.Current.Response.Headers.Set("Server", "MelviNor");
		}
	}
}
