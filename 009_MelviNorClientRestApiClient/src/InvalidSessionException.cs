using System;
using static MelviNor.Client.RestApiClient.Implementation.RESTAPIService;

namespace MelviNor.Client.RestApiClient
{
	public class InvalidSessionException : APIServiceException
	{
		/// <summary>
		/// The authorization the failed request was sent with.
		/// </summary>
		public IAuthorizationKey SessionID { get; private set; }

		public InvalidSessionException(IAuthorizationKey sessionID, Exception innerException)
			: base("Invalid Session", innerException)
		{
			SessionID = sessionID;
		}
	}
}
