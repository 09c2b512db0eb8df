/*
 * Lists the four status values a tile level can hold.
 */
namespace MelviNor.Client.TOZoomTile.Models
{
    public enum TileLevelStatus
    {
        /// <summary>
        /// Value 0, so uninitialized fields and default(TileLevelStatus) read as Unknown.
        /// </summary>
        Unknown,
        Generating,
        Generated,
        Error
    }
}
