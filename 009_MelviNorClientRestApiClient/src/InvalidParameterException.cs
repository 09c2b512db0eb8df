/*
 * Wraps an invalid-parameter failure around its inner exception with a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class InvalidParameterException : APIServiceException
	{
		public InvalidParameterException(Exception innerException)
			: base("Invalid Parameter", innerException)
		{
		}
	}
}
