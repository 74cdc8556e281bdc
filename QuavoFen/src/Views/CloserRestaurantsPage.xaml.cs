/*
 * A Xamarin.Forms content page whose XAML layout is compiled ahead and loaded on construction.
 */
using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloserRestaurantsPage : ContentPage
    {
        public CloserRestaurantsPage()
        {

            // Named XAML controls stay null until this runs.
            InitializeComponent();
        }

    }
}
