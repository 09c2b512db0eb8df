/*
 * Wraps a conflict failure around its inner exception with a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class ConflictException: APIServiceException
	{
		public ConflictException(Exception innerException)
			: base("Conflict Exception", innerException)
		{
		}
	}
}
