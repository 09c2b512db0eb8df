using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    /// <summary>
    /// The arguments of one launch. They come as switches ("-action joinmeeting -server host ...")
    /// or as one protocol link ("melvinor:?action=joinmeetingroom&amp;room=..."), whose query pairs
    /// are read as the same switches. Each switch is the lower-cased name of the property it sets;
    /// files and participants may be given more than once, every other switch once. Without an
    /// action the launch is a plain start.
    /// </summary>
    public class ProgramArguments
    {
        private const string ProtocolScheme = "melvinor:";

        private static readonly string[] Switches =
        {
            "action", "server", "meeting", "room", "meetingkey", "pin", "usertype", "username", "files", "participants",
            "meetingstart", "meetingend", "meetingtitle", "meetingdescription", "bulk", "accesscode", "mailaddress",
            "displayname", "language", "autojoin"
        };

        /// <summary>
        /// Every switch needs a value, so even a flag such as "-bulk" given alone is a
        /// missing-value error.
        /// </summary>
        private static readonly List<ProgramArgumentDefinition> Definitions = Switches
            .Select(s => new ProgramArgumentDefinition("-" + s, "-" + s + " <value>", s, a => a.Value != null))
            .ToList();

        public List<ArgumentError> Errors { get; private set; } = new List<ArgumentError>();
        public bool HasError { get { return Errors.Any(); } }

        public ActionParam Action { get; private set; }
        public string Server { get; private set; }
        public string Meeting { get; private set; }
        public string Room { get; private set; }
        public string MeetingKey { get; private set; }
        public string Pin { get; private set; }
        public string UserType { get; private set; }
        public string UserName { get; private set; }
        public List<string> Files { get; private set; } = new List<string>();
        /// <summary>
        /// The user ids read from the participant files, one a line.
        /// </summary>
        public List<string> Participants { get; private set; } = new List<string>();
        public DateTime? MeetingStart { get; private set; }
        public DateTime? MeetingEnd { get; private set; }
        public string MeetingTitle { get; private set; }
        public string MeetingDescription { get; private set; }
        public bool IsBulk { get; private set; }
        public string AccessCode { get; private set; }
        public string MailAddress { get; private set; }
        public string DisplayName { get; private set; }
        public string Language { get; private set; }
        public string AutoJoin { get; private set; }

        public ProgramArguments(string[] args)
        {
            // Only a single argument starting with the scheme, in any case, is read as a link. A
            // link among other arguments is not treated as one.
            string[] tokens = args.Length == 1 && args[0].StartsWith(ProtocolScheme, StringComparison.OrdinalIgnoreCase) ? FromLink(args[0]) : args;
            var given = new HashSet<string>();
            for (int i = 0; i < tokens.Length; i++)
            {
                ProgramArgumentDefinition definition = Find(tokens[i]);
                if (definition == null)
                {
                    Errors.Add(new ArgumentError(ArgumentError.ErrorType.UNRECOGNIZED_ARGUMENT, string.Format("Unrecognized argument: {0}", tokens[i])));
                    continue;
                }
                // The next token is the value only when it is not itself a switch. "-pin -room 5"
                // leaves pin without a value (reported as missing) and sets room to 5, and a value
                // that spells a switch can never be passed.
                var argument = new ProgramArgument(definition.ArgumentSwitch, i + 1 < tokens.Length && Find(tokens[i + 1]) == null ? tokens[++i] : null);
                string name = argument.ArgumentSwitch.Substring(1).ToLower();
                if (!definition.Verify(argument))
                    Errors.Add(new ArgumentError(ArgumentError.ErrorType.MALFORMED_ARGUMENT, string.Format("Missing value: {0}", name)));
                else if (!given.Add(name) && name != "files" && name != "participants")
                    Errors.Add(new ArgumentError(ArgumentError.ErrorType.DUPLICATE_OPTIONS, string.Format("Duplicate option: {0}", name)));
                else
                    Set(name, argument.Value);
            }
            if (Action == null)
                Action = new ActionParam("action", "start");
        }

        /// <summary>
        /// The arguments of a meeting handed over as fields (not parsed from text).
        /// </summary>
        public ProgramArguments(DateTime start, DateTime end, string meetingTitle, string meetingDescription, bool merge)
        {
            // Parsing is skipped here, so Errors stays empty and Files and Participants stay empty
            // lists.
            Action = new ActionParam("action", "newmeeting");
            MeetingStart = start;
            MeetingEnd = end;
            MeetingTitle = meetingTitle;
            MeetingDescription = meetingDescription;
            IsBulk = merge;
        }

        /// <summary>
        /// Adds the files of a later request of the same merge that this one lacks.
        /// </summary>
        internal void MergeFiles(ProgramArguments other)
        {
            // Files already present, compared as exact case-sensitive strings, are skipped, and
            // the order of the rest is kept.
            Files.AddRange(other.Files.Where(f => !Files.Contains(f)));
        }

        /// <summary>
        /// Appends the description of a later request of the same merge on a new line.
        /// </summary>
        internal void MergeDescription(ProgramArguments other)
        {
            if (string.IsNullOrEmpty(other.MeetingDescription))
                return;
            // "A" merged with "B" gives "A" + Environment.NewLine + "B". An empty own description
            // just takes the other.
            MeetingDescription = string.IsNullOrEmpty(MeetingDescription) ? other.MeetingDescription : MeetingDescription + Environment.NewLine + other.MeetingDescription;
        }

        private static ProgramArgumentDefinition Find(string token)
        {
            return Definitions.FirstOrDefault(d => d.ArgumentSwitch == token.ToUpper());
        }

        /// <summary>
        /// "melvinor:?a=b&amp;c=d" gives "-a", "b", "-c", "d"; names and values are URL-decoded and a
        /// pair without "=" gives its switch alone.
        /// </summary>
        private static string[] FromLink(string link)
        {
            string query = link.Substring(ProtocolScheme.Length).TrimStart('/').TrimStart('?');
            var tokens = new List<string>();
            // Empty pairs from "&&" or a trailing '&' are skipped. Only the first '=' splits, so
            // "a=b=c" gives "-a", "b=c".
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                // UnescapeDataString leaves '+' as it is, so a space must come as %20.
                tokens.Add("-" + Uri.UnescapeDataString(equals < 0 ? pair : pair.Substring(0, equals)));
                if (equals >= 0)
                    tokens.Add(Uri.UnescapeDataString(pair.Substring(equals + 1)));
            }
            return tokens.ToArray();
        }

        private void Set(string name, string value)
        {
            switch (name)
            {
                case "action":
                    Action = Add(new ActionParam(name, value));
                    break;
                case "server":
                    Server = value.StripQuotes();
                    break;
                case "meeting":
                    Meeting = ((MeetingSub)Add(new MeetingsParam(name, value)).Targets[0]).ID;
                    break;
                case "room":
                    Room = ((MeetingSub)Add(new RoomParam(name, value)).Targets[0]).ID;
                    break;
                case "meetingkey":
                    MeetingKey = new MeetingKeyParam(name, value).key;
                    break;
                case "pin":
                    Pin = new PinParam(name, value).pin;
                    break;
                case "usertype":
                    UserType = new UserTypeParam(name, value).usertype;
                    break;
                case "username":
                    UserName = value.StripQuotes();
                    break;
                case "files":
                    Files.Add(((FileSub)Add(new FilesParam(name, value)).Targets[0]).ID);
                    break;
                case "participants":
                    var participants = (ParticipantSub)Add(new ParticipantsParam(name, value)).Targets[0];
                    if (participants.IsValid)
                        Participants.AddRange(File.ReadAllLines(participants.ID).Select(l => l.Trim()).Where(l => l.Length > 0));
                    break;
                case "meetingstart":
                    MeetingStart = ((TimeStampSub)Add(new MeetingStartParam(name, value)).Targets[0]).Time;
                    break;
                case "meetingend":
                    MeetingEnd = ((TimeStampSub)Add(new MeetingEndParam(name, value)).Targets[0]).Time;
                    break;
                case "meetingtitle":
                    MeetingTitle = value.StripQuotes();
                    break;
                case "meetingdescription":
                    MeetingDescription = value.StripQuotes();
                    break;
                case "bulk":
                    IsBulk = Add(new BulkParam(name, value)).isBulk;
                    break;
                case "accesscode":
                    AccessCode = new AccessCodeParam(name, value).AccessCode;
                    break;
                case "mailaddress":
                    MailAddress = new MailAddressParam(name, value).MailAddress;
                    break;
                case "displayname":
                    DisplayName = value.StripQuotes();
                    break;
                case "language":
                    Language = new LanguageParam(name, value).Language;
                    break;
                case "autojoin":
                    AutoJoin = new AutoJoinParam(name, value).AutoJoin;
                    break;
            }
        }

        /// <summary>
        /// Copies the argument's own errors into Errors and hands it back, so its value is stored
        /// even when it reported errors.
        /// </summary>
        private T Add<T>(T argument) where T : Argument
        {
            Errors.AddRange(argument.Error);
            return argument;
        }
    }
}
