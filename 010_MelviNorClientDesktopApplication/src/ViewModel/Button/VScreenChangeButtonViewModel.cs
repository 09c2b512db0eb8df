/*
 * Cycles the video panel size through AutoHide, Small, Medium, Large and MenuOnly on each click
 * and applies the new size to the owning VoiceControlViewModel. The click command calls DoClick,
 * which picks the next size and assigns CurrentScreenType. The setter guards the change and logs
 * it, and CurrentScreenTypeChanged then switches video receiving and panel visibility.
 */
using System.Windows;
using System.Windows.Input;

using BellaVo.ViewModels.Button;

using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    class VScreenChangeButtonViewModel : ButtonViewModelBase
    {
        private VPanelSizeType currentScreenType = VPanelSizeType.AutoHide;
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
        /// <summary>
        /// Gates the click command; it starts true.
        /// </summary>
        private bool _canClick = true;
        private bool CanClick
        {
            get { return _canClick; }
            set { _canClick = value; }
        }

        /// <summary>
        /// Event data carrying one chosen VPanelSizeType.
        /// </summary>
        public class ScreenTypeArgs : System.EventArgs
        {
            public VPanelSizeType ScreenType;

            public ScreenTypeArgs(VPanelSizeType screenType)
            {
                ScreenType = screenType;
            }
        }

        public VScreenChangeButtonViewModel(VoiceControlViewModel vmodel)
        {
            vModel = vmodel;

            // The button starts in its on mode, with its label from Strings.VPanel_S and the
            // panel-size tooltip from the localized strings.
            IsButtonModeOn = true;

            ContentText = Strings.VPanel_S;
            ToolTip = Strings.ChangeVidyoPanelSizeButton_Tooltip;
        }

        public override ICommand ClickCommand
        {
            // Overrides the base command so clicks go to DoClick and are allowed while CanClick is
            // true.
            get { return _clickCommand ?? (_clickCommand = new RelayCommand(param => DoClick(), param => CanClick)); }
        }

        public VPanelSizeType CurrentScreenType
        {
            get { return currentScreenType; }
            set
            {
                if (currentScreenType == value)
                {
                    return;
                }
                // While the video conference view is visible and the size is AutoHide, every
                // change is refused, so a click leaves the panel at AutoHide.
                if (vModel.VideoConferenceView != null && vModel.VideoConferenceView.Visibility == Visibility.Visible && currentScreenType == VPanelSizeType.AutoHide)
                {
                    return;
                }
                currentScreenType = value;
                App.logger.InfoFormat("CurrentScreenType:{0}", currentScreenType.ToString());
                CurrentScreenTypeChanged();
                OnPropertyChanged("CurrentScreenType");
            }
        }

        void CurrentScreenTypeChanged()
        {
            // MenuOnly disables video receiving, recounts videos, and collapses the MicSpkEnrgy
            // and SelfScrnChangeBtn stack panels; every other size makes both panels visible
            // again.
            if (currentScreenType == VPanelSizeType.MenuOnly)
            {
                vModel.VoiceControlModel.SetVideoReceiveStatus(Model.VideoReceiveStatus.Disable, true);
                vModel.SetVideoCount();
                vModel.MicSpkEnrgyStackPanelVisibility = Visibility.Collapsed;
                vModel.SelfScrnChangeBtnStackPanelVisibility = Visibility.Collapsed;
            }
            else
            {
                // Main video is re-enabled unless the model reports both being app-share host and
                // sharing. Example: a host with sharing on keeps its main video state, while a
                // host with sharing off gets video enabled.
                if (!vModel.VoiceControlModel.IsAppShareHost || !vModel.VoiceControlModel.IsShareOn)
                {
                    vModel.VoiceControlModel.CurrentMainVideoReceiveStatus = Model.VideoReceiveStatus.Enable;
                    vModel.VoiceControlModel.SetMainVideoDirection(true);
                }
                vModel.SetVideoCount();
                vModel.MicSpkEnrgyStackPanelVisibility = Visibility.Visible;
                vModel.SelfScrnChangeBtnStackPanelVisibility = Visibility.Visible;
            }
        }

        void DoClick()
        {
            IsButtonModeOn = true;

            // The order wraps, so MenuOnly goes back to AutoHide; an unlisted value leaves the
            // size as it is.
            switch (CurrentScreenType)
            {
                case VPanelSizeType.AutoHide:
                    CurrentScreenType = VPanelSizeType.Small;
                    break;
                case VPanelSizeType.Small:
                    CurrentScreenType = VPanelSizeType.Medium;
                    break;
                case VPanelSizeType.Medium:
                    CurrentScreenType = VPanelSizeType.Large;
                    break;
                case VPanelSizeType.Large:
                    CurrentScreenType = VPanelSizeType.MenuOnly;
                    break;
                case VPanelSizeType.MenuOnly:
                    CurrentScreenType = VPanelSizeType.AutoHide;
                    break;
                default:
                    break;
            }
        }
    }
}
