/*
 * Code-behind for a Xamarin.Forms page that, while visible, answers a view-model message by
 * bouncing the country control and pushing a state selection page, shows stored state and
 * municipality names, and shows or hides an anniversary date field from a picker choice. The
 * message subscription is added in OnAppearing and removed in OnDisappearing, so the handler runs
 * only while the page is shown.
 */
using QuavoFen.ViewModels;
using QuavoFen.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Diagnostics.CodeAnalysis;
using QuavoFen.Services;

namespace QuavoFen.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [SuppressMessage("Style", "IDE0063:Utilizar una instrucción \"using\" simple", Justification = "<Pendiente>")]
    public partial class EditUserPage : ContentPage {

        private PageService pageService = new PageService();

        public EditUserPage() {
            InitializeComponent();
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            MessagingCenter.Subscribe<EditUserViewModel>(this, AppSettings.SetCountryBounce, async (sender) =>
            {
                // countryName stays disabled from the start of the bounce until PushAsync
                // completes.
                disableAllButtons();

                await countryName.ScaleTo(0.8, 250, Easing.SpringIn);
                await countryName.ScaleTo(1.0, 250, Easing.SpringOut);

                var mainViewModel = MainViewModel.GetInstance();
                // A new StateViewModel is placed on the shared MainViewModel instance before
                // StatePage is pushed.
                mainViewModel.State = new StateViewModel();
                await pageService.PushAsync(new StatePage());
                enabledAllButtons();
            });

            // Labels are filled only when a stored state id exists; otherwise they keep their XAML
            // text.
            if (!string.IsNullOrEmpty(Settings.StoreEstadoId)) {
                nombreEstado.Text = $"Estado: {Settings.StoreEstadoNombre}";
                nombreMunicipio.Text = $"Municipio: {Settings.StoreMunicipioNombre}";
            }
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            // Because each appearance subscribes again, this unsubscribe keeps handlers from
            // piling up.
            MessagingCenter.Unsubscribe<EditUserViewModel>(this, AppSettings.SetCountryBounce);
        }

        #region ---Metodos

        void disableAllButtons() {
            countryName.IsEnabled = false;
        }

        void enabledAllButtons() {
            countryName.IsEnabled = true;
        }

        void Picker_SelectedIndexChanged(object sender, EventArgs e) {

            var selectedOption = DtpSoltero.SelectedItem as Confirmacion;

            // An id of "Si" hides and disables the anniversary date field; any other id shows and
            // enables it.
            if (selectedOption.ConfirmacionId.Equals("Si")) {
                DtpLabelAniversario.IsVisible = false;
                DtpAniversario.IsVisible = false;
                DtpAniversario.IsEnabled = false;
            } else {
                DtpLabelAniversario.IsVisible = true;
                DtpAniversario.IsVisible = true;
                DtpAniversario.IsEnabled = true;
            }
        }

        #endregion
    }
}
