/*
 * Reports a file that could not be deleted, keeping its name and appending it to the message; a
 * null name just ends the message at the colon.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class CanNotDeleteFileException : APIServiceException
	{
		public string FileName { get; private set; }

		public CanNotDeleteFileException(string fileName, Exception innerException)
			: base("Can Not Delete File: " + fileName, innerException)
		{
			FileName = fileName;
		}
	}
}
