using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// 403 response meta for admin API failed
	/// </summary>
	[DataContract]
	public class AdminAPIFailedResponseMeta : BaseMetaData
	{
				/// <summary>
		/// causes
		/// </summary>
		[DataMember(Name = "causes")]
		public List<String> Causes;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>causes meta data</returns>
		public static AdminAPIFailedResponseMeta FromJSON(String jsonString)
		{
			// Causes has no IsRequired flag, so it is optional and stays null when absent.
			return BaseMetaData.FromJSON<AdminAPIFailedResponseMeta>(jsonString);
		}
	}
}
