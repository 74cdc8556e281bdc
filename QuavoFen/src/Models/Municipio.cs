/*
 * Maps a municipality's integer id, its state's integer id and its name from JSON.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class Municipio
    {
        [JsonProperty(PropertyName = "idMunicipio")]
        public int IdMunicipio { get; set; }
        [JsonProperty(PropertyName = "idEstado")]
        public int IdEstado { get; set; }
        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
    }
}
