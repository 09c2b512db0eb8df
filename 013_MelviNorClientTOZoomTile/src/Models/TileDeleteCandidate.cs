/*
 * Hidden tile that still holds its image and can be removed. Draw brings it back to display
 * without fetching again, while Clear drops the source and moves the tile to TileNone.
 */
namespace MelviNor.Client.TOZoomTile.Models
{
    /// <summary>
    /// 此狀態下表示可以選擇清除Tile
    /// 將等待被重新使用或清除。
    /// </summary>
    internal class TileDeleteCandidate : TileStateBase
    {
        public override bool IsDeleteCandidate { get { return true; } }

        public TileDeleteCandidate( TOZoomTile tile )
            : base( tile )
        {
        }

        public override void Clear()
        {
            Tile.ClearSource();
            Tile.OnTileStateChanged( () => new TileNone( Tile ) );
        }

        public override void Draw()
        {
            Tile.OnTileStateChanged( () => new TileDisplay( Tile ) );
        }
    }
}
