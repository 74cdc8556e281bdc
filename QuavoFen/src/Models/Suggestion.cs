/*
 * Mirrors PreguntaRapida member for member, apart from the id, text and date names. The reply
 * state notifies, while the deserialized plain fields do not.
 */
using QuavoFen.ViewModels;

namespace QuavoFen.Models
{
    /// <summary>
    /// A suggestion sent to a business and its answer.
    /// </summary>
    public class Suggestion : BaseViewModel
    {
        public string idEmpresasSugerencias { get; set; }
        public string idCliente { get; set; }
        public string idEmpresa { get; set; }
        public string clienteFoto { get; set; }
        public string clienteNombre { get; set; }
        public string descripcion { get; set; }
        public string fechaSugerencia { get; set; }
        public string fechaRespuesta { get; set; }

        /// <summary>
        /// The JSON key respuesta fills this property. A change raises PropertyChanged named
        /// "respuesta", not the backing field's name.
        /// </summary>
        string textoRespuesta;
        public string respuesta { get { return textoRespuesta; } set { SetValue(ref textoRespuesta, value); } }
        string reply;
        public string Reply { get { return reply; } set { SetValue(ref reply, value); } }
        bool showEntry;
        public bool ShowEntry { get { return showEntry; } set { SetValue(ref showEntry, value); } }
        bool showAnwser;
        public bool ShowAnwser { get { return showAnwser; } set { SetValue(ref showAnwser, value); } }
        bool isRunning;
        public bool IsRunning { get { return isRunning; } set { SetValue(ref isRunning, value); } }
        bool isEnabled;
        public bool IsEnabled { get { return isEnabled; } set { SetValue(ref isEnabled, value); } }
    }
}
