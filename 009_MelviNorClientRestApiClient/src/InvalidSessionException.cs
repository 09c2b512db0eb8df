using MelviNor.Client.RestApiClient.Implementation.RESTAPIService;

namespace MelviNor.Client.RestApiClient
{
	public class InvalidSessionException : APIServiceException
	{
		/// <summary>
		/// With no constructor declared, only the implicit parameterless one exists, and nothing
		/// here sets this.
		/// </summary>
		public IAuthorizationKey SessionID { get; private set; }
	}
}
