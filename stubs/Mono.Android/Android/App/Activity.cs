// Stands in for Android.App.Activity (Mono.Android): the screen Android creates and starts with
// OnCreate; the device stand-in plays Android and calls it.

using Android.OS;

namespace Android.App
{
    /// <summary>
    /// An Android activity: the device calls OnCreate on its main loop.
    /// </summary>
    public class Activity
    {
        /// <summary>
        /// Called once when the activity is created.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }
    }
}
