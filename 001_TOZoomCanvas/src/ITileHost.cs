/*
 * A tile that draws, hides or clears itself and exposes its Image.
 */
using System.Windows.Controls;
namespace TOZoomCanvas
{
    public interface ITileHost
    {
        void DrawTile();
        void HideTile();
        void ClearTile();
        Image GetVisualTile();
    }
}
