// Stand-in for the Plugin.ExternalMaps package: the phone's maps app. Asking it to navigate
// prints one line saying where to.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.ExternalMaps.Abstractions;

namespace Plugin.ExternalMaps
{
    /// <summary>
    /// Gives the device's maps app.
    /// </summary>
    public static class CrossExternalMaps
    {
        private static readonly IExternalMaps current = new PrintedMaps();

        public static IExternalMaps Current
        {
            get { return current; }
        }

        /// <summary>
        /// A maps app that prints each navigation it is asked for.
        /// </summary>
        private sealed class PrintedMaps : IExternalMaps
        {
            public Task<bool> NavigateTo(string name, double latitude, double longitude, NavigationType navigationType = NavigationType.Default)
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "[maps] navigate to {0} at {1},{2}", name, latitude, longitude));
                return Task.FromResult(true);
            }
        }
    }
}
