/*
 * Only loads this page's compiled XAML; the code-behind sets no BindingContext or handlers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReviewRecommenderPage : ContentPage
    {
        public ReviewRecommenderPage()
        {
            InitializeComponent();
        }
    }
}
