/*
 * A mutable IBookmarkController that can be copied. Clone uses MemberwiseClone, a shallow copy, so
 * assigning a property on the copy leaves the original unchanged.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class BookmarkController : IBookmarkController, ICloneable
    {
        public bool IsFacilitatorRole { get; set; }
        public Guid MeetingId { get; set; }
        public Guid? RoomID { get; set; }
        public bool CanDisplayAddBookmarkIcon { get; set; }
        public MeetingRoomType RoomType { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
