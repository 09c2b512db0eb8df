/*
 * Short (0) and Long (1); an unassigned value defaults to Short.
 */
namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// 日曆顯示類型
    /// </summary>
    public enum CalendarTextType
    {
        Short,
        Long,
    }
}
