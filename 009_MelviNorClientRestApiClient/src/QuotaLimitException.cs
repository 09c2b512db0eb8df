/*
 * Carries the quota-limit response meta as Causes and keeps the given object itself, not a copy,
 * so later changes to that object show through.
 */
using System;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	public class QuotaLimitException : APIServiceException
	{
		public QuotaLimitReponseMeta Causes { get; private set; }

		public QuotaLimitException(Exception innerException, QuotaLimitReponseMeta causes
			)
			: base("Quota limit over", innerException)
		{
			Causes = causes;
		}
	}
}
