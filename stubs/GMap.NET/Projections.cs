/*
 * Stand-in for the map library (GMap.NET): map projections. MercatorProjection is the spherical
 * Web-Mercator of the usual tile servers, with 256-pixel tiles: at zoom z the world is 256·2^z
 * pixels square, x grows east from longitude -180 and y grows south from latitude 85.0511.
 */
using System;

namespace GMap.NET
{
    public abstract class PureProjection
    {
        public abstract GPoint FromLatLngToPixel(PointLatLng p, int zoom);

        public abstract PointLatLng FromPixelToLatLng(GPoint p, int zoom);

        public abstract int TileSize { get; }

        public GPoint FromPixelToTileXY(GPoint p)
        {
            return new GPoint(p.X / TileSize, p.Y / TileSize);
        }

        public GPoint FromTileXYToPixel(GPoint p)
        {
            return new GPoint(p.X * TileSize, p.Y * TileSize);
        }
    }
}

namespace GMap.NET.Projections
{
    public class MercatorProjection : PureProjection
    {
        public static readonly MercatorProjection Instance = new MercatorProjection();

        const double MaxLatitude = 85.05112878;

        public override int TileSize
        {
            get { return 256; }
        }

        long MapSize(int zoom)
        {
            return (long)TileSize << zoom;
        }

        public override GPoint FromLatLngToPixel(PointLatLng p, int zoom)
        {
            double lat = Math.Min(Math.Max(p.Lat, -MaxLatitude), MaxLatitude);
            double lng = Math.Min(Math.Max(p.Lng, -180), 180);
            double sinLat = Math.Sin(lat * Math.PI / 180);
            double x = (lng + 180) / 360;
            double y = 0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI);
            long size = MapSize(zoom);
            return new GPoint(Math.Min(Math.Max((long)(x * size), 0), size - 1), Math.Min(Math.Max((long)(y * size), 0), size - 1));
        }

        public override PointLatLng FromPixelToLatLng(GPoint p, int zoom)
        {
            double size = MapSize(zoom);
            double x = p.X / size - 0.5;
            double y = 0.5 - p.Y / size;
            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI, 360 * x);
        }
    }
}
