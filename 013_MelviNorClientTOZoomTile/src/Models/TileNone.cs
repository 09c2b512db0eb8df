/*
 * Idle tile with nothing to show that can be removed. Draw starts a load by moving the tile to
 * TileFetching, while Hide and Clear do nothing.
 */
namespace MelviNor.Client.TOZoomTile.Models
{
    /// <summary>
    /// 此狀態下表示Tile不需要被顯示，且可隨時清除。
    /// </summary>
    internal class TileNone : TileStateBase
    {
        public override bool IsDeleteCandidate { get { return true; } }

        public TileNone( TOZoomTile tile )
            : base( tile )
        {
        }

        public override void Draw()
        {
            Tile.OnTileStateChanged( () => new TileFetching( Tile ) );

        }
        public override void Hide()
        {
        }
        public override void Clear()
        {
        }
    }
}
