/*
 * Placeholder tile source with an empty Source and Size.Empty that reports no loading, while every
 * tile operation throws NotSupportedException. TOZoomCanvas uses one instance as the TileSource
 * default. Because its Source is empty, UpdateTileSource returns before adopting it, so the
 * throwing members are not reached through that path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace TOZoomCanvas
{
    public class EmptyTileSource : ITileSource
    {
        public string Source => string.Empty;

        public Size ImageSize => Size.Empty;

        public IEnumerable<ITileHost> GetPrepareDisplayTiles(IEnumerable<Rect> visibleRectList, double scale, int maxDrawTileCount, double displayPaddingThreshold)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ITileHost> GetPrepareHideTiles(IEnumerable<Rect> visibleRectList, double scale, double displayPaddingThreshold)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ITileHost> GetPrepareClearTiles()
        {
            throw new NotSupportedException();
        }

        public Task<ITileHost> Initialize()
        {
            throw new NotSupportedException();
        }

        public void DisposeTile()
        {
            throw new NotSupportedException();
        }

        public bool IsTileLoading()
        {
            return false;
        }
    }
}
