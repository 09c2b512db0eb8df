/*
 * Page guide controller that lets whiteboard pages be added and deleted. CreateNotePageAsync asks
 * the API service to add a page to the note file and passes the file's source meeting and meeting
 * room when they are set. If the call fails, it shows an error dialog and returns a result marked
 * unsuccessful. If the call succeeds, it returns the new page's GUID together with the file's page
 * GUIDs, taken before the call, with the new GUID added at the end.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.Model
{
    class EditablePageGuideController : IPageGuideController
    {
        private readonly IAPIService apiService;
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        public bool CanCreateWBPage
        {
            get { return true; }
        }

        public bool CanDeleteWBPage
        {
            get { return true; }
        }

        public event EventHandler PageEditRightsChanged;

        public EditablePageGuideController(IAPIService apiService)
        {
            this.apiService = apiService;
        }

        private void RaisePageEditRightsChanged()
        {
            MelviNor.Client.Utilities.EventHandlerHelper.RaiseEvent(PageEditRightsChanged, this);
        }

        public async Task<NewPageCreatedResult> CreateNotePageAsync(NoteFile noteFile, Guid? beforePageGuid  = default(Guid?))
        {
            var result = new NewPageCreatedResult
            {
                IsCreatedSuccessfully = false
            };
            var fileGuid = noteFile.FileGuid.ToString();
            // Captured before the server call, so the list returned is the pages as they were plus
            // the new page last: with pages A and B and a new page C, the list is A, B, C.
            var beforeCreatePageGuidList = noteFile.Pages.Select(p => p.PageGuid).ToList();
            string sourceMeetingGuid = null;
            string soureMeetingRoomGuid = null;
            // An unset source meeting or meeting room is passed to the API as null.
            if (noteFile.SourceMeeting.HasValue)
            {
                sourceMeetingGuid = noteFile.SourceMeeting.ToString();
            }
            if (noteFile.SourceMeetingRoom.HasValue)
            {
                soureMeetingRoomGuid = noteFile.SourceMeetingRoom.ToString();
            }
            var addPageResult = await apiService.AddNotePage(fileGuid,sourceMeetingGuid, soureMeetingRoomGuid);
            if (addPageResult.HasError)
            {
                // Reaching the server's page count limit gets its own message, with the limit
                // value inserted into it.
                if (addPageResult.Exception is PageCountLimitOverException)
                {
                    await DialogManager.ShowMessageAsync(string.Format(Strings.Create_NotePage_ErrorMessage_PageLimit, DefaultPageGuideController.WHITE_BOARD_PAGE_LIMIT));
                    return result;
                }
                else
                {
                    await DialogManager.ShowMessageAsync(Strings.Create_NotePage_ErrorMessage);
                    return result;
                }
            }
            // The server returns the page GUID as a string, and new Guid throws if that string is
            // not a valid GUID.
            var newPageGuid = new Guid(addPageResult.Result.PageGuid);
            beforeCreatePageGuidList.Add(newPageGuid);

            return new NewPageCreatedResult
            {
                IsCreatedSuccessfully = true,
                NewPageGuid = newPageGuid,
                PageGuidList = beforeCreatePageGuidList
            };
        }

        public async void DeleteNotePageAsync(Guid noteId, Guid notePageId)
        {
            await Task.FromResult(0);
        }
    }
}
