/*
 * Toolbar policy that always shows the toolbar. Which of the share and private note buttons appear
 * is fixed at construction, while the note-button and note-edit flags stay writable by any holder
 * of the instance.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal class EnableToolbarController : IToolbarController
    {
        public bool CanShowToolbar
        {
            get
            {
                return true;
            }
        }

        public bool CanShowPrivateNoteButton
        {
            get;
            private set;
        }

        public bool CanShowShareNoteButton
        {
            get;
            private set;
        }

        public bool CanShowNoteButton
        {
            get;
            set;
        }

        public bool CanEditPrivateNote
        {
            get;
            set;
        }

        public bool CanEditShareNote
        {
            get;
            set;
        }

        /// <summary>
        /// CanShowNoteButton, CanEditPrivateNote and CanEditShareNote start false until a caller
        /// sets them.
        /// </summary>
        public EnableToolbarController(bool canShowShareNoteButton, bool canShowPrivateNoteButton)
        {
            this.CanShowShareNoteButton = canShowShareNoteButton;
            this.CanShowPrivateNoteButton = canShowPrivateNoteButton;
        }
    }
}
