/*
 * Names the rejected server in its message and carries no inner exception.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class InvalidServerException : APIServiceException
	{
		
		public InvalidServerException(String serverName)
			: base("Invalid Server: " + serverName)
		{
		}
	}
}
