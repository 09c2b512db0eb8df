using System;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when the Elbezo API returns JSON when 403 is raised due to no permissions.
	/// </summary>
	public class FileAccessException : APIServiceException
	{
		public AccessFilesFailedResponseMeta ExceptionData { get; private set; }

		public FileAccessException(Exception innerException, AccessFilesFailedResponseMeta exceptionData)
			: base("File Access Exception", innerException)
		{
			// Kept as given, not copied.
			this.ExceptionData = exceptionData;
		}

		/// <summary>
		/// Wraps a single cause in a one-element list so ExceptionData has the same shape as the
		/// list overload.
		/// </summary>
		public FileAccessException(Exception innerException, AccessFileFailedResponseMeta cause)
					: base("File Access Exception", innerException)
		{
			this.ExceptionData = new AccessFilesFailedResponseMeta(cause);
		}
	}
}
