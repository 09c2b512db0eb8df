/*
 * Carries a group view model and whether it is now selected.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel.EventArg
{
    class GroupSelectionEventArgs
    {
        public GroupViewModel GroupViewModel;

        public bool IsSelected;
    }
}
