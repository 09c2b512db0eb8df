using System;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The file and the first page of the chapter to show.
    /// </summary>
    public class ViewFileChapterArgs : EventArgs
    {
        public Guid FileID { get; set; }
        public Guid PageID { get; set; }
    }
}
