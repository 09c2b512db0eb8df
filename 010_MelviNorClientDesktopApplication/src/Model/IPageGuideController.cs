/*
 * Page guide contract: check whiteboard page create and delete rights, create a note page
 * asynchronously before an optional page (null by default), delete one, and signal rights changes.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface IPageGuideController
    {
        bool CanCreateWBPage { get; }
        bool CanDeleteWBPage { get; }
        Task<NewPageCreatedResult> CreateNotePageAsync(NoteFile noteFile, Guid? beforePageGuid = null);
        void DeleteNotePageAsync(Guid noteId, Guid notePageId);
        event EventHandler PageEditRightsChanged;
    }
}
