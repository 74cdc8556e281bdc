/*
 * Describes one question for JSON binding. It holds the question's id, its category id and
 * embedded category, the question text, a description, a principal flag, and a list of opinion
 * links typed as object.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuavoFen.Models
{
    public class Preguntas
    {
        [JsonProperty(PropertyName = "idPregunta")]
        public string IdPregunta { get; set; }
        [JsonProperty(PropertyName = "idCategoriaPregunta")]
        public string IdCategoriaPregunta { get; set; }
        /// <summary>
        /// The question text comes from the JSON key pregunta1, not pregunta.
        /// </summary>
        [JsonProperty(PropertyName = "pregunta1")]
        public string Pregunta { get; set; }
        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }
        [JsonProperty(PropertyName = "principal")]
        public bool Principal { get; set; }
        [JsonProperty(PropertyName = "OpinionPreguntas")]
        public List<object> OpinionPreguntas { get; set; }
        [JsonProperty(PropertyName = "CategoriaPregunta")]
        public CategoriaPregunta CategoriaPregunta { get; set; }
    }
}
