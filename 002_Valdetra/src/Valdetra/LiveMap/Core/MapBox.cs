/*
 * Supplies satellite map tiles to GMap.NET through one shared provider object. GMap.NET asks for a
 * tile by position and zoom. GetTileImage has MakeTileImageUrl build the address from mapsource
 * and MapKey, and the base class fetches it over HTTP. A failed tile becomes a placeholder image,
 * so the map keeps drawing.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using System;
using System.Globalization;

namespace Valdetra.LiveMap.Core
{
    /// <summary>
    /// MapBox provider - custom one
    /// </summary>
    internal class MapBox : MyMapProviderBase
    {
        /// <summary>
        /// The only instance; the private constructor stops other code from making more.
        /// </summary>
        public static readonly MapBox Instance;

        private MapBox()
        {
        }

        static MapBox()
        {
            Instance = new MapBox();

            // change curl TimeoutMs to longer value
            TimeoutMs = 9000;
        }

        #region GMapProvider Members

        readonly Guid id = new Guid("953FB85A-C216-446F-B301-D10C7FD9FFF8");
        public override Guid Id
        {
            get
            {
                return id;
            }
        }

        readonly string name = "MapBoxSatellite Custom";
        public override string Name
        {
            get
            {
                return name;
            }
        }

        private GMapProvider[] overlays;
        public override GMapProvider[] Overlays
        {
            get
            {
                if(overlays == null)
                {
                    // Built on first access and then reused, so every call returns the same
                    // one-element array holding only this provider.
                    overlays = new GMapProvider[] { this };
                }
                return overlays;
            }
        }

        public override PureProjection Projection
        {
            get { return MercatorProjection.Instance; }
        }

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            try
            {
                // for more info go to:
                // https://www.mapbox.com/developers/api/maps/#raster
                // https://www.mapbox.com/developers/api/

                customURL = MakeTileImageUrl(pos, zoom, LanguageStr);
                return GetTileImageUsingHttp(customURL);
            }
            catch(Exception e)
            {
                // Any exception, from building the address or from the HTTP fetch, is logged,
                // passed to HandleWebException and answered with the not-found placeholder instead
                // of reaching the map.
                LogTileMapRetrievalError();
                HandleWebException(e);
                return GetPlaceHolderImageNotFound();
            }
        }

        public static void Close()
        {

        }
        #endregion

        public object mapsource = "digitalglobe.nmghof7o";
        public object MapKey = string.Empty;

        #region MyMapProviderBase
        protected override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string zurl = "https://a.tiles.mapbox.com/v4/{3}/{2}/{0}/{1}.png?access_token={4}"; 
        // X fills slot 0, Y slot 1, zoom slot 2, mapsource slot 3 and MapKey slot 4, so pos (3,5)
        // at zoom 4 gives the path mapsource/4/3/5.png with the key as access_token;
        // InvariantCulture keeps the numbers free of culture formatting.
        return string.Format(CultureInfo.InvariantCulture, zurl, pos.X, pos.Y, zoom, mapsource, MapKey); 
        }

        #endregion
    }
}
