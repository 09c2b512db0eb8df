using System;

namespace MelviNor.Client.Desktop.Application.Helper
{
	public static class TOBPageLinkHelper
	{
		public static string TOBLabel = "tob";
		public static string ClientParam = "client=windows";
		public static string ClientParamWV2 = "client=windows_wv2";

		public static string TOBLinkValue(string serverName)
		{
			if (WebView2Helper.Instance.IsDebugWebView2 && !string.IsNullOrEmpty(WebView2Helper.Instance.TOBLabelNumberValue))
				return string.Format("https://{0}/{1}", serverName, WebView2Helper.Instance.TOBLabelNumberValue);
			else
				return string.Format("https://{0}/{1}", serverName, TOBLabel);
		}

		public static string TOBPageSurveyGroupLink(string serverName, string page, string type, string meetingOrRoomParam, string key)
		{
			var tobLink = TOBLinkValue(serverName);
			var typeParam = string.Format("type={0}", type);
			return string.Format("{0}/ManageMeeting/{1}?{2}&{3}&{4}&key={5}", tobLink, page, ClientParamWV2, typeParam, meetingOrRoomParam, key);
		}

		public static string TOBPageProfileLink(string serverName, string key)
		{
			var tobLink = TOBLinkValue(serverName);
			return string.Format("{0}/Profile/Index?key={1}&{2}", tobLink, key, ClientParamWV2);
		}

		public static string TOBPageSurveyGroupAnswerLink(string serverName, string key)
		{
			var tobLink = TOBLinkValue(serverName);
			var page = "SurveyAnswer";
			// Unlike the two links above, this one carries no client parameter.
			return string.Format("{0}/ManageMeeting/{1}?key={2}", tobLink, page, key);
		}
	}
}
