/*
 * Shows the restaurants of one cuisine type. The constructor takes a TipoCocina, exposes its
 * Descripcion as Description, and uses its IdTipoCocina for a single request whose results fill
 * Restaurants. IsEmpty and IsEmptyList tell the view which of its two states to show.
 * RestaurantCommand opens a chosen restaurant by storing a new RestaurantViewModel on the shared
 * MainViewModel and pushing RestaurantPage.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;

namespace QuavoFen.ViewModels
{
    public class SearchCategoryPageViewModel : BaseViewModel
    {
        public ObservableCollection<Restaurant> Restaurants { get; set; }
        private string _desciption;
        public string Description
        {
            get
            {
                return _desciption;
            }

            set
            {
                SetValue(ref _desciption, value);
            }
        }


        private int _heightRestaurant;

        public int HeightRestaurant
        {
            get { return _heightRestaurant; }
            set { SetValue(ref _heightRestaurant, value); }
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetValue(ref _isRefreshing, value); }
        }
        private bool _isEmpty;
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { SetValue(ref _isEmpty, value); }
        }
        private bool _isEmptyList;
        /// <summary>
        /// Set true when at least one restaurant was loaded, while IsEmpty is true when none were.
        /// After a non-null result, the two are set as an opposite pair.
        /// </summary>
        public bool IsEmptyList
        {
            get { return _isEmptyList; }
            set { SetValue(ref _isEmptyList, value); }
        }

        private ApiServices apiServices = new ApiServices();
        private PageService pageServices = new PageService();
        ApiURL url = new ApiURL();

        /// <summary>
        /// Restaurants is created before LoadRestaurant starts, so the load can add to it. The load
        /// is not awaited, so the constructor returns before any restaurant arrives.
        /// </summary>
        public SearchCategoryPageViewModel(TipoCocina tipoCocina)
        {
            Restaurants = new ObservableCollection<Restaurant>();
            Description = tipoCocina.Descripcion;
            LoadRestaurant(tipoCocina);
        }

        private async void LoadRestaurant(TipoCocina tipoCocina)
        {
            // The spinner turns on before the connection check, so it also covers the check.
            IsRefreshing = true;
            string connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                var restaurants = await apiServices.GetList<Restaurant>(string.Format(url.GetApiURL()+ "api/restaurant/getByCategory/{0}", tipoCocina.IdTipoCocina));

                // A null result pops this page. A non-null result, even an empty one, fills
                // Restaurants and sets the state flags.
                if (restaurants != null)
                {
                    foreach (var item in restaurants)
                    {
                        // Only these six fields are copied into each new Restaurant, and any other
                        // field of the received item is left behind.
                        Restaurants.Add(new Restaurant
                        {
                            IdEmpresa = item.IdEmpresa,
                            NombreComercial = item.NombreComercial,
                            Direccion = item.Direccion,
                            Ranking = item.Ranking,
                            FotoPerfil = item.FotoPerfil,
                            TotalOpiniones = item.TotalOpiniones
                        });
                    }
                    IsRefreshing = false;
                    if (Restaurants.Count == 0)
                    {
                        IsEmptyList = false;
                        IsEmpty = true;
                    }
                    else
                    {
                        IsEmptyList = true;
                        IsEmpty = false;
                    }
                }
                else
                {
                    await pageServices.PopAsync();
                }


            }
            else
            {
                // Without a connection, the spinner stops and the connection check's text is shown
                // in an error dialog.
                IsRefreshing = false;
                await pageServices.ShowDialogMessage("Error", connection);
            }
        }

        public ICommand RestaurantCommand
        {
            get
            {
                return new RelayCommand<string>(RestaurantSelected);
            }
        }

        /// <summary>
        /// The view model for the chosen company id is stored on the shared MainViewModel before
        /// RestaurantPage is pushed.
        /// </summary>
        private async void RestaurantSelected(string idEmpresa)
        {            
            MainViewModel main = MainViewModel.GetInstance();
            main.Restaurant = new RestaurantViewModel(idEmpresa);
            await pageServices.PushAsync(new RestaurantPage());
        }
    }
}
