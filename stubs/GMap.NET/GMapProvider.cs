/*
 * Stand-in for the map library (GMap.NET): the base of every tile provider. A provider names
 * itself, gives its projection and layers, and answers GetTileImage; the two helpers here fetch a
 * tile over HTTP or read one from a file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        /// <summary>
        /// Time allowed for one tile request, in milliseconds.
        /// </summary>
        public static int TimeoutMs = 5000;

        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public abstract PureProjection Projection { get; }

        public abstract GMapProvider[] Overlays { get; }

        public abstract PureImage GetTileImage(GPoint pos, int zoom);

        public int? MinZoom { get; set; }

        public int? MaxZoom { get; set; }

        public string RefererUrl { get; set; }

        public string Copyright { get; set; }

        public string LanguageStr { get; set; } = "en";

        /// <summary>
        /// GETs the tile. A refused or failed request reaches the caller as its WebException, so a
        /// 401 arrives with Status ProtocolError.
        /// </summary>
        protected PureImage GetTileImageUsingHttp(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = TimeoutMs;
            request.ReadWriteTimeout = TimeoutMs;
            if (!string.IsNullOrEmpty(RefererUrl))
            {
                request.Referer = RefererUrl;
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    return FromStream(stream);
                }
            }
            catch (WebException e)
            {
                // The refusal's own response is closed so its connection is freed.
                e.Response?.Close();
                throw;
            }
        }

        /// <summary>
        /// Null when the file is missing or is no image.
        /// </summary>
        protected PureImage GetTileImageFromFile(string path)
        {
            try
            {
                using (Stream stream = File.OpenRead(path))
                {
                    return FromStream(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        static PureImage FromStream(Stream stream)
        {
            // The image keeps reading its stream, so it gets a copy of its own and the source
            // (response or file) is closed.
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;
            return new GMapImage { Img = Image.FromStream(data) };
        }
    }
}
