/*
 * Records a client's coupon for a promotion, linking the two ids with a usage date and an integer
 * status.
 */
using Newtonsoft.Json;
using System;

namespace QuavoFen.Models
{
    public class CuponCliente
    {
        [JsonProperty(PropertyName = "idCuponCliente")]
        public string IdCuponCliente { get; set; }
        [JsonProperty(PropertyName = "idPromocion")]
        public string IdPromocion { get; set; }
        [JsonProperty(PropertyName = "idCliente")]
        public string IdCliente { get; set; }
        /// <summary>
        /// The property is not nullable, so a payload without fechaUso leaves it at
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "fechaUso")]
        public DateTime FechaUso { get; set; }
        [JsonProperty(PropertyName = "estado")]
        public int Estado { get; set; }
    }
}
