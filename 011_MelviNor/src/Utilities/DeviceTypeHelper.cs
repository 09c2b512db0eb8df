/*
 * Classifies a device-type string by lower-casing it and looking for a marker substring anywhere
 * in it. IsMobile and IsSupportedClient combine several of these checks.
 */
using System;

namespace MelviNor.Utilities
{
	public class DeviceTypeHelper
	{
		public static bool IsKiosk(string deviceType)
		{
			// deviceType must be non-null, and ToLower uses the current culture.
			return deviceType.ToLower().Contains("tok");
		}

		public static bool IsTOD(string deviceType)
		{
			return deviceType.ToLower().Contains("tod");
		}

		public static bool IsMobile(string deviceType)
		{
			// Any one of the four markers checked below counts as mobile.
			return IsIpad(deviceType) || IsIphone(deviceType) || IsIpodTouch(deviceType) || IsAndroid(deviceType);
		}

		public static bool IsIpad(string deviceType)
		{
			return deviceType.ToLower().Contains("toipad");
		}

		public static bool IsIphone(string deviceType)
		{
			return deviceType.ToLower().Contains("toiphone");
		}

		public static bool IsIpodTouch(string deviceType)
		{
			return deviceType.ToLower().Contains("toipod-touch");
		}

		public static bool IsAndroid(string deviceType)
		{
			return deviceType.ToLower().Contains("toandroid");
		}

		public static bool IsMac(string deviceType)
		{
			return deviceType.ToLower().Contains("tomac");
		}

		public static bool IsTOG(string deviceType)
		{
			return deviceType.ToLower().Contains("tog");
		}

		public static bool isTOB(string deviceType)
		{
			return deviceType.ToLower().Contains("tob");
		}

		public static bool IsSharpMFP(string deviceType)
		{
			return deviceType.ToLower().Contains("sharpmfp");
		}

		public static bool IsSupportedClient(string deviceType)
		{
			// IsSharpMFP is not in this list, so a string that matches only "sharpmfp" is not a
			// supported client.
			return DeviceTypeHelper.IsKiosk(deviceType) ||
					DeviceTypeHelper.IsTOD(deviceType) ||
					DeviceTypeHelper.IsMobile(deviceType) ||
					DeviceTypeHelper.IsMac(deviceType) ||
					DeviceTypeHelper.IsTOG(deviceType) ||
					DeviceTypeHelper.isTOB(deviceType);
		}
	}
}
