/*
 * Xamarin.Forms page that loads its compiled XAML when constructed and adds nothing beyond the
 * base behavior when appearing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisReviewsPage : ContentPage
    {
        public MisReviewsPage()
        {
            // Builds the XAML-defined UI; fields for named XAML elements stay null until this
            // runs.
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
        }
    }
}
