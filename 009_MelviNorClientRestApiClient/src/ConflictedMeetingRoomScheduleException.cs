using System;
using System.Collections.Generic;

using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// This exception is thrown when the Elbezo API returns JSON when 403 is raised due to Conflicted Schedule.
	/// </summary>
	public class ConflictedMeetingRoomScheduleException : APIServiceException
	{
		public List<MeetingMeta> ConflictedMeetingRoomScheduleList { get; private set; }

		public ConflictedMeetingRoomScheduleException(Exception innerException, List<MeetingMeta> list)
			: base("Conflicted Meeting Room Schedule Exception", innerException)
		{
			// The list is kept by reference, not copied, and may be null or empty.
			this.ConflictedMeetingRoomScheduleList = list;
		}
	}
}
