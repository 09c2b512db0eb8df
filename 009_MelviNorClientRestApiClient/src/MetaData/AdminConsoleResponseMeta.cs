using System;
using System.Runtime.Serialization;


namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// Admin console response meta
	/// </summary>
	[DataContract]
	public class AdminConsoleResponseMeta : BaseMetaData
	{
		/// <summary>
		/// admin console url
		/// </summary>
		[DataMember(Name = "url")]
		public String Url;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>AdminConsoleResponseMeta</returns>
		public static AdminConsoleResponseMeta FromJSON(String jsonString)
		{
			// Url stays null when the reply lacks it.
			return BaseMetaData.FromJSON<AdminConsoleResponseMeta>(jsonString);
		}
	}
}
