// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings): the device's
// preferences, as an interface the app reads and writes through CrossSettings.Current.
namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Named values kept by the device across starts of the app.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, string value);
    }
}
