/*
 * Result codes for note, note page, meeting-mode, raise-hand and presenter operations, plus video
 * control modes. Each result enum starts with Unknown as zero, the default of an unassigned value,
 * and Success as one.
 */
namespace MelviNor.Client.MeetingController.Data
{
	public enum AddNoteResult
	{
		Unknown = 0,
		Success = 1,
		InvalidOriginalId = 2,
		NoRights = 3,
		ServerError = 4,
	}

	public enum AddNotePageResult
	{
		Unknown = 0,
		Success = 1,
		InvalidNoteId = 2,
		NoRights = 3,
		/// <summary>
		/// PageLimit sits between NoRights and ServerError, so ServerError is 5 here but 4 in the
		/// other note enums.
		/// </summary>
		PageLimit = 4,
		ServerError = 5,
	}

	public enum DeleteNotePageResult
	{
		Unknown = 0,
		Success = 1,
		InvalidParameter = 2,
		NoRights = 3,
		ServerError = 4,
	}

	public enum UpdateNotePageItemsResult
	{
		Unknown = 0,
		Success = 1,
		InvalidParameter = 2,
		NoRights = 3,
		ServerError = 4,
	}

	public enum ChangeMeetingModeResult	
	{
		Unknown = 0,
		Success = 1,
		NoRights = 2,
		ServerError = 3,
	}

	public enum VideoControlMode
    {
        /// <summary>
        /// None is the zero value here rather than Unknown.
        /// </summary>
        None = 0,
        DesignateMode = 1,
        FollowTalkerMode = 2,
    }

    public enum RaiseHandResult
    {
        Unknown = 0,
        Success = 1,
        MeetingNotStarted = 2,
        /// <summary>
        /// Members after MeetingNotStarted take implicit values, so this is 3, IsPresenter 4 and
        /// HasExistingRaiseHandRequest 5.
        /// </summary>
        IsFacilitator,
        IsPresenter,
        HasExistingRaiseHandRequest,
    }

    public enum CancelRaiseHandResult
    {
        Unknown = 0,
        Success = 1,
        MeetingNotStarted = 2,
        /// <summary>
        /// Implicitly numbered from 3 onward, like the raise-hand results.
        /// </summary>
        InvalidTargetParticipant,
        HasNoRightToCancel,
        HasNoExistingRaiseHandRequest,
    }

    public enum ApproveRaiseHandResult
    {
        Unknown = 0,
        Success = 1,
        MeetingNotStarted = 2,
        InvalidTargetParticipant,
        HasNoRightToApprove,
        HasNoExistingRaiseHandRequest,
    }

    public enum DirectNominatePresenterResult
    {
        Unknown = 0,
        Success = 1,
        MeetingNotStarted = 2,
        InvalidTargetParticipant,
        HasNoRightToDirectNominate,
        NotJoinedTargetParticipant,
    }

    public enum FinishPresenterRaiseHandResult
    {
        Unknown = 0,
        Success = 1,
        MeetingNotStarted = 2,
        InvalidTargetParticipant,
        HasNoRightToFinish,
        NotCurrentlyRaiseHandPresenting,
    }
}
