/*
 * Describes one audit event (the user, an optional meeting or room, a date and an event ID) and
 * parses it from JSON, singly or as a list, through BaseMetaData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	[DataContract]
	public class AuditEventMeta : BaseMetaData
	{
		/// <summary>
		///  id 
		/// </summary>
		[DataMember(Name = "id", IsRequired = false)]
		public Guid Id { get; set; }

		[DataMember(Name = "user", IsRequired = false)]
		public UserMeta User { get; set; }

		/// <summary>
		/// Nullable, unlike Id, so an event can lack a meeting.
		/// </summary>
		[DataMember(Name = "meetingId", IsRequired = false)]
		public Guid? MeetingId { get; set; }

		/// <summary>
		/// Also nullable, so an event may carry a meeting ID, a room ID, both or neither.
		/// </summary>
		[DataMember(Name = "roomId", IsRequired = false)]
		public Guid? RoomId { get; set; }

		[DataMember(Name = "date", IsRequired = false)]
		public DateTime Date { get; set; }

		[DataMember(Name = "eventId", IsRequired = false)]
		public String EventId { get; set; }

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>AuditEventMeta</returns>
		public static AuditEventMeta FromJSON(String jsonString)
		{
			return BaseMetaData.FromJSON<AuditEventMeta>(jsonString);
		}

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>AuditEventMeta list</returns>
		public static List<AuditEventMeta> FromJSONToList(String jsonString)
		{
			// Unlike the other list parsers here, this one has no empty-string check of its own;
			// that case is left to BaseMetaData.FromJSONToList.
			return BaseMetaData.FromJSONToList<AuditEventMeta>(jsonString);
		}
	}
}
