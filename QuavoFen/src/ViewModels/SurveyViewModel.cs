/*
 * Runs one restaurant survey in a modal page. On construction it checks the connection, the user
 * and whether this user may still survey the restaurant, closing the modal on any failure; then it
 * loads up to four questions and the restaurant's waiters. Faces are held as indexes 0 to 3, with
 * -1 meaning none chosen. Enviar refuses to send while any loaded question lacks a face, then
 * posts the answers as the strings 1 to 4. The idOpinion returned by the check goes back with the
 * answers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using QuavoFen.Helper;
using QuavoFen.Models;
using QuavoFen.Services;
using QuavoFen.Views;

namespace QuavoFen.ViewModels
{
    /// <summary>
    /// A restaurant's survey: a face for each of its four questions (the principal one may come
    /// answered from the face tapped on the restaurant page), title and comment, the waiter, and
    /// whether it is sent anonymously.
    /// </summary>
    public class SurveyViewModel : BaseViewModel
    {
        #region Atributos
        private Preguntas _pregunta1;
        private Preguntas _pregunta2;
        private Preguntas _pregunta3;
        private Preguntas _pregunta4;
        /// <summary>
        /// -1 marks a question without a chosen face. Respuesta turns it into null, and Enviar
        /// blocks sending while a loaded question still has it.
        /// </summary>
        private int _cara1 = -1;
        private int _cara2 = -1;
        private int _cara3 = -1;
        private int _cara4 = -1;
        private bool _isRunning;
        private bool _isEnabled;
        private string idEmpresa;
        /// <summary>
        /// Taken from the checksurvey reply and returned unchanged in the survey sent.
        /// </summary>
        private string idOpinion;
        private ApiServices apiServices = new ApiServices();
        private PageService pageServices = new PageService();
        ApiURL url = new ApiURL();
        #endregion

        #region Propiedades
        public string NombreEmpresa { get; set; }
        /// <summary>
        /// The faces in answer order: the red one is 1, the green one 4.
        /// </summary>
        public List<string> Caras { get; } = new List<string> { "Cara roja", "Cara naranja", "Cara amarilla", "Cara verde" };
        public Preguntas Pregunta1 { get { return _pregunta1; } set { SetValue(ref _pregunta1, value); } }
        public Preguntas Pregunta2 { get { return _pregunta2; } set { SetValue(ref _pregunta2, value); } }
        public Preguntas Pregunta3 { get { return _pregunta3; } set { SetValue(ref _pregunta3, value); } }
        public Preguntas Pregunta4 { get { return _pregunta4; } set { SetValue(ref _pregunta4, value); } }
        public int Cara1 { get { return _cara1; } set { SetValue(ref _cara1, value); } }
        public int Cara2 { get { return _cara2; } set { SetValue(ref _cara2, value); } }
        public int Cara3 { get { return _cara3; } set { SetValue(ref _cara3, value); } }
        public int Cara4 { get { return _cara4; } set { SetValue(ref _cara4, value); } }
        public ObservableCollection<Empleado> Empleados { get; } = new ObservableCollection<Empleado>();
        public Empleado Empleado { get; set; }
        public string TituloComentario { get; set; }
        public string Comentario { get; set; }
        public bool Anonimo { get; set; }
        public bool IsRunning { get { return _isRunning; } set { SetValue(ref _isRunning, value); } }
        public bool IsEnabled { get { return _isEnabled; } set { SetValue(ref _isEnabled, value); } }
        #endregion

        #region Constructor
        /// <summary>
        /// cara is the face (0 to 3) already chosen for the principal question, or -1.
        /// </summary>
        public SurveyViewModel(string idEmpresa, string nombreEmpresa, int cara)
        {
            this.idEmpresa = idEmpresa;
            NombreEmpresa = nombreEmpresa;
            LoadSurvey(cara);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// A guest, an unknown restaurant or a survey already answered closes the page; otherwise
        /// the questions and waiters are loaded.
        /// </summary>
        private async void LoadSurvey(int cara)
        {
            // IsEnabled stays false from here until all questions and waiters are loaded; the
            // early exits below leave it false.
            IsRunning = true;
            string connection = await apiServices.CheckConnection();
            // Without a connection, the survey closes with no message.
            if (!connection.Equals("ok"))
            {
                await pageServices.PopModalAsync();
                return;
            }
            if (string.IsNullOrEmpty(Settings.StoreUserEmail))
            {
                MainViewModel main = MainViewModel.GetInstance();
                main.Login = new LoginViewModel();
                await pageServices.ShowDialogMessage("Alto!", "Primero debes registrarte!");
                // The survey modal is closed before the login page is pushed.
                await pageServices.PopModalAsync();
                await pageServices.PushAsync(new LoginPage());
                return;
            }
            CheckSurvey checkSurvey = new CheckSurvey
            {
                idUsuario = Settings.StoreUserId,
                idEmpresa = idEmpresa,
                validEmpresa = true
            };
            // validEmpresa goes out as true; the reply's validEmpresa and encuesta decide whether
            // the survey may go on.
            var check = await apiServices.Post(checkSurvey, "/preguntas/checksurvey");
            // A missing reply, an unknown restaurant and a survey already answered all end with
            // the same "already surveyed" message.
            if (check == null || !check.validEmpresa || !check.encuesta)
            {
                await pageServices.ShowDialogMessage("Alto", "Ya has encuestado este restaurant");
                await pageServices.PopModalAsync();
                return;
            }
            idOpinion = check.idOpinion;

            // Descending order on Principal brings the principal question to the front. It lands
            // in Pregunta1, the question the face from the restaurant page answers.
            var preguntas = (await apiServices.GetList<Preguntas>(string.Format(url.GetApiURL() + "api/preguntas/getPreguntas/{0}", idEmpresa)))
                .OrderByDescending(p => p.Principal).ToList();
            // ElementAtOrDefault gives null past the end. With three questions, Pregunta4 is null,
            // its face is never required and its id goes out as null.
            Pregunta1 = preguntas.ElementAtOrDefault(0);
            Pregunta2 = preguntas.ElementAtOrDefault(1);
            Pregunta3 = preguntas.ElementAtOrDefault(2);
            Pregunta4 = preguntas.ElementAtOrDefault(3);
            // -1 leaves the principal question unanswered; 0 to 3 preselects a face from red to
            // green.
            Cara1 = cara;

            var meseros = await apiServices.GetList<EmployeeM>(string.Format(url.GetApiURL() + "api/clienteempresa/getEmployees/{0}", idEmpresa));
            foreach (var mesero in meseros)
            {
                // Each waiter is copied into an Empleado, keeping its id, restaurant and name.
                Empleados.Add(new Empleado
                {
                    IdEmpleado = mesero.IdMesero,
                    IdEmpresa = mesero.IdEmpresa,
                    NombreCompleto = mesero.Nombre
                });
            }
            IsRunning = false;
            IsEnabled = true;
        }

        /// <summary>
        /// The answer sent for a face: 1 to 4, or null when none was chosen.
        /// </summary>
        private static string Respuesta(int cara)
        {
            // Shifts the zero-based face to a one-based answer: yellow, index 2, is sent as "3",
            // and -1 is sent as null.
            return cara >= 0 ? (cara + 1).ToString() : null;
        }
        #endregion

        #region Comandos
        public ICommand EnviarCommand => new RelayCommand(Enviar);
        private async void Enviar()
        {
            SendSurvey survey = new SendSurvey
            {
                idEmpresa = idEmpresa,
                idSucursal = idEmpresa,
                idCliente = Settings.StoreUserId,
                pregunta1 = Pregunta1?.IdPregunta,
                respuesta1 = Respuesta(Cara1),
                pregunta2 = Pregunta2?.IdPregunta,
                respuesta2 = Respuesta(Cara2),
                pregunta3 = Pregunta3?.IdPregunta,
                respuesta3 = Respuesta(Cara3),
                pregunta4 = Pregunta4?.IdPregunta,
                respuesta4 = Respuesta(Cara4),
                tituloComentario = TituloComentario,
                comentario = Comentario,
                idEmpleado = Empleado?.IdEmpleado,
                idOpinion = idOpinion,
                planEmpresa = Settings.StorePlan,
                anonymous = Anonimo
            };
            // Only questions that were loaded need a face, so with Pregunta4 null, a Cara4 of -1
            // does not block sending.
            if ((Pregunta1 != null && Cara1 < 0) || (Pregunta2 != null && Cara2 < 0)
                || (Pregunta3 != null && Cara3 < 0) || (Pregunta4 != null && Cara4 < 0))
            {
                await pageServices.ShowDialogMessage("Alto", "Elige una cara para cada pregunta");
                return;
            }
            // Both flags change before the post, so the form cannot send twice while it runs.
            IsEnabled = false;
            IsRunning = true;
            var enviada = await apiServices.Post(survey, "/preguntas/sendsurvey");
            IsRunning = false;
            // Success closes the survey; failure re-enables the form so the user can retry with
            // the same answers.
            if (enviada != null)
            {
                await pageServices.ShowDialogMessage("Gracias", "Tu encuesta se ha enviado");
                await pageServices.PopModalAsync();
            }
            else
            {
                IsEnabled = true;
                await pageServices.ShowDialogMessage("Error", "No se pudo enviar la encuesta");
            }
        }

        public ICommand BackCommand => new RelayCommand(Back);
        private async void Back()
        {
            await pageServices.PopModalAsync();
        }
        #endregion
    }
}
