/*
 * Loads the signed-in user's saved promotions from the API when the view model is built, and lets
 * the user redeem one through a bound command. The constructor puts the stored user id into the
 * request object before LoadPromotions posts it, and the results fill the Promotions collection
 * and set the list height. IsRunning, IsVisible and HeightPromotion are the bound state that each
 * step updates. UsePromotion asks the user to confirm, posts a coupon request for the chosen
 * promotion, and then opens a success page or shows an already-used message.
 */
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    public class SavedPromotionViewModel : BaseViewModel
    {
        private int _heightPromotion;
        private bool _isVisible;
        private bool _isRunning;
        /// <summary>
        /// Request body for the promotions call, and its only field set here is IdCliente, which
        /// the constructor fills.
        /// </summary>
        private RestaurantPromotion restaurantPromotion = new RestaurantPromotion();
        private ApiServices apiServices;
        private PageService pageServices;
        public ObservableCollection<Promo> Promotions { get; set; }
        public int HeightPromotion
        {
            get { return _heightPromotion; }
            set { SetValue(ref _heightPromotion, value); }
        }
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetValue(ref _isVisible, value); }
        }
        public bool IsRunning
        {
            get { return _isRunning; }
            set { SetValue(ref _isRunning, value); }
        }
        /// <summary>
        /// LoadPromotions is async void and is not awaited, so the constructor returns before any
        /// results arrive, and the bound properties change later as the call completes.
        /// </summary>
        public SavedPromotionViewModel()
        {
            restaurantPromotion.IdCliente = Settings.StoreUserId;
            apiServices = new ApiServices();
            pageServices = new PageService();
            Promotions = new ObservableCollection<Promo>();
            LoadPromotions();
        }
        /// <summary>
        /// If CheckConnection returns anything other than "ok", nothing is changed: the spinner
        /// never starts and IsVisible stays false.
        /// </summary>
        private async void LoadPromotions()
        {
            string connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                IsRunning = true;
                var promociones = await apiServices.Post<RestaurantPromotion>(restaurantPromotion, "restaurant/promocionesCliente");
                // A null reply or list and an empty list all end with the spinner off and IsVisible
                // set.
                if (promociones?.Promociones != null)
                {
                    if (promociones.Promociones.Count != 0)
                    {
                        foreach (Promo prom in promociones.Promociones)
                        {
                            // Each server item is copied field by field into a new Promo, so only
                            // the listed properties reach the bound collection.
                            Promotions.Add(new Promo
                            {
                                FotoPerfil = prom.FotoPerfil,
                                IdPromocion = prom.IdPromocion,
                                IdEmpresa = prom.IdEmpresa,
                                IdTipoPromocion = prom.IdTipoPromocion,
                                BackgroundColor = prom.BackgroundColor,
                                Condiciones = prom.Condiciones,
                                Descripcion = prom.Descripcion,
                                Estado = prom.Estado,
                                FechaPublicacion = prom.FechaPublicacion,
                                FotoPublicidad = prom.FotoPublicidad,
                                TextColor = prom.TextColor,
                                TitleColor = prom.TitleColor,
                                Titulo = prom.Titulo,
                                Vigencia = prom.Vigencia
                            });
                        }
                        // Each row is given 340 units of height, so 3 promotions give 3 × 340 =
                        // 1020. Promotions is only filled here, and this branch adds at least one
                        // item, so the product replaces the starting 340.
                        HeightPromotion = 340;
                        if (Promotions.Count > 0)
                        {
                            HeightPromotion = Promotions.Count * 340;
                        }
                        IsRunning = false;
                    }
                    else
                    {
                        IsRunning = false;
                        IsVisible = true;
                    }
                }
                else
                {
                    IsRunning = false;
                    IsVisible = true;
                }
            }
        }
        /// <summary>
        /// The expression body builds a new RelayCommand on every read of the property, and each
        /// one points to UsePromotion with the tapped Promo as its argument.
        /// </summary>
        public ICommand PromotionCommand => new RelayCommand<Promo>(UsePromotion);
        private async void UsePromotion(Promo promotion)
        {
            // Choosing "No" ends the method at once with no network call.
            bool usarAhora = await Application.Current.MainPage.DisplayAlert("Utilizar cupón", "¿Quieres utilizar este cupón ahora?, muestra este mensaje a tu mesero para hacer valida la promocion", "Sí, usar cupón", "No");
            if (usarAhora)
            {
                string connection = await apiServices.CheckConnection();
                if (connection.Equals("ok"))
                {
                    CuponCliente cuponCliente = new CuponCliente();
                    cuponCliente.IdCliente = Settings.StoreUserId;
                    cuponCliente.IdPromocion = promotion.IdPromocion;
                    // Any non-null reply counts as success, and a null reply is shown as the
                    // coupon already being used.
                    var usePromo = await apiServices.Post<CuponCliente>(cuponCliente, "restaurant/usepromocion");
                    if (usePromo != null)
                    {
                        await pageServices.PushModalAsync(new SavedPage("¡Cupón utilizado correctamente!", true, false));
                    }
                    else
                    {
                        await pageServices.ShowDialogMessage("ALTO", "¡Ya has utilizado este Cupón!");
                    }
                }
            }
            else
                return;
        }
    }
}
