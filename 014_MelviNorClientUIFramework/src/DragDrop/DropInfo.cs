using System.Windows;

namespace MelviNor.Client.UIFramework.DragDrop
{
    /// <summary>
    /// What an IDropTarget is told while data is dragged over it and when it is dropped: the data.
    /// The target sets Effects in DragOver to accept the drop (None refuses it).
    /// </summary>
    public class DropInfo
    {
        public DropInfo(IDataObject data)
        {
            Data = data;
            Effects = DragDropEffects.None;
        }

        public IDataObject Data { get; private set; }

        public DragDropEffects Effects { get; set; }

        /// <summary>
        /// The dragged data in the given format, or null when it is not there.
        /// </summary>
        public object GetData(string format)
        {
            return Data != null && Data.GetDataPresent(format) ? Data.GetData(format) : null;
        }
    }
}
