using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo( "MelviNor.Client.TOZoomTile.Tests" )]
