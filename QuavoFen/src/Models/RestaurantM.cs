/*
 * Restaurant record for Newtonsoft JSON. Each JsonProperty repeats its property's own name as the
 * key, so renaming a property leaves the serialized key unchanged.
 */
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class RestaurantM
    {
        [JsonProperty(PropertyName = "IdEmpresa")]
        public string IdEmpresa { get; set; }
        [JsonProperty(PropertyName = "NombreEmpresa")]
        public string NombreEmpresa { get; set; }
        [JsonProperty(PropertyName = "Direccion")]
        public string Direccion { get; set; }
        [JsonProperty(PropertyName = "IdTipoCocina")]
        public string IdTipoCocina { get; set; }
        [JsonProperty(PropertyName = "IdGiroEmpresa")]
        public string IdGiroEmpresa { get; set; }
    }
}
