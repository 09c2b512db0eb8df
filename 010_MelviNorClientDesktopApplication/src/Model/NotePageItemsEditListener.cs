using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Tracks the user's edit of note page items (a stroke being drawn, text being typed), so
    /// that what arrives meanwhile can wait for the edit to end. After StopListen no new edit is
    /// tracked and whoever waits is released.
    /// </summary>
    internal class NotePageItemsEditListener : INotePageItemsEditListener
    {
        private readonly object sync = new object();
        private TaskCompletionSource<bool> editing;
        private bool isListening = true;

        public bool IsEditing
        {
            get
            {
                lock (sync)
                {
                    return editing != null;
                }
            }
            set
            {
                if (value)
                {
                    StartEditing();
                }
                else
                {
                    EndEditing();
                }
            }
        }

        /// <summary>
        /// Completes when the current edit ends; at once when nothing is being edited.
        /// </summary>
        public Task EditingTask()
        {
            lock (sync)
            {
                return editing == null ? Task.FromResult(true) : (Task)editing.Task;
            }
        }

        public void StartEditing()
        {
            lock (sync)
            {
                if (!isListening || editing != null)
                {
                    return;
                }

                editing = new TaskCompletionSource<bool>();
            }
        }

        public void EndEditing()
        {
            TaskCompletionSource<bool> ended;
            lock (sync)
            {
                ended = editing;
                editing = null;
            }

            ended?.TrySetResult(true);
        }

        public void StopListen()
        {
            lock (sync)
            {
                isListening = false;
            }

            EndEditing();
        }
    }
}
