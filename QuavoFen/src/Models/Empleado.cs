/*
 * Binds an employee's id, company id, full name, integer rating and an opinion id to JSON keys.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class Empleado
    {
        [JsonProperty(PropertyName = "idEmpleado")]
        public string IdEmpleado { get; set; }
        [JsonProperty(PropertyName = "idEmpresa")]
        public string IdEmpresa { get; set; }
        [JsonProperty(PropertyName = "NombreCompleto")]
        public string NombreCompleto { get; set; }
        [JsonProperty(PropertyName = "calificacion")]
        public int Calificacion { get; set; }
        /// <summary>
        /// Property and key share the lowercase name idopinion, unlike the PascalCase members
        /// above.
        /// </summary>
        [JsonProperty(PropertyName = "idopinion")]
        public string idopinion { get; set; }

    }
}
