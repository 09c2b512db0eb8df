/*
 * Base for the tile states. Each state holds its tile and moves it on by passing a factory for the
 * next state to OnTileStateChanged. By default a state is neither in use nor a delete candidate,
 * Draw and Hide only log an error, and Dispose moves the tile to TileNone.
 */
using log4net;
using System.Reflection;

namespace MelviNor.Client.TOZoomTile.Models
{
    internal class TileStateBase
    {

        protected readonly static ILog log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        protected TOZoomTile Tile { get; private set; }

        public virtual bool IsUse { get { return false; } }
        public virtual bool IsDeleteCandidate { get { return false; } }

        protected TileStateBase( TOZoomTile tile )
        {
            this.Tile = tile;
        }

        public virtual void Draw()
        {
            log.Error( "TileState#Draw: no change." );
        }
        public virtual void Hide()
        {
            log.Error( "TileState#Hide: no change." );
        }

        public virtual void Clear()
        {
        }
        public virtual void Dispose()
        {
            Tile.OnTileStateChanged( () => new TileNone( Tile ) );
        }
    }
}
