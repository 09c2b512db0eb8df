/*
 * Signals a locked device, wrapping the inner exception under the fixed message "Device Locked".
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// device lock
	/// </summary>
	public class DeviceLockedException : APIServiceException
	{
		public DeviceLockedException(Exception innerException)
			: base("Device Locked", innerException)
		{
		}
	}
}
