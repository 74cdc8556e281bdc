/*
 * A named rating from JSON: nombre as text and calificacion read as a double.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class ResumenCalificacion
    {
        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
        [JsonProperty(PropertyName = "calificacion")]
        public double Calificacion { get; set; }
    }
}
