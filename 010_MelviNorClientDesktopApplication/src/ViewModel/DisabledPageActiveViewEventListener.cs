namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The page's view when there is no split view: the only one, so always the selected one,
    /// and never the right-hand side.
    /// </summary>
    public class DisabledPageActiveViewEventListener : IPageActiveViewEventListener
    {
        public bool IsSelectedView
        {
            get { return true; }
        }

        public bool IsRightSideView
        {
            get { return false; }
        }
    }
}
