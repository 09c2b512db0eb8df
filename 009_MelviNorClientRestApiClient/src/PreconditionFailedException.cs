/*
 * Wraps a failed precondition around its inner exception under a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class PreconditionFailedException : APIServiceException
	{
		public PreconditionFailedException(Exception innerException)
			: base("Precondition Failed Exception", innerException)
		{ 
		}
	}
}
