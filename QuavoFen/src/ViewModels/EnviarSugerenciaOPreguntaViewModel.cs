/*
 * Shows a restaurant's photo and name over a form whose label says whether a suggestion or a quick
 * question is being written, as fixed by the constructor flag. Sending checks for text, then for a
 * signed-in user, builds the matching request body and posts it. The modal closes only when the
 * server answers; otherwise the form comes back for another try.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// The modal form that sends a restaurant a suggestion (esSugerencia) or a quick question.
    /// </summary>
    public class EnviarSugerenciaOPreguntaViewModel : BaseViewModel
    {
        #region Atributos
        private string _descripcion;
        private bool _sugerenciaVisible;
        private Restaurant restaurant;
        private bool esSugerencia;
        private ApiServices apiServices = new ApiServices();
        private PageService pageServices = new PageService();
        #endregion

        #region Propiedades
        public string FotoEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        /// <summary>
        /// Lower-cased into the dialog texts, e.g. "Escribe tu sugerencia" or "Tu pregunta rápida
        /// se ha enviado".
        /// </summary>
        public string NomnbreTipo { get; set; }
        public string Descripcion
        {
            get { return _descripcion; }
            set { SetValue(ref _descripcion, value); }
        }
        /// <summary>
        /// The form; hidden while it is being sent.
        /// </summary>
        public bool SugerenciaVisible
        {
            get { return _sugerenciaVisible; }
            set { SetValue(ref _sugerenciaVisible, value); }
        }
        #endregion

        #region Constructor
        public EnviarSugerenciaOPreguntaViewModel(Restaurant restaurant, bool esSugerencia)
        {
            this.restaurant = restaurant;
            this.esSugerencia = esSugerencia;
            FotoEmpresa = restaurant.FotoPerfil;
            NombreEmpresa = restaurant.NombreComercial;
            NomnbreTipo = esSugerencia ? "Sugerencia" : "Pregunta rápida";
            SugerenciaVisible = true;
        }
        #endregion

        #region Comandos
        public ICommand EnviarCommand => new RelayCommand<string>(Enviar);
        /// <summary>
        /// The text comes as the command parameter, not from the Descripcion property.
        /// </summary>
        private async void Enviar(string descripcion)
        {
            if (string.IsNullOrWhiteSpace(descripcion))
            {
                await pageServices.ShowDialogMessage("Alto", "Escribe tu " + NomnbreTipo.ToLower());
                return;
            }
            // An empty stored email counts as signed out; the Login view model is set, the modal
            // is closed and only then is LoginPage pushed onto the main navigation.
            if (string.IsNullOrEmpty(Settings.StoreUserEmail))
            {
                MainViewModel.GetInstance().Login = new LoginViewModel();
                await pageServices.ShowDialogMessage("Alto!", "Primero debes registrarte!");
                await pageServices.PopModalAsync();
                await pageServices.PushAsync(new LoginPage());
                return;
            }
            // The form stays hidden during the POST and comes back only on failure; on success the
            // modal closes with it still hidden.
            SugerenciaVisible = false;
            bool enviado;
            if (esSugerencia)
            {
                // Both bodies carry the stored user id and the restaurant id; the text goes in
                // descripcion for a suggestion and in pregunta for a question, each posted to its
                // own endpoint.
                Suggestion suggestion = new Suggestion
                {
                    idCliente = Settings.StoreUserId,
                    idEmpresa = restaurant.IdEmpresa,
                    descripcion = descripcion
                };
                // Any non-null response counts as sent.
                enviado = await apiServices.Post(suggestion, "/clienteempresa/createSugerencia") != null;
            }
            else
            {
                PreguntaRapida pregunta = new PreguntaRapida
                {
                    idCliente = Settings.StoreUserId,
                    idEmpresa = restaurant.IdEmpresa,
                    pregunta = descripcion
                };
                enviado = await apiServices.Post(pregunta, "/clienteempresa/createPreguntaRapida") != null;
            }
            if (enviado)
            {
                await pageServices.ShowDialogMessage("Gracias", "Tu " + NomnbreTipo.ToLower() + " se ha enviado");
                await pageServices.PopModalAsync();
            }
            else
            {
                SugerenciaVisible = true;
                await pageServices.ShowDialogMessage("Error", "No se pudo enviar, intenta de nuevo");
            }
        }

        public ICommand BackCommand => new RelayCommand(Back);
        /// <summary>
        /// Closes the modal without sending; nothing typed is kept.
        /// </summary>
        private async void Back()
        {
            await pageServices.PopModalAsync();
        }
        #endregion
    }
}
