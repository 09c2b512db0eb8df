namespace MelviNor.Client.Desktop.Application.ViewModel.EventArg
{
    /// <summary>
    /// When a group finishes initial loading
    /// </summary>
    class GroupLoadFinishedEventArgs
    {
        /// <summary>
        /// The group that finished loading.
        /// </summary>
        public GroupViewModel GroupViewModel;

        public bool FirstLoad;
    }
}
