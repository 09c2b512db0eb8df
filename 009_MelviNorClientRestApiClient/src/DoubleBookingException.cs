using System;
using System.Collections.Generic;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when the Elbezo API returns JSON when 403 is raised due to Double Booking.
	/// </summary>
	public class DoubleBookingException : APIServiceException
	{
		public List<DoubleBookingFailedResponseMeta> DoubleBookingExceptionList { get; private set; }

		public DoubleBookingException(Exception innerException, List<DoubleBookingFailedResponseMeta> list)
			: base("Double Booking Exception", innerException)
		{
			// The list is kept by reference, not copied, and may be null or empty.
			this.DoubleBookingExceptionList = list;
		}
	}
}
