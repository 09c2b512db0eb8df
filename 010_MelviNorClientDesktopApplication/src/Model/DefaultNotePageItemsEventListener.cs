/*
 * Stands in where no note page item handling is wanted: it reports no participant mode, allows
 * note page items to be updated, and says it is not used in a meeting. Every sync, undo, redo and
 * screen-sharing request does nothing. Handlers added to PropertyChanged are discarded, so
 * subscribers never hear from it. The async methods finish at once, because they only await a task
 * that is already complete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using ProtoBuf.Message;
using NotePage = MelviNor.Client.Desktop.Application.Model.Data.NotePage;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal class DefaultNotePageItemsEventListener : INotePageItemsEventListener
    {
        /// <summary>
        /// Null stands for having no participant mode, so code reading this through the interface
        /// sees null.
        /// </summary>
        public ParticipantMode ParticipantMode { get { return null; } }

        public bool CanUpdateNotePageItems
        {
            get { return true; }
        }

        public void OnUserOperated(bool isPan = false)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Neither onSuccess nor revertAction is invoked, so a caller waiting on either callback
        /// gets no signal.
        /// </summary>
        public void SyncUpdateNotePageItems(NotePage notePage, List<NoteOperation> noteOperations, Action onSuccess, Action revertAction, bool isRightSide = false)
        {
        }

        public async void UndoAsync(NotePage notePage, bool isRightSide = false)
        {
            await Task.FromResult(0);
        }

        public async void RedoAsync(NotePage notePage, bool isRightSide = false)
        {
            await Task.FromResult(0);
        }


        public bool IsUsedInMeeting { get { return false; } }

        public async void ScreenSharingRequestUndoAsync()
        {
            await Task.FromResult(0);
        }
        public async void ScreenSharingRequestRedoAsync()
        {
            await Task.FromResult(0);
        }
    }
}
