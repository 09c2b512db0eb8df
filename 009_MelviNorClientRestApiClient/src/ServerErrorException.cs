using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// Server Error Exception is thrown when a server causes and error
	/// </summary>
	public class ServerErrorException : APIServiceException
	{
		
		/// <summary>
		/// Prefixes the given text; the other overload passes it through unchanged.
		/// </summary>
		public ServerErrorException(string message, Exception innerException)
			: base("Server Error: " + message, innerException)
		{
		}

		/// <summary>
		/// No inner exception and no prefix.
		/// </summary>
		public ServerErrorException(string message) : base(message) { }
	}
}
