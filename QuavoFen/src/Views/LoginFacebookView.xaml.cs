/*
 * Defines a content page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginFacebookView : ContentPage
    {
        public LoginFacebookView()
        {
            // Builds the XAML-declared controls, which stay null until this runs.
            InitializeComponent();
        }
    }
}
