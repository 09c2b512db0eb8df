using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// One page of a file. PageOrder counts from 1 in the order the server lists the pages; the
    /// share-note and private-note pages of the same PageGuid are attached when the page is shown.
    /// </summary>
    public class FilePage : ModelBase
    {
        private Guid pageGuid;
        private int pageOrder;
        private double width;
        private double height;
        private int maxZoomWidth;
        private int maxZoomHeight;
        private string thumbnailUrl;
        private int splitX;
        private int splitY;
        private NotePage shareNotePage;
        private NotePage privateNotePage;

        public Guid PageGuid
        {
            get => pageGuid;
            set => SetProperty(ref pageGuid, value, "PageGuid");
        }

        public int PageOrder
        {
            get => pageOrder;
            set => SetProperty(ref pageOrder, value, "PageOrder");
        }

        public double Width
        {
            get => width;
            set => SetProperty(ref width, value, "Width");
        }

        public double Height
        {
            get => height;
            set => SetProperty(ref height, value, "Height");
        }

        /// <summary>
        /// Size of the page at its deepest zoom level, in pixels.
        /// </summary>
        public int MaxZoomWidth
        {
            get => maxZoomWidth;
            set => SetProperty(ref maxZoomWidth, value, "MaxZoomWidth");
        }

        public int MaxZoomHeight
        {
            get => maxZoomHeight;
            set => SetProperty(ref maxZoomHeight, value, "MaxZoomHeight");
        }

        public string ThumbnailUrl
        {
            get => thumbnailUrl;
            set => SetProperty(ref thumbnailUrl, value, "ThumbnailUrl");
        }

        public int SplitX
        {
            get => splitX;
            set => SetProperty(ref splitX, value, "SplitX");
        }

        public int SplitY
        {
            get => splitY;
            set => SetProperty(ref splitY, value, "SplitY");
        }

        public NotePage ShareNotePage
        {
            get => shareNotePage;
            set => SetProperty(ref shareNotePage, value, "ShareNotePage");
        }

        public NotePage PrivateNotePage
        {
            get => privateNotePage;
            set => SetProperty(ref privateNotePage, value, "PrivateNotePage");
        }

        public static IEnumerable<FilePage> FromMeta(IEnumerable<PageMeta> metas)
        {
            // PageOrder is the list position plus one, so the first page is 1. ToList builds the
            // pages once, so enumerating twice yields the same instances.
            return metas.Select((meta, index) => FromMeta(meta, index + 1)).ToList();
        }

        public static FilePage FromMeta(PageMeta meta, int pageOrder)
        {
            // The meta has no separate zoom size, so the page size doubles as the deepest zoom
            // size. A missing split point gives 0, 0. An ID that isn't a GUID throws.
            return new FilePage
            {
                PageGuid = new Guid(meta.ID),
                PageOrder = pageOrder,
                Width = meta.Width,
                Height = meta.Height,
                MaxZoomWidth = meta.Width,
                MaxZoomHeight = meta.Height,
                ThumbnailUrl = meta.SmallThumbnailUri,
                SplitX = meta.SplitPoint != null ? meta.SplitPoint.X : 0,
                SplitY = meta.SplitPoint != null ? meta.SplitPoint.Y : 0
            };
        }

        public static FilePage FromProtoBuf(ProtoBuf.Message.PageSplitPoint p)
        {
            // PageOrder is taken as the message sends it, with no renumbering.
            return new FilePage
            {
                PageGuid = MelviNor.Client.MeetingController.Helper.DataConvertHelper.ToGuid(p.PageGuid),
                PageOrder = p.PageOrder,
                Width = p.TotalWidth,
                Height = p.TotalHeight,
                MaxZoomWidth = p.MaxZoomWidth,
                MaxZoomHeight = p.MaxZoomHeight,
                ThumbnailUrl = p.ThumbnailURL,
                SplitX = p.XPosition,
                SplitY = p.YPosition
            };
        }

        public PageMeta ToMeta()
        {
            // Width and Height are truncated to int, e.g. 842.7 becomes 842. PageOrder, the zoom
            // sizes and the note pages are not written.
            return new PageMeta
            {
                ID = PageGuid.ToString(),
                SmallThumbnailUri = ThumbnailUrl,
                SplitPoint = new SplitPointMeta { X = SplitX, Y = SplitY },
                Width = (int)Width,
                Height = (int)Height
            };
        }
    }
}
