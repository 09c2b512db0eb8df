/*
 * Action kinds: Unknown as zero, and opening a reference file.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
	public enum CommonActionType
	{
		Unknown = 0,

        OpenReferenceFile = 1,
	}
}
