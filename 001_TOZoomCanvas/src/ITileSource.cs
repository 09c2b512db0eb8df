using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace TOZoomCanvas
{
    /// <summary>
    /// Interface for a tile source that provides access to a multi-resolution
    /// image pyramid.
    /// </summary>
    public interface ITileSource
    {
        /// <summary>
        /// Gets the source.
        /// </summary>
        string Source { get; }

        /// <summary>
        /// Gets the size of the full-resolution image.
        /// </summary>
        Size ImageSize { get; }

        /// <summary>
        /// Every returned tile's image is added as a child, so tiles already shown must not be
        /// returned again.
        /// </summary>
        IEnumerable<ITileHost> GetPrepareDisplayTiles(IEnumerable<Rect> visibleRectList, double scale, int maxDrawTileCount, double displayPaddingThreshold);

        IEnumerable<ITileHost> GetPrepareHideTiles(IEnumerable<Rect> visibleRectList, double scale, double displayPaddingThreshold);

        IEnumerable<ITileHost> GetPrepareClearTiles();

        bool IsTileLoading();

        /// <summary>
        /// The returned tile is drawn at once. A throw leaves the canvas empty.
        /// </summary>
        Task<ITileHost> Initialize();

        /// <summary>
        /// Called when the source is replaced and when the canvas unloads.
        /// </summary>
        void DisposeTile();
    }
}
