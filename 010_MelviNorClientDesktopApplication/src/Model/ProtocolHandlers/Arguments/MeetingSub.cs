using System;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    /// <summary>
    /// Meeting or room argument: valid when it is a GUID, as the handlers parse it. Surrounding
    /// double quotes are removed.
    /// </summary>
    public class MeetingSub : ISubArgument
    {
        public string ID { get; private set; }
        public bool IsValid { get { return Guid.TryParse(ID, out _); } }

        public MeetingSub(string id)
        {
            ID = id.StripQuotes();
        }
    }
}
