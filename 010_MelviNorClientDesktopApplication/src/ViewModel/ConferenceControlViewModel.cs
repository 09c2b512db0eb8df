/*
 * Holds the state of a conference settings dialog: chat on or off, the video conference action,
 * the video screen size, and how many videos facilitators and participants see. Construction fills
 * both number lists with 1 up to the configured maximum per user. DoSetValue then loads the
 * current values, falling back to configuration for any left null. Linking the participant number
 * to the facilitator's disables separate editing and mirrors each facilitator change. OK converts
 * the chat checkbox state back into ChatControl, hides the view and calls Close; Cancel only hides
 * it.
 */
#region << Using >>

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;

#endregion << Using >>

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class ConferenceControlViewModel : SubViewModel
    {
        private readonly IRepository repository;

        #region << Properties >>

        /// <summary>
        /// The number lists are built here, before DoSetValue runs, because DoSetValue's default
        /// facilitator number is the last entry of FacilitatorNumberList.
        /// </summary>
        public ConferenceControlViewModel(IRepository repo)
        {
            repository = repo;
            PrepareParticipantDisplayNumber();
        }

        /// <summary>
        /// Read straight from the configuration model on each access, with no change notification.
        /// </summary>
        public bool IsChatEnabled
        {
            get { return repository.ConfigModel.IsChatEnabled; }
        }

        public bool IsConferenceForceJoinAllowed
        {
            get { return repository.ConfigModel.IsConferenceForceJoinAllowed; }
        }

        private bool isVisible;

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Three-state checkbox value; on OK a null maps back to a null ChatControl.
        /// </summary>
        private bool? isChatOn;

        public bool? IsChatOn
        {
            get { return isChatOn; }
            set
            {
                isChatOn = value;
                OnPropertyChanged("IsChatOn");
            }
        }

        private ChatControlAction? chatControl;

        public ChatControlAction? ChatControl
        {
            get { return chatControl; }
            set
            {
                chatControl = value;
                OnPropertyChanged("ChatControl");
            }
        }

        private VideoConferenceActions? selectedConferenceAction;

        public VideoConferenceActions? SelectedConferenceAction
        {
            get { return selectedConferenceAction; }
            set
            {
                selectedConferenceAction = value;
                OnPropertyChanged("SelectedConferenceAction");
            }
        }

        private VideoScreenSizeList? selectedVideoScreenSize;

        public VideoScreenSizeList? SelectedVideoScreenSize
        {
            get { return selectedVideoScreenSize; }
            set
            {
                selectedVideoScreenSize = value;
                OnPropertyChanged("SelectedVideoScreenSize");
            }
        }

        public ObservableCollection<Int32> FacilitatorNumberList { get; set; }

        public ObservableCollection<Int32> ParticipantNumberList { get; set; }

        private int selectedNumberForFacilitator;

        public int SelectedNumberForFacilitator
        {
            get { return selectedNumberForFacilitator; }
            set
            {
                // Only on a real change, and only while the lists are linked, does the participant
                // number follow. Example: linked at 2, choosing 3 sets both to 3; unlinked, the
                // participant number stays at 2.
                if (SetProperty(ref selectedNumberForFacilitator, value, "SelectedNumberForFacilitator"))
                {
                    if (IsParticipantNumberListOn)
                    {
                        SelectedNumberForParticipant = selectedNumberForFacilitator;
                    }
                }
            }
        }

        private int selectedNumberForParticipant;

        public int SelectedNumberForParticipant
        {
            get { return selectedNumberForParticipant; }
            set { SetProperty(ref selectedNumberForParticipant, value, "SelectedNumberForParticipant"); }
        }

        private bool isEnableEditingNumberForParticipant = true;

        public bool IsEnableEditingNumberForParticipant
        {
            get { return isEnableEditingNumberForParticipant; }
            set { SetProperty(ref isEnableEditingNumberForParticipant, value, "IsEnableEditingNumberForParticipant"); }
        }

        private bool isParticipantNumberListOn;

        public bool IsParticipantNumberListOn
        {
            get { return isParticipantNumberListOn; }
            set
            {
                // Any change of the link copies the facilitator number to the participant number,
                // and editing the participant number is enabled only when unlinked. Example: with
                // facilitator 4 and participant 1, turning the link on makes the participant 4.
                if (SetProperty(ref isParticipantNumberListOn, value, "IsParticipantNumberListOn"))
                {
                    IsEnableEditingNumberForParticipant = !isParticipantNumberListOn;
                    SelectedNumberForParticipant = SelectedNumberForFacilitator;
                }
            }
        }

        #endregion << Properties >>

        #region Commands

        private RelayCommand okCommand;

        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new RelayCommand(
                    p =>
                    {
                        // The view is hidden and the chat value written back before Close is
                        // called.
                        IsVisible = false;
                        UpdateSettingValues();
                        Close();
                    }));
            }
        }

        private RelayCommand cancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(
                    p =>
                    {
                        // Only hides the view; the edited fields are not written back through
                        // UpdateSettingValues.
                        IsVisible = false;
                    }));
            }
        }

        public void DoSetValue(ChatControlAction? chatControl, VideoConferenceActions? videoConferenceControl, VideoScreenSizeList? videoScreenSize, int? videoNumberForFacilitator, 
            int? videoNumberForParticipant)
        {
            // When no action is given, the configured action is used if force-joining is allowed
            // or the configured action is not Leave (the server's value for no conferencing, and
            // what an unknown value reads as). Otherwise the null is kept, so the choice stays
            // unset.
            if (!videoConferenceControl.HasValue && (repository.ConfigModel.IsConferenceForceJoinAllowed ||
                repository.ConfigModel.VideoConferenceActionValue != VideoConferenceActions.Leave))
            {
                SelectedConferenceAction = repository.ConfigModel.VideoConferenceActionValue;
            }
            else
            {
                SelectedConferenceAction = videoConferenceControl;
            }

            // A null size falls back to the configured size with no further condition.
            if (!videoScreenSize.HasValue)
            {
                SelectedVideoScreenSize = repository.ConfigModel.VideoScreenSizeValue;
            }
            else
            {
                SelectedVideoScreenSize = videoScreenSize;
            }

            // IsChatOn is true only when the action is On; Off and a null configured value both
            // give false.
            if (!chatControl.HasValue)
            {
                ChatControl = repository.ConfigModel.ChatControlValue;
                IsChatOn = ChatControl == ChatControlAction.On;
            }
            else
            {
                ChatControl = chatControl;
                IsChatOn = chatControl == ChatControlAction.On;
            }

            // When both numbers are given, they are linked only if equal. The facilitator is set
            // first and then the participant explicitly, so an unlinked participant value is kept.
            // Example: 4 and 2 unlink the lists and keep 4 and 2.
            if (videoNumberForFacilitator.HasValue && videoNumberForParticipant.HasValue)
            {
                IsParticipantNumberListOn = videoNumberForFacilitator == videoNumberForParticipant;
                SelectedNumberForFacilitator = videoNumberForFacilitator.Value;
                SelectedNumberForParticipant = videoNumberForParticipant.Value;
            }
            else
            {
                // When either number is missing, the lists are linked and the facilitator gets the
                // last and largest number, which the link keeps equal in the participant number.
                // With a maximum of 6, both become 6. An empty list makes LastOrDefault give 0.
                IsParticipantNumberListOn = true;
                SelectedNumberForFacilitator = FacilitatorNumberList.LastOrDefault();
            }
        }

        #endregion Commands

        #region << Private Methods >>

        private void UpdateSettingValues()
        {
            // Maps the three-state checkbox back: null to null, true to On, false to Off.
            if (isChatOn == null)
            {
                ChatControl = null;
            }
            else if (isChatOn != null && isChatOn == true)
            {
                ChatControl = ChatControlAction.On;
            }
            else
            {
                ChatControl = ChatControlAction.Off;
            }
        }

        private void PrepareParticipantDisplayNumber()
        {
            FacilitatorNumberList = new ObservableCollection<int>();
            ParticipantNumberList = new ObservableCollection<int>();

            // Example: a maximum of 3 gives 1, 2, 3 in both lists; a maximum of zero or less
            // leaves both lists empty.
            Int32 maxVideoCountPerUser = repository.ConfigModel.MaxVideoCountPerUser;
            for (int nIndex = 1; nIndex <= maxVideoCountPerUser; nIndex++)
            {
                FacilitatorNumberList.Add(nIndex); 
                ParticipantNumberList.Add(nIndex);
            }
        }

        #endregion << Private Methods >>
    }
}
