/*
 * Converts latitude/longitude to UTM easting and northing in metres and measures the distance
 * between two positions along the ellipsoid, both through GeographicLib on the WGS 84 ellipsoid,
 * the one datum the live map asks for, in the position's standard UTM zone.
 */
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

        public string Datum;

        public LatLngUTMConverter(string datum)
        {
            Datum = datum;
        }

        public UTMResult ConvertLatLngToUtm(double lat, double lng)
        {
            var utm = UTMUPS.Forward(lat, lng);
            return new UTMResult { Easting = utm.Item3, Northing = utm.Item4 };
        }
    }
}
