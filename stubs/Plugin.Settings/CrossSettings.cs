// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings): the device's
// preferences, kept in a JSON file so that a signed-in user stays signed in across starts.
// The file is QUAVOFEN_SETTINGS, or $HOME/.quavofen/settings.json when that is unset; it is
// read on every get and written on every set.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Gives the device's settings.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly ISettings current = new FileSettings();

        public static ISettings Current
        {
            get { return current; }
        }

        /// <summary>
        /// Settings kept as a JSON object of strings in one file.
        /// </summary>
        private sealed class FileSettings : ISettings
        {
            private readonly object gate = new object();

            public string GetValueOrDefault(string key, string defaultValue)
            {
                lock (gate)
                {
                    return Read().TryGetValue(key, out string value) ? value : defaultValue;
                }
            }

            public bool AddOrUpdateValue(string key, string value)
            {
                lock (gate)
                {
                    Dictionary<string, string> values = Read();
                    values[key] = value;
                    Write(values);
                    return true;
                }
            }

            private static string FilePath()
            {
                string path = Environment.GetEnvironmentVariable("QUAVOFEN_SETTINGS");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetEnvironmentVariable("HOME")
                        ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, ".quavofen", "settings.json");
                }
                return path;
            }

            private static Dictionary<string, string> Read()
            {
                string path = FilePath();
                if (!File.Exists(path))
                {
                    return new Dictionary<string, string>();
                }
                try
                {
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                        ?? new Dictionary<string, string>();
                }
                catch (JsonException)
                {
                    // A damaged file counts as empty; the next set writes a good one.
                    return new Dictionary<string, string>();
                }
            }

            private static void Write(Dictionary<string, string> values)
            {
                string path = FilePath();
                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(folder);
                string temporary = path + ".tmp";
                File.WriteAllText(temporary, JsonConvert.SerializeObject(values, Formatting.Indented));
                if (File.Exists(path))
                {
                    File.Replace(temporary, path, null);
                }
                else
                {
                    File.Move(temporary, path);
                }
            }
        }
    }
}
