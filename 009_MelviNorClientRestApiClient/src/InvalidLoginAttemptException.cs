/*
 * Wraps a failed login attempt around its inner exception under a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class InvalidLoginAttemptException : APIServiceException
	{
		public InvalidLoginAttemptException(Exception innerException)
			: base("Inavlid Login Attemp Error", innerException)
		{ 
		}
	}
}
