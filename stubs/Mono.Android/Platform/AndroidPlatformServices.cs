// Stands in for Xamarin.Forms' Android platform services (Forms.AndroidPlatformServices): the
// main thread, timers, ticker, named sizes, open-URI and the app's file store, run on the
// device's main loop.

using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Xamarin.Forms' platform services for the device stand-in.
    /// </summary>
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();

        readonly MainLoop loop;

        public AndroidPlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => loop.IsInvokeRequired;

        /// <summary>
        /// Always Light in this stub, unlike Xamarin.Forms on Android, which takes the theme from
        /// the device's UI mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            loop.Post(action);
        }

        public Ticker CreateTicker()
        {
            return loop.Ticker;
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppStorageFile();
        }

        public void OpenUriAction(Uri uri)
        {
            // Only writes a console line here, unlike Xamarin.Forms on Android, which starts an
            // activity to view the URI.
            Console.WriteLine("[launcher] open URI " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            loop.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            Console.WriteLine("[launcher] quit application");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view gets a fixed 100 by 40 size whatever the constraints, unlike
            // Xamarin.Forms on Android, which measures the view's native renderer.
            return new SizeRequest(new Size(100, 40));
        }
    }
}
