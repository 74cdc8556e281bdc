/*
 * Shapes a client profile for JSON binding: an id, a name and a profile photo, plus a list of that
 * client's opinions. Each opinion carries its title, its text, an overall ranking held as a
 * string, and the reviewed restaurant's name and photo.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuavoFen.Models
{
    public class Cliente
    {
        [JsonProperty(PropertyName = "idCliente")]
        public string IdCliente { get; set; }
        [JsonProperty(PropertyName ="nombre")]
        public string Nombre { get; set; }
        [JsonProperty(PropertyName = "fotoPerfil")]
        public string FotoPerfil { get; set; }
        /// <summary>
        /// Has no JsonProperty, so Json.NET binds it to a key named Opinions, matched by property
        /// name without regard to case on read.
        /// </summary>
        public List<OpinionRecommender> Opinions { get; set; }
    }
    public class OpinionRecommender
    {
        [JsonProperty(PropertyName = "tituloComentario")]
        public string TituloComentario { get; set; }
        [JsonProperty(PropertyName = "comentario")]
        public string Comentario { get; set; }
        [JsonProperty(PropertyName = "rankingGeneral")]
        public string RankingGeneral { get; set; }
        [JsonProperty(PropertyName = "nombreRestaurant")]
        public string NombreRestaurant { get; set; }
        [JsonProperty(PropertyName = "fotoRestaurant")]
        public string FotoRestaurant { get; set; }
    }

}
