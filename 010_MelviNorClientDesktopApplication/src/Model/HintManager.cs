/*
 * Single shared store of on-screen help hints, each a Hint whose IsVisible the views bind to.
 * Hints are addressed by the names of their public Hint properties, found through reflection. Load
 * takes a ';'-separated list of names and hides them, and GetDisplayedHintsString writes the names
 * of currently hidden hints back in that same form, so the two round-trip a saved setting. Load
 * also subscribes to DialogManager's open and close events so IsDialogOpen tracks whether a dialog
 * is showing. SetAll, FlipAll and the two commands switch hints in bulk, and SwitchHint toggles
 * one.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.Model
{
    class HintManager : ModelBase
    {
        #region Hints
        Hint meetingParticipantButtonHelp = new Hint(true);
        Hint meetingNormalParticipantVideoHelp = new Hint(true);
        Hint voiceDeviceWizardSpeakerHelp = new Hint(false);
        Hint voiceDeviceWizardVoiceTestButtonHelp = new Hint(false);
        Hint iECaptureButtonHelp = new Hint(true);
        Hint startIEButtonHelp = new Hint(true);
        Hint dragDropParticipantsHelp = new Hint(true);
        Hint useWindowsCommunicationDeviceHelp = new Hint(true);
        Hint aboutMeetingKeyURLHelp = new Hint(true);
        Hint meetingKeySaveHelp = new Hint(true);

        #endregion

        /// <summary>
        /// Last value passed to SetAll and the base for FlipAll. It starts false, so the first
        /// FlipAll shows all. SwitchHint and Load do not update it.
        /// </summary>
        bool showedAll = false;

        /// <summary>
        /// Created with the class, so every caller shares this one set of Hint objects and their
        /// visibility.
        /// </summary>
        static HintManager instance = new HintManager();

        public static HintManager Instance
        {
            get
            {
                return instance;
            }
        }

        ICommand hideAllCommand = null;
        /// <summary>
        /// Created on first read and then cached, so bindings always get the same command object.
        /// Its parameter is ignored.
        /// </summary>
        public ICommand HideAllCommand
        {
            get
            {
                if (hideAllCommand == null)
                {
                    this.hideAllCommand = new RelayCommand(p =>
                    {
                        SetAll(false);
                    });
                }
                return hideAllCommand;
            }
        }
        ICommand showAllCommand = null;
        public ICommand ShowAllCommand
        {
            get
            {
                if (showAllCommand == null)
                {
                    this.showAllCommand = new RelayCommand(p =>
                    {
                        SetAll(true);
                    });
                }
                return showAllCommand;
            }
        }
        /// <summary>
        /// Set through ModelBase.SetProperty with its property name, from the DialogManager
        /// handlers that Load hooks up.
        /// </summary>
        bool isDialogOpen = false;
        public bool IsDialogOpen
        {
            get
            {
                return isDialogOpen;
            }
            set
            {
                SetProperty(ref isDialogOpen, value, "IsDialogOpen");
            }
        }

        public Hint MeetingParticipantButtonHelp
        {
            get
            {
                return this.meetingParticipantButtonHelp;
            }
        }
        public Hint MeetingNormalParticipantVideoHelp
        {
            get
            {
                return this.meetingNormalParticipantVideoHelp;
            }
        }
        public Hint VoiceDeviceWizardSpeakerHelp
        {
            get
            {
                return this.voiceDeviceWizardSpeakerHelp;
            }
        }
        public Hint VoiceDeviceWizardVoiceTestButtonHelp
        {
            get
            {
                return this.voiceDeviceWizardVoiceTestButtonHelp;
            }
        }
        public Hint IECaptureButtonHelp
        {
            get
            {
                return this.iECaptureButtonHelp;
            }
        }
        public Hint StartIEButtonHelp
        {
            get
            {
                return this.startIEButtonHelp;
            }
        }
        public Hint DragDropParticipantsHelp
        {
            get
            {
                return this.dragDropParticipantsHelp;
            }
        }
        public Hint UseWindowsCommnunicationDeviceHelp
        {
            get
            {
                return this.useWindowsCommunicationDeviceHelp;
            }
        }
        public Hint AboutMeetingKeyURLHelp
        {
            get
            {
                return this.aboutMeetingKeyURLHelp;
            }
        }
        public Hint MeetingKeySaveHelp
        {
            get
            {
                return this.meetingKeySaveHelp;
            }
        }

        /// <summary>
        /// Looks up a public instance property by exact, case-sensitive name and accepts it only if
        /// its type is Hint. "StartIEButtonHelp" succeeds, while the field name "startIEButtonHelp"
        /// or a non-Hint property such as "IsDialogOpen" returns false with a null hint.
        /// </summary>
        bool TryParse(string name, out Hint hint)
        {
            var property = this.GetType()
                .GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty);

            if (property == null || property.PropertyType != typeof(Hint))
            {
                hint = null;
                return false;
            }

            hint = (Hint)property.GetValue(this);
            return true;
        }

        /// <summary>
        /// Unknown names are ignored rather than throwing.
        /// </summary>
        public void SwitchHint(string name)
        {
            Hint hint;
            if (TryParse(name, out hint))
            {
                hint.IsVisible = !hint.IsVisible;
            }
        }

        /// <summary>
        /// Each call adds the DialogManager handlers again, and a null displayedHints throws on
        /// Split.
        /// </summary>
        public void Load(string displayedHints)
        {
            DialogManager.DialogOpened += DialogManager_DialogShowedEvent;
            DialogManager.DialogClosed += DialogManager_DialogClosedEvent;
            // "StartIEButtonHelp;;DragDropParticipantsHelp;" hides those two hints. The empty
            // entry and trailing ';' are dropped, and unknown names are skipped.
            foreach (var n in displayedHints.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Hint hint;
                if (TryParse(n, out hint))
                {
                    hint.IsVisible = false;
                }
            }
        }
        private void DialogManager_DialogClosedEvent(object sender, EventArgs e)
        {
            App.logger.Info("HintManager, DialogClosedEvent");
            IsDialogOpen = false;
        }

        private void DialogManager_DialogShowedEvent(object sender, EventArgs e)
        {
            App.logger.Info("HintManager, DialogShowedEvent");
            IsDialogOpen = true;
        }

        /// <summary>
        /// Covers eight of the ten hints, so AboutMeetingKeyURLHelp and MeetingKeySaveHelp keep
        /// their current visibility.
        /// </summary>
        public void SetAll(bool value)
        {
            MeetingParticipantButtonHelp.IsVisible = value;
            MeetingNormalParticipantVideoHelp.IsVisible = value;
            VoiceDeviceWizardSpeakerHelp.IsVisible = value;
            VoiceDeviceWizardVoiceTestButtonHelp.IsVisible = value;
            IECaptureButtonHelp.IsVisible = value;
            StartIEButtonHelp.IsVisible = value;
            DragDropParticipantsHelp.IsVisible = value;
            UseWindowsCommnunicationDeviceHelp.IsVisible = value;

            this.showedAll = value;
        }
        /// <summary>
        /// Uses showedAll, not the hints' actual state, so after individual SwitchHint calls one
        /// flip may not make every hint match.
        /// </summary>
        public void FlipAll()
        {
            SetAll(!this.showedAll);
        }
        /// <summary>
        /// Lists hidden hints, not visible ones, because Load reads its input as names to hide.
        /// With only DragDropParticipantsHelp hidden the result is "DragDropParticipantsHelp;",
        /// with a trailing ';'.
        /// </summary>
        public string GetDisplayedHintsString()
        {
            var s = new StringBuilder();
            var props = this.GetType()
                .GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty)
                .Where(p => p.PropertyType == typeof(Hint));

            foreach (var property in props)
            {
                var hint = (Hint)property.GetValue(this);
                // Property order comes from reflection, so the string's order is not fixed, but
                // Load does not depend on it.
                if (!hint.IsVisible)
                {
                    s.Append(property.Name).Append(";");
                }
            }
            return s.ToString();
        }
    }
}
