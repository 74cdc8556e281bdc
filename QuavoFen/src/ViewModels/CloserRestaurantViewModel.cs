/*
 * Checks the server, reads the device location with Xamarin.Essentials, then asks the API for
 * restaurants near those coordinates, rounding each ranking to one decimal. IsRunning covers the
 * whole load. IsSearchVisible turns on only when the list ends empty, whether from no connection,
 * no location or no results. A tap replaces the shared MainViewModel's Restaurant and pushes
 * RestaurantPage.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using Xamarin.Essentials;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// Lists the restaurants nearest to the device's location, asked once from the constructor.
    /// </summary>
    public class CloserRestaurantViewModel : BaseViewModel
    {
        public ObservableCollection<Restaurant> Restaurants { get; set; }
        public ICommand ItemTappedCommand { get; set; }
        public object LastTappedItem { get; set; }

        bool _isRunning;
        public bool IsRunning
        {
            get { return this._isRunning; }
            set { SetValue(ref this._isRunning, value); }
        }

        bool _isSearchVisible;
        public bool IsSearchVisible
        {
            get { return this._isSearchVisible; }
            set { SetValue(ref this._isSearchVisible, value); }
        }

        ApiServices apiServices;
        PageService pageService;
        ApiURL url = new ApiURL();

        public CloserRestaurantViewModel()
        {
            Restaurants = new ObservableCollection<Restaurant>();
            apiServices = new ApiServices();
            pageService = new PageService();
            LoadRestaurants();
        }

        private async void LoadRestaurants()
        {
            IsRunning = true;
            IsSearchVisible = false;
            string connection = await apiServices.CheckConnection();
            // Any text other than "ok" skips the load; this method shows no message for it.
            if (connection.Equals("ok"))
            {
                // A null location skips the request, leaving the list empty and IsSearchVisible
                // true.
                var location = await Geolocation.GetLocationAsync();
                if (location != null)
                {
                    // InvariantCulture keeps the decimal point, so a latitude of 19.43 stays
                    // "19.43" rather than "19,43" under a comma-decimal culture.
                    var restaurants = await apiServices.GetList<Restaurant>(string.Format(CultureInfo.InvariantCulture,
                        "{0}api/restaurant/closer/{1}/{2}", url.GetApiURL(), location.Latitude, location.Longitude));
                    foreach (var item in restaurants)
                    {
                        // For example, 4.26 becomes 4.3. Math.Round uses banker's rounding at
                        // exact midpoints, so 4.25 becomes 4.2.
                        item.Ranking = Math.Round(item.Ranking, 1);
                        Restaurants.Add(item);
                    }
                }
            }
            IsRunning = false;
            IsSearchVisible = Restaurants.Count == 0;
        }

        public ICommand RestaurantCommand
        {
            get
            {
                return new RelayCommand<string>(RestaurantSelected);
            }
        }
        private async void RestaurantSelected(string idEmpresa)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Restaurant = new RestaurantViewModel(idEmpresa);
            await pageService.PushAsync(new RestaurantPage());
        }
    }
}
