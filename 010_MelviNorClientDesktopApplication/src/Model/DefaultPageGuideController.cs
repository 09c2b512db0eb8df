/*
 * Page guide controller that refuses to create or delete whiteboard pages: creating a page yields
 * a null result, and deleting a page does nothing.
 */
using System;
using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.Model
{
    class DefaultPageGuideController: IPageGuideController
    {
        /// <summary>
        /// Page limit that the editable controller formats into its page-limit error message.
        /// </summary>
        public const int WHITE_BOARD_PAGE_LIMIT = 100;

        public bool CanCreateWBPage
        {
            get { return false; }
        }

        public bool CanDeleteWBPage
        {
            get { return false; }
        }

        public event EventHandler PageEditRightsChanged;
        private void RaisePageEditRightsChanged()
        {
            MelviNor.Client.Utilities.EventHandlerHelper.RaiseEvent(PageEditRightsChanged, this);
        }

        public async Task<NewPageCreatedResult> CreateNotePageAsync(Data.NoteFile noteFile, Guid? beforePageGuid  = default(Guid?))
        {
            return await Task.FromResult<NewPageCreatedResult>(null);
        }

        public async void DeleteNotePageAsync(Guid noteId, Guid notePageId)
        {
            await Task.FromResult(0);
        }
    }
}
