/*
 * Builds the landing screen from three API lists fetched in turn after a connection check. These
 * are top restaurants with rankings rounded to one decimal, kitchen categories, and recent
 * opinions given star lists and shortened dates. Without a connection it stops early and offers a
 * reload, which reruns the same load. The other commands set one of MainViewModel's child view
 * models and then push the matching page. The scanner turns a read code into a restaurant id and
 * opens that restaurant once it is known to exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// The guest's landing: best restaurants, categories and recent reviews, with the ways into
    /// search, sign-in and the code scanner.
    /// </summary>
    public class LandingViewModel : BaseViewModel
    {
        public ObservableCollection<Restaurant> BestRestaurants { get; set; }
        public ObservableCollection<TipoCocina> FoodType { get; set; }
        public ObservableCollection<Opinion> LastOpinions { get; set; }
        public ICommand ItemTappedCommand { get; set; }
        public object LastTappedItem { get; set; }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { SetValue(ref this._isRefreshing, value); }
        }

        bool _isReloadVisible;
        public bool IsReloadVisible
        {
            get { return this._isReloadVisible; }
            set { SetValue(ref this._isReloadVisible, value); }
        }

        ApiServices apiServices;
        PageService pageService;
        ApiURL url = new ApiURL();

        public LandingViewModel()
        {
            // The collections are created before LoadLanding starts, since it only adds to them
            // and the page binds to these same instances.
            BestRestaurants = new ObservableCollection<Restaurant>();
            FoodType = new ObservableCollection<TipoCocina>();
            LastOpinions = new ObservableCollection<Opinion>();
            apiServices = new ApiServices();
            pageService = new PageService();
            LoadLanding();
        }

        /// <summary>
        /// Fills the three lists; without a connection only the reload button shows.
        /// </summary>
        private async void LoadLanding()
        {
            // IsRefreshing covers the whole load and drops only at the end or at the connection
            // check; the reload button stays hidden while a load runs.
            IsRefreshing = true;
            IsReloadVisible = false;
            string connection = await apiServices.CheckConnection();
            if (!connection.Equals("ok"))
            {
                IsRefreshing = false;
                IsReloadVisible = true;
                return;
            }

            var restaurants = await apiServices.GetList<Restaurant>($"{url.GetApiURL()}api/restaurant/bestrestaurant");
            foreach (var item in restaurants)
            {
                // Rounded to one decimal for display, so 4.36 shows as 4.4.
                item.Ranking = Math.Round(item.Ranking, 1);
                BestRestaurants.Add(item);
            }
            var categories = await apiServices.GetList<TipoCocina>($"{url.GetApiURL()}api/restaurant/categoriaRest");
            foreach (var item in categories)
            {
                FoodType.Add(item);
            }
            var opinions = await apiServices.GetList<Opinion>($"{url.GetApiURL()}api/cliente/lastOpinions");
            foreach (var item in opinions)
            {
                // One star per point of the rating, as on the recommender's home.
                List<Stars> rankingStars = new List<Stars>();
                // A rating converted to 4 gives four Stars numbered 1 to 4; 0 or less gives an
                // empty list.
                for (int i = 0; i < Convert.ToInt32(item.RankingGeneral); i++)
                {
                    rankingStars.Add(new Stars { star = i + 1 });
                }
                item.StarsRanking = rankingStars;
                // Keeps at most the first 10 characters; Math.Min lets a shorter string through
                // whole instead of throwing.
                item.FechaOpinion = item.FechaOpinion.Substring(0, Math.Min(item.FechaOpinion.Length, 10));
                LastOpinions.Add(item);
            }
            IsRefreshing = false;
        }

        public ICommand ReloadCommand
        {
            get
            {
                // The reload button only becomes visible after a failed connection check, before
                // anything has been added to the lists.
                return new RelayCommand(LoadLanding);
            }
        }

        public ICommand CategoryCommand
        {
            get
            {
                return new RelayCommand<TipoCocina>(SearchCategory);
            }
        }
        private async void SearchCategory(TipoCocina tipoCocina)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            // Each navigation sets its view model on MainViewModel first and pushes the page
            // second, so the new page finds it in place.
            mainViewModel.SearchCategory = new SearchCategoryPageViewModel(tipoCocina);
            await pageService.PushAsync(new SearchCategoryPage());
        }

        public ICommand SearchPlaceCommand
        {
            get
            {
                return new RelayCommand(SearchPlace);
            }
        }
        private async void SearchPlace()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.SearchRestaurant = new SearchRestaurantViewModel();
            await pageService.PushAsync(new SearchRestaurantPage());
        }

        public ICommand LoginCommand
        {
            get
            {
                return new RelayCommand(Login);
            }
        }
        private async void Login()
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Login = new LoginViewModel();
            await pageService.PushAsync(new LoginPage());
        }

        public ICommand RestaurantCommand
        {
            get
            {
                return new RelayCommand<string>(RestaurantSelected);
            }
        }
        /// <summary>
        /// Receives the restaurant id both from list taps and from the scanner.
        /// </summary>
        private async void RestaurantSelected(string idEmpresa)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Restaurant = new RestaurantViewModel(idEmpresa);
            await pageService.PushAsync(new RestaurantPage());
        }

        public ICommand RecommenderCommand
        {
            get
            {
                return new RelayCommand<string>(RecommenderSelect);
            }
        }
        private async void RecommenderSelect(string idCliente)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Profile = new ProfilePageViewModel(idCliente);
            await pageService.PushAsync(new ProfilePage());
        }

        public ICommand ScanPreviewCommand
        {
            get
            {
                return new RelayCommand(ScanPreview);
            }
        }
        /// <summary>
        /// Reads a restaurant's code with the camera and opens that restaurant; a code holding a
        /// URL names the restaurant in its last segment. A code of no restaurant opens nothing.
        /// </summary>
        private async void ScanPreview()
        {
            // A new scanner page is built on each run, so the handler is attached to a fresh page
            // every time.
            var scanPage = new ZXingScannerPage()
            {
                Title = "Escanea el código QR"
            };
            scanPage.OnScanResult += (result) =>
            {
                // Stops scanning at the first result so the handler does not run again for the
                // same code.
                scanPage.IsScanning = false;
                // Popping the scanner and showing any dialog run on the main thread through
                // BeginInvokeOnMainThread, whatever thread raised the result.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The scanner page is popped before any check, so an unknown code leaves the
                    // user back on the landing.
                    await pageService.PopAsync();
                    string scanResult = result.Text;
                    if (!String.IsNullOrEmpty(scanResult))
                    {
                        // A text starting with http is cut at each '/' and only the piece after
                        // the last one is kept, so a text ending in /restaurant/25 gives 25; any
                        // other text is used as the id itself.
                        if (scanResult.StartsWith("http"))
                        {
                            var split = scanResult.Split('/');
                            scanResult = split[split.Length - 1];
                        }
                        // The restaurant is fetched only to check that it exists; the fetched
                        // object itself is not kept.
                        if (await apiServices.Get<Restaurant>("/restaurant/" + scanResult) == null)
                        {
                            await pageService.ShowDialogMessage("Alto", "Esta empresa no existe");
                            return;
                        }
                        RestaurantSelected(scanResult);
                    }
                });
            };
            await pageService.PushAsync(scanPage);
        }
    }
}
