/*
 * A Xamarin.Forms page with no logic of its own; its layout is compiled from XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendsPage : ContentPage
    {
        public FriendsPage()
        {
            InitializeComponent();
        }
    }
}
