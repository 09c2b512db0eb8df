/*
 * Shown tile with its image. Hide makes it a delete candidate, Clear does nothing, and Draw falls
 * through to the base, which only logs an error.
 */
using System.Windows;
using System.Windows.Threading;

namespace MelviNor.Client.TOZoomTile.Models
{
    /// <summary>
    /// 此狀態下需要顯示影像，但可以隨時清除。
    /// 此Tile等待被重新使用或提早清除。
    /// </summary>
    internal class TileDisplay : TileStateBase
    {
        public override bool IsUse { get { return true; } }

        public TileDisplay( TOZoomTile tile )
            : base( tile )
        {
        }

        public override void Hide()
        {
            Tile.OnTileStateChanged( () => new TileDeleteCandidate( Tile ) );
        }

        public override void Clear()
        {
        }
    }
}
