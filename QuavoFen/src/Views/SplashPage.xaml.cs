/*
 * Plays a short animation on the splash icon, then picks the app's first screen from the
 * credentials saved in Settings. With no saved email or password it opens the landing screen.
 * Otherwise, once ApiServices reports the connection as "ok", it signs in again as a company when
 * Settings.StoreUserType is set, or as a recommender when it is empty. A successful sign-in puts
 * the result in a view model on the shared MainViewModel instance, then replaces
 * App.Current.MainPage. A failed sign-in requests a token and hands off to RequestUser for one
 * more attempt.
 */
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and shared by OnAppearing and RequestUser for every server
        /// call.
        /// </summary>
        ApiServices apiServices;
        public SplashPage()
        {
            apiServices = new ApiServices();
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page appears, so the animation and the sign-in sequence repeat on
        /// every appearance.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // WhenAny ends as soon as one animation finishes: the 500 ms rise beats the 7000 ms
            // rotation, so the wait ends after about 500 ms while the icon keeps spinning.
            await Task.WhenAny<bool>(
                sIcon.RotateTo(360, 7000),
                sIcon.TranslateTo(0, -100, 500, Easing.Linear));
            // Only after this 800 ms drop, roughly 1.3 s after appearing, does the page choose
            // where to navigate.
            await sIcon.TranslateTo(0, 800, 800, Easing.Linear);

            // Both values must be present to try an automatic sign-in; either one missing leads
            // straight to the landing screen.
            if (string.IsNullOrEmpty(Settings.StoreUserEmail) || string.IsNullOrEmpty(Settings.StoreUserPassword))
            {
                var mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Landing = new LandingViewModel();
                App.Current.MainPage = new NavigationPage(new LandingPage());
            }
            else
            {
                // Only the exact string "ok" allows a sign-in; any other result skips every branch
                // and leaves the splash page showing.
                var connection = await apiServices.CheckConnection();
                if (connection.Equals("ok"))
                {
                    // A non-empty user type marks a company account; an empty one means a
                    // recommender account.
                    if(!string.IsNullOrEmpty(Settings.StoreUserType))
                    {
                        var company = await apiServices.LoginCompany(
                        Settings.StoreUserEmail.ToString(),
                        Settings.StoreUserPassword.ToString());

                        if (company != null)
                        {
                            var mainViewModel = MainViewModel.GetInstance();
                            mainViewModel.PanelRestaurant = new RestaurantPanelViewModel(company);
                            App.Current.MainPage = new NavigationPage(new RestaurantPanelPage());
                        }
                        else
                        {
                            // A non-empty access token is saved to Settings.StoreUserToken first.
                            // Both branches then call RequestUser, so the retry happens with or
                            // without a token.
                            var token = await apiServices.GetToken<Token>();

                            if (!string.IsNullOrEmpty(token.AccessToken))
                            {
                                Settings.StoreUserToken = token.AccessToken;

                                RequestUser();
                            }
                            else
                            {
                                RequestUser();
                            }
                        }
                    }
                    else
                    {
                        var recommender = await apiServices.Login(
                        Settings.StoreUserEmail.ToString(),
                        Settings.StoreUserPassword.ToString());

                        if (recommender != null)
                        {
                            // A second request, keyed by the login result's IdCliente, supplies
                            // TotalFollowing, which is copied onto the login result before it
                            // reaches HomeViewModel.
                            Recommender recommenderFollowers = await apiServices.Get<Recommender>($"/clienteExterno/getRecommender/{recommender.IdCliente}");
                            recommender.TotalFollowing = recommenderFollowers.TotalFollowing;
                            var mainViewModel = MainViewModel.GetInstance();
                            mainViewModel.Home = new HomeViewModel(recommender);
                            App.Current.MainPage = new NavigationPage(new HomePage());
                        }
                        else
                        {
                            var token = await apiServices.GetToken<Token>();

                            if (!string.IsNullOrEmpty(token.AccessToken))
                            {
                                Settings.StoreUserToken = token.AccessToken;

                                RequestUser();
                            }
                            else
                            {
                                RequestUser();
                            }
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Retries the same sign-in as OnAppearing, again branching on StoreUserType. It is called
        /// without being awaited, so OnAppearing returns while this still runs. Unlike the first
        /// attempt, failure here ends on a login or landing screen rather than asking for another
        /// token.
        /// </summary>
        private async void RequestUser()
        {
            if (!string.IsNullOrEmpty(Settings.StoreUserType))
            {
                var company = await apiServices.LoginCompany(
                        Settings.StoreUserEmail.ToString(),
                        Settings.StoreUserPassword.ToString());

                if (company != null)
                {
                    var mainViewModel = MainViewModel.GetInstance();
                    mainViewModel.PanelRestaurant = new RestaurantPanelViewModel(company);
                    App.Current.MainPage = new NavigationPage(new RestaurantPanelPage());
                }
                else
                {
                    // A restaurant account whose retry also fails goes to LoginPage.
                    var mainViewModel = MainViewModel.GetInstance();
                    mainViewModel.Login = new LoginViewModel();
                    App.Current.MainPage = new NavigationPage(new LoginPage());
                }
            }
            else
            {
                var recommender = await apiServices.Login(
                        Settings.StoreUserEmail.ToString(),
                        Settings.StoreUserPassword.ToString());

                // A successful retry opens HomePage as the first sign-in does; a failed one opens the
                // landing screen.
                if (recommender != null)
                {
                    Recommender recommenderFollowers = await apiServices.Get<Recommender>($"/clienteExterno/getRecommender/{recommender.IdCliente}");
                    recommender.TotalFollowing = recommenderFollowers.TotalFollowing;
                    var mainViewModel = MainViewModel.GetInstance();
                    mainViewModel.Home = new HomeViewModel(recommender);
                    App.Current.MainPage = new NavigationPage(new HomePage());
                }
                else
                {
                    var mainViewModel = MainViewModel.GetInstance();
                    mainViewModel.Landing = new LandingViewModel();
                    App.Current.MainPage = new NavigationPage(new LandingPage());
                }
            }
        }
    }
}
