using System;
using GMap.NET.Projections;
using Valdetra.LiveMap.Properties;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// Base for Here Maps
    /// </summary>
    public abstract class HereMapProviderBase : MyMapProviderBase
    {
        public static string App_ID = String.Empty;
        public static string App_Code = String.Empty;

        #region GMapProvider overrides
        GMapProvider[] overlays;

        public HereMapProviderBase()
        {
            MaxZoom = null;
            RefererUrl = "https://wego.here.com/";
            Copyright = String.Format("©{0} Here We Go - Map data ©{0} NAVTEQ, Imagery ©{0} DigitalGlobe", DateTime.Today.Year);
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
