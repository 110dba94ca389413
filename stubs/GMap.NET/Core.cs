/*
 * Stand-in for the map library (GMap.NET): the value types the live map uses, a pixel or tile
 * position (GPoint) and a geographic position (PointLatLng), the tile image types, the library-wide
 * GMaps switchboard and the tile cache behind GMapControl.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GMap.NET
{
    public struct GPoint
    {
        public long X;
        public long Y;

        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }

    public struct PointLatLng
    {
        public double Lat;
        public double Lng;

        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }
    }

    /// <summary>
    /// A tile as a provider hands it out.
    /// </summary>
    public abstract class PureImage
    {
    }

    public class GMapImage : PureImage
    {
        public Image Img;
    }

    /// <summary>
    /// Library-wide switches. This stand-in neither caches tiles on disk nor runs a tile host, so
    /// turning them off has nothing left to stop.
    /// </summary>
    public class GMaps
    {
        public static readonly GMaps Instance = new GMaps();

        public void CancelTileCaching()
        {
        }

        public void DisableTileHost()
        {
        }
    }
}

namespace GMap.NET.Internals
{
    /// <summary>
    /// Tiles already drawn, by provider, zoom and tile position.
    /// </summary>
    public class TileCache
    {
        readonly Dictionary<string, PureImage> tiles = new Dictionary<string, PureImage>();

        public PureImage Get(Guid provider, int zoom, GPoint tile, Func<PureImage> load)
        {
            string key = provider + "/" + zoom + "/" + tile.X + "/" + tile.Y;
            PureImage image;
            if (!tiles.TryGetValue(key, out image))
            {
                image = load();
                tiles[key] = image;
            }
            return image;
        }

        public void Clear()
        {
            tiles.Clear();
        }
    }
}
