/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentsRestaurantPage : ContentPage
    {
        public CommentsRestaurantPage()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
