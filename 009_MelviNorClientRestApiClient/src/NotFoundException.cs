/*
 * Wraps a not-found failure around its inner exception with a fixed message.
 */
using System;

namespace MelviNor.Client.RestApiClient
{
	public class NotFoundException : APIServiceException
	{
		public NotFoundException(Exception innerException)
									: base("Not Found Exception", innerException)
		{ 
		}
	}
}
