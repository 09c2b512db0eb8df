/*
 * View model for editing the two remarks of one self-booking participant in a panel that becomes
 * visible on construction. The constructor keeps a clone as a baseline. The update command sends
 * the baseline and the edited remarks for this meeting and user to the API, then applies the
 * returned remarks to both copies. The cancel command restores the remarks from the baseline and
 * hides the panel.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class SelfBookingParticipantViewModel : ModelBase
    {
        #region Members   

        private Repository repository;

        private string MeetingIdStr;
        /// <summary>
        /// Baseline remarks, refreshed only after a successful update.
        /// </summary>
        private SelfBookingParticipant originalSelfBookingParticipant;
        private SelfBookingParticipant selfBookingParticipant;        
        private RelayCommand copyToClipboardCommand;
        private RelayCommand updateDetailsCommand;
        private RelayCommand cancelCommand;        
        private Visibility panelVisibility = Visibility.Collapsed;
        /// <summary>
        /// Shared by all instances; with animations off, the progress dialog opens and closes
        /// without transition.
        /// </summary>
        private static MetroDialogSettings progressDialogSettings = new MetroDialogSettings() { AnimateHide = false, AnimateShow = false };

        #endregion

        #region Constructor

        public SelfBookingParticipantViewModel(SelfBookingParticipant participant, Repository repo, string meetingIdStr)
        {
            // The clone is taken before the participant is bound. Update sends it as the previous
            // remarks, and cancel restores from it.
            this.originalSelfBookingParticipant = (SelfBookingParticipant)participant.Clone();
            this.SelfBookingParticipant = participant;
            this.repository = repo;
            this.PanelVisibility = Visibility.Visible;
            this.MeetingIdStr = meetingIdStr;
        }

        #endregion //Constructor



        #region Properties

        public SelfBookingParticipant SelfBookingParticipant
        {
            get { return this.selfBookingParticipant; }
            set { this.SetProperty(ref this.selfBookingParticipant, value, nameof(SelfBookingParticipant)); }
        }

        public Visibility PanelVisibility
        {
            get { return this.panelVisibility; }
            set { this.SetProperty(ref this.panelVisibility, value, nameof(PanelVisibility)); }
        }
        public ICommand CopyToClipboardCommand
        {
            get
            {
                // A parameter that is not a string reaches the helper as null.
                return copyToClipboardCommand ?? (copyToClipboardCommand = new RelayCommand(p =>ClipboardHelper.CopyTextToClipboard(p as string)));
            }
        }


        public ICommand UpdateDetailsCommand
        {
            get
            {
                return updateDetailsCommand ?? (updateDetailsCommand = new RelayCommand(async p =>
                {
                    // The false argument makes the progress dialog non-cancellable.
                    var progress = await DialogManager.ShowProgressAsync(string.Empty, Strings.UPDATING, false, null, progressDialogSettings);

                    var previous = SelfBookingUser.ToRemarksMeta(this.originalSelfBookingParticipant.SelfBookingUser);
                    var newRemarks = SelfBookingUser.ToRemarksMeta(this.SelfBookingParticipant.SelfBookingUser);
                    // Sends both the previous and the new remarks together with the meeting id,
                    // the participant's ID and the current API user id.
                    var result = await this.repository.ApiService.PatchSelfBookingMeetingParticipantRemarks(previous, newRemarks, this.MeetingIdStr, this.SelfBookingParticipant.SelfBookingUser.ID.ToString(), this.repository.ApiService.UserID, false); 

                    // Keeps the progress dialog on screen for at least half a second after the
                    // call returns.
                    await Task.Delay(500);
                    await progress.CloseAsync();

                    // On failure, the edits stay on the bound participant and the baseline is
                    // unchanged, so cancel still reverts to the pre-edit values.
                    if (result.HasError)
                    {
                        App.logger.Info("Failed to Update Self Booking Remarks. {0}", result.Exception);
                        await TOErrorDialog.ShowError(Strings.UserDirectory_Update, result.Exception);
                        return;
                    }

                    // Updating the baseline as well means a later cancel reverts to the saved
                    // remarks, and the next update sends them as the previous ones.
                    this.originalSelfBookingParticipant.SelfBookingUser.UpdateRemarksFromMeta(result.Result);
                    this.SelfBookingParticipant.SelfBookingUser.UpdateRemarksFromMeta(result.Result);
                }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    // Only Remarks1 and Remarks2 are restored; no other participant fields are
                    // reset.
                    this.SelfBookingParticipant.SelfBookingUser.Remarks1 = this.originalSelfBookingParticipant.SelfBookingUser.Remarks1;
                    this.SelfBookingParticipant.SelfBookingUser.Remarks2 = this.originalSelfBookingParticipant.SelfBookingUser.Remarks2;
                    this.PanelVisibility = Visibility.Collapsed;
                }));
            }
        }

        #endregion
    }
}
