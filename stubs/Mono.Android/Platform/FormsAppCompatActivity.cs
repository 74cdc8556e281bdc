// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity (Xamarin.Forms' Android
// platform): the activity that hosts a Forms Application; here it hands the app to the phone.

using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The activity that shows a Xamarin.Forms application.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        internal Application Application { get; private set; }

        /// <summary>
        /// Shows the application: the device picks it up once OnCreate has run.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Application = application;
        }
    }
}
