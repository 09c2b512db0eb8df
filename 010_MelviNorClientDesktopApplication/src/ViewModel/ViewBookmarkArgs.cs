/*
 * Carries a file ID, a page ID, a view rectangle and an optional time position together as one
 * object.
 */
using System;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class ViewBookmarkArgs
    {
        public Guid FileID { get; set; }
        public Guid PageID { get; set; }
        public Rect Viewbox { get; set; }
        public TimeSpan? PlayTimePosition { get; set; }
    }
}
