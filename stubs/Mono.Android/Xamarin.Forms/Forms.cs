// Stands in for Xamarin.Forms.Forms (Xamarin.Forms' Android platform): Init installs the
// platform services that Xamarin.Forms needs before an Application can be made.

using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>
    /// Starts Xamarin.Forms on the device.
    /// </summary>
    public static class Forms
    {
        /// <summary>
        /// Installs the platform: main loop, timers, ticker, named sizes, device info, idiom,
        /// system resources and the properties store.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            MainLoop loop = MainLoop.Current ?? MainLoop.Create();
            Device.PlatformServices = new AndroidPlatformServices(loop);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            Ticker.SetDefault(loop.Ticker);
        }
    }
}
