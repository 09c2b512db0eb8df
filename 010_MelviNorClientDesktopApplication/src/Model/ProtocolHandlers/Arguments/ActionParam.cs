/*
 * Turns the action value of a launch argument into an ActionType and marks which actions
 * ProtocolHandler hands back to its caller at startup instead of queueing. Matching is exact, so
 * the value must be the lower-case word. Any other value yields Unknown and an
 * UNRECOGNIZED_ARGUMENT error.
 */
using System;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class ActionParam : Argument
    {
        public enum ActionType
        {
            Unknown,
            Start,
            NewMeeting,
            JoinMeeting,
            EditMeeting,
            UploadFiles,
            ViewMeetingNotes,
            GuestJoinMeeting,
            JoinMeetingRoom,
            ViewMeetingRoomNotes,
            EditRoom
        }

        public ActionType Action { get; private set; }
        /// <summary>
        /// True only for start and guestjoinmeeting; for an unrecognized value it keeps its default
        /// of false.
        /// </summary>
        public bool IsFirstLaunchArgs { get; private set; }

        public ActionParam(string arg, string value) : base(arg)
        {
            // A null value matches no case and takes the default branch, as does a different
            // spelling such as "Start".
            switch (value)
            {
                case "start":
                    Action = ActionType.Start;
                    IsFirstLaunchArgs = true;
                    break;
                case "newmeeting":
                    Action = ActionType.NewMeeting;
                    IsFirstLaunchArgs = false;
                    break;
                case "joinmeeting":
                    Action = ActionType.JoinMeeting;
                    IsFirstLaunchArgs = false;
                    break;
                case "editmeeting":
                    Action = ActionType.EditMeeting;
                    IsFirstLaunchArgs = false;
                    break;
                case "uploadfiles":
                    Action = ActionType.UploadFiles;
                    IsFirstLaunchArgs = false;
                    break;
                case "viewmeetingnotes":
                    Action = ActionType.ViewMeetingNotes;
                    IsFirstLaunchArgs = false;
                    break;
                case "guestjoinmeeting":
                    Action = ActionType.GuestJoinMeeting;
                    IsFirstLaunchArgs = true;
                    break;
                case "joinmeetingroom":
                    Action = ActionType.JoinMeetingRoom;
                    IsFirstLaunchArgs = false;
                    break;
                case "viewmeetingroomnotes":
                    Action = ActionType.ViewMeetingRoomNotes;
                    IsFirstLaunchArgs = false;
                    break;
                case "editroom":
                    Action = ActionType.EditRoom;
                    IsFirstLaunchArgs = false;
                    break;
                // Errored arguments are never queued by addToQueue, and Unknown non-bulk arguments
                // are ignored by MergedArguments.Add.
                default:
                    Action = ActionType.Unknown;
                    Error.Add(new ArgumentError(ArgumentError.ErrorType.UNRECOGNIZED_ARGUMENT, "Unrecognized argument"));
                    break;
            }
        }
    }
}
