using System;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A request to move the toolbar between docked and floating. DockPosition is set only when
    /// docking; RequesterHashCode names the InkModel that asked, and is null for a request that
    /// no ink model made.
    /// </summary>
    public class ToolbarModeChangeArgs : EventArgs
    {
        public ToolbarMode ToolbarMode { get; set; }
        public Dock? DockPosition { get; set; }
        public int? RequesterHashCode { get; set; }
    }
}
