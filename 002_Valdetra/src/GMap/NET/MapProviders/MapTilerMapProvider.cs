/*
 * Singleton provider for MapTiler street tiles at 256 pixels. Each request puts zoom, tile X and
 * tile Y into the address along with the shared DevKey and fetches it over HTTP. Any exception is
 * turned into the shared placeholder image without being reported. No MaxZoom is set here, so the
 * base's unset value stands.
 */
using System;
using GMap.NET.Internals;
using GMap.NET.Projections;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;

namespace GMap.NET.MapProviders
{
    public class MapTilerMapProvider : MapTilerMapProviderBase
    {
        public static readonly MapTilerMapProvider Instance;

        private readonly Guid id = new Guid("44005BCE-2282-4129-90BD-06A20962A0B3");
        private readonly string name = "MapTilerMap";

        MapTilerMapProvider()
        {
        }

        static MapTilerMapProvider()
        {
            Instance = new MapTilerMapProvider();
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
            // For example, zoom 12, X 1205, Y 1539 gives .../maps/streets/256/12/1205/1539.png
            // with the key appended as a query parameter.
            return $"https://api.maptiler.com/maps/streets/256/{zoom}/{pos.X}/{pos.Y}.png?key={DevKey}";
        }
    }
}
