using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A footnote of a meeting's or room's file: a title and a rich-text content (XAML).
    /// </summary>
    public class Footnote : ModelBase
    {
        private string title;
        private string content;

        public Guid FootnoteId { get; set; }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value, "Title");
        }

        public string Content
        {
            get => content;
            set => SetProperty(ref content, value, "Content");
        }

        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// ToList converts all metas at once, so a bad ID throws here rather than during later
        /// enumeration.
        /// </summary>
        public static IEnumerable<Footnote> FromMeta(IEnumerable<FootnoteMeta> metas)
        {
            return metas.Select(FromMeta).ToList();
        }

        public static Footnote FromMeta(FootnoteMeta meta)
        {
            // Guid.Empty stands for a footnote without a server ID, and ToMeta sends it back as
            // null. Any other ID must be a GUID string.
            return new Footnote
            {
                FootnoteId = string.IsNullOrEmpty(meta.footnoteId) ? Guid.Empty : new Guid(meta.footnoteId),
                Title = meta.title,
                Content = meta.content,
                CreatedAt = meta.createdAt.ToLocalTime()
            };
        }

        public FootnoteMeta ToMeta()
        {
            // CreatedAt goes back to UTC, undoing the local conversion in FromMeta.
            return new FootnoteMeta
            {
                footnoteId = FootnoteId == Guid.Empty ? null : FootnoteId.ToString(),
                title = Title,
                content = Content,
                createdAt = CreatedAt.ToUniversalTime()
            };
        }

        /// <summary>
        /// The footnotes of a file of a meeting, oldest first.
        /// </summary>
        public static Task<AsyncResult<IEnumerable<FootnoteMeta>>> GetFileFootnotesForMeetingFile(IAPIService apiService, string meetingId, string fileId)
        {
            return apiService.GetFootnotesForMeetingFile(meetingId, fileId, true);
        }

        /// <summary>
        /// The footnotes of a file of a meeting room, oldest first.
        /// </summary>
        public static Task<AsyncResult<IEnumerable<FootnoteMeta>>> GetFileFootnotesForRoomFile(IAPIService apiService, string roomId, string fileId)
        {
            return apiService.GetFootnotesForMeetingRoomFile(roomId, fileId, true);
        }
    }
}
