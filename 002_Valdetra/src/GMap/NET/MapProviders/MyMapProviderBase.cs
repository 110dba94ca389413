/*
 * Common base for every tile provider in the live map. It keeps one placeholder image shared by
 * all providers, loaded on first use from the Valdetra\Gmap folder under common application data.
 * It also holds the state each provider uses to report trouble: the error delegate, a TokenValid
 * flag limited to -1, 0 or 1, the address each thread last requested, and a last-exception text
 * that clears when read. Subclasses supply MakeTileImageUrl and call the placeholder and error
 * helpers from their own GetTileImage.
 */
using GMap.NET.MapProviders;
using GMap.NET.Projections;
using System;
using System.Xml.Serialization;
using System.IO;
using Valdetra.LiveMap;
using Valdetra.LiveMap.Core;
using Valdetra.LiveMap.Properties;

namespace GMap.NET.MapProviders
{
    public abstract class MyMapProviderBase : GMapProvider
    {
        protected static PureImage oPlaceHolder= null;
        protected static LogFile oLogFile = null;
        public MapProviderErrorCallBack m_pErrorDelegate;
        protected abstract string MakeTileImageUrl(GPoint pos, int zoom, string language);
        /// <summary>
        /// Values outside -1 to 1 are ignored and the old value is kept. The starting value is -1,
        /// and a value above 0 is what lets a provider report a refused request.
        /// </summary>
        public int TokenValid
        {
            get { return _nTokenValid; }
            set { if (value >= -1 && value <= 1) _nTokenValid = value; }
        }
        private static readonly object placeholderLock = new object();
        /// <summary>
        /// The address of the tile being fetched, one per thread: the map and an export fetch
        /// tiles from the same provider at once, and each must fetch and log its own address.
        /// </summary>
        [ThreadStatic]
        public static string customURL;
        string lastExceptionString = string.Empty;
        private int _nTokenValid = -1;
        /// <summary>
        /// Loads the shared placeholder as soon as any provider is built, so later failures only
        /// return the stored image.
        /// </summary>
        public MyMapProviderBase()
        { 
            GetPlaceHolderImageNotFound();
            TokenValid = -1;
            m_pErrorDelegate = null;
        }

        /// <summary>
        /// GMaps.Instance is the library-wide singleton, so collecting any one provider cancels
        /// tile caching and disables the tile host for the whole map engine.
        /// </summary>
        ~MyMapProviderBase()
        {
            GMaps.Instance.CancelTileCaching();
            GMaps.Instance.DisableTileHost();
        }
        public virtual void Init(string inipath)
        { }
        public PureImage GetPlaceHolderImageNotFound()
        {            
            // The lock makes concurrent tile threads load the file only once; while oPlaceHolder
            // stays null, each call tries the file again.
            lock (placeholderLock)
            {
                if (oPlaceHolder == null)
                {             
                    string sFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    sFilePath = Path.Combine(sFilePath, "Valdetra");
                    sFilePath = Path.Combine(sFilePath, "Gmap");                    
                    sFilePath = Path.Combine(sFilePath, "imagenotfound.jpg");
                    oPlaceHolder = this.GetTileImageFromFile(sFilePath);
                }
                return oPlaceHolder;
            }
            

        }
        protected void LogTileMapRetrievalError()
        {            
            lock (placeholderLock)
            {
                if (oLogFile == null)
                {
                    string sFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra"), "Gmap");
                    Directory.CreateDirectory(sFolder);
                    oLogFile = new LogFile(Path.Combine(sFolder, "GmapLog.txt"));
                }
            }
            oLogFile.Write("Tile retrieval failed: " + customURL, true, LogFile.ePriority.eError);
        }
         /// <summary>
         /// Reading returns the stored text and resets it to empty, so a second read straight
         /// afterwards gives an empty string.
         /// </summary>
         public string LastRequestException { get{
           
             string lastexception = this.lastExceptionString;
             lastExceptionString = string.Empty;
              return lastexception; }
            set { this.lastExceptionString = value; }
        }
        public void HandleWebException(Exception e)
        {
            LastRequestException = e.Message;
        }
    }
}
