/*
 * Editing session contract: start or end editing, await the editing task, or stop listening.
 */
using System.Threading.Tasks;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface INotePageItemsEditListener
    {
        void StopListen();
        bool IsEditing { get; set; }
        Task EditingTask();
        void StartEditing();
        void EndEditing();
    }
}
