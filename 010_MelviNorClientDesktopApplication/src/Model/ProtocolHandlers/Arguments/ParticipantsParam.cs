/*
 * Treats a participants value as a file path: ParticipantSub is a FileSub, so it is valid only
 * when a file exists at the unquoted path; otherwise INVALID_PATH is recorded.
 */
namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class ParticipantsParam : Argument
    {
        public ParticipantsParam(string arg, string value) : base(arg)
        {
            ParticipantSub participant = new ParticipantSub(value);
            Targets.Add(participant);
            if (!participant.IsValid)
                Error.Add(new ArgumentError(ArgumentError.ErrorType.INVALID_PATH, string.Format("Invalid path: {0}", participant.ID)));
        }
    }

    public class ParticipantSub : FileSub
    {
        public ParticipantSub(string path) : base(path) { }
    }
}
