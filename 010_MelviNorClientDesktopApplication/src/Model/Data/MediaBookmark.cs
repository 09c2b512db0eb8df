/*
 * Converts video bookmarks between REST metadata, where IDs, play position and list type travel as
 * strings, and this model, which adds an optional play position to what BookmarkBase holds.
 */
using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// 動画しおりのデータモデルクラス。
    /// </summary>
    public class MediaBookmark : BookmarkBase
    {
        /// <summary>
        /// Null means no position was recorded; FromMeta leaves it null for an empty string, and
        /// ToMeta then writes nothing for it.
        /// </summary>
        private TimeSpan? playTimePosition;

        public TimeSpan? PlayTimePosition { get => playTimePosition; set => SetProperty(ref playTimePosition, value); }

        /// <summary>
        /// <see cref="BookmarkMeta"/> からオブジェクトを生成します。
        /// </summary>
        /// <param name="meta">MetaDataで取得したBookmarkのオブジェクト</param>
        public new static MediaBookmark FromMeta(BookmarkMeta meta)
        {
            // A null or empty ID string becomes Guid.Empty, while a non-empty string that is not a
            // GUID makes Guid.Parse throw.
            var bookmark = new MediaBookmark()
            {
                BookmarkId = string.IsNullOrEmpty(meta.BookmarkGuid) ? Guid.Empty : Guid.Parse(meta.BookmarkGuid),
                FileId = string.IsNullOrEmpty(meta.FileId) ? Guid.Empty : Guid.Parse(meta.FileId),
                UserId = string.IsNullOrEmpty(meta.UserId) ? Guid.Empty : Guid.Parse(meta.UserId),
                FileName = meta.FileName,
                Memo = meta.Memo
            };

            if (!string.IsNullOrEmpty(meta.PlayTimePosition))
            {
                bookmark.PlayTimePosition = TimeSpan.Parse(meta.PlayTimePosition);
            }

            // Parsing is case-sensitive, and on failure bookmarkListType holds the enum's default
            // (zero) value.
            Enum.TryParse<BookmarkListType>(meta.BookmarkListType, out var bookmarkListType);
            bookmark.BookmarkListType = bookmarkListType;

            return bookmark;
        }

        /// <summary>
        /// <see cref="MediaBookmark"/> メタクラスに変換する
        /// </summary>
        public new BookmarkMeta ToMeta()
        {
            var meta = base.ToMeta();
            if (PlayTimePosition.HasValue)
            {
                // Only the hours component (0–23), minutes and whole seconds are written, so 1 h 2
                // min 3.5 s becomes "01:02:03".
                meta.PlayTimePosition = PlayTimePosition.Value.ToString(@"hh\:mm\:ss");
            }

            return meta;
        }
    }
}
