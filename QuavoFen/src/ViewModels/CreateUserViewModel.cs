/*
 * Validates the three fields, checks the server and posts a new Recommender to cliente/create. On
 * success it stores the email and password in Settings, builds the home view model from the
 * returned recommender, and makes a NavigationPage around HomePage the new main page. Each early
 * exit after the busy state starts resets IsRunning and IsEnabled, so the form can be used again.
 * TermsCommand opens the terms address through Launcher.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Creates a recommender account on the server and signs it in.
    /// </summary>
    public class CreateUserViewModel : BaseViewModel
    {
        string _name;
        public string Name
        {
            get { return this._name; }
            set { SetValue(ref this._name, value); }
        }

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

        public CreateUserViewModel()
        {
            apiServices = new ApiServices();
            pageService = new PageService();
            // Starts enabled so the register button works before any attempt.
            IsEnabled = true;
        }

        public ICommand RegistrerCommand
        {
            get
            {
                return new RelayCommand(Registrer);
            }
        }
        private async void Registrer()
        {
            // Null and empty values both stop here before any flag changes, so the form stays
            // enabled.
            if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password))
            {
                await pageService.ShowDialogMessage("Alto", "Debes escribir tu nombre, tu email y tu contraseña");
                return;
            }
            IsRunning = true;
            IsEnabled = false;
            string connection = await apiServices.CheckConnection();
            // The dialog shows CheckConnection's own text: either the fixed no-response message or
            // an exception message.
            if (!connection.Equals("ok"))
            {
                IsRunning = false;
                IsEnabled = true;
                await pageService.ShowDialogMessage("Error", connection);
                return;
            }

            var recommender = await apiServices.Post(new Recommender
            {
                Nombre = Name,
                Email = Email,
                Password = Password
            }, "/cliente/create");
            // Read gives null for any non-success status or failed request, and every such case
            // shows this one message.
            if (recommender == null)
            {
                IsRunning = false;
                IsEnabled = true;
                await pageService.ShowDialogMessage("Error", "Ese email ya tiene una cuenta");
                return;
            }

            // Storing the credentials lets ApiServices.GetToken send them later.
            Settings.StoreUserEmail = Email;
            Settings.StoreUserPassword = Password;
            Settings.StoreUserType = string.Empty;
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Home = new HomeViewModel(recommender);
            // Replacing MainPage discards the old navigation stack, so going back does not return
            // to the registration form. Home is set before the page is created.
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }

        public ICommand TermsCommand
        {
            get
            {
                return new RelayCommand(Terms);
            }
        }
        private async void Terms()
        {
            await Launcher.OpenAsync(new Uri("https://recommender.example/terminos"));
        }
    }
}
