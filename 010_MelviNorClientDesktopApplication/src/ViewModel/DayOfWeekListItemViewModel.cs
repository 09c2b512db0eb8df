using System;
using System.Globalization;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One weekday of the recurring schedule picker, shown by its short name in the current
    /// culture and ticked when the meeting recurs on it.
    /// </summary>
    public class DayOfWeekListItemViewModel : ModelBase
    {
        private DayOfWeek dayOfWeek;
        private bool isSelected;

        public DayOfWeek DayOfWeek
        {
            get => dayOfWeek;
            set
            {
                if (SetProperty(ref dayOfWeek, value))
                {
                    OnPropertyChanged(nameof(DayName));
                }
            }
        }

        public string DayName => CultureInfo.CurrentUICulture.DateTimeFormat.GetAbbreviatedDayName(DayOfWeek);

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (SetProperty(ref isSelected, value))
                {
                    // The add command's CanExecute reads whether any day is ticked.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }
    }
}
