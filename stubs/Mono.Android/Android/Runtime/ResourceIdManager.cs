// Stands in for Android.Runtime.ResourceIdManager (Mono.Android): the generated Resource class
// calls it to fix up resource ids; with no Android there is nothing to fix up.

namespace Android.Runtime
{
    /// <summary>
    /// Resource id fix-up called by Resource.Designer.cs; does nothing here.
    /// </summary>
    public static class ResourceIdManager
    {
        /// <summary>
        /// Updates the resource ids of the loaded assemblies (nothing to do off Android).
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
