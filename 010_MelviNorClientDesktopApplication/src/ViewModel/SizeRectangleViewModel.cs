/*
 * Describes one size swatch: the real Width and Height, the DisplayWidth and DisplayHeight used to
 * draw it, and optionally a SizeLevel and a Radius. Values are set only by the constructors. The
 * single-size constructors make square swatches. SizeLevel and Radius keep their defaults unless a
 * constructor takes them.
 */
using System.Windows;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class SizeRectangleViewModel : ModelBase
    {
        public double Width { get; private set; }
        public double Height { get; private set; }
        public double DisplayWidth { get; private set; }
        public double DisplayHeight { get; private set; }
        public SizeLevel SizeLevel { get; private set; }
        public double Radius { get; private set; }

        public SizeRectangleViewModel(double size)
        {
            Width = size;
            Height = size;
            DisplayWidth = size;
            DisplayHeight = size;
        }

        public SizeRectangleViewModel(double size, double displaySize, SizeLevel sizeLevel)
        {
            Width = size;
            Height = size;
            DisplayWidth = displaySize;
            DisplayHeight = displaySize;
            SizeLevel = sizeLevel;
        }

        /// <summary>
        /// The only constructor that allows non-square sizes; it leaves SizeLevel and Radius at
        /// their defaults.
        /// </summary>
        public SizeRectangleViewModel(Size size, Size displaySize)
        {
            Width = size.Width;
            Height = size.Height;
            DisplayWidth = displaySize.Width;
            DisplayHeight = displaySize.Height;
        }

        public SizeRectangleViewModel(double size, double displaySize, double radius, SizeLevel sizeLevel)
        {
            Width = size;
            Height = size;
            DisplayWidth = displaySize;
            DisplayHeight = displaySize;
            SizeLevel = sizeLevel;
            Radius = radius;
        }
    }
}
