/*
 * Keeps the rejected file's name and appends it to the message; for "a.xyz" the message is
 * "Unsupported File Type Error: a.xyz".
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class UnsupportedFileTypeException : APIServiceException
	{
		public string FileName { get; private set; }
		
		public UnsupportedFileTypeException(string fileName, Exception innerException)
			: base("Unsupported File Type Error: " + fileName, innerException)
		{
			this.FileName = fileName;
		}
	}
}
