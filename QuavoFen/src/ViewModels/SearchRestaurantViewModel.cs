/*
 * Searches restaurants and recommenders by name, and opens the restaurant or profile page for a
 * chosen result. SearchingRestaurant gets the API results and rebuilds the bound busqueda list. It
 * packs each item's id and kind into idEmpresa as "id,1" for a restaurant or "id,0" for a
 * recommender. RestaurantSelected later receives that string, splits it, gives the matching view
 * model to the shared MainViewModel and pushes the page. IsRunning, IsEnabled and IsSearchVisible
 * drive the spinner, the tap lock and the no-results state.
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
    public class SearchRestaurantViewModel : BaseViewModel
    {
        private bool _isRunning;
        private bool _isEnabled;
        private bool _isSearchVisible;
        private PageService pageServices;
        private ApiServices apiServices;
        /// <summary>
        /// This starts as an empty collection, and SearchingRestaurant clears and refills the same
        /// instance instead of replacing it.
        /// </summary>
        private ObservableCollection<Busqueda> _busqueda = new ObservableCollection<Busqueda>();
        private ApiURL url = new ApiURL();
        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetValue(ref _isRunning, value); }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetValue(ref _isEnabled, value); }
        }
        public bool IsSearchVisible
        {
            get { return _isSearchVisible; }
            set { SetValue(ref _isSearchVisible, value); }
        }
        public ObservableCollection<Busqueda> busqueda
        {
            get { return _busqueda; }
            set { SetValue(ref _busqueda, value); }
        }
        public SearchRestaurantViewModel()
        {
            pageServices = new PageService();
            apiServices = new ApiServices();
            IsEnabled = true;
        }
        public ICommand RestaurantCommand => new RelayCommand<string>(RestaurantSelected);
        /// <summary>
        /// The argument is the "id,kind" string built in SearchingRestaurant. For example, "42,1"
        /// opens RestaurantPage for "42", while "17,0", or any kind other than "1", opens
        /// ProfilePage for "17". IsEnabled stays false until the push has finished.
        /// </summary>
        private async void RestaurantSelected(string idYTipo)
        {
            IsEnabled = false;
            var partes = idYTipo.Split(',');
            if (partes[1] == "1")
            {
                // The new view model is set on the MainViewModel singleton before its page is
                // pushed.
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Restaurant = new RestaurantViewModel(partes[0]);
                await pageServices.PushAsync(new RestaurantPage());
            }
            else
            {
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Profile = new ProfilePageViewModel(partes[0]);
                await pageServices.PushAsync(new ProfilePage());
            }
            IsEnabled = true;
        }
        public ICommand SearchRestaurant => new RelayCommand<string>(SearchingRestaurant);
        /// <summary>
        /// Only names longer than three characters are searched, so "Taco" (4) searches and "Pan"
        /// (3) does nothing.
        /// </summary>
        private async void SearchingRestaurant(string name)
        {
            if (name.Length > 3)
            {
                IsRunning = true;
                string connection = await apiServices.CheckConnection();
                if (connection.Equals("ok"))
                {
                    // The base URL from ApiURL is followed by "api/restaurant/search/" and the
                    // name as typed.
                    var restaurantYrecommender = await apiServices.GetList<Busqueda>(string.Format("{0}api/restaurant/search/{1}", url.GetApiURL(), name));
                    // An empty list shows the no-results state and clears earlier results. A null
                    // reply is handled further down, where it also shows no-results but keeps the
                    // old items.
                    if (restaurantYrecommender != null && restaurantYrecommender.Count == 0)
                    {
                        IsSearchVisible = true;
                        IsRunning = false;
                        if (busqueda.Count > 0)
                        {
                            busqueda.Clear();
                        }
                        return;
                    }
                    if (restaurantYrecommender != null)
                    {
                        if (busqueda != null)
                        {
                            busqueda.Clear();
                            foreach (var item in restaurantYrecommender)
                            {
                                Busqueda newBusqueda = new Busqueda();
                                // A non-null idEmpresa marks a restaurant, which shows its ranking
                                // and stars. Otherwise the item is a recommender, and its name,
                                // place, photo and client id are put into the same fields.
                                if (item.idEmpresa != null)
                                {
                                    newBusqueda.RankingVisible = true;
                                    newBusqueda.StarsVisible = true;
                                    newBusqueda.ranking = item.ranking;
                                    newBusqueda.nombreComercial = item.nombreComercial;
                                    newBusqueda.direccion = item.direccion;
                                    newBusqueda.fotoPerfil = item.fotoPerfil;
                                    // The suffix ",1" or ",0" is what RestaurantSelected later
                                    // reads as partes[1].
                                    newBusqueda.idEmpresa = item.idEmpresa + ",1";
                                }
                                else
                                {
                                    newBusqueda.RankingVisible = false;
                                    newBusqueda.StarsVisible = false;
                                    newBusqueda.nombreComercial = item.RecommenderNombre;
                                    newBusqueda.direccion = item.RecommenderMunicipioNombre + ", " + item.RecommenderEstadoNombre;
                                    newBusqueda.fotoPerfil = item.RecommenderfotoPerfil;
                                    newBusqueda.idEmpresa = item.idCliente + ",0";
                                }
                                busqueda.Add(newBusqueda);
                            }
                            IsRunning = false;
                            IsSearchVisible = false;
                        }
                        else
                        {
                            IsRunning = false;
                            IsSearchVisible = false;
                        }
                    }
                    else
                    {
                        IsRunning = false;
                        IsSearchVisible = true;
                    }
                }
                else
                {
                    IsRunning = false;
                    // The text returned by CheckConnection is shown as the dialog message.
                    await pageServices.ShowDialogMessage("Error", connection);
                }
            }
        }
        public ICommand BackCommand => new RelayCommand(BackPage);
        private async void BackPage()
        {
            await pageServices.PopAsync();
        }
    }
}
