/*
 * Copies UserId and Causes out of the response meta into UserId and Url; a null meta throws
 * NullReferenceException in the constructor.
 */
using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	public class NeedUserCreationException:APIServiceException
	{
		public string UserId { get; private set; }
		public string Url { get; private set; }
		public NeedUserCreationException(Exception innerException, NeedUserCreationReponseMeta meta)
			: base("need user creation", innerException)
		{
			UserId = meta.UserId;
			Url = meta.Causes;
		}
	}
}
