using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when a tag does not exist when a tag must exist.
	/// </summary>
	public class TagNotExistException: APIServiceException
	{
		/// <summary>
		/// Fixed message; the missing tag is not named.
		/// </summary>
		public TagNotExistException(Exception innerException)
			: base("Tag Not Exist Exception", innerException)
		{ 
		}
	}
}
