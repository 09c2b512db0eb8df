using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One chapter of the chapter list; it can be dragged while the list is being reordered.
    /// </summary>
    internal class FileChapterListItemViewModel : ModelBase
    {
        private bool isDraggable;

        public FileChapterListItemViewModel(FileChapterBase fileChapterDetail)
        {
            this.FileChapterDetail = fileChapterDetail;
        }

        public FileChapterBase FileChapterDetail { get; private set; }

        public bool IsDraggable
        {
            get { return isDraggable; }
            set { SetProperty(ref isDraggable, value); }
        }
    }
}
