/*
 * One of GMap.NET's own providers (Google, Bing, ArcGIS) as a live map provider. The library's
 * provider builds the address and fetches the tile; a failed tile becomes the shared placeholder,
 * its address is logged and its error kept, as for the suite's own fixed-address providers. One
 * singleton per source and mode, like the other providers.
 */
using System;

namespace GMap.NET.MapProviders
{
    public class LibraryMapProvider : MyMapProviderBase
    {
        public static readonly LibraryMapProvider GoogleMap = new LibraryMapProvider(GoogleMapProvider.Instance);
        public static readonly LibraryMapProvider GoogleSatelliteMap = new LibraryMapProvider(GoogleSatelliteMapProvider.Instance);
        public static readonly LibraryMapProvider BingMap = new LibraryMapProvider(BingMapProvider.Instance);
        public static readonly LibraryMapProvider BingSatelliteMap = new LibraryMapProvider(BingSatelliteMapProvider.Instance);
        public static readonly LibraryMapProvider ArcGISStreetMap = new LibraryMapProvider(ArcGIS_World_Street_MapProvider.Instance);
        public static readonly LibraryMapProvider ArcGISSatelliteMap = new LibraryMapProvider(ArcGIS_World_Imagery_MapProvider.Instance);

        private readonly HttpTileMapProvider library;
        private GMapProvider[] overlays;

        LibraryMapProvider(HttpTileMapProvider library)
        {
            this.library = library;
            MinZoom = library.MinZoom;
            MaxZoom = library.MaxZoom;
        }

        public override Guid Id
        {
            get { return library.Id; }
        }

        public override string Name
        {
            get { return library.Name; }
        }

        public override PureProjection Projection
        {
            get { return library.Projection; }
        }

        public override GMapProvider[] Overlays
        {
            get { return overlays ?? (overlays = new GMapProvider[] { this }); }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            try
            {
                customURL = MakeTileImageUrl(pos, zoom, library.LanguageStr);
                return library.GetTileImage(pos, zoom);
            }
            catch (Exception e)
            {
                LogTileMapRetrievalError();
                HandleWebException(e);
                return GetPlaceHolderImageNotFound();
            }
        }

        protected override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            return library.MakeTileImageUrl(pos, zoom, language);
        }
    }
}
