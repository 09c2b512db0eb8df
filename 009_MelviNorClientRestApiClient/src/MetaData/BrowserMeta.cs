/*
 * Carries a single browser key and builds itself from JSON through BaseMetaData.FromJSON, with no
 * extra checks.
 */
using System;
using System.Runtime.Serialization;


namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class BrowserMeta : BaseMetaData
	{
		[DataMember(Name = "key", IsRequired = false)]
		public string Key { get; set; }

		public static BrowserMeta FromJSON(String jsonString)
		{
			return BaseMetaData.FromJSON<BrowserMeta>(jsonString);
		}
	}
}
