/*
 * Manages one link-setting notification and the short status messages around it.
 * SetLinkNotification builds the notification view model once, subscribes to its link, unlink,
 * cancel and closed events, and queues its window on the WPF dispatcher. Later calls only change
 * the requester and update LinkExist. The link and unlink buttons are passed outward as
 * SetLinkEvent and ReleaseLinkEvent, with this model as sender. CloseLinkSettingNotification
 * raises CloseLinkNotificationEvent, then on the dispatcher detaches the handlers and clears the
 * field, so the next SetLinkNotification builds a fresh notification.
 */
using System;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.Utilities;
using PR = MelviNor.Client.Desktop.Application.Resources.Strings;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class LinkModel : UIFramework.ModelBase
    {
        /// <summary>
        /// The single live link-setting notification; null means none is open, and both
        /// SetLinkNotification and CloseLinkSettingNotification branch on it.
        /// </summary>
        private LinkSettingNotifyMessageViewModel linkSettingnotification;
        /// <summary>
        /// The object that last asked for the notification, kept so that a different caller taking
        /// over can reset the previous requester's button.
        /// </summary>
        private object linkNotificationRequester = null;
        public event EventHandler ReleaseLinkEvent;
        public event EventHandler SetLinkEvent;
        public event EventHandler CloseLinkNotificationEvent;
        public LinkModel()
        {

        }
        public void SetLinkNotification(object sender, bool linkExist)
        {
            if (linkSettingnotification == null)
            {
                linkNotificationRequester = sender;
                string content = PR.Link_Editing;
                string IconPath = "/MelviNor;component/Resources/noVideo.png";
                linkSettingnotification = new LinkSettingNotifyMessageViewModel(content, linkExist, IconPath);
                linkSettingnotification.LinkInvokeEvent += notification_LinkInvokeEvent;
                linkSettingnotification.CancelInvokeEvent += linkSettingnotification_CancelInvokeEvent;
                linkSettingnotification.UnlinkInvokeEvent += notification_UnlinkInvokeEvent;
                linkSettingnotification.Closed += linkSettingnotification_Closed;
                // The view model is assigned before this queued work runs, so a second call
                // arriving before the window appears takes the else branch instead of making a
                // second window.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MeetingNotificationWindow window = new MeetingNotificationWindow(linkSettingnotification);
                    (System.Windows.Application.Current as App).notificationWindow.AddNotification(window);
                }));
            }
            else
            {
                // When a new sender takes over and the previous requester was an InkModel, its
                // set-link button is unchecked; other requester types are left unchanged.
                if (linkNotificationRequester != null && linkNotificationRequester != sender)
                {
                    if (linkNotificationRequester is InkModel inkModel)
                    {
                        inkModel.IsSetLinkButtonChecked = false;
                    }
                }
                linkNotificationRequester = sender;
                linkSettingnotification.LinkExist = linkExist;
            }
        }

        private void linkSettingnotification_CancelInvokeEvent(object sender, EventArgs e)
        {
            // Cancel only shows the "setting mode closed" message; it does not close the
            // notification itself.
            LinkMessageNotification(LinkMessageItem.Canceled);
        }

        private void linkSettingnotification_Closed(object sender, EventArgs e)
        {
            // Passing false means closing from the notification itself shows no cancel message.
            CloseLinkSettingNotification(false);
        }

        private void notification_UnlinkInvokeEvent(object sender, EventArgs e)
        {
            EventHandlerHelper.RaiseEvent(this.ReleaseLinkEvent, this);
        }

        private void notification_LinkInvokeEvent(object sender, EventArgs e)
        {
            EventHandlerHelper.RaiseEvent(this.SetLinkEvent, this);
        }

        public void CloseLinkSettingNotification(bool showCancleMessage = false)
        {
            if (linkSettingnotification == null)
            {
                return;
            }
            // The event is raised synchronously, before the cleanup below, which is only queued.
            EventHandlerHelper.RaiseEvent(this.CloseLinkNotificationEvent, this);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // This is checked again because two close calls can both queue cleanup; only the
                // first finds a notification, and the second does nothing. Closed is detached
                // before Close() so that no Closed raised by Close() calls back into this method.
                if (linkSettingnotification != null)
                {
                    linkSettingnotification.LinkInvokeEvent -= notification_LinkInvokeEvent;
                    linkSettingnotification.UnlinkInvokeEvent -= notification_UnlinkInvokeEvent;
                    linkSettingnotification.CancelInvokeEvent -= linkSettingnotification_CancelInvokeEvent;
                    linkSettingnotification.Closed -= linkSettingnotification_Closed;
                    linkSettingnotification.Close();
                    linkSettingnotification = null;
                    if (showCancleMessage)
                    {
                        LinkMessageNotification(LinkMessageItem.Canceled);
                    }
                }
            }));
        }

        /// <summary>
        /// Each message kind maps to one string resource. A kind not listed leaves content null,
        /// and nothing is shown.
        /// </summary>
        public void LinkMessageNotification(LinkMessageItem e)
        {
            string content = null;
            string IconPath = "/MelviNor;component/Resources/noVideo.png";
            string BGThemeColor = "#E9E9E9";

            switch (e)
            {
                case LinkMessageItem.Completed:
                    content = PR.Link_Completed;
                    break;
                case LinkMessageItem.NoFileFailed:
                    content = PR.Cannot_Set_Link;
                    break;
                case LinkMessageItem.RemoveSuccessed:
                    content = PR.Link_Removed;
                    break;
                case LinkMessageItem.SettingFailed:
                    content = PR.Link_Failed;
                    break;
                case LinkMessageItem.Canceled:
                    content = PR.Link_Close_Setting_Mode;
                    break;
            }

            if (content != null)
            {
                DeviceStateNotifyMessageViewModel Notification = new DeviceStateNotifyMessageViewModel
                (
                    content,
                    IconPath,
                    BGThemeColor
                );

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MeetingNotificationWindow window = new MeetingNotificationWindow(Notification);
                    (System.Windows.Application.Current as App).notificationWindow.AddNotification(window);
                }));
            }
        }
    }
}
