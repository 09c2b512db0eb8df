/*
 * Note page item contract: sync a list of note operations for a page with success and revert
 * callbacks, run undo and redo for either side, request screen-sharing undo and redo, and expose
 * the participant mode, edit permission, meeting use and property change notifications.
 */
using System.ComponentModel;
using System.Collections.Generic;
using MelviNor.Client.Desktop.Application.Model.Data;
using ProtoBuf.Message;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using System;
using MelviNor.Client.MeetingController.EventArguments;
using NotePage = MelviNor.Client.Desktop.Application.Model.Data.NotePage;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface INotePageItemsEventListener
    {
        ParticipantMode ParticipantMode { get; }
        bool CanUpdateNotePageItems { get; }
        void OnUserOperated(bool isPan = false);
        event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// isRightSide defaults to false, as it does in UndoAsync and RedoAsync.
        /// </summary>
        void SyncUpdateNotePageItems(NotePage notePage, List<NoteOperation> noteOperations, Action onSuccess, Action revertAction, bool isRightSide = false);
        void UndoAsync(NotePage notePage, bool isRightSide = false);
        void RedoAsync(NotePage notePage, bool isRightSide = false);
        bool IsUsedInMeeting { get; }
        void ScreenSharingRequestUndoAsync();
        void ScreenSharingRequestRedoAsync();
    }
}
