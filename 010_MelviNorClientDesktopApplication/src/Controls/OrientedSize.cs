using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Controls
{
    /// <summary>
    /// A size read along an orientation, as wrap panels lay out lines: Direct runs along the line
    /// (the width of a horizontal one), Indirect across it.
    /// </summary>
    public struct OrientedSize
    {
        public Orientation Orientation { get; }

        public double Direct { get; set; }

        public double Indirect { get; set; }

        public OrientedSize(Orientation orientation) : this(orientation, 0, 0)
        {
        }

        public OrientedSize(Orientation orientation, double width, double height)
        {
            Orientation = orientation;
            Direct = orientation == Orientation.Horizontal ? width : height;
            Indirect = orientation == Orientation.Horizontal ? height : width;
        }

        public double Width
        {
            get { return Orientation == Orientation.Horizontal ? Direct : Indirect; }
        }

        public double Height
        {
            get { return Orientation == Orientation.Horizontal ? Indirect : Direct; }
        }
    }
}
