/*
 * Lets the user register a restaurant in two steps: an intro layout, then a full form revealed by
 * a button or by a ResultBounce message from CreateRestaurantViewModel. Each time the page
 * appears, and only if the connection check returns "ok", it loads cuisine types and company types
 * from the API into two pickers and into index-aligned copy lists. On submit it checks the name,
 * address and both picker selections, then disables the inputs. It maps each picker's
 * SelectedIndex to an id through the copy lists and posts a RestaurantM. A non-null reply replaces
 * this page with RestaurantPage; a null reply unlocks the form and shows an error dialog.
 */
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuavoFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateRestaurant : ContentPage
    {
        ApiServices apiServices = new ApiServices();
        PageService pageServices = new PageService();
        /// <summary>
        /// url.GetApiURL() gives the prefix that OnAppearing joins with relative paths such as
        /// "api/restaurant/categoriaRest".
        /// </summary>
        ApiURL url = new ApiURL();

        public ObservableCollection<TipoCocina> FoodType { get; set; } = new ObservableCollection<TipoCocina>();
        /// <summary>
        /// Read only at submit, where position i must match item i of pickerCocina.
        /// </summary>
        public List<TipoCocina> tiposCocinaPorIndice = new List<TipoCocina>();

        public ObservableCollection<GiroEmpresaM> CompanyType { get; set; } = new ObservableCollection<GiroEmpresaM>();
        /// <summary>
        /// Plays the same role for pickerGiro as tiposCocinaPorIndice does for pickerCocina.
        /// </summary>
        public List<GiroEmpresaM> girosEmpresaPorIndice = new List<GiroEmpresaM>();

        public CreateRestaurant()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is async void, so its awaits run after the page has already begun to show.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Brings the form's opacity to 0, so the reveal's final FadeTo(1) animates it in.
            await fullForm.FadeTo(0, 250, Easing.Linear);

            // The subscription is keyed to this page, and the null source accepts any
            // CreateRestaurantViewModel sender; its body repeats showFullForm_Clicked step by
            // step.
            MessagingCenter.Subscribe<CreateRestaurantViewModel>(this, AppSettings.ResultBounce, async sender =>
            {
                // WhenAny resumes when the 250 ms fade ends, so the 500 ms slide may still be
                // running when the next step starts.
                await Task.WhenAny<bool>(
                    restaurantLay.TranslateTo(0, 100, 500, Easing.Linear),
                    restaurantLay.FadeTo(0, 250, Easing.Linear)
                    );

                await Task.WhenAny<bool>(
                    showFullForm.TranslateTo(0, 100, 500, Easing.Linear),
                    showFullForm.FadeTo(0, 250, Easing.Linear)
                    );

                // The form becomes visible while its opacity is 0, and the intro layout leaves the
                // layout pass.
                fullForm.IsVisible = true;
                restaurantLay.IsVisible = false;

                await showFullForm.FadeTo(0, 250, Easing.Linear);
                showFullForm.IsVisible = false;
                await fullForm.FadeTo(1, 250, Easing.Linear);

            }, null);

            // Pickers stay empty when the connection check fails, which leaves SelectedIndex at -1;
            // the submit handler then refuses the form.
            string connection = await apiServices.CheckConnection();

            // Any other reply skips both loads.
            if (connection.Equals("ok")) {
                var categories = await apiServices.GetList<TipoCocina>(url.GetApiURL() + "api/restaurant/categoriaRest");

                // FoodType and the index list get separate copies of each item; the picker shows
                // the original server list. Each appearance refills them from the start.
                FoodType.Clear();
                tiposCocinaPorIndice.Clear();
                foreach (TipoCocina item in categories) {
                    FoodType.Add(new TipoCocina
                    {
                        IdTipoCocina = item.IdTipoCocina,
                        Descripcion = item.Descripcion
                    });

                    tiposCocinaPorIndice.Add(new TipoCocina
                    {
                        IdTipoCocina = item.IdTipoCocina,
                        Descripcion = item.Descripcion
                    });
                }

                pickerCocina.ItemsSource = categories;
                // Preselects the first entry, so the submit check passes even if the user never
                // opens the picker.
                pickerCocina.SelectedIndex = 0;

                // This request starts only after the cuisine list has finished loading.
                var giroEmpresa = await apiServices.GetList<GiroEmpresaM>(url.GetApiURL() + "api/general/getGiroRest");

                CompanyType.Clear();
                girosEmpresaPorIndice.Clear();
                foreach (GiroEmpresaM item in giroEmpresa) {
                    CompanyType.Add(new GiroEmpresaM {
                        IdGiroEmpresa = item.IdGiroEmpresa,
                        Descripcion = item.Descripcion
                    });

                    girosEmpresaPorIndice.Add(new GiroEmpresaM
                    {
                        IdGiroEmpresa = item.IdGiroEmpresa,
                        Descripcion = item.Descripcion
                    });
                }

                pickerGiro.ItemsSource = giroEmpresa;
                pickerGiro.SelectedIndex = 0;

            }            
        }

        protected override void OnDisappearing()
        {
            // Drops the subscription made in OnAppearing, so a ResultBounce message no longer
            // animates this page while it is hidden.
            MessagingCenter.Unsubscribe<CreateRestaurantViewModel>(this, AppSettings.ResultBounce);
        }

        /// <summary>
        /// Takes about 1 s in total: each WhenAny waits only for its 250 ms fade, followed by two
        /// more 250 ms fades.
        /// </summary>
        private async void showFullForm_Clicked(object sender, EventArgs e) {
            await Task.WhenAny<bool>(
                    restaurantLay.TranslateTo(0, 100, 500, Easing.Linear),
                    restaurantLay.FadeTo(0, 250, Easing.Linear)
                    );

            await Task.WhenAny<bool>(
                    showFullForm.TranslateTo(0, 100, 500, Easing.Linear),
                    showFullForm.FadeTo(0, 250, Easing.Linear)
                    );

            fullForm.IsVisible = true;
            restaurantLay.IsVisible = false;

            await showFullForm.FadeTo(0, 250, Easing.Linear);
            showFullForm.IsVisible = false;
            await fullForm.FadeTo(1, 250, Easing.Linear);
        }

        private async void RegistrarRest_Clicked(object sender, EventArgs e) {

            // Checks stop at the first empty field, which is flagged with a red placeholder that
            // shows while the field stays empty.
            if (string.IsNullOrEmpty(nombreRestaurant.Text))
            {
                nombreRestaurant.Placeholder = "Debes llenar este campo *";
                nombreRestaurant.PlaceholderColor = Color.Red;

                return;
            }

            if (string.IsNullOrEmpty(direccionRestaurant.Text))
            {
                direccionRestaurant.Placeholder = "Debes llenar este campo *";
                direccionRestaurant.PlaceholderColor = Color.Red;

                return;
            }

            // Users see the same generic dialog as for a failed post.
            if (pickerCocina.SelectedIndex < 0 || pickerGiro.SelectedIndex < 0)
            {
                await pageServices.ShowDialogMessage("Lo sentimos", "No pudimos registrar este restaurant");
                return;
            }

            // Locks the button and fields while the request runs, so it cannot be sent twice or
            // edited mid-flight; only the failure branch unlocks them.
            RegistrarRest.IsEnabled = false;
            nombreRestaurant.IsEnabled = false;
            pickerCocina.IsEnabled = false;
            pickerGiro.IsEnabled = false;
            direccionRestaurant.IsEnabled = false;

            // The picker's ItemsSource is the server list itself, while these parallel copies were
            // filled in the same order, so SelectedIndex maps to the same entry; empty pickers were
            // refused above.
            var idTipoCocina = tiposCocinaPorIndice[pickerCocina.SelectedIndex].IdTipoCocina;
            // For example, picking the third company type gives SelectedIndex 2, which reads
            // girosEmpresaPorIndice[2].IdGiroEmpresa.
            var idGiroEmpresa = girosEmpresaPorIndice[pickerGiro.SelectedIndex].IdGiroEmpresa;

            Console.WriteLine("idCocina: " + idTipoCocina);
            Console.WriteLine("idGiro: " + idGiroEmpresa);

            RestaurantM restaurant = new RestaurantM();
            restaurant.NombreEmpresa = nombreRestaurant.Text;
            restaurant.IdTipoCocina = idTipoCocina;
            restaurant.IdGiroEmpresa = idGiroEmpresa;
            restaurant.Direccion = direccionRestaurant.Text;

            // A null result is treated as failure.
            RestaurantM empresaCreada = await apiServices.Post<RestaurantM>(restaurant, "/general/createRestaurant");

            if(empresaCreada != null)
            {
                // The pop comes first, so RestaurantPage takes this page's place in the stack
                // instead of sitting above it.
                await pageServices.PopAsync();

                // The new IdEmpresa goes to the shared MainViewModel before RestaurantPage is
                // pushed.
                var mainViewModel = MainViewModel.GetInstance();
                mainViewModel.Restaurant = new RestaurantViewModel(empresaCreada.IdEmpresa);

                await pageServices.PushAsync(new RestaurantPage());
            }
            else
            {
                // Restores every control that was disabled before the post.
                RegistrarRest.IsEnabled = true;
                nombreRestaurant.IsEnabled = true;
                pickerCocina.IsEnabled = true;
                pickerGiro.IsEnabled = true;
                direccionRestaurant.IsEnabled = true;

                await pageServices.ShowDialogMessage("Lo sentimos", "No pudimos registrar este restaurant");
            }
        }
    }
}
