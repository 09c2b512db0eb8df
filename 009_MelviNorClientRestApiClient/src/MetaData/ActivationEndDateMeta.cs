using System;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class ActivationEndDateMeta : BaseMetaData
	{
		/// <summary>
		/// Left at DateTime.MinValue when the field is absent.
		/// </summary>
		[DataMember(Name = "endDate", IsRequired = false)]
		public DateTime endDate;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>ActivationEndDateMeta</returns>
		/// <exception cref="InvalidParameterException"></exception>
		public static ActivationEndDateMeta FromJSON(String jsonString)
		{
			return BaseMetaData.FromJSON<ActivationEndDateMeta>(jsonString);
		}
	}
}
