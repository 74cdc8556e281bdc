/*
 * Loads the signed-in recommender's favourite restaurants once, from the constructor, into the
 * collection the page binds to, and opens a restaurant's page on tap. The load is async void, so
 * the constructor returns before any data arrives, and the flags and list update later through
 * notifications.
 */
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// The restaurants the signed-in recommender marked as favourites; a tap opens one.
    /// </summary>
    public class ClienteFavoritosViewModel : BaseViewModel
    {
        private bool _isRefreshing;
        private bool _emptyList;
        private ApiServices apiServices = new ApiServices();
        private PageService pageService = new PageService();
        private ApiURL url = new ApiURL();

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetValue(ref _isRefreshing, value); }
        }

        public bool EmptyList
        {
            get { return _emptyList; }
            set { SetValue(ref _emptyList, value); }
        }

        public ObservableCollection<ClienteFavoritos> Favoritos { get; set; } = new ObservableCollection<ClienteFavoritos>();

        public ClienteFavoritosViewModel()
        {
            LoadFavoritos();
        }

        private async void LoadFavoritos()
        {
            IsRefreshing = true;
            // The id is read from Settings, so a recommender must already be stored there. A
            // failed request comes back as an empty list, not null.
            var favoritos = await apiServices.GetList<ClienteFavoritos>($"{url.GetApiURL()}api/cliente/favoritos/{Settings.StoreUserId}");
            foreach (var item in favoritos)
            {
                Favoritos.Add(item);
            }
            // This is checked after adding, so a failed request and a genuinely empty favourites
            // list both set EmptyList.
            EmptyList = Favoritos.Count == 0;
            IsRefreshing = false;
        }

        public ICommand RestaurantCommand => new RelayCommand<string>(RestaurantSelected);

        /// <summary>
        /// Replaces the shared MainViewModel's Restaurant with one built from the tapped id before
        /// RestaurantPage is pushed.
        /// </summary>
        private async void RestaurantSelected(string idEmpresa)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            mainViewModel.Restaurant = new RestaurantViewModel(idEmpresa);
            await pageService.PushAsync(new RestaurantPage());
        }
    }
}
