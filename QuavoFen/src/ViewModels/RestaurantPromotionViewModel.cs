/*
 * Loads a restaurant's promotions for a page, pages in more of them on demand, and lets a
 * registered user use or save one as a coupon. The constructor fills one shared
 * RestaurantPromotion request and starts the first load, which fills Promotions. LoadCommand
 * reuses that same request, advancing its PageIndex, and appends each further page to
 * PromotionsLoad. Both lists drive bound heights of 340 per item. PromotionCommand sends
 * unregistered users to login and otherwise posts a CuponCliente to use or save the chosen
 * promotion, with each network step first requiring CheckConnection to return "ok".
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;
using Microcharts;
using SkiaSharp;
using Xamarin.Forms;

namespace QuavoFen.ViewModels
{
    public class RestaurantPromotionViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled only by the initial load; pages fetched through LoadCommand go to PromotionsLoad,
        /// so the two lists stay separate.
        /// </summary>
        public ObservableCollection<Promo> Promotions { get; set; }
        private int _heightPromotion;
        public ObservableCollection<Promo> _promotionsLoad;
        private int _heightPromotionLoadMore;
        private bool _isLoadMoreEnabled;
        private bool _isVisible;

        /// <summary>
        /// Only ever moves from 0 to 1, marking that the first connected press has happened so
        /// later presses advance PageIndex instead.
        /// </summary>
        private int vecesPresionado = 0;
        private ApiURL url = new ApiURL();
        /// <summary>
        /// Request object shared by both loads; LoadMorePromotions mutates its PageIndex in place,
        /// so its value carries over between presses.
        /// </summary>
        private RestaurantPromotion restaurantPromotion = new RestaurantPromotion();
        private ApiServices apiServices;
        private PageService pageServices;

        public int HeightPromotion { get { return _heightPromotion; } set { SetValue(ref _heightPromotion, value); } }
        public ObservableCollection<Promo> PromotionsLoad { get { return _promotionsLoad; } set { SetValue(ref _promotionsLoad, value); } }
        public int HeightPromotionLoadMore { get { return _heightPromotionLoadMore; } set { SetValue(ref _heightPromotionLoadMore, value); } }
        public bool IsLoadMoreEnabled { get { return _isLoadMoreEnabled; } set { SetValue(ref _isLoadMoreEnabled, value); } }
        public bool IsVisible { get { return _isVisible; } set { SetValue(ref _isVisible, value); } }

        /// <summary>
        /// LoadPromotions is async void and is not awaited, so the constructor returns before any
        /// data arrives and the bound properties update later through SetValue.
        /// </summary>
        public RestaurantPromotionViewModel(string idEmpresa)
        {
            IsLoadMoreEnabled = true;
            restaurantPromotion.IdEmpresa = idEmpresa;
            restaurantPromotion.IdCliente = Settings.StoreUserId;
            // Page size sent with every request, both for the first load and for each extra page.
            restaurantPromotion.PageSize = 6;
            restaurantPromotion.PageIndex = 0;
            this.apiServices = new ApiServices();
            this.pageServices = new PageService();
            Promotions = new ObservableCollection<Promo>();
            PromotionsLoad = new ObservableCollection<Promo>();
            LoadPromotions();
        }

        /// <summary>
        /// Copies each returned item into a new Promo added to Promotions. A null or empty result
        /// shows a dialog and pops the modal, closing the page; without an "ok" connection nothing
        /// is loaded or shown.
        /// </summary>
        private async void LoadPromotions()
        {
            string connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                var promociones = await apiServices.Post<RestaurantPromotion>(restaurantPromotion, "/restaurant/promociones");
                // The null-conditional covers a null response as well as a null list, so both take
                // the empty branch.
                if (promociones?.Promociones != null && !promociones.Promociones.Count.Equals(0))
                {
                    foreach (Promo prom in promociones.Promociones)
                    {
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
                    HeightPromotion = 340;
                    if (Promotions.Count > 0)
                    {
                        // The height grows with the item count, e.g. 4 promotions give 4 * 340 =
                        // 1360.
                        HeightPromotion = Promotions.Count * 340;
                    }

                }
                else
                {
                    await pageServices.ShowDialogMessage("Lo sentimos", "No tenemos promociones");
                    await pageServices.PopModalAsync();
                }
            }
        }

        /// <summary>
        /// Expression-bodied, so each read of the property builds a new RelayCommand around
        /// LoadMorePromotions.
        /// </summary>
        public ICommand LoadCommand => new RelayCommand(LoadMorePromotions);
        private async void LoadMorePromotions()
        {
            // The button stays disabled while the check and the request run, so repeated taps cannot
            // send overlapping requests.
            IsLoadMoreEnabled = false;
            string connection = await apiServices.CheckConnection();
            if (connection.Equals("ok"))
            {
                // The first connected press sends PageIndex 0 unchanged and later ones advance it,
                // so presses one, two and three request pages 0, 1 and 2.
                if (vecesPresionado.Equals(0))
                {
                    vecesPresionado++;
                }
                else
                {
                    restaurantPromotion.PageIndex++;
                }
                // Posts the same request object as the first load but to the extra-promotions
                // endpoint, carrying the current PageIndex.
                var promociones = await apiServices.Post<RestaurantPromotion>(restaurantPromotion, "/restaurant/promocionesextra");
                if (promociones?.Promociones != null && !promociones.Promociones.Count.Equals(0))
                {
                    foreach (Promo prom in promociones.Promociones)
                    {
                        PromotionsLoad.Add(new Promo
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
                    HeightPromotionLoadMore = 340;
                    if (PromotionsLoad.Count > 0)
                    {
                        // Counts every accumulated extra item, so after two pages of 6 the height
                        // is 12 * 340 = 4080.
                        HeightPromotionLoadMore = PromotionsLoad.Count * 340;
                    }
                    // Re-enables the button and reveals the extra list only after a non-empty page
                    // has been added.
                    IsLoadMoreEnabled = true;
                    IsVisible = true;
                }
                else
                {
                    await pageServices.ShowDialogMessage("Lo sentimos", "No tenemos más promociones");
                    // An empty page leaves the button disabled, so no further pages are requested
                    // from this view model.
                    IsLoadMoreEnabled = false;
                }
            }
            else
            {
                // Without a connection the button is re-enabled for a retry; the counter and
                // PageIndex are left as they were, so the retry requests the same page.
                IsLoadMoreEnabled = true;
            }

        }

        /// <summary>
        /// The command parameter is the tapped Promo, whose IdPromocion is sent in the coupon
        /// request.
        /// </summary>
        public ICommand PromotionCommand => new RelayCommand<Promo>(UsePromotion);
        private async void UsePromotion(Promo promotion)
        {
            // An empty stored email counts as not registered: a fresh LoginViewModel is set on the
            // shared MainViewModel, this modal closes and the login page is pushed.
            if (string.IsNullOrEmpty(Settings.StoreUserEmail))
            {
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Login = new LoginViewModel();
                await pageServices.ShowDialogMessage("Alto!", "Primero debes registrarte!");
                await pageServices.PopModalAsync();
                await pageServices.PushAsync(new LoginPage());
                return;
            }
            // The action sheet returns the text of the chosen button, and the checks below compare
            // against these literal labels, so the labels and the comparisons must change
            // together.
            var action = await Application.Current.MainPage.DisplayActionSheet("¿Que deseas hacer?", "Cancelar", null, "Utilizar Cupón", "Guardar Cupón");

            if (action == "Utilizar Cupón")
            {
                // A second confirmation; declining returns without any request.
                var usarAhora = await Application.Current.MainPage.DisplayAlert("Utilizar cupón", "¿Quieres utilizar este cupón ahora?, muestra este mensaje a tu mesero para hacer valida la promocion", "Sí, usar cupón", "No");
                if (usarAhora)
                {
                    string connection = await apiServices.CheckConnection();
                    if (connection.Equals("ok"))
                    {
                        CuponCliente cuponCliente = new CuponCliente();
                        cuponCliente.IdCliente = Settings.StoreUserId;
                        cuponCliente.IdPromocion = promotion.IdPromocion;
                        // A null result is reported as the coupon already having been used; any
                        // non-null result opens the success modal.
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
                {
                    return;
                }
            }

            // The saving path needs no confirmation and goes straight to the connection check.
            if (action == "Guardar Cupón")
            {
                string connection = await apiServices.CheckConnection();
                if (connection.Equals("ok"))

                {
                    CuponCliente cuponCliente = new CuponCliente();
                    cuponCliente.IdCliente = Settings.StoreUserId;
                    cuponCliente.IdPromocion = promotion.IdPromocion;
                    // A null result is reported as the coupon already being saved.
                    var savePromo = await apiServices.Post<CuponCliente>(cuponCliente, "restaurant/savepromocion");
                    if (savePromo != null)
                    {
                        await pageServices.PushModalAsync(new SavedPage("Se ha guardado tu cupón", false, true));
                    }
                    else
                    {
                        await pageServices.ShowDialogMessage("Alto", "este cupón ya está guardado");
                    }
                }
            }

            // Cancelling needs no work; the method returns here.
            if (action == "Cancelar")
            {
                return;
            }
        }

        public ICommand BackCommand => new RelayCommand(BackPage);
        private async void BackPage()
        {
            // Closes the modal page that hosts this view model.
            await pageServices.PopModalAsync();
        }
    }
}
