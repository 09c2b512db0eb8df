using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A bookmark on a file, in the meeting's, the facilitators' or the user's own list. A
    /// bookmark on a video keeps a play time (<see cref="MediaBookmark"/>), one on a document a
    /// page and a view (<see cref="DocumentBookmark"/>).
    /// </summary>
    public abstract class BookmarkBase : IdentifiableModelBase<Guid>
    {
        private Guid bookmarkId;
        private Guid fileId;
        private Guid userId;
        private string fileName;
        private string memo;
        private BookmarkListType bookmarkListType;
        private bool isMeeting;
        private bool isFacilitator;
        private bool isPersonal;

        public override Guid Identifier => BookmarkId;

        public Guid BookmarkId { get => bookmarkId; set => SetProperty(ref bookmarkId, value); }

        public Guid FileId { get => fileId; set => SetProperty(ref fileId, value); }

        public Guid UserId { get => userId; set => SetProperty(ref userId, value); }

        public string FileName { get => fileName; set => SetProperty(ref fileName, value); }

        public string Memo { get => memo; set => SetProperty(ref memo, value); }

        public BookmarkListType BookmarkListType { get => bookmarkListType; set => SetProperty(ref bookmarkListType, value); }

        /// <summary>
        /// Set when the bookmark goes into (or comes from) the meeting's list.
        /// </summary>
        public bool IsMeeting { get => isMeeting; set => SetProperty(ref isMeeting, value); }

        public bool IsFacilitator { get => isFacilitator; set => SetProperty(ref isFacilitator, value); }

        public bool IsPersonal { get => isPersonal; set => SetProperty(ref isPersonal, value); }

        /// <summary>
        /// A bookmark with a play time is a video bookmark, any other a document bookmark.
        /// </summary>
        public static BookmarkBase FromMeta(BookmarkMeta meta)
        {
            if (!string.IsNullOrEmpty(meta.PlayTimePosition))
            {
                return MediaBookmark.FromMeta(meta);
            }
            return DocumentBookmark.FromMeta(meta);
        }

        /// <summary>
        /// The list flags, when one is set, decide the list the bookmark is sent to.
        /// </summary>
        public BookmarkMeta ToMeta()
        {
            var listType = IsPersonal ? BookmarkListType.Personal
                : IsFacilitator ? BookmarkListType.Facilitator
                : IsMeeting ? BookmarkListType.Meeting
                : BookmarkListType;
            return new BookmarkMeta
            {
                BookmarkGuid = BookmarkId == Guid.Empty ? null : BookmarkId.ToString(),
                BookmarkListType = listType.ToString().ToLower(),
                UserId = UserId == Guid.Empty ? null : UserId.ToString(),
                FileId = FileId.ToString(),
                FileName = FileName,
                Memo = Memo
            };
        }

        protected void ReadMeta(BookmarkMeta meta)
        {
            BookmarkId = ToGuid(meta.BookmarkGuid);
            FileId = ToGuid(meta.FileId);
            UserId = ToGuid(meta.UserId);
            FileName = meta.FileName;
            Memo = meta.Memo;
            // The list type comes in lower case; an unknown one keeps the first list.
            Enum.TryParse(meta.BookmarkListType, true, out BookmarkListType listType);
            BookmarkListType = listType;
        }

        protected static Guid ToGuid(string value)
        {
            return string.IsNullOrEmpty(value) ? Guid.Empty : Guid.Parse(value);
        }
    }
}
