/*
 * A plain Xamarin.Forms page; compiled XAML supplies its whole layout, and its constructor only
 * loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullImagePage : ContentPage
    {
        public FullImagePage()
        {
            InitializeComponent();
        }
    }
}
