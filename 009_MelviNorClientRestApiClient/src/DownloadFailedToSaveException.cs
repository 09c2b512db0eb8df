using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when a downloaded file fails to be saved.
	/// </summary>
	public class DownloadFailedToSaveException : APIServiceException
	{
		/// <summary>
		/// The reason saving failed is carried only by the inner exception.
		/// </summary>
		public DownloadFailedToSaveException(Exception innerException)
			: base("Download Failed To Save Exception", innerException)
		{
		}
	}
}
