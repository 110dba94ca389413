/*
 * Singleton provider for MapTiler satellite imagery delivered as JPEG tiles. Each request puts
 * zoom, tile X and tile Y into the address along with the shared DevKey and fetches it over HTTP.
 * Any exception is turned into the shared placeholder image without calling the error delegate.
 */
using System;
using GMap.NET.Internals;
using GMap.NET.Projections;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;

namespace GMap.NET.MapProviders
{
    public class MapTilerSatelliteMapProvider : MapTilerMapProviderBase
    {
        public static readonly MapTilerSatelliteMapProvider Instance;

        private readonly Guid id = new Guid("95BF5A86-5412-4AB8-8619-46E3DE6F0D9A");
        private readonly string name = "MapTilerSatelliteMap";

        MapTilerSatelliteMapProvider()
        {
            // Runs after the base constructor has set MaxZoom to null, so this cap of 20 is the
            // one that applies.
            MaxZoom = 20;
        }

        static MapTilerSatelliteMapProvider()
        {
            Instance = new MapTilerSatelliteMapProvider();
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
            // For example, zoom 12, X 1205, Y 1539 gives .../tiles/satellite/12/1205/1539.jpg with
            // the key appended.
            return $"https://api.maptiler.com/tiles/satellite/{zoom}/{pos.X}/{pos.Y}.jpg?key={DevKey}";
        }
    }
}
