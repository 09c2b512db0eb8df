/*
 * Cycles the self-view between Small, Large and Off on each click. It keeps the button image, the
 * on-mode flag and the owner's self-view text visibility in step. Assigning CurrentSelfViewStatus
 * updates the visuals, stores the status in the SelfView setting and saves settings; assigning the
 * same status does nothing.
 */
using System.Windows;
using System.Windows.Input;
using Properties = MelviNor.Client.Desktop.Application.Properties;
using BellaVo.ViewModels.Button;
using UIFramework = MelviNor.Client.UIFramework;
using Model = MelviNor.Client.Desktop.Application.Model;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    class VSelfViewButtonViewModel : ButtonViewModelBase
    {
        const int SELF_VIEW_DISABLED = 0;
        const int SELF_VIEW_SMALL = 1;
        const int SELF_VIEW_LARGE = 2;

        /// <summary>
        /// Starts at Small, matching the small image set in the constructor.
        /// </summary>
        private Model.Agent.SelfViewStatus currentSelfViewStatus = Model.Agent.SelfViewStatus.Small;
        VoiceControlViewModel vModel;
        private string _toolTip;
        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    OnPropertyChanged("ToolTip");
                }
            }
        }

        public VSelfViewButtonViewModel(VoiceControlViewModel model)
        {
            IsButtonModeOn = true;
            vModel = model;

            ButtonImage = "../Resources/selfView_small.png";
            ToolTip = Resources.Strings.ChangeSelfViewSizeButton_Tooltip;
        }

        public Model.Agent.SelfViewStatus CurrentSelfViewStatus
        {
            get { return currentSelfViewStatus; }
            set
            {
                if (currentSelfViewStatus != value)
                {
                    currentSelfViewStatus = value;
                    ChangeSelfViewInformation();
                    // Saved as the enum's name, for example "Large".
                    Properties.Settings.Default.SelfView = CurrentSelfViewStatus.ToString();
                    App.SaveSettings();
                    OnPropertyChanged("CurrentSelfViewStatus");
                }
            }
        }

        bool _canClick = true;
        private bool CanClick
        {
            get { return _canClick; }
            set { _canClick = value; }
        }

        public override ICommand ClickCommand
        {
            // Overrides the base command so clicks run DoClick while CanClick is true, which it is
            // from the start.
            get { return _clickCommand ?? (_clickCommand = new UIFramework.RelayCommand(param => DoClick(), param => CanClick)); }
        }

        void DoClick()
        {
            // The order is Small to Large, Large to Off, and Off back to Small; returning to Small
            // also calls RefreshMyImage on the video model. Any other status is left unchanged.
            if (currentSelfViewStatus == Model.Agent.SelfViewStatus.Small)
            {
                // change status to large
                CurrentSelfViewStatus = Model.Agent.SelfViewStatus.Large;
            }
            else if (currentSelfViewStatus == Model.Agent.SelfViewStatus.Large)
            {
                // change status to disabled (off)
                CurrentSelfViewStatus = Model.Agent.SelfViewStatus.Off;
            }
            else if (currentSelfViewStatus == Model.Agent.SelfViewStatus.Off)
            {
                // change status to small
                CurrentSelfViewStatus = Model.Agent.SelfViewStatus.Small;
                vModel.VideoInternalModel.RefreshMyImage();
            }

            // Reapplies the visuals for the resulting status; the setter has already done so when
            // the status changed.
            ChangeSelfViewInformation();
        }

        void ChangeSelfViewInformation()
        {
            // Only Small shows the self-view text. Off also turns the button mode off, while Small
            // and Large keep it on.
            if (currentSelfViewStatus == Model.Agent.SelfViewStatus.Small)
            {
                ButtonEnable = true;
                ButtonImage = "../Resources/selfView_small.png";
                IsButtonModeOn = true;
                vModel.SelfViewTextVisibility = Visibility.Visible;
            }
            else if (currentSelfViewStatus == Model.Agent.SelfViewStatus.Off)
            {
                ButtonEnable = true;
                ButtonImage = "../Resources/selfView_off.png";
                IsButtonModeOn = false;
                vModel.SelfViewTextVisibility = Visibility.Collapsed;
            }
            else if (currentSelfViewStatus == Model.Agent.SelfViewStatus.Large)
            {
                ButtonEnable = true;
                ButtonImage = "../Resources/selfView_large.png";
                IsButtonModeOn = true;
                vModel.SelfViewTextVisibility = Visibility.Collapsed;
            }
        }
    }
}
