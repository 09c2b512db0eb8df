/*
 * Represents a bad request with a fixed message; only the constructor that also takes an
 * ErrorCauseMeta fills ErrorCause and uses the "with Cause" message, so the other two constructors
 * leave ErrorCause null.
 */
using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	public class BadRequestException : APIServiceException
	{
		#region Constructor
		public BadRequestException()
			: base("Bad Request Exception ")
		{
		}

		public BadRequestException(Exception e)
			: base("Bad Request Exception ", e)
		{
		}

		public BadRequestException(Exception e, ErrorCauseMeta errorCauseMeta)
			: base("Bad Request Exception with Cause", e)
		{
			ErrorCause = errorCauseMeta;
		}
		#endregion

		#region Public properties
		public ErrorCauseMeta ErrorCause { get; private set; }
		#endregion
	}
}
