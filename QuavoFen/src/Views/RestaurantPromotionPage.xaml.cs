using QuavoFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    /// <summary>
    /// A restaurant's coupons, shown modally from the restaurant page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantPromotionPage : ContentPage
    {
        public RestaurantPromotionPage(string idEmpresa)
        {
            InitializeComponent();
            BindingContext = new RestaurantPromotionViewModel(idEmpresa);
        }
    }
}
