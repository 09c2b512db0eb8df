using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.ViewModel.Calendars;
using Xunit;

namespace UIFramework.Tests
{
    public class CalendarTests
    {
        [Theory]
        [InlineData(2021, 8, DayOfWeek.Sunday, 0)]   // 1 Aug 2021 is a Sunday
        [InlineData(2021, 8, DayOfWeek.Monday, 6)]
        public void MonthStartsItsFirstRowOnTheWeekStartAndHoldsEveryDayOfTheMonth(int year, int month, DayOfWeek startOfWeek, int leadingDays)
        {
            var calendar = new MonthCalendar(year, month, startOfWeek);
            var first = new DateTime(year, month, 1);

            // No trailing days: August 2021 starting Monday gives 6 leading days from 26 July plus
            // 31, so 37.
            Assert.Equal(leadingDays + DateTime.DaysInMonth(year, month), calendar.Days.Count);
            Assert.Equal(startOfWeek, calendar.Days[0].Date.DayOfWeek);
            for (int i = 0; i < calendar.Days.Count; i++)
            {
                Day day = calendar.Days[i];
                Assert.Equal(first.AddDays(i - leadingDays), day.Date);
                Assert.Equal(i >= leadingDays, day.IsTargetMonth);
            }

            // The pickers scroll to the row GetWeekOfMonth names: it must be the row the day is in.
            Assert.All(calendar.Days.Where(d => d.IsTargetMonth), d => Assert.Equal(calendar.Days.IndexOf(d) / 7, d.Date.GetWeekOfMonth(startOfWeek)));
        }

        [Fact]
        public void MonthProviderCountsEveryMonthOfTheRange()
        {
            // December 2019 through January 2021, both ends included: 1 + 12 + 1 = 14.
            Assert.Equal(14, new MonthCalendarProvider(2019, 12, 2021, 1).FetchCount());
        }

        [Fact]
        public void ProvidersFetchTheRequestedPageAcrossMonthAndYearEnds()
        {
            // The start index is 0-based, so index 1 skips November 2020 and the page crosses the
            // year end.
            var months = new MonthCalendarProvider(2020, 11, 2021, 2, DayOfWeek.Monday).FetchRange(1, 2);
            Assert.Equal(new[] { "2020-12", "2021-1" }, months.Select(m => m.Year + "-" + m.Month));

            // Both dates are included: 30 and 31 January, 1 and 2 February.
            var days = new DayCalendarProvider(new DateTime(2021, 1, 30), new DateTime(2021, 2, 2));
            Assert.Equal(4, days.FetchCount());
            Assert.Equal(new[] { new DateTime(2021, 1, 31), new DateTime(2021, 2, 1) }, days.FetchRange(1, 2).Select(d => d.Date));
        }

        [Fact]
        public void VirtualizingCollectionFetchesEachPageOnceInTheBackgroundAndThenResets()
        {
            var provider = new CountingProvider(25);
            var items = new AsyncVirtualizingCollection<string>(provider, 10);
            // Counts Reset notifications, so each Wait consumes exactly one page load.
            var reset = new SemaphoreSlim(0);
            items.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    reset.Release();
                }
            };

            Assert.Equal(25, items.Count);
            // Both indexes fall in the page starting at 10, so they cause one fetch ("10+10"), not
            // two; the gate keeps it unfinished, so both read null.
            Assert.Null(items[12]);
            Assert.Null(items[15]);
            provider.Gate.Release();
            Assert.True(reset.Wait(5000));

            Assert.Equal("item 12", items[12]);
            Assert.Equal("item 19", items[19]);
            // Index 21 is in the page starting at 20, not fetched yet.
            Assert.Null(items[21]);
            provider.Gate.Release();
            Assert.True(reset.Wait(5000));
            Assert.Equal("item 24", items[24]);
            // Page 0 is never read, so it is never fetched; the last page is short: 25 - 20 = 5.
            Assert.Equal(new[] { "10+10", "20+5" }, provider.Fetches);
        }

        private class CountingProvider : IItemsProvider<string>
        {
            private readonly int count;

            public CountingProvider(int count)
            {
                this.count = count;
            }

            public List<string> Fetches { get; } = new List<string>();

            /// <summary>
            /// Holds each fetch until the test lets it finish.
            /// </summary>
            public SemaphoreSlim Gate { get; } = new SemaphoreSlim(0);

            public int FetchCount()
            {
                return count;
            }

            public IList<string> FetchRange(int startIndex, int pageCount)
            {
                // FetchRange runs on background threads.
                lock (Fetches)
                {
                    Fetches.Add(startIndex + "+" + pageCount);
                }

                Gate.Wait();

                return Enumerable.Range(startIndex, pageCount).Select(i => "item " + i).ToList();
            }
        }
    }
}
