// Stands in for Android.OS.Bundle (Mono.Android): the saved state handed to OnCreate; the device
// always starts fresh, so it passes null.

namespace Android.OS
{
    /// <summary>
    /// Saved activity state (never filled here).
    /// </summary>
    public class Bundle
    {
    }
}
