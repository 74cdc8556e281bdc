// Stand-in for the Plugin.ExternalMaps package: the interface of the phone's maps app.
using System.Threading.Tasks;

namespace Plugin.ExternalMaps.Abstractions
{
    /// <summary>
    /// Opens the phone's maps app.
    /// </summary>
    public interface IExternalMaps
    {
        Task<bool> NavigateTo(string name, double latitude, double longitude, NavigationType navigationType = NavigationType.Default);
    }

    /// <summary>
    /// How the maps app should plan the way there.
    /// </summary>
    public enum NavigationType
    {
        Default,
    }
}
