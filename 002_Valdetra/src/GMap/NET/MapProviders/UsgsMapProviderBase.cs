using System;
using GMap.NET.Projections;
using Valdetra.LiveMap.Properties;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// Base for Usgs Maps
    /// </summary>
    public abstract class UsgsMapProviderBase : MyMapProviderBase
    {
        public static string DevKey = string.Empty;

        #region GMapProvider overrides
        GMapProvider[] overlays;

        public UsgsMapProviderBase()
        {
            MaxZoom = null;
            RefererUrl = "https://basemap.nationalmap.gov/";
            Copyright = String.Format("©{0} Usgs - Map data", DateTime.Today.Year);
        }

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
