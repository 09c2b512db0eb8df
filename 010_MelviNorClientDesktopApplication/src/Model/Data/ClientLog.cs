/*
 * Holds one client issue report (when it happened, detail, device type and case number) as
 * properties that raise change notifications, and turns it into a ClientLogMeta for sending. The
 * IssueOccurred setter stores a value only if IsValidTime accepts it. ToMeta converts the stored
 * time from local time to UTC and can mark the send as an automatic crash report.
 */
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using System;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public class ClientLog : ModelBase
    {
        private DateTime? issueOccurred;
        private string issueDetail;
        private string deviceType;
        private string caseNumber;

        public DateTime? IssueOccurred
        {
            get { return issueOccurred; }
            set 
            {
                // When IsValidTime returns false, the value is dropped: the field keeps its old
                // value and no change notification is raised.
                if (IsValidTime(value))
                {
                    issueOccurred = value;
                    OnPropertyChanged("IssueOccurred"); 
                }
            }
        }
        public string IssueDetail
        {
            get { return issueDetail; }
            set { issueDetail = value; OnPropertyChanged("IssueDetail"); }
        }

        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; OnPropertyChanged("DeviceType"); }
        }

        public string CaseNumber
        {
            get { return caseNumber; }
            set { caseNumber = value; OnPropertyChanged("CaseNumber"); }
        }

        public ClientLogMeta ToMeta(bool isAutoCrash = false)
        {
            ClientLogMeta meta = new ClientLogMeta();

            // A null time is passed through unchanged; otherwise the local time is converted to
            // UTC using the machine's current time zone.
            meta.IssueOccurred = !IssueOccurred.HasValue ? IssueOccurred : TimeZone.CurrentTimeZone.ToUniversalTime(IssueOccurred.Value);
            meta.IssueDetail = IssueDetail;
            meta.DeviceType = this.DeviceType;
            meta.CaseNumber = CaseNumber;
            // SendType is "auto-Crash" only when isAutoCrash is true, and null otherwise.
            meta.SendType = isAutoCrash ? "auto-Crash" : null;

            return meta;
        }

        private bool hasIssueOccurredError = false;
        public bool HasIssueOccurredError
        {
            get
            {
                return hasIssueOccurredError;
            }
            set
            {
                hasIssueOccurredError = value;
                OnPropertyChanged("HasIssueOccurredError");
            }
        }

        /// <summary>
        /// Rejects a time only when two things hold: its year is 9999 and HasIssueOccurredError is
        /// already true. For example, 9999-12-31 returns false while the flag is set and true while
        /// it is clear. Null and any other year always return true.
        /// </summary>
        public bool IsValidTime(DateTime? time)
        {
            if(time.HasValue && time.Value.Year == 9999)
            {
                if (this.HasIssueOccurredError)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
