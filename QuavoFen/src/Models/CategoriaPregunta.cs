/*
 * Describes a question category for JSON binding: its id, description and icon, plus a list of
 * questions whose element type is left open as object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace QuavoFen.Models
{
    public class CategoriaPregunta
    {
        [JsonProperty(PropertyName = "idCategoriaPregunta")]
        public string IdCategoriaPregunta { get; set; }
        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }
        [JsonProperty(PropertyName = "icono")]
        public string Icono { get; set; }
        [JsonProperty(PropertyName = "Preguntas")]
        public List<object> Preguntas { get; set; }
    }
}
