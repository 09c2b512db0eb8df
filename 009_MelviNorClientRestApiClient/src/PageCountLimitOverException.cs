using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when the Elbezo API returns JSON when 403 is raised due to too many page counts in one room.
	/// </summary>
	public class PageCountLimitOverException: APIServiceException
	{
		/// <summary>
		/// Fixed message; the page count itself is not kept on this exception.
		/// </summary>
		public PageCountLimitOverException(Exception innerException)
			: base("Page Count Limit Over", innerException)
		{ 
		}
	}
}
