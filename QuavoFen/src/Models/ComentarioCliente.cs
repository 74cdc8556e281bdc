/*
 * Maps a comment to JSON: its own id, the client id and the comment text, all strings.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class ComentarioCliente
    {
        [JsonProperty(PropertyName = "idComentario")]
        public string IdComentario { get; set; }
        [JsonProperty(PropertyName = "idCliente")]
        public string IdCliente { get; set; }
        [JsonProperty(PropertyName = "comentario")]
        public string Comentario { get; set; }
    }
}
