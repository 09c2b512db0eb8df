/*
 * Wraps a too-many-requests failure around its inner exception with a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class TooManyRequestException : APIServiceException
	{
		public TooManyRequestException(Exception innerException)
			: base("Too Many Request", innerException)
		{
		}
	}
}
