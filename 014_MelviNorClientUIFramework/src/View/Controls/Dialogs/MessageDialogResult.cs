/*
 * Seventeen dialog outcome values numbered 0 to 16 in declaration order.
 */
namespace MelviNor.Client.UIFramework.View.Controls.Dialogs
{
    public enum MessageDialogResult
    {
        Negative,
        Affirmative,
        FirstAuxiliary,
        SecondAuxiliary,
        /// <summary>
        /// OK (4) and OkButton (5) are distinct values and never compare equal.
        /// </summary>
        OK,
        OkButton,
        Cancel,
        AllParticipant,
        UpdatedParticipant,
        DoNotSend,
        SubmitSendMailResultAndDeleteMeeting,
        SubmitCommentSendMailDeleteMeeting,
        DeleteMeetingAffirmative,
        DeleteMeetingNegative,
        CloseMeetingKeyPanel,
        UpdateNewOwner,
        CancelUpdateNewOwner,
    }
}
