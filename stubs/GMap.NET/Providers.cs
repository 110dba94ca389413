/*
 * Stand-in for the map library (GMap.NET): its own Google, Bing and ArcGIS tile providers, a street
 * and a satellite layer each. Each builds its service's tile address (Bing's by quadkey) and fetches
 * it with GetTileImageUsingHttp, so a failed tile reaches the caller as its exception. The shared
 * base HttpTileMapProvider is this stand-in's own; its MakeTileImageUrl is public so that a caller
 * can tell which address a tile was asked at.
 */
using System;
using System.Text;
using GMap.NET.Projections;

namespace GMap.NET.MapProviders
{
    public abstract class HttpTileMapProvider : GMapProvider
    {
        readonly Guid id;
        readonly string name;
        GMapProvider[] overlays;

        protected HttpTileMapProvider(Guid id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public override Guid Id
        {
            get { return id; }
        }

        public override string Name
        {
            get { return name; }
        }

        public override PureProjection Projection
        {
            get { return MercatorProjection.Instance; }
        }

        public override GMapProvider[] Overlays
        {
            get { return overlays ?? (overlays = new GMapProvider[] { this }); }
        }

        public abstract string MakeTileImageUrl(GPoint pos, int zoom, string language);

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            return GetTileImageUsingHttp(MakeTileImageUrl(pos, zoom, LanguageStr));
        }
    }

    public abstract class GoogleMapProviderBase : HttpTileMapProvider
    {
        /// <summary>
        /// Sent with every tile request when set; without one the service still answers.
        /// </summary>
        public string ApiKey = string.Empty;

        readonly string layer;

        protected GoogleMapProviderBase(Guid id, string name, string layer) : base(id, name)
        {
            this.layer = layer;
            MaxZoom = 20;
            RefererUrl = "https://maps.google.com/";
        }

        public override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // lyrs=m is the road map, lyrs=s the imagery; the servers mt0 to mt3 share the tiles.
            return string.Format("https://mt{0}.google.com/vt/lyrs={1}&hl={2}&x={3}&y={4}&z={5}{6}",
                (pos.X + pos.Y) % 4, layer, language, pos.X, pos.Y, zoom, ApiKey.Length > 0 ? "&key=" + ApiKey : "");
        }
    }

    public class GoogleMapProvider : GoogleMapProviderBase
    {
        public static readonly GoogleMapProvider Instance = new GoogleMapProvider();

        GoogleMapProvider() : base(new Guid("202C872F-4778-4427-9F5F-8F4F9A3FE583"), "GoogleMap", "m")
        {
        }
    }

    public class GoogleSatelliteMapProvider : GoogleMapProviderBase
    {
        public static readonly GoogleSatelliteMapProvider Instance = new GoogleSatelliteMapProvider();

        GoogleSatelliteMapProvider() : base(new Guid("DAFB1688-470A-49B3-8292-7F4C34B6317F"), "GoogleSatelliteMap", "s")
        {
        }
    }

    public abstract class BingMapProviderBase : HttpTileMapProvider
    {
        public string ClientKey = string.Empty;

        readonly string layer;
        readonly string format;

        protected BingMapProviderBase(Guid id, string name, string layer, string format) : base(id, name)
        {
            this.layer = layer;
            this.format = format;
            MaxZoom = 19;
            RefererUrl = "https://www.bing.com/maps/";
        }

        /// <summary>
        /// One digit per zoom level, from the top: bit 0 from X and bit 1 from Y of that level; for
        /// example, zoom 3, X 3, Y 5 gives "213".
        /// </summary>
        static string QuadKey(long x, long y, int zoom)
        {
            StringBuilder key = new StringBuilder();
            for (int level = zoom; level > 0; level--)
            {
                long mask = 1L << (level - 1);
                key.Append((char)('0' + ((x & mask) != 0 ? 1 : 0) + ((y & mask) != 0 ? 2 : 0)));
            }
            return key.ToString();
        }

        public override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // r is the road map, a the aerial imagery; the servers t0 to t3 share the tiles.
            return string.Format("https://ecn.t{0}.tiles.virtualearth.net/tiles/{1}{2}.{3}?g=1&mkt={4}&key={5}",
                (pos.X + pos.Y) % 4, layer, QuadKey(pos.X, pos.Y, zoom), format, language, ClientKey);
        }
    }

    public class BingMapProvider : BingMapProviderBase
    {
        public static readonly BingMapProvider Instance = new BingMapProvider();

        BingMapProvider() : base(new Guid("8AABB04C-9A2E-4534-8CD4-271B917C1F0E"), "BingMap", "r", "png")
        {
        }
    }

    public class BingSatelliteMapProvider : BingMapProviderBase
    {
        public static readonly BingSatelliteMapProvider Instance = new BingSatelliteMapProvider();

        BingSatelliteMapProvider() : base(new Guid("8081822D-2371-4584-9893-7DCA23B75394"), "BingSatelliteMap", "a", "jpeg")
        {
        }
    }

    public abstract class ArcGISMapProviderBase : HttpTileMapProvider
    {
        readonly string service;

        protected ArcGISMapProviderBase(Guid id, string name, string service) : base(id, name)
        {
            this.service = service;
            MaxZoom = 19;
            RefererUrl = "https://www.arcgis.com/";
        }

        public override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            // The tile path takes the row before the column.
            return string.Format("https://server.arcgisonline.com/ArcGIS/rest/services/{0}/MapServer/tile/{1}/{2}/{3}", service, zoom, pos.Y, pos.X);
        }
    }

    public class ArcGIS_World_Street_MapProvider : ArcGISMapProviderBase
    {
        public static readonly ArcGIS_World_Street_MapProvider Instance = new ArcGIS_World_Street_MapProvider();

        ArcGIS_World_Street_MapProvider() : base(new Guid("1B29DBD5-54AA-44E3-81E4-6AED6D810E05"), "ArcGIS_World_Street_Map", "World_Street_Map")
        {
        }
    }

    public class ArcGIS_World_Imagery_MapProvider : ArcGISMapProviderBase
    {
        public static readonly ArcGIS_World_Imagery_MapProvider Instance = new ArcGIS_World_Imagery_MapProvider();

        ArcGIS_World_Imagery_MapProvider() : base(new Guid("F4FF4F88-38D3-48DE-A979-6BD3943C9206"), "ArcGIS_World_Imagery_Map", "World_Imagery")
        {
        }
    }
}
