using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace QuavoFen.Droid
{
    /// <summary>
    /// The launcher activity: starts Xamarin.Forms and loads the shared app.
    /// </summary>
    [Activity(Label = "QuavoFen", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
