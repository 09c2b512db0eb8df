/*
 * File operation listener for working outside a meeting: it always reports independent mode, no
 * navigation and no panned sync, and it ignores share-note requests and notifications. Only the
 * visibility of the page navigation buttons can change. It starts from the saved application
 * setting and raises a change notification through SetProperty when assigned.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public class DefaultFileOperationModelEventListener : ModelBase, IFileOperationModelEventListener
    {
        /// <summary>
        /// Read once from the saved settings when the instance is created; assigning the property
        /// later does not write the setting back.
        /// </summary>
        private bool showPageNavigateButtons = Settings.Default.ShowChangePageButtonsInDocument;

        public event EventHandler OnIsIndependentModeChanged;
        private void RaiseIsIndependentModeChanged()
        {
            EventHandlerHelper.RaiseEvent(OnIsIndependentModeChanged, this);
        }

        public bool IsIndependentMode { get { return true; } }

        public bool CanNavigate { get { return false; } }
        public bool IsPannedSyncMode { get { return false; } }

        public bool ShowPageNavigateButtons { get { return showPageNavigateButtons; }  set { SetProperty(ref showPageNavigateButtons, value); } }

        public Task<RequestShowShareNoteResponseEventArgs> RequestShowShareNoteAsync() { return null; }
        public Task<RequestHideShareNoteResponseEventArgs> RequestHideShareNoteAsync() { return null; }
        /// <summary>
        /// Handlers are discarded, so these notifications never arrive.
        /// </summary>
        public event EventHandler<ShowShareNoteNotificationEventArgs> ShowShareNoteNotificationReceived { add { } remove { } }
        public event EventHandler<HideShareNoteNotificationEventArgs> HideShareNoteNotificationReceived { add { } remove { } }
    }
}
