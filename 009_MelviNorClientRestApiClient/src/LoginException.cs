/*
 * Wraps a login failure around its inner exception with a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class LoginException:APIServiceException
	{
		public LoginException(Exception innerException) : base("Login Exception", innerException) { }
	}
}
