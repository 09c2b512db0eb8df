using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when an error occurs due to a font of a file being invalid when uploaded.
	/// </summary>
	public class InvalidFontException : APIServiceException
	{
		/// <summary>
		/// Fixed message; the detail of the font problem is only in the inner exception.
		/// </summary>
		public InvalidFontException(Exception innerException)
			: base("Invalid Font Error", innerException)
		{ 
		}
	}
}
