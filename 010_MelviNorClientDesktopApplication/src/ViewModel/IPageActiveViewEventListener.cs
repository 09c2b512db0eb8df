/*
 * Reports whether a page view is selected and whether it is the right-side view.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public interface IPageActiveViewEventListener
    {
        /// <summary>
        /// 選択した表示画面
        /// </summary>
        bool IsSelectedView { get; }

        bool IsRightSideView { get; }
    }
}
