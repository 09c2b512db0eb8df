using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when a duplicate names exists.
	/// </summary>
	public class DuplicatedNameException : APIServiceException
	{
		public string Name { get; private set; }

		public DuplicatedNameException(string name, Exception innerException)
			: base("Duplicated Name Error", innerException)
		{ 
			// The name is kept only on the property; the message does not include it.
			Name = name;
		}
	}
}
