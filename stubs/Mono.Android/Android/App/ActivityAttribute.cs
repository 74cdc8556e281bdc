// Stands in for Android.App.ActivityAttribute (Mono.Android): marks an activity and, with
// MainLauncher, the one Android starts when the app is opened.

using System;

namespace Android.App
{
    /// <summary>
    /// Declares an activity; the device starts the one with MainLauncher set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }
}
