/*
 * Tile whose fetch failed while its level was in error status. Draw and Clear do nothing, so
 * nothing is refetched until Hide moves it to delete candidate.
 */
namespace MelviNor.Client.TOZoomTile.Models
{
    /// <summary>
    /// 此狀態下表示取得Tile影像失敗。
    /// </summary>
    internal class TileError : TileStateBase
    {
        public override bool IsUse { get { return true; } }

        public TileError( TOZoomTile tile )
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

        public override void Draw()
        {
        }
    }
}
