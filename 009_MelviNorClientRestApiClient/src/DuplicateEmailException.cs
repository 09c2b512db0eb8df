using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when a email is already used by existed users
	/// </summary>
	public class DuplicateEmailException : APIServiceException
	{
		public string Email { get; private set; }

		public DuplicateEmailException(string email, Exception innerException)
			: base("Duplicate Email Error", innerException)
		{ 
			// The email is kept only on the property; the message does not include it.
			Email = email;
		}
	}
}
