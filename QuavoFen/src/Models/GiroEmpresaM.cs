/*
 * Binds a company category's id and description to lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class GiroEmpresaM
    {
        [JsonProperty(PropertyName = "idGiroEmpresa")]
        public string IdGiroEmpresa { get; set; }
        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }
    }
}
