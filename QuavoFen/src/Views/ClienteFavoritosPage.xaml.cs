/*
 * Code-behind for a compiled XAML page; the constructor only loads its XAML-defined content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClienteFavoritosPage : ContentPage
    {
        public ClienteFavoritosPage()
        {
            InitializeComponent();
        }
    }
}
