/*
 * Defines fixed palette colors, parsed once when the type initializes, and builds swatch view
 * models from them. Each swatch keeps its base Color and an alpha-adjusted copy in
 * ForAlphaChannelUpdate. MakeAllColors returns nine drawing swatches, and MakeBackgroundColors
 * returns nine background swatches, six of them shared with the drawing set.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ColorRectangleViewModel : ModelBase
    {
        public static Color COLOR_BLACK = (Color)(ColorConverter.ConvertFromString("#000000"));
        private static Color COLOR_DARKGRAY = (Color)(ColorConverter.ConvertFromString("#484848"));
        public static Color COLOR_WHITE = (Color)(ColorConverter.ConvertFromString("#ffffff"));
        private static Color COLOR_RED = (Color)(ColorConverter.ConvertFromString("#ba101b"));
        private static Color COLOR_ORANGE = (Color)(ColorConverter.ConvertFromString("#fb7a0a"));
        private static Color COLOR_YELLOW = (Color)(ColorConverter.ConvertFromString("#ffff0d"));
        private static Color COLOR_GREEN = (Color)(ColorConverter.ConvertFromString("#18840d"));
        private static Color COLOR_BLUE = (Color)(ColorConverter.ConvertFromString("#1d53d8"));
        private static Color COLOR_PURPLE = (Color)(ColorConverter.ConvertFromString("#7900fe"));
        public static Color COLOR_HOTPINK = (Color)ColorConverter.ConvertFromString("#FFFF69B4");
        public static Color COLOR_LIGHTYELLOW = (Color)ColorConverter.ConvertFromString("#FFFFFFE0");
        public static Color COLOR_AQUAMARINE = (Color)ColorConverter.ConvertFromString("#FF7FFFD4");
        public static Color COLOR_ROYALBLUE = (Color)ColorConverter.ConvertFromString("#FF4169E1");
        private static Color COLOR_PLUM = (Color)ColorConverter.ConvertFromString("#FFDDA0DD");

        /// <summary>
        /// Fully zero ARGB, the one value IsTransparent recognizes.
        /// </summary>
        public static Color COLOR_TRANSPARENT = Color.FromArgb(0, 0, 0, 0);

        private bool isTransparent;

        public Color Color { get; set; }

        public Color ForAlphaChannelUpdate { get; set; }

        public bool IsTransparent { get { return isTransparent; } }

        public ColorRectangleViewModel(Color color, byte alphaChannel = 255)
        {
            Color = color;
            // Alpha 255 keeps the color as given, including its own alpha; any other value
            // replaces the alpha and keeps R, G and B. Example: alpha 100 on #ba101b gives ARGB
            // (100, 0xBA, 0x10, 0x1B), while Color itself is unchanged.
            ForAlphaChannelUpdate = alphaChannel == 255 ? color : Color.FromArgb(alphaChannel, color.R, color.G, color.B);
            // Exact ARGB equality on the base color, so #00FFFFFF, though invisible, does not
            // count as transparent.
            isTransparent = Color == COLOR_TRANSPARENT;
        }

        public static ObservableCollection<ColorRectangleViewModel> MakeAllColors(bool forPen = false)
        {
            byte alphaChannel = 255;
            if (forPen)
            {
                // Pen swatches use 100 of 255, about 39% opacity, so strokes drawn with them let
                // what is underneath show through.
                alphaChannel = 100;
            }
            return new ObservableCollection<ColorRectangleViewModel>()
                    {
                        new ColorRectangleViewModel(COLOR_BLACK, alphaChannel),
                        new ColorRectangleViewModel(COLOR_DARKGRAY, alphaChannel),
                        new ColorRectangleViewModel(COLOR_WHITE, alphaChannel),
                        new ColorRectangleViewModel(COLOR_RED, alphaChannel),
                        new ColorRectangleViewModel(COLOR_ORANGE, alphaChannel),
                        new ColorRectangleViewModel(COLOR_YELLOW, alphaChannel),
                        new ColorRectangleViewModel(COLOR_GREEN, alphaChannel),
                        new ColorRectangleViewModel(COLOR_BLUE, alphaChannel),
                        new ColorRectangleViewModel(COLOR_PURPLE, alphaChannel)
                    };
        }

        public static ObservableCollection<ColorRectangleViewModel> MakeBackgroundColors()
        {
            return new ObservableCollection<ColorRectangleViewModel>()
                {
                    new ColorRectangleViewModel(COLOR_BLACK, 255),
                    new ColorRectangleViewModel(COLOR_DARKGRAY, 255),
                    new ColorRectangleViewModel(COLOR_WHITE, 255),

                    new ColorRectangleViewModel(COLOR_HOTPINK, 255),
                    new ColorRectangleViewModel(COLOR_ORANGE, 255),
                    new ColorRectangleViewModel(COLOR_LIGHTYELLOW, 100),

                    new ColorRectangleViewModel(COLOR_AQUAMARINE, 255),
                    new ColorRectangleViewModel(COLOR_ROYALBLUE, 255),
                    new ColorRectangleViewModel(COLOR_PLUM, 255)
                };
        }
    }
}
