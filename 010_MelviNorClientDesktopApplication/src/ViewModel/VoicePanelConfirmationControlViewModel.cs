/*
 * Backs a voice meeting confirmation panel with join and cancel commands; both call
 * VoiceControlModel.VoiceMeetingProcess, with true for join and false for cancel.
 */
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using BellaVo.ViewModels.Button;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class VoicePanelConfirmationControlViewModel : ButtonViewModelBase
    {
        private VoiceControlModel voiceControlModel;
        /// <summary>
        /// Each command is created on the first read of its property and reused after that, so
        /// bindings always receive the same instance.
        /// </summary>
        private RelayCommand joinButtonCommand, cancelButtonCommand;

        public VoicePanelConfirmationControlViewModel(VoiceControlModel voiceControlModel)
        {
            this.voiceControlModel = voiceControlModel;
        }

        public ICommand JoinButtonCommand
        {
            get
            {
                if (this.joinButtonCommand == null)
                {
                    this.joinButtonCommand = new RelayCommand(param => this.JoinButtonDoClick());
                }

                return this.joinButtonCommand;
            }
        }

        private void JoinButtonDoClick()
        {
            App.logger.DebugFormat("VoiceMeetingProcess from JoinButtonDoClick");
            // Join passes true and the cancel path below passes false; the two log at debug and
            // info level respectively.
            this.voiceControlModel.VoiceMeetingProcess(JoinValue: true);
        }

        public ICommand CancelButtonCommand
        {
            get
            {
                if (this.cancelButtonCommand == null)
                {
                    this.cancelButtonCommand = new RelayCommand(param => this.CancelButtonDoClick());
                }

                return this.cancelButtonCommand;
            }
        }

        private void CancelButtonDoClick()
        {
            App.logger.Info("VoiceMeetingProcess from CancelButtonDoClick");
            this.voiceControlModel.VoiceMeetingProcess(JoinValue: false);
        }
    }
}
