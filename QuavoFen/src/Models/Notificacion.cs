/*
 * Models a notification exchanged as JSON, with ids for itself, the employee, the type and the
 * receiver, a title and description, and a seen flag. Extra display fields hold a profile photo,
 * date text, a timestamp, a numeric notification type and a colour string.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace QuavoFen.Models
{
    public class Notificacion
    {
        [JsonProperty(PropertyName = "idNotificacion")]
        public string IdNotificacion { get; set; }
        [JsonProperty(PropertyName = "idEmpleado")]
        public string IdEmpleado { get; set; }
        [JsonProperty(PropertyName = "Titulo")]
        public string Titulo { get; set; }
        [JsonProperty(PropertyName = "Descripcion")]
        public string Descripcion { get; set; }
        [JsonProperty(PropertyName = "idTipo")]
        public string idTipo { get; set; }
        [JsonProperty(PropertyName = "idReceptor")]
        public string idReceptor { get; set; }
        /// <summary>
        /// These members have no JsonProperty, so they bind by property name, matched
        /// case-insensitively on read.
        /// </summary>
        public string FotoPerfil { get; set; }
        public string FechaTexto { get; set; }
        public DateTime fechaNotificacion { get; set; }
        [JsonProperty(PropertyName = "Vista")]
        public bool Vista { get; set; }
        public int TipoNotificacion { get; set; }
        public string ColorNoti { get; set; }
    }
}
