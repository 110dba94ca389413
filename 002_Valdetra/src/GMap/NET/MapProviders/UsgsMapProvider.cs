/*
 * Singleton provider for USGS topographic tiles, capped at zoom 16. Each request fills zoom and
 * tile position into the WMTS address and fetches it over HTTP. Any exception is turned into the
 * shared placeholder image without calling the error delegate.
 */
using System;
using GMap.NET.Internals;
using GMap.NET.Projections;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;

namespace GMap.NET.MapProviders
{
    public class UsgsMapProvider : UsgsMapProviderBase
    {
        public static readonly UsgsMapProvider Instance;

        private readonly Guid id = new Guid("4566D891-7F55-4619-9258-87A5DEA2B249");
        private readonly string name = "UsgsMap";

        UsgsMapProvider()
        {
            MaxZoom = 16;
        }

        static UsgsMapProvider()
        {
            Instance = new UsgsMapProvider();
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
            // The WMTS path takes row before column, so Y comes before X; for example, zoom 12, X
            // 1205, Y 1539 ends in .../GoogleMapsCompatible/12/1539/1205.
            return $"https://basemap.nationalmap.gov/arcgis/rest/services/USGSTopo/MapServer/WM" +
                $"TS/tile/1.0.0/USGSTopo/default/GoogleMapsCompatible/{zoom}/{pos.Y}/{pos.X}";
        }
    }
}
