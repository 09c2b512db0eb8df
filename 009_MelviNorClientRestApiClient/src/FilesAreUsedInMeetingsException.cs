/*
 * Signals that files are used in meetings, wrapping the inner exception with a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class FilesAreUsedInMeetingsException : APIServiceException
	{
		public FilesAreUsedInMeetingsException(Exception innerException)
			: base("Files are used in meetings", innerException)
		{
		}
	}
}
