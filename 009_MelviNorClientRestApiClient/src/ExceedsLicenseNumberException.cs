using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when the license number is exceeded.
	/// </summary>
	public class ExceedsLicenseNumberException : APIServiceException
	{
		/// <summary>
		/// Fixed message; the server's detail is only in the inner exception.
		/// </summary>
		public ExceedsLicenseNumberException(Exception innerException)
			: base("Exceeds license number", innerException)
		{ 
		}
	}
}
