/*
 * Code-behind for a compiled XAML page; the constructor does nothing beyond loading its
 * XAML-defined content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RPAnonymousCommentsPage : ContentPage
    {
        public RPAnonymousCommentsPage()
        {
            InitializeComponent();
        }
    }
}
