/*
 * Names the meeting, and optionally a room in it, whose documents the library should show.
 */
using System;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ViewMeetingDocumentsInLibrary
    {
        public Guid MeetingGuid { get; set; }
        public Guid? RoomGuid { get; set; }
    }
}
