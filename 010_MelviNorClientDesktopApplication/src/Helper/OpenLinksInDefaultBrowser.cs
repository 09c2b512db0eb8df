/*
 * Opens a URL string with the system's default handler; an invalid URI or a start failure is
 * printed to the console, not thrown.
 */
using System;
using System.Diagnostics;
using System.Windows.Documents;

namespace MelviNor.Client.Desktop.Application.Helper
{
	static class OpenLinksInDefaultBrowser
	{
		public static void OpenLink(string linkString)
		{
			try
			{
				var link1 = new Uri(linkString);
				var link = new Hyperlink { NavigateUri = link1 };
				Process.Start(link.NavigateUri.AbsoluteUri);
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}
		}
	}
}
