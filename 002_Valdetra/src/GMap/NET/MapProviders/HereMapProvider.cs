/*
 * Singleton provider that fetches HERE normal day street tiles as 256-pixel PNG images.
 * GetTileImage builds the address from zoom and tile position plus the static App_ID and App_Code,
 * then fetches it over HTTP. Any exception returns the shared placeholder, and unlike the
 * configurable providers this one never calls the error delegate.
 */
using GMap.NET.Internals;
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using System;
using System.Xml.Serialization;
using GMap.NET;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;

namespace GMap.NET.MapProviders
{
    public class HereMapProvider : HereMapProviderBase
    {
        public static readonly HereMapProvider Instance;

        private readonly Guid id = new Guid("0B39879F-96F8-4AFF-83F6-46E15F7AB333");
        private readonly string name = "HereMap";

        HereMapProvider()
        {
        }

        static HereMapProvider()
        {
            Instance = new HereMapProvider();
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
            // The server number is fixed at 1, and arguments 4 and 5 fill app_id and app_code. For
            // example, zoom 12, X 1205, Y 1539 gives .../normal.day/12/1205/1539/256/png8 followed
            // by the two keys.
            return string.Format(@"https://{0}.base.maps.api.here.com/maptile/2.1/maptile/newest/normal.day/{1}/{2}/{3}/256/png8?app_id={04}&app_code={05}", 1, zoom, pos.X, pos.Y, HereMapProviderBase.App_ID, HereMapProviderBase.App_Code);
        }

    }
}
