/*
 * Daily (0) or Weekly (1); an unset field defaults to Daily.
 */
namespace MelviNor.Client.UIFramework.View.Controls.Calendars
{
    public enum VerticalCalendarType
    {
        Daily,
        Weekly,
    }
}
