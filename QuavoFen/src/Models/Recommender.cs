/*
 * Maps a user profile to and from JSON. It covers identity and login fields, demographic fields
 * and three dates, plus the profile photo, level, points and a push id. It also holds opinions,
 * several counts kept as strings, and the state and municipality both as integer ids and as names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuavoFen.Models
{
    public class Recommender
    {
        [JsonProperty(PropertyName = "idCliente")]
        public string IdCliente { get; set; }
        [JsonProperty(PropertyName = "nombre")]
        public string Nombre { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }
        [JsonProperty(PropertyName = "sexo")]
        public string Sexo { get; set; }
        [JsonProperty(PropertyName = "soltero")]
        public string Soltero { get; set; }
        [JsonProperty(PropertyName = "hijos")]
        public string Hijos { get; set; }
        [JsonProperty(PropertyName = "fechaAlta")]
        public DateTime FechaAlta { get; set; }
        [JsonProperty(PropertyName = "fechaNacimiento")]
        public DateTime FechaNacimiento { get; set; }
        /// <summary>
        /// The JSON key casado is read into FechaBoda as a DateTime; a payload without it leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "casado")]
        public DateTime FechaBoda { get; set; }
        [JsonProperty(PropertyName = "fotoPerfil")]
        public string FotoPerfil { get; set; }
        [JsonProperty(PropertyName = "nivel")]
        public string Nivel { get; set; }
        /// <summary>
        /// Points arrive as an int, while the totals below are strings that need parsing before any
        /// arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "puntos")]
        public int Puntos { get; set; }
        [JsonProperty(PropertyName = "fundador")]
        public string Fundador { get; set; }
        [JsonProperty(PropertyName = "oneSignalId")]
        public string OneSignalId { get; set; }
        [JsonProperty(PropertyName = "Opinions")]
        public List<object> Opinions { get; set; }
        [JsonProperty(PropertyName = "totalOpinions")]
        public string TotalOpinions { get; set; }
        [JsonProperty(PropertyName = "TotalFotos")]
        public string TotalFotos { get; set; }
        [JsonProperty(PropertyName = "TotalFollowing")]
        public string TotalFollowing { get; set; }

        /// <summary>
        /// With no JsonProperty, this binds to a key of the same name, matched without regard to
        /// case on read.
        /// </summary>
        public string totalFollowingSiguiendo { get; set; }
        /// <summary>
        /// The JSON key state fills Estado as an int id, and NombreEstado carries its name.
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public int Estado { get; set; }
        [JsonProperty(PropertyName = "municipio")]
        public int Municipio { get; set; }
        [JsonProperty(PropertyName = "nombreEstado")]
        public string NombreEstado { get; set; }
        [JsonProperty(PropertyName = "nombreMunicipio")]
        public string NombreMunicipio { get; set; }
    }
}
