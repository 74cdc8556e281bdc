/*
 * JSON shapes for one page of promotions. RestaurantPromotion holds the empresa and cliente ids,
 * paging numbers and a list of Promo items, and each JsonProperty maps a camelCase key onto a
 * PascalCase property.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class RestaurantPromotion
    {
        [JsonProperty(PropertyName = "idEmpresa")]
        public string IdEmpresa { get; set; }
        [JsonProperty(PropertyName = "idCliente")]
        public string IdCliente { get; set; }
        /// <summary>
        /// A missing pageSize or pageIndex key leaves the int at 0 after deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "pageSize")]
        public int PageSize { get; set; }
        [JsonProperty(PropertyName = "pageIndex")]
        public int PageIndex { get; set; }
        /// <summary>
        /// Stays null, not empty, when the promociones key is absent, so check it before iterating.
        /// </summary>
        [JsonProperty(PropertyName = "promociones")]
        public List<Promo> Promociones { get; set; }
    }

    public class Promo
    {
        [JsonProperty(PropertyName = "fotoPerfil")]
        public string FotoPerfil { get; set; }
        [JsonProperty(PropertyName = "idPromocion")]
        public string IdPromocion { get; set; }
        [JsonProperty(PropertyName = "idTipoPromocion")]
        public string IdTipoPromocion { get; set; }
        [JsonProperty(PropertyName = "idEmpresa")]
        public string IdEmpresa { get; set; }
        [JsonProperty(PropertyName = "titulo")]
        public string Titulo { get; set; }
        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }
        [JsonProperty(PropertyName = "vigencia")]
        public string Vigencia { get; set; }
        /// <summary>
        /// Newtonsoft reads this as a DateTime, and an absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "fechaPublicacion")]
        public DateTime FechaPublicacion { get; set; }
        [JsonProperty(PropertyName = "fotoPublicidad")]
        public string FotoPublicidad { get; set; }
        [JsonProperty(PropertyName = "condiciones")]
        public string Condiciones { get; set; }
        [JsonProperty(PropertyName = "estado")]
        public int Estado { get; set; }
        /// <summary>
        /// The three color fields are plain strings, and no format is checked here.
        /// </summary>
        [JsonProperty(PropertyName = "backgroundColor")]
        public string BackgroundColor { get; set; }
        [JsonProperty(PropertyName = "textColor")]
        public string TextColor { get; set; }
        [JsonProperty(PropertyName = "titleColor")]
        public string TitleColor { get; set; }
    }
}
