/*
 * Singleton provider for USGS imagery-only tiles, capped at zoom 16. Each request fills zoom and
 * tile position into the WMTS address and fetches it over HTTP. Any exception is turned into the
 * shared placeholder image without being reported to the caller.
 */
using System;
using GMap.NET.Internals;
using GMap.NET.Projections;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;

namespace GMap.NET.MapProviders
{
    public class UsgsSatelliteMapProvider : UsgsMapProviderBase
    {
        public static readonly UsgsSatelliteMapProvider Instance;

        private readonly Guid id = new Guid("6DE55925-F4C7-4C6E-95CC-A45B5B73C7C3");
        private readonly string name = "UsgsSatelliteMap";

        UsgsSatelliteMapProvider()
        {
            MaxZoom = 16;
        }

        static UsgsSatelliteMapProvider()
        {
            Instance = new UsgsSatelliteMapProvider();
        }

        #region PureMapProvider Members

        public override Guid Id
        {
            get
            {
                return id;
            }
        }

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            try
            {
                customURL = MakeTileImageUrl(pos, zoom, LanguageStr);

                return GetTileImageUsingHttp(customURL);
            }
            catch (Exception e)
            {                
                LogTileMapRetrievalError();
                HandleWebException(e);

                return GetPlaceHolderImageNotFound();
            }
        }

        #endregion      

        protected override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // As with the topographic layer, the path takes row before column; for example, zoom
            // 12, X 1205, Y 1539 ends in
            // .../USGSImageryOnly/default/GoogleMapsCompatible/12/1539/1205.
            return $"https://basemap.nationalmap.gov/arcgis/rest/services/USGSImageryOnly/MapServer" +
                $"/WMTS/tile/1.0.0/USGSImageryOnly/default/GoogleMapsCompatible/{zoom}/{pos.Y}/{pos.X}";
        }
    }
}
