/*
 * Tile sources whose address pattern is supplied at run time instead of being fixed in code. A
 * caller sets the pattern through SetUrlFormat. GetTileImage then fills the pattern with zoom,
 * tile X and tile Y and fetches the tile over HTTP. It falls back to the shared placeholder image
 * when the pattern is empty or the fetch fails. The first refused request while the token is
 * marked valid drops TokenValid to 0 and calls the error delegate, so later refusals stay silent.
 * Two singleton subclasses give two independent slots, each with its own pattern, name and id.
 */
using GMap.NET.Internals;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using System;
using System.IO;
using System.Net;
using GMap.NET;
using Valdetra.Common.Helpers;
using Valdetra.Common.Properties;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// Base for ConfigurableMapProvider01 and ConfigurableMapProvider02
    /// </summary>
    public abstract class ConfigurableMapProviderBase : MyMapProviderBase
    {
        public static String UserKey = String.Empty;

        public string UrlFormat = String.Empty;

        GMapProvider[] overlays;

        public string sIniFileName = String.Empty;
        public ConfigurableMapProviderBase()
        {
            MaxZoom = null;
            RefererUrl = "";

            Copyright = string.Format("©{0} {1}", DateTime.Today.Year, Name);
            TokenValid = 1;
        }

        #region PureMapProvider Members

        public override PureProjection Projection
        {
            get
            {
                return MercatorProjection.Instance;
            }
        }

        /// <summary>
        /// Built on first read and then reused, so the map draws this provider as its only layer.
        /// </summary>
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
        /// <summary>
        /// Takes effect on the next tile request; with an empty pattern MakeTileImageUrl returns an
        /// empty address and every tile becomes the placeholder.
        /// </summary>
        public void SetUrlFormat(string _url)
        {
            UrlFormat = _url;
        }
    }

    /// <summary>
    /// Base for ConfigurableMapProvider01 and ConfigurableMapProvider02
    /// </summary>
    public abstract class ConfigurableMapProvider : ConfigurableMapProviderBase
    {
        /// <summary>
        /// Builds the settings file path only when none has been set, placing it under the common
        /// application data folder in an Valdetra\RoadEng&lt;version&gt; subfolder. Both
        /// configurable slots get a fixed zoom range of 5 through 17.
        /// </summary>
        public override void Init(string inifilename)
        {
            if (String.IsNullOrEmpty(sIniFileName))
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra");
                sIniFileName = string.Format("{0}\\RoadEng{1}\\{2}", dir, Constants.CurrentRoadEngVersion, inifilename);
            }
            this.MinZoom = 5;
            this.MaxZoom = 17;
        }
        #region PureMapProvider Members

        #region PureMapProvider Members

        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            try
            {
                customURL = MakeTileImageUrl(pos, zoom, LanguageStr);

                if (!String.IsNullOrEmpty(customURL))
                {
                    return GetTileImageUsingHttp(customURL);
                }
                else
                {
                    return GetPlaceHolderImageNotFound();
                }
            }
            catch (WebException error)
            {                
                LogTileMapRetrievalError();
                HandleWebException(error);
                // Reports only a protocol error, such as a refused login, that arrives while
                // TokenValid is 1. Setting TokenValid to 0 blocks every later report until
                // something sets it above 0 again.
                if (TokenValid > 0 && error.Status == WebExceptionStatus.ProtocolError)
                {
                    TokenValid = 0;
                    m_pErrorDelegate?.Invoke(0, Resources.LiveMapsForm_LabelMapProviderError_Unauthorized);
                }

                return GetPlaceHolderImageNotFound();
            }
            catch (Exception e)
            {
                // Any other failure, including a FormatException from a malformed pattern, ends up
                // as the placeholder without a call to the error delegate.
                LogTileMapRetrievalError();
                HandleWebException(e);

                return GetPlaceHolderImageNotFound();
            }
        }

        protected override string MakeTileImageUrl(GPoint pos, int zoom, string language)
        {
            string url = String.Empty;
            if (!String.IsNullOrEmpty(UrlFormat))
            {
                // Pattern slots are {0} for zoom, {1} for tile X and {2} for tile Y; for example,
                // tiles/{0}/{1}/{2}.png at zoom 12, X 1205, Y 1539 gives tiles/12/1205/1539.png.
                url = string.Format(UrlFormat, zoom, pos.X, pos.Y);
            }
            return url;
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Maps
    /// </summary>
    public class ConfigurableMapProvider01 : ConfigurableMapProvider
    {
        /// <summary>
        /// A single shared instance created by the static constructor; the private constructor
        /// prevents any other instances, so the pattern set on Instance is the one the map uses.
        /// </summary>
        public static readonly ConfigurableMapProvider01 Instance;

        private readonly string name = "ConfigurableMap01";
        private readonly Guid id = new Guid("A3F0995E-59A8-4D19-A76E-E483CCA0FF74");

        ConfigurableMapProvider01()
        {            
        }

        static ConfigurableMapProvider01()
        {
            Instance = new ConfigurableMapProvider01();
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
        #endregion
    }

    /// <summary>
    /// Maps
    /// </summary>
    public class ConfigurableMapProvider02 : ConfigurableMapProvider
    {
        /// <summary>
        /// A second slot that behaves like ConfigurableMapProvider01 but has its own name, id and
        /// pattern, so the two can be chosen and configured independently.
        /// </summary>
        public static readonly ConfigurableMapProvider02 Instance;

        private readonly string name = "ConfigurableMap02";
        private readonly Guid id = new Guid("747ACAA7-D0E4-49A9-ADA4-ECAF824F8523");

        ConfigurableMapProvider02()
        {
        }

        static ConfigurableMapProvider02()
        {
            Instance = new ConfigurableMapProvider02();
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

        #endregion
    }
}
