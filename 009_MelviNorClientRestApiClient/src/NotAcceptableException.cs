/*
 * Wraps a not-acceptable failure around its inner exception with a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class NotAcceptableException : APIServiceException
	{
		public NotAcceptableException(Exception innerException)
			: base("Not Acceptable Exception", innerException)
		{
		}
	}
}
