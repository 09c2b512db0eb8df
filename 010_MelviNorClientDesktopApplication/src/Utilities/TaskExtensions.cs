using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Waiting for a task with an upper bound on the time.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// The task's own result (or exception) when it completes within the timeout; a
        /// TimeoutException otherwise. The task itself keeps running after a timeout.
        /// </summary>
        public static async Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout)
        {
            using (var delayCancellation = new CancellationTokenSource())
            {
                var completed = await Task.WhenAny(task, Task.Delay(timeout, delayCancellation.Token));
                if (completed != task)
                {
                    throw new TimeoutException();
                }

                delayCancellation.Cancel();
                return await task;
            }
        }
    }
}
