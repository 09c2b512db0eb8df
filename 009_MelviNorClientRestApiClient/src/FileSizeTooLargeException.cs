using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when the specified file size is too large.
	/// </summary>
	public class FileSizeTooLargeException : APIServiceException
	{
		
		/// <summary>
		/// Prefixes the given text; the other overload passes it through unchanged.
		/// </summary>
		public FileSizeTooLargeException(string message, Exception innerException)
			: base("File Size Too Large Error: " + message, innerException)
		{
		}

		/// <summary>
		/// No inner exception and no prefix, so the message is exactly the given text.
		/// </summary>
		public FileSizeTooLargeException(string message) 
			: base(message)
		{
		}
	}
}
