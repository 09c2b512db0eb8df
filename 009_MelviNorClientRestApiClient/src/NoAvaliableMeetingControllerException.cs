/*
 * Signals that no meeting controller was available, wrapping the inner exception with a fixed
 * message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{ 
	public class NoAvaliableMeetingControllerException : APIServiceException
	{
		public NoAvaliableMeetingControllerException(Exception innerException)
			: base("No Avaliable MeetingController", innerException)
		{
		}
	}
}
