/*
 * Wraps a library file as a selectable item that keeps its selection in step with an
 * ILibraryControl and follows the file through replacement and deletion. The constructor
 * subscribes to the file's Deleted event and, if the file implements IReplaceable, to Replaced as
 * well. A replacement moves both subscriptions to the new file object. A deletion deselects the
 * item and re-raises Deleted with this wrapper as the sender. Equality compares the wrapped files
 * by reference.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class SelectableFileViewModel : ModelBase, IDeletable, IEquatable<SelectableFileViewModel>
    {
        #region Constructors

        public SelectableFileViewModel(FileBase file, ILibraryControl libraryControl)
        {
            StartObserve(file);
            this.libraryControl = libraryControl;
        }

        #endregion

        #region Properties
        public FileBase File
        {
            get
            {
                return file;
            }

            private set
            {
                file = value;
                OnPropertyChanged("File");
            }
        }

        public Guid MeetingId
        {
            get
            {
                return meetingId;
            }

            set
            {
                meetingId = value;
                OnPropertyChanged("MeetingId");
            }
        }

        public string GetSelectedFileMeetingId()
        {
            // Guid.Empty is treated as "no meeting" and returned as null.
            if (Guid.Empty == MeetingId)
                return null;
            else
                return MeetingId.ToString();
        }

        public Guid? MeetingRoomId
        {
            get
            {
                return meetingRoomId;
            }
            set
            {
                meetingRoomId = value;
                OnPropertyChanged("MeetingRoomId");
            }
        }

        public string GetSelectedFileMeetingRoomId()
        {
            Guid emptyGuid = Guid.Empty;
            // Only a value equal to Guid.Empty gives null. A null MeetingRoomId is not equal to
            // Guid.Empty and falls to ToString, which returns an empty string for a nullable with
            // no value.
            if (emptyGuid == MeetingRoomId)
                return null;
            else
                return MeetingRoomId.ToString();
        }

        public bool CanChangeSelection
        {
            get { return canChangeSelection; }
            set
            {
                canChangeSelection = value;
                OnPropertyChanged("CanChangeSelection");
            }
        }

        private bool canChangeSelection = true;

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // While CanChangeSelection is false, every assignment is ignored, including the
                // deselect from File_Deleted. A deleted file can therefore stay selected in that
                // state.
                if (!CanChangeSelection)
                    return;

                isSelected = value;
                // The library control is notified on every accepted assignment, even when the
                // value is unchanged.
                if (value)
                    libraryControl.SelectContent(this);
                else
                    libraryControl.UnselectContent(this);

                OnPropertyChanged("IsSelected");
            }
        }

        #endregion

        #region Methods

        private void StartObserve(FileBase file)
        {
            File = file;
            // File is assigned (raising PropertyChanged) before the event subscriptions are made.
            File.Deleted += File_Deleted;

            IReplaceable<FileBase> replaceable = File as IReplaceable<FileBase>;
            if (replaceable != null)
            {
                replaceable.Replaced += replaceable_Replaced;
            }
        }

        /// <summary>
        /// Detaches from the old file's Replaced and Deleted events so they no longer reach this
        /// wrapper. It then asks WPF to re-evaluate command CanExecute states and starts observing
        /// the replacement file.
        /// </summary>
        private void replaceable_Replaced(object sender, ReplaceEventArgs<FileBase> e)
        {
            (sender as IReplaceable<FileBase>).Replaced -= replaceable_Replaced;
            File.Deleted -= File_Deleted;
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            StartObserve(e.NewItem);
        }

        private void File_Deleted(object sender, EventArgs e)
        {
            // Deselects first, so the library control drops this item before listeners of Deleted
            // run.
            IsSelected = false;
            EventHandlerHelper.RaiseEvent(Deleted, this);
        }

        #endregion

        #region Events
        public event EventHandler Deleted;
        #endregion

        #region IEquatable members
        public bool Equals(SelectableFileViewModel other)
        {
            // Compares the two wrapped files by reference, so two wrappers around the same
            // FileBase object are equal. A null argument throws NullReferenceException.
            return (object)this.File == (object)other.File;
        }
        #endregion IEquatable members

        #region Fields

        private FileBase file;
        private Guid meetingId;
        private Guid? meetingRoomId;

        private bool isSelected;
        private readonly ILibraryControl libraryControl;

        #endregion
    }
}
