/*
 * Opens the pages a restaurant screen asks for: the view model sends named MessagingCenter
 * messages, and this page answers them while it is showing. The coupon message opens the
 * promotions page with the restaurant's id. The survey message and the four face messages open the
 * survey modally, differing only in the face index passed along.
 */
using QuavoFen.Services;
using QuavoFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    /// <summary>
    /// One restaurant's page, bound to MainViewModel.Restaurant. It answers the view model's
    /// messages: the coupons open the promotions page, the survey and the faces the survey.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantPage : ContentPage
    {
        public RestaurantPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Handlers are added on every appearance and all six are removed on disappearance, so
            // they are active only while this page is showing.
            MessagingCenter.Subscribe<RestaurantViewModel>(this, AppSettings.CuponBounce, async (sender) =>
            {
                await Navigation.PushModalAsync(new RestaurantPromotionPage(sender.CompanyId));
            });
            MessagingCenter.Subscribe<RestaurantViewModel>(this, AppSettings.SurveyBounce, (sender) => OpenSurvey(sender, -1));
            // Face indexes run 0 red, 1 orange, 2 yellow and 3 green, the order of
            // SurveyViewModel.Caras; the plain survey message passes -1 for no face.
            MessagingCenter.Subscribe<RestaurantViewModel>(this, AppSettings.RedFaceBounce, (sender) => OpenSurvey(sender, 0));
            MessagingCenter.Subscribe<RestaurantViewModel>(this, AppSettings.OrangeFaceBounce, (sender) => OpenSurvey(sender, 1));
            MessagingCenter.Subscribe<RestaurantViewModel>(this, AppSettings.YellowFaceBounce, (sender) => OpenSurvey(sender, 2));
            MessagingCenter.Subscribe<RestaurantViewModel>(this, AppSettings.GreenFaceBounce, (sender) => OpenSurvey(sender, 3));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<RestaurantViewModel>(this, AppSettings.CuponBounce);
            MessagingCenter.Unsubscribe<RestaurantViewModel>(this, AppSettings.SurveyBounce);
            MessagingCenter.Unsubscribe<RestaurantViewModel>(this, AppSettings.RedFaceBounce);
            MessagingCenter.Unsubscribe<RestaurantViewModel>(this, AppSettings.OrangeFaceBounce);
            MessagingCenter.Unsubscribe<RestaurantViewModel>(this, AppSettings.YellowFaceBounce);
            MessagingCenter.Unsubscribe<RestaurantViewModel>(this, AppSettings.GreenFaceBounce);
        }

        /// <summary>
        /// Opens the restaurant's survey modally; cara is the face chosen here (0 to 3) or -1.
        /// </summary>
        private async void OpenSurvey(RestaurantViewModel restaurant, int cara)
        {
            // The company id, name and face index are read from the view model that sent the
            // message.
            await Navigation.PushModalAsync(new SurveyPage(restaurant.CompanyId, restaurant.CompanyName, cara));
        }
    }
}
