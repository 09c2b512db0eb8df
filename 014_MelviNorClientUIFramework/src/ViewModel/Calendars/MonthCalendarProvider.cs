/*
 * Supplies MonthCalendar items for an inclusive range of months by index, so a list can build only
 * the months it needs. Every month is laid out with the same first weekday.
 */
using System;
using System.Collections.Generic;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.UIFramework.ViewModel.Calendars
{
    public class MonthCalendarProvider : IItemsProvider<MonthCalendar>
    {
        int startYear;
        int startMonth;
        int endYear;
        int endMonth;
        DayOfWeek startOfWeek;

        public MonthCalendarProvider(int startYear, int startMonth, int endYear, int endMonth, DayOfWeek startOfWeek = DayOfWeek.Sunday)
        {
            this.startYear = startYear;
            this.startMonth = startMonth;
            this.endYear = endYear;
            this.endMonth = endMonth;

            this.startOfWeek = startOfWeek;
        }

        public int FetchCount()
        {
            // Inclusive month count: Nov 2020 to Feb 2021 gives 12 - 11 + 1 + 2 + 0 = 4. Within
            // one year the last term is -12 and cancels the first, giving end - start + 1.
            return 12 - startMonth + 1 + endMonth + (endYear - startYear - 1) * 12;
        }


        public IList<MonthCalendar> FetchRange(int startIndex, int count)
        {
            List<MonthCalendar> monthList = new List<MonthCalendar>();

            var current = new System.DateTime(startYear, startMonth, 1);
            for (int index = startIndex; index < startIndex + count; index++)
            {
                // Indices are month offsets from the start month, and AddMonths rolls over years:
                // starting from November 2020, index 3 yields February 2021. Indices are not
                // checked against FetchCount.
                var month = current.AddMonths(index);
                MonthCalendar model = new MonthCalendar(month.Year, month.Month, startOfWeek);

                monthList.Add(model);
            }

            return monthList;
        }
    }
}
