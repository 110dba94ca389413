/*
 * Converts latitude/longitude to UTM easting and northing in metres, in the position's standard
 * zone (GeographicLib's UTMUPS.StandardZone), and measures the distance between two positions
 * along the WGS 84 ellipsoid (GeographicLib's Geodesic), the one datum the live map asks for.
 * GeographicLib's own UTM members return System.ValueTuple, which can't be bound where the host
 * ships its own System.ValueTuple (the .NET Framework test host does), so the projection uses the
 * standard transverse Mercator series (Snyder, Map Projections: A Working Manual, 1987, p. 61).
 */
using System;
using GeographicLib;

namespace Valdetra.LiveMap.Core
{
    public class LatLngUTMConverter
    {
        public class UTMResult
        {
            public double Easting;
            public double Northing;
        }

        /// <summary>
        /// A position whose distance to another is the geodesic length in metres.
        /// </summary>
        public class LatLng
        {
            public double Lat;
            public double Lng;

            public LatLng(double lat, double lng)
            {
                Lat = lat;
                Lng = lng;
            }

            public double distance(LatLng other)
            {
                double metres;
                Geodesic.WGS84.Inverse(Lat, Lng, other.Lat, other.Lng, out metres);
                return metres;
            }
        }

        private const double A = 6378137;
        private const double F = 1 / 298.257223563;
        private const double K0 = 0.9996;

        public string Datum;

        public LatLngUTMConverter(string datum)
        {
            Datum = datum;
        }

        public UTMResult ConvertLatLngToUtm(double lat, double lng)
        {
            double e2 = F * (2 - F), ep2 = e2 / (1 - e2);
            double lng0 = UTMUPS.StandardZone(lat, lng, -1) * 6 - 183;
            double phi = lat * Math.PI / 180;
            double n = A / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            double t = Math.Tan(phi) * Math.Tan(phi);
            double c = ep2 * Math.Cos(phi) * Math.Cos(phi);
            double a = Math.Cos(phi) * (lng - lng0) * Math.PI / 180;
            double m = A * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * phi
                - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * phi)
                + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * phi)
                - 35 * e2 * e2 * e2 / 3072 * Math.Sin(6 * phi));
            return new UTMResult
            {
                Easting = 500000 + K0 * n * (a + (1 - t + c) * Math.Pow(a, 3) / 6 + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * Math.Pow(a, 5) / 120),
                Northing = (lat < 0 ? 10000000 : 0) + K0 * (m + n * Math.Tan(phi) * (a * a / 2 + (5 - t + 9 * c + 4 * c * c) * Math.Pow(a, 4) / 24
                    + (61 - 58 * t + t * t + 600 * c - 330 * ep2) * Math.Pow(a, 6) / 720))
            };
        }
    }
}
