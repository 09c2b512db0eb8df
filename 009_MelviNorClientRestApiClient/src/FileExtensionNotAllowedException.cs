using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when an error occurs due to uploading files with extensions that are not allowed.
	/// </summary>
	public class FileExtensionNotAllowedException : APIServiceException
	{
		/// <summary>
		/// Fixed message; which extension was refused is not kept on this exception.
		/// </summary>
		public FileExtensionNotAllowedException(Exception innerException)
							: base("File Extension Not Allowed Exception", innerException)
		{ 
		}
	}
}
