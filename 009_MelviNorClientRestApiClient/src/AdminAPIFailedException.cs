using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// AdminAPIFailedexception
	/// </summary>
	public class AdminAPIFailedException : APIServiceException
	{
		/// <summary>
		/// Exception meta data
		/// </summary>
		public AdminAPIFailedResponseMeta ExceptionData { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="innerException">inner exception</param>
		/// <param name="exceptionData">response meta</param>
		public AdminAPIFailedException(Exception innerException, AdminAPIFailedResponseMeta exceptionData)
			: base("Admin API Exception", innerException)
		{
			// Keeps the caller's instance itself, not a copy, so changes to it show through
			// ExceptionData.
			this.ExceptionData = exceptionData;
		}
	}
}
