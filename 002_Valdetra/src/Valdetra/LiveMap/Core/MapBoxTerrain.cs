/*
 * Supplies terrain elevation tiles to GMap.NET in the same way as the satellite source, through
 * one shared provider object. GetTileImage builds an address for the fixed terrain tileset with
 * MakeTileImageUrl and lets the base class fetch it over HTTP. On any failure it logs the error
 * and returns a placeholder.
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
    internal class MapboxTerrain : MyMapProviderBase
    {
        /// <summary>
        /// The only instance, created once in the static constructor, since the constructor is
        /// private.
        /// </summary>
        public static readonly MapboxTerrain Instance;

        private MapboxTerrain()
        {
        }

        static MapboxTerrain()
        {
            Instance = new MapboxTerrain();

            // change curl TimeoutMs to longer value
            TimeoutMs = 9000;
        }

        #region GMapProvider Members

        readonly Guid id = new Guid("F60EC7CC-3FB5-4A74-8CBF-CCB62841C315");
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
                if (overlays == null)
                {
                    // Created lazily and cached, so the same single-entry array, holding only this
                    // provider, is always returned.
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
            catch (Exception e)
            {
                // Errors are not rethrown: after logging and HandleWebException, the map receives
                // the not-found placeholder for this tile.
                LogTileMapRetrievalError();
                HandleWebException(e);
                return GetPlaceHolderImageNotFound();
            }
        }

        public static void Close()
        {

        }
        #endregion

        public object mapsource = "mapbox.terrain-rgb";
        public object MapKey = string.Empty;

        #region MyMapProviderBase
        protected override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {

            string zurl = "https://api.mapbox.com/v4/mapbox.terrain-rgb/{0}/{1}/{2}.pngraw?access_token={3}";
            // The tileset is written into the template, and the slots here are zoom, then X, then
            // Y, then the key, so zoom 4 with pos (3,5) gives the path 4/3/5.pngraw;
            // InvariantCulture keeps the numbers in plain digits whatever the machine's culture.
            return string.Format(CultureInfo.InvariantCulture, zurl, zoom, pos.X, pos.Y, MapKey);
        }

        #endregion
    }
}
