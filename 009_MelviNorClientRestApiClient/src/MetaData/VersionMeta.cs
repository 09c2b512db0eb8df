/*
 * Holds the version and protocol version strings of a JSON response. Both are marked required, and
 * they are parsed through the shared BaseMetaData deserializer.
 */
using System.Runtime.Serialization;
namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class VersionMeta : BaseMetaData
	{
		[DataMember(Name = "version", IsRequired = true)]
		public string Version;
		[DataMember(Name = "protocolVersion", IsRequired = true)]
		public string ProtocolVersion;

		public static VersionMeta FromJSON(string jsonString)
		{
			return BaseMetaData.FromJSON<VersionMeta>(jsonString);
		}
	}
}
