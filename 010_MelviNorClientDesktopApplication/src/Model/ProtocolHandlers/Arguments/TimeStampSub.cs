using System;
using System.Globalization;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    /// <summary>
    /// Time argument such as "2024-05-01T10:00:00+09:00", read as local time (a value without an
    /// offset is taken as local). Surrounding double quotes are removed.
    /// </summary>
    public class TimeStampSub : ISubArgument
    {
        public string ID { get; private set; }
        /// <summary>
        /// Null when ID is not a time.
        /// </summary>
        public DateTime? Time { get; private set; }
        public bool IsValid { get { return Time.HasValue; } }

        public TimeStampSub(string value)
        {
            ID = value.StripQuotes();
            DateTime time;
            if (DateTime.TryParse(ID, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out time))
                Time = time;
        }
    }
}
