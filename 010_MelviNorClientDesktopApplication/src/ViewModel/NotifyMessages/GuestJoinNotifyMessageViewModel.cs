/*
 * Backs the notification shown when a guest asks to join. It formats a title from the given name
 * and a message that includes the guest's email when one is known. It exposes Accept and Reject
 * commands; each raises its matching event with this view model as sender and then closes the
 * notification, so listeners must subscribe before the user can act.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Utilities;
using System.Windows.Input;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages
{
    internal class GuestJoinNotifyMessageViewModel : NotifyMessageViewModel
    {

        #region ICommands

        private ICommand accept;
        public ICommand Accept
        {
            get
            {
                // The command is built on first read and then cached, so every binding shares one
                // instance. The event is raised before Close is called, so handlers run first.
                return accept ?? (accept = new RelayCommand(p =>
                {
                    EventHandlerHelper.RaiseEvent(AcceptInvokeEvent, this);
                    this.Close();
                }));
            }
        }

        private ICommand reject;
        public ICommand Reject
        {
            get
            {
                return reject ?? (reject = new RelayCommand(p =>
                {
                    EventHandlerHelper.RaiseEvent(RejectInvokeEvent, this);
                    this.Close();
                }));
            }
        }

        #endregion

        #region Properties

        public GuestParticipant Participant { get; private set; }
        public string Name { get; private set; }
        public string GuestMessage { get; private set; }

        #endregion

        #region Events

        public event EventHandler AcceptInvokeEvent;
        public event EventHandler RejectInvokeEvent;

        #endregion

        #region CTOR

        public GuestJoinNotifyMessageViewModel(GuestParticipant participant, string name) : base(string.Format(Strings.Notification_GuestName, name))
        {
            Participant = participant;
            Name = name;

            // A null or empty email formats the message with an empty string. Otherwise the email
            // is inserted wrapped in angle brackets.
            if (String.IsNullOrEmpty(participant.User.Email))
            {
                GuestMessage = string.Format(Strings.Notification_GuestMessage, String.Empty);
            }
            else
            {
                GuestMessage = string.Format(Strings.Notification_GuestMessage, string.Format("<{0}>", participant.User.Email));
            }
        }


        #endregion
    }
}
