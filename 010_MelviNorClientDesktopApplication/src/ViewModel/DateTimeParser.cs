/*
 * Turns free-text date input into a start and end DateTime covering a whole day, month or year.
 * TryParseDate first tries the localized words for today, yesterday and tomorrow, then a weekday
 * name. After that it tries the year, year-month-day, year-month, month-day and month format lists
 * from the resources, and the first match wins. Partial dates are placed in a year near now,
 * either the nearest one or a past one, depending on the parser type. Each successful range ends
 * one millisecond before the next period starts, and each failure returns MinValue and MaxValue.
 */
using System;
using System.Globalization;
using System.Text;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public static class DateTimeParser
    {
        /// <summary>
        /// Checks VALUE against one weekday's name in Strings.Culture. On a match it returns that
        /// day within the week that contains now and starts on firstDayOfWeek.
        /// </summary>
        private static bool TryParseDay(
            string VALUE,
            DateTime now,
            DayOfWeek dayOfWeek,
            DayOfWeek firstDayOfWeek,
            out DateTime startDate,
            out DateTime endDate,
            DateTimeParserType type = DateTimeParserType.NEAREST)
        {
            // Steps back to the start of the current week, giving a value from -6 to 0. With now
            // on a Wednesday and Monday as first day this is -2, pointing at Monday; with Sunday
            // as first day on a Saturday it is -6.
            int daysToSubtract = (int)firstDayOfWeek - (int)now.DayOfWeek;

            if (daysToSubtract > 0) daysToSubtract -= 7;

            // Days from the week start to the wanted weekday, 0 to 6. Friday from Monday gives 4,
            // so in the Wednesday example the date is two days after now's date.
            int dayOffset = (int)dayOfWeek - (int)firstDayOfWeek;
            if (dayOffset < 0) dayOffset += 7;

            DateTime firstDayOfWeekDate = now.Date.AddDays(daysToSubtract + dayOffset);

            // VALUE must already be upper case; the day name is upper-cased with the current
            // culture's rules.
            if (VALUE.Equals((firstDayOfWeekDate.ToString("dddd", Strings.Culture)).ToUpper()))
            {
                startDate = firstDayOfWeekDate;
                // PAST moves a day later in this week back seven days. Today stays, since its
                // midnight is not after now.
                if (type == DateTimeParserType.PAST)
                {
                    if (startDate > now)
                    {
                        startDate = startDate.AddDays(-7);
                    }
                }
                endDate = startDate.AddDays(1).AddMilliseconds(-1);
                return true;
            }
            startDate = DateTime.MinValue;
            endDate = DateTime.MaxValue;
            return false;
        }

        /// <summary>
        /// Tries Monday through Sunday in turn. When none matches, the outputs are those of the
        /// last failed try: MinValue and MaxValue.
        /// </summary>
        public static bool TryParseDay(
            string value,
            DateTime now,
            DayOfWeek firstDayOfWeek,
            out DateTime startDate,
            out DateTime endDate,
            DateTimeParserType type = DateTimeParserType.NEAREST)
        {
            // Upper-cases the text and applies Unicode compatibility normalization, so full-width
            // letters compare equal to their ordinary forms.
            var VALUE = value.ToUpper().Normalize(NormalizationForm.FormKC);
            if (TryParseDay(VALUE, now, DayOfWeek.Monday, firstDayOfWeek, out startDate, out endDate, type)) return true;
            if (TryParseDay(VALUE, now, DayOfWeek.Tuesday, firstDayOfWeek, out startDate, out endDate, type)) return true;
            if (TryParseDay(VALUE, now, DayOfWeek.Wednesday, firstDayOfWeek, out startDate, out endDate, type)) return true;
            if (TryParseDay(VALUE, now, DayOfWeek.Thursday, firstDayOfWeek, out startDate, out endDate, type)) return true;
            if (TryParseDay(VALUE, now, DayOfWeek.Friday, firstDayOfWeek, out startDate, out endDate, type)) return true;
            if (TryParseDay(VALUE, now, DayOfWeek.Saturday, firstDayOfWeek, out startDate, out endDate, type)) return true;
            if (TryParseDay(VALUE, now, DayOfWeek.Sunday, firstDayOfWeek, out startDate, out endDate, type)) return true;

            return false;
        }

        private static readonly char[] separator = new char[] { ';' };
        /// <summary>
        /// A missing bound is open, and both bounds are inclusive.
        /// </summary>
        private static bool AllowedDateTime(DateTime dateTime, DateTime? allowedStartDateTime, DateTime? allowedEndDateTime)
        {
            DateTime tmpStartDate = allowedStartDateTime.HasValue ? allowedStartDateTime.GetValueOrDefault() : DateTime.MinValue;
            DateTime tmpEndDate = allowedEndDateTime.HasValue ? allowedEndDateTime.GetValueOrDefault() : DateTime.MaxValue;
            return (dateTime >= tmpStartDate) && (dateTime <= tmpEndDate);
        }

        public static bool TryParseDate(
            string value,
            DateTime now,
            DayOfWeek firstDayOfWeek,
            out DateTime startDate,
            out DateTime endDate,
            DateTimeParserType type = DateTimeParserType.NEAREST,
            DateTime? allowedStartDateTime = null,
            DateTime? allowedEndDateTime = null)
        {
            DateTime date;
            // AssumeLocal gives the parsed dates Kind Local.
            var styles = DateTimeStyles.AssumeLocal;

            // Only normalized here; upper-casing happens in each comparison below and inside
            // TryParseDay.
            var formattedValue = value.Normalize(NormalizationForm.FormKC);

            // Each resource string holds ';'-separated format patterns for DateTime.TryParseExact.
            var yearFormats = Strings.Year_Formats.Split(separator);
            var yeatMonthFormats = Strings.Year_Month_Formats.Split(separator);
            var yearMonthDayFormats = Strings.Year_Month_Day_Formats.Split(separator);

            var monthDayFormats = Strings.Month_Day_Formats.Split(separator);
            var monthFormats = Strings.Month_Formats.Split(separator);

            if (formattedValue.ToUpper().Equals(Strings.Today.ToUpper()))
            {
                startDate = now.Date;
                endDate = startDate.AddDays(1).AddMilliseconds(-1);
                return true;
            }
            else if (formattedValue.ToUpper().Equals(Strings.Yesterday.ToUpper()))
            {
                startDate = now.Date.AddDays(-1);
                endDate = startDate.AddDays(1).AddMilliseconds(-1);
                return true;
            }
            else if (formattedValue.ToUpper().Equals(Strings.Tomorrow.ToUpper()))
            {
                startDate = now.Date.AddDays(1);
                endDate = startDate.AddDays(1).AddMilliseconds(-1);
                return true;
            }
            else if (TryParseDay(formattedValue, now, firstDayOfWeek, out startDate, out endDate, type))
            {
                return true;
            }
            else if (DateTime.TryParseExact(formattedValue, yearFormats, Strings.Culture, styles, out date))
            {
                if (AllowedDateTime(date, allowedStartDateTime, allowedEndDateTime))
                {
                    startDate = date;
                    // A year gives the whole year, so 2023 maps to Jan 1 2023 00:00 through Dec 31
                    // 2023 23:59:59.999.
                    endDate = date.AddYears(1).AddMilliseconds(-1);
                    return true;
                }

                startDate = DateTime.MinValue;
                endDate = DateTime.MaxValue;
                return false;
            }
            else if (DateTime.TryParseExact(formattedValue, yearMonthDayFormats, Strings.Culture, styles, out date))
            {
                if (AllowedDateTime(date, allowedStartDateTime, allowedEndDateTime))
                {
                    startDate = date;
                    endDate = date.AddDays(1).AddMilliseconds(-1);
                    return true;
                }

                startDate = DateTime.MinValue;
                endDate = DateTime.MaxValue;
                return false;
            }
            else if (DateTime.TryParseExact(formattedValue, yeatMonthFormats, Strings.Culture, styles, out date))
            {
                if (AllowedDateTime(date, allowedStartDateTime, allowedEndDateTime))
                {
                    startDate = date;
                    // AddMonths keeps month lengths right: March 2024 ends on Mar 31 at
                    // 23:59:59.999, and February 2024 on Feb 29.
                    endDate = date.AddMonths(1).AddMilliseconds(-1);
                    return true;
                }

                startDate = DateTime.MinValue;
                endDate = DateTime.MaxValue;
                return false;
            }
            else if (DateTime.TryParseExact(formattedValue, monthDayFormats, Strings.Culture, styles, out date))
            {
                // Picks this date in last, this or next year, whichever is closest to now. Ties go
                // to the previous year. On Jan 3, "Dec 30" gives last year's Dec 30 (4 days away).
                // A year without that day (Feb 29) is not a candidate.
                if (type == DateTimeParserType.NEAREST)
                {
                    var currentMonthDayDate = new DateTime(now.Year, date.Month, date.Day);
                    var nextMonthDayDate = date.Day > DateTime.DaysInMonth(now.Year + 1, date.Month) ? currentMonthDayDate : new DateTime(now.Year + 1, date.Month, date.Day);
                    var previousMonthDayDate = date.Day > DateTime.DaysInMonth(now.Year - 1, date.Month) ? currentMonthDayDate : new DateTime(now.Year - 1, date.Month, date.Day);

                    TimeSpan currentMonthDayDateDuration = (currentMonthDayDate - now).Duration();
                    TimeSpan nextMonthDayDateDuration = (nextMonthDayDate - now).Duration();
                    TimeSpan previousMonthDayDateDuration = (previousMonthDayDate - now).Duration();


                    if (currentMonthDayDateDuration < nextMonthDayDateDuration
                        && currentMonthDayDateDuration < previousMonthDayDateDuration)
                    {
                        startDate = currentMonthDayDate;
                    }
                    else if (nextMonthDayDateDuration < currentMonthDayDateDuration
                        && nextMonthDayDateDuration < previousMonthDayDateDuration)
                    {
                        startDate = nextMonthDayDate;
                    }
                    else
                    {
                        startDate = previousMonthDayDate;
                    }
                }
                else
                {
                    // For PAST the year is chosen by comparing day-of-year with now. A day earlier
                    // in the year stays in this year, while today or a later day goes to last
                    // year. On March 10, 'March 5' gives this year and 'March 10' gives last year.
                    if (date.DayOfYear < now.DayOfYear)
                    {
                        startDate = new DateTime(now.Year, date.Month, date.Day);
                    }
                    else
                    {
                        startDate = new DateTime(now.Year - 1, date.Month, date.Day);
                    }
                }
                endDate = startDate.AddDays(1).AddMilliseconds(-1);
                return true;
            }
            else if (DateTime.TryParseExact(formattedValue, monthFormats, Strings.Culture, styles, out date))
            {
                // Month-only input starts on the 1st of the matched month in the year closest to
                // now, with ties going to the previous year. On Jan 10, 'December' gives Dec 1 of
                // last year, about 40 days back.
                if (type == DateTimeParserType.NEAREST)
                {
                    var currentMonthDate = new DateTime(now.Year, date.Month, 1);
                    var nextMonthDate = new DateTime(now.Year + 1, date.Month, 1);
                    var previousMonthDate = new DateTime(now.Year - 1, date.Month, 1);

                    TimeSpan currentMonthDateDuration = (currentMonthDate - now).Duration();
                    TimeSpan nextMonthDateDuration = (nextMonthDate - now).Duration();
                    TimeSpan previousMonthDateDuration = (previousMonthDate - now).Duration();

                    if (currentMonthDateDuration < nextMonthDateDuration
                        && currentMonthDateDuration < previousMonthDateDuration)
                    {
                        startDate = currentMonthDate;
                    }
                    else if (nextMonthDateDuration < currentMonthDateDuration
                        && nextMonthDateDuration < previousMonthDateDuration)
                    {
                        startDate = nextMonthDate;
                    }
                    else
                    {
                        startDate = previousMonthDate;
                    }
                }
                else
                {
                    // PAST uses the same day-of-year rule as the month-day branch, keeping the
                    // parsed day of the month.
                    if (date.DayOfYear < now.DayOfYear)
                    {
                        startDate = new DateTime(now.Year, date.Month, date.Day);
                    }
                    else
                    {
                        startDate = new DateTime(now.Year - 1, date.Month, date.Day);
                    }
                }
                endDate = startDate.AddMonths(1).AddMilliseconds(-1);
                return true;
            }
            else
            {
                startDate = DateTime.MinValue;
                endDate = DateTime.MaxValue;
                return false;
            }
        }
    }
}
