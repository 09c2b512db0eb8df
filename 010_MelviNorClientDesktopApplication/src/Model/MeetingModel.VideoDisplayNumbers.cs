using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Security.AccessControl;
using log4net;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.SharpCardReader;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.UIFramework.View.Controls.Notifications;
using Windows = System.Windows;




using Formatting = Newtonsoft.Json.Formatting;
using System.Net.Sockets;
using System.Web.UI;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Ink;

using Application = System.Windows.Application;
using Window = System.Windows.Window;




namespace MelviNor.Client.Desktop.Application.Model
{
    internal partial class MeetingModel
    {
        /// <summary>
        /// Mirrors the server's display-number settings into bindable properties. The "same
        /// facilitator" flag is derived here rather than sent, so it is true exactly when both
        /// numbers are equal. For example, facilitator 2 and participant 2 check it, while 2 and 3
        /// clear it.
        /// </summary>
        private void Mc_VideoDisplayNumberForControlNotificationReceived(object sender, VideoDisplayNumberForControlNotificationEventArgs e)
        {
            // The flag is set before the numbers. Bindings see it change first, while the two
            // number properties still hold their previous values.
            if (e.FacilitatorNumber == e.ParticipantNumber)
            {
                SameFacilitatorIsChecked = true;
            }
            else
            {
                SameFacilitatorIsChecked = false;
            }

            // The casts are unchecked. A value above int.MaxValue wraps to a negative number
            // instead of throwing.
            DisplayNumberForFacilitator = (int)e.FacilitatorNumber;
            DisplayNumberForParticipant = (int)e.ParticipantNumber;
        }

        /// <summary>
        /// The initial value is stored apart from the live DisplayNumberForFacilitator.
        /// Notifications from the server update only the live property, so this value holds until
        /// something assigns it directly.
        /// </summary>
        public int InitialDisplayNumberForFacilitator
        {
            get { return initialDisplayNumberForFacilitator; }
            set
            {
                // PropertyChanged is raised only on a real change. Assigning the same number again
                // does not refresh bindings.
                if (initialDisplayNumberForFacilitator != value)
                {
                    initialDisplayNumberForFacilitator = value;
                    OnPropertyChanged(nameof(InitialDisplayNumberForFacilitator));
                }
            }
        }

        /// <summary>
        /// This mirrors InitialDisplayNumberForFacilitator and has the same equality guard before
        /// it notifies.
        /// </summary>
        public int InitialDisplayNumberForParticipant
        {
            get { return initialDisplayNumberForParticipant; }
            set
            {
                if (initialDisplayNumberForParticipant != value)
                {
                    initialDisplayNumberForParticipant = value;
                    OnPropertyChanged(nameof(InitialDisplayNumberForParticipant));
                }
            }
        }

        /// <summary>
        /// Mc_VideoDisplayNumberForControlNotificationReceived writes this property on every
        /// notification. Because of the guard, a repeated value raises nothing.
        /// </summary>
        public int DisplayNumberForFacilitator
        {
            get { return displayNumberForFacilitator; }
            set
            {
                if (displayNumberForFacilitator != value)
                {
                    displayNumberForFacilitator = value;
                    OnPropertyChanged(nameof(DisplayNumberForFacilitator));
                }
            }
        }

        /// <summary>
        /// Mc_VideoDisplayNumberForControlNotificationReceived writes this property together with
        /// DisplayNumberForFacilitator. Each one raises its own notification.
        /// </summary>
        public int DisplayNumberForParticipant
        {
            get { return displayNumberForParticipant; }
            set
            {
                if (displayNumberForParticipant != value)
                {
                    displayNumberForParticipant = value;
                    OnPropertyChanged(nameof(DisplayNumberForParticipant));
                }
            }
        }

        /// <summary>
        /// This is derived by Mc_VideoDisplayNumberForControlNotificationReceived, but it also has
        /// a public setter. A binding can change it without either display number changing.
        /// </summary>
        public bool SameFacilitatorIsChecked
        {
            get { return sameFacilitatorIsChecked; }
            set
            {
                if (sameFacilitatorIsChecked != value)
                {
                    sameFacilitatorIsChecked = value;
                    OnPropertyChanged(nameof(SameFacilitatorIsChecked));
                }
            }
        }
    }
}
