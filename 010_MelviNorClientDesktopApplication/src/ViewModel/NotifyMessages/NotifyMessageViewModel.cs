/*
 * Holds a notification message that can be closed, plus a small record pairing a participant id
 * with the message view model shown for it.
 */
using System;
using MelviNor.Client.Utilities;
using UIFramework = MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages
{
    class ShownNotificationList
    {
        public Guid ParticipantID { get; set; }
        public NotifyMessageViewModel NotifyMessageVM { get; set; }
    }

    class NotifyMessageViewModel : UIFramework.ModelBase
    {
        #region Property
        /// <summary>
        /// Fixed at construction; only the constructor sets it.
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Plain property with no change notification.
        /// </summary>
        public bool AutoClose { get; set; }
        #endregion Property

        #region Event
        public event EventHandler Closed;
        #endregion Event

        public NotifyMessageViewModel(string message)
        {
            Message = message;
        }

        #region Method
        /// <summary>
        /// Raises Closed with this instance as sender through the RaiseEvent extension.
        /// </summary>
        public void Close()
        {
            Closed.RaiseEvent(this);
        }
        #endregion Method

        #region Fields
        /// <summary>
        /// Starts at 80; the property below notifies only on a real change.
        /// </summary>
        private double height = 80;
        #endregion Fields

        #region Properties
        public double Height
        {
            get { return height; }
            set
            {
                if (height != value)
                {
                    height = value;
                    OnPropertyChanged("Height");
                }
            }
        }
        #endregion Properties
    }
}
