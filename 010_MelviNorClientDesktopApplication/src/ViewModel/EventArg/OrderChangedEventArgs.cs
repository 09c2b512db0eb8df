/*
 * Carries a position change as the new and previous order values.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel.EventArg
{
    class OrderChangedEventArgs
    {
        public int NewOrder;

        public int OldOrder;
    }
}
