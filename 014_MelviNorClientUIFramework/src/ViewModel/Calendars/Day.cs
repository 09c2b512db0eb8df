/*
 * One calendar cell: a date, flags for today, enabled, selected and belonging to the shown month,
 * each stored through SetProperty, and a display string built from the date.
 */
using System;

namespace MelviNor.Client.UIFramework.ViewModel.Calendars
{
    public class Day : ModelBase
    {
        private System.DateTime date;
        private bool enabled;
        private bool isTargetMonth;
        private bool isToday;
        private bool isSelected;

        public bool IsToday
        {
            get { return isToday; }
            set { SetProperty(ref isToday, value); }
        }
        public bool IsTargetMonth
        {
            get { return isTargetMonth; }
            set { SetProperty(ref isTargetMonth, value); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { SetProperty(ref enabled, value); }
        }

        public string DisplayDate
        {
            get
            {
                // Gives the year, the culture's month-and-day pattern and the short weekday, so 5
                // March 2021 in en-US reads "2021 March 5 Fri". The " (Today)" suffix comes from
                // the clock on each read, not from the stored IsToday flag.
                string d = string.Format("{0:yyyy} {1} {2:ddd}", Date, Date.ToString("M"), Date);
                if (Date.Date == System.DateTime.Today)
                    d += " (Today)";
                return d;
            }
        }

        public System.DateTime Date
        {
            get { return date; }
            set { SetProperty(ref date, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }
    }
}
