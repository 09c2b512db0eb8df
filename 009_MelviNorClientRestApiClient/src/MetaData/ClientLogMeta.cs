using System;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// Client log request meta
	/// </summary>
	[DataContract]
	public class ClientLogMeta : BaseMetaData
	{
		/// <summary>
		/// when issue occoured
		/// </summary>
		[DataMember(Name = "issueOccurred", IsRequired = false)]
		public DateTime? IssueOccurred;

		/// <summary>
		/// issue detail
		/// </summary>
		[DataMember(Name = "issueDetail", IsRequired = false)]
		public string IssueDetail;

		/// <summary>
		/// device type
		/// </summary>
		[DataMember(Name = "deviceType", IsRequired = false)]
		public string DeviceType;

		/// <summary>
		/// case number
		/// </summary>
		[DataMember(Name = "caseNumber", IsRequired = false)]
		public string CaseNumber;

		/// <summary>
		/// send type
		/// </summary>
		[DataMember(Name = "sendType", IsRequired = false)]
		public string SendType;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>ClientLogMeta</returns>
		/// <exception cref="InvalidParameterException"></exception>
		public static ClientLogMeta FromJSON(String jsonString)
		{
			// Every member is optional; IssueOccurred is nullable so an unknown time stays null.
			return BaseMetaData.FromJSON<ClientLogMeta>(jsonString);
		}
	}
}
