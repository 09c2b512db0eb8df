/*
 * Carries a toolbar button's icon, color, pen size and pen mode.
 */
using System.Windows.Media;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ToolbarButtonStatusChangeArgs
    {
        public object Icon;
        public Color Color;
        public double PenSize;
        public bool IsPenMode;
    }
}
