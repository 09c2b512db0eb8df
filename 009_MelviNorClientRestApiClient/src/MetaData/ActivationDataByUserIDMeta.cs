/*
 * Holds activation records for a user and parses a JSON array of them, returning an empty list for
 * a null or empty string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class ActivationDataByUserIDMeta : BaseMetaData
	{
		[DataMember(Name = "activationCode", IsRequired = false)]
		public string activationCode;

		[DataMember(Name = "validDurationInHours", IsRequired = false)]
		public int validDurationInHours;

		[DataMember(Name = "registrationDate", IsRequired = false)]
		public DateTime registrationDate;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>ActivationDataByUserIDMeta list</returns>
		/// <exception cref="InvalidParameterException"></exception>
		public static List<ActivationDataByUserIDMeta> FromJSONToList(String jsonString)
		{
			// Guarding here keeps null and "" away from the parser, so for those inputs callers
			// get a fresh empty list, not null.
			if (String.IsNullOrEmpty(jsonString))
			{
				return new List<ActivationDataByUserIDMeta>();
			}
			return BaseMetaData.FromJSON<List<ActivationDataByUserIDMeta>>(jsonString);
		}
	}
}
