/*
 * Maps a state's integer id and name from JSON.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class Estado
    {
        [JsonProperty(PropertyName = "idEstado")]
        public int IdEstado { get; set; }
        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
    }
}
