using System.Windows.Threading;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The dispatcher the view models hand their collection and binding work to.
    /// </summary>
    internal static class DispatcherExtensions
    {
        /// <summary>
        /// The application's (UI thread's) dispatcher; without an application (a test run), the
        /// calling thread's.
        /// </summary>
        public static Dispatcher GetDispatcher(this ModelBase viewModel)
        {
            var application = System.Windows.Application.Current;
            return application != null ? application.Dispatcher : Dispatcher.CurrentDispatcher;
        }
    }
}
