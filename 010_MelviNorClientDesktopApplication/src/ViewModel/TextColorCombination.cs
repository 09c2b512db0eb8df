/*
 * Pairs a font color swatch with a background color swatch.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class TextColorCombination
    {
        public ColorRectangleViewModel FontColor { get; set; }
        public ColorRectangleViewModel BackgroundColor { get; set; }
    }
}
