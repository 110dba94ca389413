using System;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using Valdetra.LiveMap.Properties;


namespace GMap.NET.MapProviders
{
    /// <summary>
    /// Base for MapTiler Maps
    /// </summary>
    public abstract class MapTilerMapProviderBase : MyMapProviderBase
    {
        public static string DevKey = string.Empty;

        #region GMapProvider overrides        

        public MapTilerMapProviderBase()
        {
            MaxZoom = null;
            RefererUrl = "https://cloud.maptiler.com/";
            Copyright = String.Format("©{0} MapTiler - Map data", DateTime.Today.Year);
        }

        GMapProvider[] overlays;

        #region PureMapProvider Members

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

        public override GMapProvider[] Overlays
        {
            get
            {
                if (overlays == null)
                {
                    overlays = new GMapProvider[] { this };
                }
                return overlays;
            }
        }
        #endregion
        #endregion
    }
}
