using System;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class ErrorCauseMeta : BaseMetaData
	{
		[DataMember(Name = "cause", IsRequired = false)]
		public String Cause;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>ErrorCauseMeta</returns>
		public static ErrorCauseMeta FromJSON(String jsonString)
		{
			// Cause stays null when the reply has no cause field.
			return BaseMetaData.FromJSON<ErrorCauseMeta>(jsonString);
		}
	}
}
