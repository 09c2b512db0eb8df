/*
 * Describes one user's double-booking failure, the user ID plus a list of meeting details, parsed
 * from JSON singly or as a list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class DoubleBookingFailedResponseMeta : BaseMetaData
	{
		[DataMember(Name = "userId", IsRequired = false)]
		public string userId;

		/// <summary>
		/// Each entry is a DoubleBookingMeetingDetailsFailedResponseMeta holding a start and an end
		/// time, nested in the same JSON object under "meetingDetails".
		/// </summary>
		[DataMember(Name = "meetingDetails", IsRequired = false)]
		public List<DoubleBookingMeetingDetailsFailedResponseMeta> meetingDetails;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>DoubleBookingFailedResponseMeta</returns>
		public static DoubleBookingFailedResponseMeta FromJSON(String jsonString)
		{
			return BaseMetaData.FromJSON<DoubleBookingFailedResponseMeta>(jsonString);
		}

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>DoubleBookingFailedResponseMeta list</returns>
		public static List<DoubleBookingFailedResponseMeta> FromJSONToList(String jsonString)
		{
			// A null or "" body yields an empty list instead of reaching the parser; a body of
			// "[]" does reach it.
			if (String.IsNullOrEmpty(jsonString))
			{
				return new List<DoubleBookingFailedResponseMeta>();
			}
			return BaseMetaData.FromJSON<List<DoubleBookingFailedResponseMeta>>(jsonString);
		}
	}
}
