using System;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when an error occurs because a user directory has already been added.
	/// </summary>
	public class AddUserDirectoryConflictException : APIServiceException
	{
		public AddUserDirectoryConflictResponseMeta ExceptionData { get; private set; }

		public AddUserDirectoryConflictException(Exception innerException, AddUserDirectoryConflictResponseMeta cause)
					: base("Add User Directory Conflict Exception", innerException)
		{
			// Stores a copy made through the copy constructor, so later changes to the caller's
			// meta do not show here; a null cause throws when the copy reads its field.
			this.ExceptionData = new AddUserDirectoryConflictResponseMeta(cause);
		}
	}
}
