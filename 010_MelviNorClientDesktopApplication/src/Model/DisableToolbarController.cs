/*
 * Toolbar policy that switches everything off: every IToolbarController flag returns false. The
 * toolbar, all note buttons and both note editors stay hidden or locked whatever callers ask, and
 * with no state one instance can serve any number of views.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal class DisableToolbarController : IToolbarController
    {
        public bool CanShowToolbar
        {
            get
            {
                return false;
            }
        }

        public bool CanShowPrivateNoteButton
        {
            get
            {
                return false;
            }
        }

        public bool CanShowShareNoteButton
        {
            get
            {
                return false;
            }
        }

        public bool CanShowNoteButton
        {
            get
            {
                return false;
            }
        }

        public bool CanEditPrivateNote
        {
            get
            {
                return false;
            }
        }

        public bool CanEditShareNote
        {
            get
            {
                return false;
            }
        }
    }
}
