using System;
using System.Net;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.TOZoomTile;
using MelviNor.Client.TOZoomTile.Models;
using TOZoomCanvas;

namespace MelviNor.Client.Desktop.Application.ViewModel.InkCanvas
{
    /// <summary>
    /// A page of a converted document: its tiles come from the deep-zoom collection of the file
    /// (the page's number in it is its PageOrder), drawn by TOZoomCanvas with the drawing settings
    /// of the local configuration. The page keeps its size from the file page.
    /// </summary>
    class DeepZoomPageViewModel : BackgroundPageViewModel
    {
        private bool isTileLoading;
        private Rect pageVisibleLocation;

        /// <summary>
        /// source is the collection's address (FileBase.WebResourceUri); without one the page
        /// shows no tiles. The proxy credentials go to the shared tile cache, which fetches the
        /// tiles of every page.
        /// </summary>
        public DeepZoomPageViewModel(FilePage page, string source, IAPIService apiService, LocalConfig localConfig,
            ICredentials proxyCredentials, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials)
        {
            Page = page;
            base.ContentWidth = page.Width;
            base.ContentHeight = page.Height;

            TileCacheManager.Instance.ProxyCredentials = proxyCredentials;
            TileCacheManager.Instance.GetProxyCredentials = getProxyCredentials;

            if (localConfig != null)
            {
                ZoomCanvasMaxDrawTiles = localConfig.ZoomCanvasMaxDrawTiles;
                ZoomCanvasRefreshInterval = localConfig.ZoomCanvasRefreshInterval;
                DeepZoomDispatcherPriority = localConfig.DeepZoomDispatcherPriority;
                DeepZoomDisplayPaddingThreshold = localConfig.DeepZoomDisplayPaddingThreshold;
            }

            TileSource = string.IsNullOrEmpty(source)
                ? (ITileSource)new EmptyTileSource()
                : new TOZoomTileSource(source, page.PageGuid.ToString(), page.PageOrder, apiService);
        }

        public FilePage Page { get; private set; }

        /// <summary>
        /// The tiles of the page, for TOZoomCanvas.TileSource.
        /// </summary>
        public ITileSource TileSource { get; private set; }

        /// <summary>
        /// Set by the canvas while tiles are being fetched.
        /// </summary>
        public bool IsTileLoading
        {
            get { return isTileLoading; }
            set { SetProperty(ref isTileLoading, value); }
        }

        public int ZoomCanvasMaxDrawTiles { get; private set; }

        public int ZoomCanvasRefreshInterval { get; private set; }

        public int DeepZoomDispatcherPriority { get; private set; }

        public double DeepZoomDisplayPaddingThreshold { get; private set; }

        /// <summary>
        /// The part of the page on screen, in page coordinates (set by the view).
        /// </summary>
        public Rect PageVisibleLocation
        {
            get { return pageVisibleLocation; }
            set
            {
                pageVisibleLocation = value;
                OnPropertyChanged(nameof(PageVisibleLocation));
            }
        }
    }
}
