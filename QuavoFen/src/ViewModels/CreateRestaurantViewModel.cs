/*
 * Drives a search by restaurant name. Continue is disabled while a search runs, and each reply
 * replaces the list. Results make the list and the create option visible; an empty reply instead
 * sends the ResultBounce message. Tapping a listed restaurant opens its page through the shared
 * MainViewModel.
 */
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// First step of registering a restaurant: the typed name is looked up, similar restaurants
    /// are listed, and when none matches ResultBounce asks the page to open the full form.
    /// </summary>
    public class CreateRestaurantViewModel : BaseViewModel
    {
        private string _restaurantName;
        private bool _isContinueEnabled;
        private bool _isRunning;
        private bool _isListVisible;
        private bool _isCreateVisible;
        private ApiServices apiServices = new ApiServices();
        private PageService pageService = new PageService();
        private ApiURL url = new ApiURL();

        public string RestaurantName
        {
            get { return _restaurantName; }
            set { SetValue(ref _restaurantName, value); }
        }

        public bool IsContinueEnabled
        {
            get { return _isContinueEnabled; }
            set { SetValue(ref _isContinueEnabled, value); }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetValue(ref _isRunning, value); }
        }

        public bool IsListVisible
        {
            get { return _isListVisible; }
            set { SetValue(ref _isListVisible, value); }
        }

        public bool IsCreateVisible
        {
            get { return _isCreateVisible; }
            set { SetValue(ref _isCreateVisible, value); }
        }

        public ObservableCollection<Restaurant> Restaurants { get; set; } = new ObservableCollection<Restaurant>();
        public ICommand ItemTappedCommand { get; set; }
        public object LastTappedItem { get; set; }

        public CreateRestaurantViewModel()
        {
            // Starts enabled because no search is running yet.
            IsContinueEnabled = true;
        }

        public ICommand SearchRestCommand => new RelayCommand(SearchRest);

        private async void SearchRest()
        {
            // Disabling Continue before the await keeps a second tap from starting a second search
            // while this one runs.
            IsContinueEnabled = false;
            IsRunning = true;
            // A null RestaurantName interpolates as an empty string, which ends the path at
            // "searchByName/".
            var restaurants = await apiServices.GetList<Restaurant>($"{url.GetApiURL()}api/restaurant/searchByName/{RestaurantName}");
            // The list is cleared only after the reply, so the old results stay visible while the
            // search runs.
            Restaurants.Clear();
            foreach (var item in restaurants)
            {
                Restaurants.Add(item);
            }
            IsRunning = false;
            IsContinueEnabled = true;
            // IsListVisible and IsCreateVisible are only ever set to true here, so a later empty
            // search leaves them as the previous search set them.
            if (Restaurants.Count > 0)
            {
                IsListVisible = true;
                IsCreateVisible = true;
            }
            else
            {
                // This is also sent when the request failed, since GetList gives an empty list in
                // that case too.
                MessagingCenter.Send(this, AppSettings.ResultBounce);
            }
        }

        public ICommand RestaurantCommand => new RelayCommand<string>(RestaurantSelected);

        /// <summary>
        /// Builds a RestaurantViewModel from the tapped id on the shared MainViewModel, then pushes
        /// RestaurantPage.
        /// </summary>
        private async void RestaurantSelected(string idEmpresa)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Restaurant = new RestaurantViewModel(idEmpresa);
            await pageService.PushAsync(new RestaurantPage());
        }
    }
}
