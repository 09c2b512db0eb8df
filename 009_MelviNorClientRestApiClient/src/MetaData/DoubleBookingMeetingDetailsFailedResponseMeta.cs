/*
 * Holds a single meeting's start and end time from a double-booking failure, parsed from JSON
 * singly or as a list; these objects are the meetingDetails items of
 * DoubleBookingFailedResponseMeta.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class DoubleBookingMeetingDetailsFailedResponseMeta : BaseMetaData
	{
		/// <summary>
		/// Plain DateTime, not nullable, so a missing time cannot be recognised by null; the class
		/// does not compare this value with meetingEndTime.
		/// </summary>
		[DataMember(Name = "meetingStartTime", IsRequired = false)]
		public DateTime meetingStartTime;

		[DataMember(Name = "meetingEndTime", IsRequired = false)]
		public DateTime meetingEndTime;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>DoubleBookingMeetingDetailsFailedResponseMeta</returns>
		public static DoubleBookingMeetingDetailsFailedResponseMeta FromJSON(String jsonString)
		{
			return BaseMetaData.FromJSON<DoubleBookingMeetingDetailsFailedResponseMeta>(jsonString);
		}

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>DoubleBookingMeetingDetailsFailedResponseMeta list</returns>
		public static List<DoubleBookingMeetingDetailsFailedResponseMeta> FromJSONToList(String jsonString)
		{
			// Null or "" returns an empty list, so callers can iterate the result without a null
			// check.
			if (String.IsNullOrEmpty(jsonString))
			{
				return new List<DoubleBookingMeetingDetailsFailedResponseMeta>();
			}
			return BaseMetaData.FromJSON<List<DoubleBookingMeetingDetailsFailedResponseMeta>>(jsonString);
		}
	}
}
