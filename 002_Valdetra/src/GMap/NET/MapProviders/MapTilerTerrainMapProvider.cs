/*
 * Singleton provider for MapTiler terrain-rgb tiles delivered as PNG images. Each request puts
 * zoom, tile X and tile Y into the address along with the shared DevKey and fetches it over HTTP.
 * Any exception is turned into the shared placeholder image without being reported.
 */
using System;
using GMap.NET.Internals;
using GMap.NET.Projections;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;

namespace GMap.NET.MapProviders
{
    public class MapTilerTerrainMapProvider : MapTilerMapProviderBase
    {
        public static readonly MapTilerTerrainMapProvider Instance;

        private readonly Guid id = new Guid("98ED5D74-7C89-48FA-931D-39AE3D86A4E3");
        private readonly string name = "MapTilerTerrainMap";

        MapTilerTerrainMapProvider()
        {
            // Runs after the base constructor has cleared MaxZoom, so zoom is capped at 10 for
            // this layer.
            MaxZoom = 10;
        }

        static MapTilerTerrainMapProvider()
        {
            Instance = new MapTilerTerrainMapProvider();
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
            // For example, zoom 12, X 1205, Y 1539 gives .../tiles/terrain-rgb/12/1205/1539.png
            // with the key appended.
            return $"https://api.maptiler.com/tiles/terrain-rgb/{zoom}/{pos.X}/{pos.Y}.png?key={DevKey}";
        }
    }
}
