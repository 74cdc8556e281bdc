/*
 * Holds one anonymous review as deserialized, with lower-case property names matching the reply's
 * keys. Only IsRunning and IsEnabled raise change notifications.
 */
using System.Collections.Generic;
using QuavoFen.ViewModels;

namespace QuavoFen.Models
{
    /// <summary>
    /// An anonymous review of a business; RankingGeneral arrives as text.
    /// </summary>
    public class OpinionAnonima : BaseViewModel
    {
        public string idOpinionAnonima { get; set; }
        public string tituloComentario { get; set; }
        public string fechaOpinion { get; set; }
        public string comentario { get; set; }
        public string idEmpresa { get; set; }
        public string foto { get; set; }
        /// <summary>
        /// This is text, unlike the double in Opinion, so it must be parsed before any numeric
        /// comparison or colour banding.
        /// </summary>
        public string RankingGeneral { get; set; }
        public List<Stars> StarsRanking { get; set; }
        public string TextColorRanking { get; set; }
        bool isRunning;
        public bool IsRunning { get { return isRunning; } set { SetValue(ref isRunning, value); } }
        bool isEnabled;
        public bool IsEnabled { get { return isEnabled; } set { SetValue(ref isEnabled, value); } }
    }
}
