/*
 * Calendar appointment with a subject, a free-form tag, start and end times and body text, each
 * written through the base class's SetProperty. Nothing ties StartTime to EndTime, so an end
 * before the start is stored as given.
 */
using System;

namespace MelviNor.Client.UIFramework.ViewModel.Calendars
{
    public class Appointment : ModelBase
    {
        private string subject;

        public string Subject
        {
            get { return subject; }
            set { SetProperty(ref subject, value); }
        }
        private object tag;

        public object Tag
        {
            get { return tag; }
            set { SetProperty(ref tag, value); }
        }
        private System.DateTime startTime;

        public System.DateTime StartTime
        {
            get { return startTime; }
            set { SetProperty(ref startTime, value); }
        }
        private System.DateTime endTime;

        public System.DateTime EndTime
        {
            get { return endTime; }
            set { SetProperty(ref endTime, value); }
        }
        private string body;

        public string Body
        {
            get { return body; }
            set { SetProperty(ref body, value); }
        }

        /// <summary>
        /// Uses Subject as the display text, so an appointment without a subject returns null here.
        /// </summary>
        public override string ToString()
        {
            return Subject;
        }
    }
}
