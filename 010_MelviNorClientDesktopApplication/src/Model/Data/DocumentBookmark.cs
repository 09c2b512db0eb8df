using System;
using System.Windows;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A bookmark on a page of a document, with the part of the page that was in view.
    /// </summary>
    public class DocumentBookmark : BookmarkBase
    {
        private Guid pageId;
        private int? pageOrder;
        private Rect viewBox = Rect.Empty;

        public Guid PageId { get => pageId; set => SetProperty(ref pageId, value); }

        public int? PageOrder { get => pageOrder; set => SetProperty(ref pageOrder, value); }

        public Rect ViewBox { get => viewBox; set => SetProperty(ref viewBox, value); }

        /// <summary>
        /// A view box is read only when all four of its values are present. Otherwise it stays
        /// Rect.Empty.
        /// </summary>
        public new static DocumentBookmark FromMeta(BookmarkMeta meta)
        {
            var bookmark = new DocumentBookmark();
            bookmark.ReadMeta(meta);
            bookmark.PageId = ToGuid(meta.PageGuid);
            bookmark.PageOrder = meta.PageOrder;
            if (meta.ViewBoxX.HasValue && meta.ViewBoxY.HasValue && meta.ViewBoxWidth.HasValue && meta.ViewBoxHeight.HasValue)
            {
                bookmark.ViewBox = new Rect(meta.ViewBoxX.Value, meta.ViewBoxY.Value, meta.ViewBoxWidth.Value, meta.ViewBoxHeight.Value);
            }
            return bookmark;
        }

        /// <summary>
        /// This hides the base ToMeta rather than overriding it, so a call through a BookmarkBase
        /// reference leaves out the page and view box.
        /// </summary>
        public new BookmarkMeta ToMeta()
        {
            var meta = base.ToMeta();
            meta.PageGuid = PageId.ToString();
            meta.PageOrder = PageOrder;
            // An empty view box leaves all four values unset, so FromMeta reads it back as
            // Rect.Empty.
            if (!ViewBox.IsEmpty)
            {
                meta.ViewBoxX = ViewBox.X;
                meta.ViewBoxY = ViewBox.Y;
                meta.ViewBoxWidth = ViewBox.Width;
                meta.ViewBoxHeight = ViewBox.Height;
            }
            return meta;
        }
    }
}
