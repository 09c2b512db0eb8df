namespace MelviNor.Client.MeetingController.Data
{
	/// <summary>
	/// Only Unknown is pinned; Success, NoRights and ServerError get 1, 2 and 3 by their order.
	/// </summary>
	public enum RequestCollaborateResult
	{
		/// <summary>
		/// Unknown result.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Successfully request to collaborate.
		/// </summary>
		Success,

		/// <summary>
		/// Has no rights to request collaborate.
		/// </summary>
		NoRights,

		/// <summary>
		/// Server error.
		/// </summary>
		ServerError,
	}
}
