/*
 * Activity log ranges, each tagged through UIResource with a resource text key and a second
 * string; YesterdayAndToday is zero and the default.
 */
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public enum ActivityLogRange
    {
        [UIResource("Activity log.Range.YesterdayAndToday", "dailyLogs")]
        YesterdayAndToday,
        [UIResource("Activity log.Range.Last7Days", "weeklyLogs")]
        Last7Days,
        [UIResource("Activity log.Range.Last30Days", "monthlyLogs")]
        Last30Days,
        [UIResource("Activity log.Range.Last1Year", "annuallyLogs")]
        Last1Year
    }
}
