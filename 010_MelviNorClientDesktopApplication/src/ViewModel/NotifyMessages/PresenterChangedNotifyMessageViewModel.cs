/*
 * Builds the notification shown when a participant starts presenting. It passes the base class the
 * participant, a message formatted from the participant's display name, and a flag of true, where
 * the raise-hand notification passes false.
 */
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Utilities;
using MelviNor.Client.UIFramework;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages
{
    internal class PresenterChangedNotifyMessageViewModel : ParticipantBaseSystemNotifyMessageViewModel
    {
        #region CTOR
        public PresenterChangedNotifyMessageViewModel(ParticipantBase participant)
            : base(participant, string.Format(Strings.Notification_PresentingMessage, participant.User.DisplayName), true)
        {
        }
        #endregion
    }
}
