/*
 * Holds process-wide WebView2 state in one shared instance: whether the runtime is installed,
 * debug-mode link settings read by TOBPageLinkHelper, and a single CoreWebView2Environment created
 * on first request and reused. CheckWebView2Runtime caches a positive runtime check and raises
 * change notification through SetProperty. ClearWebView2DataAsync does nothing until
 * GetWebView2Environment has created the environment; after that it clears browsing data through a
 * temporary controller on the UI thread.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.Helper
{
	//Helper class for Embedded WebView2 Component
	public class WebView2Helper : ModelBase
	{
		public static string ObjectScriptNameWV2 = "melviNorDesktopWV2";

		private static WebView2Helper instance = new WebView2Helper();

		public static WebView2Helper Instance => instance;

		private bool isWVV2RuntimeExist;

		//check whether WebView2 runtime is installed
		public static bool IsWebView2RuntimeExist()
		{
			bool isWVV2RuntimeExist = false;
			try
			{
				// An exception here is logged and counts as not installed.
				isWVV2RuntimeExist = !string.IsNullOrEmpty(CoreWebView2Environment.GetAvailableBrowserVersionString());
			}
			catch (Exception e)
			{
				App.logger.ErrorFormat("WebView2Helper No Existing WebView2 Runtime \r\n {0} \r\n ->{1} \r\n ->{2}", e.Message, e.InnerException, e.StackTrace);
			}
			return isWVV2RuntimeExist;
		}

		public bool IsWVV2RuntimeExist
		{
			get => isWVV2RuntimeExist;
			set => SetProperty(ref isWVV2RuntimeExist, value);
		}

		//check whether WebView2 should deploy in debug mode
		public bool IsDebugWebView2 { get; private set; } = false;

		//Just a signal that TOB has anonymous login link label setting
		public string TOBLabelNumberValue { get; private set; }

		public CoreWebView2Environment TOWebView2Environment { get; private set; }

		public bool CheckWebView2Runtime()
		{
			// Once true, the result is kept; a false result is checked again on every call.
			if (isWVV2RuntimeExist) return true;
			IsWVV2RuntimeExist = IsWebView2RuntimeExist();
			return IsWVV2RuntimeExist;
		}

		public void SetDebugWebView2(bool toDebug)
		{
			IsDebugWebView2 = toDebug;
		}

		//set the value of TOB number value if existed
		public void SetTOBLabelNumber(string tobNumber)
		{
			TOBLabelNumberValue = tobNumber;
		}

		//Launch download page for WebView2
		private RelayCommand openWebView2RuntimeDownloadPageCommand;
		public ICommand OpenWebView2RuntimeDownloadPageCommand
		{
			get
			{
				// Created on first read and then reused; the download page address gets the
				// current culture name inserted as a path segment.
				return openWebView2RuntimeDownloadPageCommand ?? (openWebView2RuntimeDownloadPageCommand = new RelayCommand((p) =>
				{
					OpenLinksInDefaultBrowser.OpenLink(string.Format("https://developer.microsoft.com/{0}/microsoft-edge/webview2/#download", CultureInfo.CurrentCulture));
				}));
			}
		}

		public async Task<CoreWebView2Environment> GetWebView2Environment()
		{
			// The first environment is cached, and every later call gets the same one.
			if (TOWebView2Environment != null)
				return TOWebView2Environment;

			var WV2Options = new CoreWebView2EnvironmentOptions();
			TOWebView2Environment = await CoreWebView2Environment.CreateAsync(options: WV2Options);
			App.logger.InfoFormat("WebView2Helper: GetWebView2Environment: Create Environment: VersionString: {0}", TOWebView2Environment.BrowserVersionString);

			return TOWebView2Environment;
		}

		//clear the browsing data of WebView2
		public async void ClearWebView2DataAsync()
		{
			if (TOWebView2Environment == null) return;

			try
			{
				// The async lambda makes Invoke return a Task, so awaiting it waits for the
				// clearing and lets its exceptions reach the catch below; async void callers still
				// cannot await completion.
				await System.Windows.Application.Current.Dispatcher.Invoke(async () =>
				{
					//because I want to clear CoreWebView2Profile, don't pass previous existed CoreWebView2.
					CoreWebView2EnvironmentOptions options = null;
					// A fresh environment without folder or options is used, and a controller
					// hosted on the main window exists only long enough to clear its profile's
					// data.
					CoreWebView2Environment wv2Environment = await CoreWebView2Environment.CreateAsync(null, null, options);
					//create new window,but immediate close
					var wv2Controller = await wv2Environment.CreateCoreWebView2ControllerAsync(new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle);
					await wv2Controller.CoreWebView2.Profile.ClearBrowsingDataAsync();
					App.logger.InfoFormat("WebView2Helper: Cleared BrowsingData");
					wv2Controller.Close();
				});
			}
			catch (Exception e)
			{
				App.logger.ErrorFormat("WebView2Helper ClearWebView2DataAsync \r\n {0} \r\n ->{1} \r\n ->{2}", e.Message, e.InnerException, e.StackTrace);
			}
		}
	}
}
