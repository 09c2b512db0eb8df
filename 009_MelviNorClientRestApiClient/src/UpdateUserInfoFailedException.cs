using System;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when we fail to Update User Info
	/// </summary>
	public class UpdateUserInfoFailedException : APIServiceException
	{
		/// <summary>
		/// Meta data of the exception
		/// </summary>
		public UpdateUserInfoFailedResponseMeta ExceptionData { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="innerException">inner exception</param>
		/// <param name="cause">response Meta</param>
		public UpdateUserInfoFailedException(Exception innerException, UpdateUserInfoFailedResponseMeta cause)
			: base("Update User Info Exception", innerException)
		{
			// Stores a copy made through the copy constructor, so later changes to the caller's
			// meta do not show here.
			this.ExceptionData = new UpdateUserInfoFailedResponseMeta(cause);
		}
	}
}
