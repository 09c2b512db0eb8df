using System;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when we fail to Update Room Owner
	/// </summary>
	public class UpdateRoomOwnerFailedException : APIServiceException
	{
		/// <summary>
		/// Meta data of the exception
		/// </summary>
		public UpdateRoomOwnerFailedResponseMeta ExceptionData { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="innerException">inner exception</param>
		/// <param name="exceptionData">response Meta</param>
		public UpdateRoomOwnerFailedException(Exception innerException, UpdateRoomOwnerFailedResponseMeta exceptionData)
			: base("Update Room Owner Exception", innerException)
		{
			// Kept as given, not copied.
			this.ExceptionData = exceptionData;
		}
	}
}
