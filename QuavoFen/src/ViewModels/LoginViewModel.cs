/*
 * Checks that both fields are filled and that the connection answers "ok". It then tries the
 * recommender login and, only when that returns nothing, the restaurant login. A match stores
 * email, password and account type in Settings, builds that account's view model on MainViewModel
 * and makes a new NavigationPage the app's root. No match re-enables the form and shows one
 * message for both cases.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Signs a recommender or a restaurant owner in, saves the credentials in Settings so the
    /// next start signs in again, and opens that account's home.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        string _email;
        public string Email
        {
            get { return this._email; }
            set { SetValue(ref this._email, value); }
        }

        string _password;
        public string Password
        {
            get { return this._password; }
            set { SetValue(ref this._password, value); }
        }

        bool _isRunning;
        public bool IsRunning
        {
            get { return this._isRunning; }
            set { SetValue(ref this._isRunning, value); }
        }

        bool _isEnabled;
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set { SetValue(ref this._isEnabled, value); }
        }

        ApiServices apiServices;
        PageService pageService;

        public LoginViewModel()
        {
            apiServices = new ApiServices();
            pageService = new PageService();
            // The form starts usable; Login turns it off while it waits, and turns it back on only
            // when the app stays on this page.
            IsEnabled = true;
        }

        public ICommand LoginCommand
        {
            get
            {
                return new RelayCommand(Login);
            }
        }
        /// <summary>
        /// Tries the recommender accounts first, then the restaurant accounts.
        /// </summary>
        private async void Login()
        {
            // Only empty fields are refused; values with spaces are sent as typed.
            if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password))
            {
                await pageService.ShowDialogMessage("Alto", "Debes escribir tu email y tu contraseña");
                return;
            }
            IsRunning = true;
            IsEnabled = false;
            string connection = await apiServices.CheckConnection();
            if (!connection.Equals("ok"))
            {
                IsRunning = false;
                IsEnabled = true;
                // The text returned by the connection check is shown as the message.
                await pageService.ShowDialogMessage("Error", connection);
                return;
            }

            var recommender = await apiServices.Login(Email, Password);
            if (recommender != null)
            {
                Settings.StoreUserEmail = Email;
                Settings.StoreUserPassword = Password;
                Settings.StoreUserType = string.Empty;
                // As on the splash: the following count comes from a second request.
                Recommender recommenderFollowers = await apiServices.Get<Recommender>($"/clienteExterno/getRecommender/{recommender.IdCliente}");
                // Only TotalFollowing is taken from the second reply; everything else comes from
                // the login result.
                recommender.TotalFollowing = recommenderFollowers.TotalFollowing;
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Home = new HomeViewModel(recommender);
                // Replacing MainPage drops the navigation stack, so the login page cannot be
                // reached with back; IsRunning is not reset because this page is gone.
                Application.Current.MainPage = new NavigationPage(new HomePage());
                return;
            }

            // Reached only when the recommender login returned null, so an email valid for both
            // kinds of account opens the recommender home.
            var company = await apiServices.LoginCompany(Email, Password);
            if (company != null)
            {
                Settings.StoreUserEmail = Email;
                Settings.StoreUserPassword = Password;
                // Any non-empty type marks a restaurant account for the next start.
                Settings.StoreUserType = "Empresa";
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.PanelRestaurant = new RestaurantPanelViewModel(company);
                Application.Current.MainPage = new NavigationPage(new RestaurantPanelPage());
                return;
            }

            // Both logins returned null; the fields keep what was typed so it can be corrected.
            IsRunning = false;
            IsEnabled = true;
            await pageService.ShowDialogMessage("Error", "Email o contraseña incorrectos");
        }

        public ICommand CreateUserCommand
        {
            get
            {
                return new RelayCommand(CreateUser);
            }
        }
        private async void CreateUser()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // Set before the push so that CreateUserPage finds a new view model in place.
            mainViewModel.CreateUser = new CreateUserViewModel();
            await pageService.PushAsync(new CreateUserPage());
        }
    }
}
