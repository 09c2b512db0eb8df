using System;
using System.Windows.Threading;

namespace MelviNor.Client.UIFramework.Utilities
{
    /// <summary>
    /// Shrinks a burst of submitted work items to one run: the last item submitted runs once on
    /// the dispatcher when it is idle, and the items submitted before it in the same burst are
    /// dropped.
    /// </summary>
    public class ShrinkableExecution
    {
        private readonly Dispatcher dispatcher;
        private Action pending;
        private bool scheduled;

        public ShrinkableExecution()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        public void SubmitWorkItem(Action workItem)
        {
            pending = workItem;
            if (scheduled)
            {
                return;
            }

            scheduled = true;
            dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(Run));
        }

        private void Run()
        {
            Action workItem = pending;
            pending = null;
            scheduled = false;
            if (workItem != null)
            {
                workItem();
            }
        }
    }
}
