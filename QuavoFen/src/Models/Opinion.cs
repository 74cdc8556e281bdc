/*
 * Carries one signed review as read from the API. On top of it, the review lists add the colour
 * for the rating, the star items and the reply state: draft text, whether the entry and the answer
 * show, a busy flag and an enabled flag. The plain auto-properties do not notify, so changing one
 * of them after binding leaves the screen as it was.
 */
using System.Collections.Generic;
using QuavoFen.ViewModels;

namespace QuavoFen.Models
{
    /// <summary>
    /// A signed review; its title, text and answer state change after the item is listed, so
    /// they notify.
    /// </summary>
    public class Opinion : BaseViewModel
    {
        public string IdOpinion { get; set; }
        public string IdCliente { get; set; }
        public string IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public string FotoCliente { get; set; }
        public string NombreRestaurant { get; set; }
        public string FotoRestaurant { get; set; }
        string tituloComentario;
        public string TituloComentario { get { return tituloComentario; } set { SetValue(ref tituloComentario, value); } }
        string comentario;
        public string Comentario { get { return comentario; } set { SetValue(ref comentario, value); } }
        public string Foto { get; set; }
        public string FechaOpinion { get; set; }
        public string fechaRespuesta { get; set; }
        public double RankingGeneral { get; set; }
        public List<Stars> StarsRanking { get; set; }
        /// <summary>
        /// This is a colour string set after loading. CommentsRestaurantViewModel derives it from
        /// RankingGeneral; for example, 3.5 gives "#FE9A2E".
        /// </summary>
        public string TextColorRanking { get; set; }

        string respuesta;
        public string Respuesta { get { return respuesta; } set { SetValue(ref respuesta, value); } }
        string reply;
        public string Reply { get { return reply; } set { SetValue(ref reply, value); } }
        /// <summary>
        /// ShowEntry, ShowAnwser, IsRunning and IsEnabled all start false, since nothing in this
        /// class sets them.
        /// </summary>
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
