using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One file of a meeting's or room's file list on its edit screen: the file, whether it is
    /// ticked, and whether it can be dragged to reorder the list. When the file is deleted the row
    /// reports it, so the list holding it drops it.
    /// </summary>
    internal class AppointmentFileViewModel : ModelBase, IDeletable
    {
        private bool isSelected;
        private bool isDraggable = true;

        public event EventHandler Deleted;

        public AppointmentFileViewModel(FileBase file)
        {
            File = file;
            File.Deleted += File_Deleted;
        }

        public FileBase File { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

        public bool IsDraggable
        {
            get { return isDraggable; }
            set { SetProperty(ref isDraggable, value); }
        }

        private void File_Deleted(object sender, EventArgs e)
        {
            IsSelected = false;
            EventHandlerHelper.RaiseEvent(Deleted, this);
        }

        protected override void OnDispose()
        {
            File.Deleted -= File_Deleted;
            base.OnDispose();
        }
    }
}
