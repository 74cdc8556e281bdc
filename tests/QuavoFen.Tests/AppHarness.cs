extern alias api;

using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.Device;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Plugin.Settings;
using api::QuavoFen.Api;
using QuavoFen.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuavoFen.Tests
{
    /// <summary>
    /// One run of the app as a phone runs it: a freshly seeded API stand-in on a free loopback
    /// port, a new preferences file, and the launcher activity started on the device stand-in.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        private static readonly HttpClient http = new HttpClient();
        private WebApplication api;
        private readonly string settingsFile;

        public string Api { get; }
        public Phone Phone { get; }

        private AppHarness((string Key, string Value)[] settings)
        {
            api = ApiServer.Start("http://127.0.0.1:0");
            Api = ApiServer.UrlOf(api);
            Environment.SetEnvironmentVariable("QUAVOFEN_API_URL", Api);
            settingsFile = Path.Combine(Path.GetTempPath(), "quavofen-tests", Guid.NewGuid() + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
            File.WriteAllText(settingsFile, JsonConvert.SerializeObject(settings.ToDictionary(s => s.Key, s => s.Value)));
            Environment.SetEnvironmentVariable("QUAVOFEN_SETTINGS", settingsFile);
            Phone = Phone.Start(new MainActivity());
        }

        /// <summary>
        /// Starts the app with these preferences already saved on the device.
        /// </summary>
        public static AppHarness Start(params (string Key, string Value)[] settings)
        {
            return new AppHarness(settings);
        }

        /// <summary>
        /// Reads the server's state: GET {api}api/{path}.
        /// </summary>
        public T Get<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(http.GetStringAsync(Api + "api/" + path).GetAwaiter().GetResult());
        }

        /// <summary>
        /// Taps the first element whose line holds text, lets the app run for the given seconds,
        /// and returns the screen.
        /// </summary>
        public string Tap(string text, double seconds = 0)
        {
            Phone.Do("tap " + Phone.Find(text));
            if (seconds > 0)
            {
                Phone.Wait(seconds);
            }
            return Phone.Screen;
        }

        /// <summary>
        /// Types text into the entry or editor whose line holds placeholder.
        /// </summary>
        public void Type(string placeholder, string text)
        {
            Phone.Do("type " + Phone.Find(placeholder) + " " + text);
        }

        /// <summary>
        /// What the device printed while the action ran (URIs, maps, push subscriptions).
        /// </summary>
        public static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public string Setting(string key)
        {
            return CrossSettings.Current.GetValueOrDefault(key, string.Empty);
        }

        /// <summary>
        /// Takes the API stand-in down, as a lost connection does; the app goes on running.
        /// </summary>
        public void StopApi()
        {
            api?.StopAsync().GetAwaiter().GetResult();
            api?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            api = null;
        }

        /// <summary>
        /// Brings the API stand-in back on the same port, freshly seeded, as a connection that
        /// returns.
        /// </summary>
        public void RestartApi()
        {
            StopApi();
            api = ApiServer.Start(Api);
        }

        public void Dispose()
        {
            StopApi();
            File.Delete(settingsFile);
        }
    }
}
