using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when we fail to issue user registration because necessary information is invalid.
	/// </summary>
	public class UserRegistrationInvalidException : APIServiceException
	{
		#region Constructor

		/// <summary>
		/// user creation exception
		/// </summary>
		/// <param name="innerException">inner exception</param>
		/// <param name="cause">responsemeta</param>
		public UserRegistrationInvalidException(Exception innerException, UserRegistrationInvalidReponseMeta cause)
			: base("invalid parameters", innerException)
		{
			// Kept as given, not copied.
			this.Cause = cause;
		}

		#endregion

		#region Public Property

		/// <summary>
		/// Failed causes
		/// </summary>
		public UserRegistrationInvalidReponseMeta Cause { get; private set; }

		#endregion

	}
}
