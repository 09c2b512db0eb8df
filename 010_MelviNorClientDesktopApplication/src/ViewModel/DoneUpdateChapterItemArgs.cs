using System;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The chapter details saved by the add/edit panel. A new chapter still has an empty
    /// ChapterId, so ListItemHashCode tells which list item it was edited from.
    /// </summary>
    public class DoneUpdateChapterItemArgs : EventArgs
    {
        public FileChapterBase updatedDetails { get; set; }
        public int ListItemHashCode { get; set; }
    }
}
