using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    /// <summary>
    /// The coupons the recommender saved (SavedPromotionViewModel, set as BindingContext by the
    /// page that opens it).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SavedPromotionPage : ContentPage
    {
        public SavedPromotionPage()
        {
            InitializeComponent();
        }
    }
}
