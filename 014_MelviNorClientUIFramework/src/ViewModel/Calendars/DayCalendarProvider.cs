/*
 * Supplies Day items for an inclusive date range on demand by index, so a list can create only the
 * days it needs.
 */
using System;
using System.Collections.Generic;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.UIFramework.ViewModel.Calendars
{
    public class DayCalendarProvider : IItemsProvider<Day>
    {
        private System.DateTime startDate;
        private System.DateTime endDate;

        public DayCalendarProvider(System.DateTime startDate, System.DateTime endDate)
        {
            this.startDate = startDate;
            this.endDate = endDate;
        }

        public int FetchCount()
        {
            // Whole days between the dates plus one, so 1 to 3 March gives 3. Because .Days drops
            // any partial day, differing times of day can shorten the count.
            return (endDate - startDate).Days + 1;
        }


        public System.Collections.Generic.IList<Day> FetchRange(int startIndex, int count)
        {
            List<Day> days = new List<Day>();

            for (int index = 0; index < count; index++)
            {
                // Index 0 is startDate with its time of day kept; indices are not checked against
                // FetchCount.
                Day day = new Day() { Date = startDate.AddDays(startIndex + index) };

                days.Add(day);
            }

            return days;
        }
    }
}
