/*
 * Reports an invalid ID in one of two forms: the string constructor sets only ID and the meta
 * constructor sets only ExceptionData, so the other property stays null.
 */
using System;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	public class InvalidIDException : APIServiceException
	{
		public string ID { get; private set; }
		public AccessFilesFailedResponseMeta ExceptionData { get; private set; }

		public InvalidIDException(string ID, Exception innerException)
			: base("Invalid ID Error", innerException)
		{
			this.ID = ID;
		}

		public InvalidIDException(Exception innerException, AccessFilesFailedResponseMeta fileFailMeta)
							: base("Invalid ID Error", innerException)
		{
			this.ExceptionData = fileFailMeta;
		}

	}
}
