// Stand-in for the Xamarin.Essentials package's Geolocation (the served package throws on
// every device call): the device's location comes from QUAVOFEN_LOCATION ("lat,lon",
// invariant culture); with it unset the device knows no location.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A point on Earth.
    /// </summary>
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    /// <summary>
    /// Gives the device's location.
    /// </summary>
    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync()
        {
            return Task.FromResult(Current());
        }

        /// <summary>
        /// Reads QUAVOFEN_LOCATION; null when it is unset or not "lat,lon".
        /// </summary>
        private static Location Current()
        {
            string value = Environment.GetEnvironmentVariable("QUAVOFEN_LOCATION");
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            string[] parts = value.Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
            {
                return new Location(latitude, longitude);
            }
            return null;
        }
    }
}
