// Stand-in for the Xamarin.Essentials package's Launcher (the served package throws on
// every device call): opening a URI in another app prints one line.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens URIs (web pages, mailto:, tel:) in the phone's other apps.
    /// </summary>
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("[launcher] open " + uri?.OriginalString);
            return Task.CompletedTask;
        }
    }
}
