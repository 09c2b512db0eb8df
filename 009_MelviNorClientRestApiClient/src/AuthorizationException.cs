/*
 * Wraps an authorization failure with a fixed message; the inner exception may be omitted and then
 * defaults to null.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class AuthorizationException : APIServiceException
	{
		public AuthorizationException(Exception innerException = null):base("You are not authorized to perform such operation. ", innerException)
		{

		}
	}
}
