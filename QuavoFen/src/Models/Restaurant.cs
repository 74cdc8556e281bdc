/*
 * Models a company profile for JSON binding, covering identity, contact, location, pricing,
 * opening hours, business line, plan and login fields, plus collections of related rows. Several
 * members are typed object, so Json.NET keeps whatever value or token arrives there without
 * interpreting it. The nested classes below mirror linked records. Join rows such as
 * EmpresaAmbiente and EmpresaCaracteristica carry the company id and the linked entry's id
 * together with that entry, and hold the company back-reference as object.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuavoFen.Models
{
    public class Restaurant
    {
        [JsonProperty(PropertyName = "idEmpresa")]
        public string IdEmpresa { get; set; }

        [JsonProperty(PropertyName = "razonSocial")]
        public string RazonSocial { get; set; }

        [JsonProperty(PropertyName = "nombreComercial")]
        public string NombreComercial { get; set; }

        [JsonProperty(PropertyName = "fotoPerfil")]
        public string FotoPerfil { get; set; }

        /// <summary>
        /// Typed object, like Facebook, Twitter, EsSucursal, RFC, State and Municipio, so any JSON
        /// shape is accepted and left for the reader to inspect.
        /// </summary>
        [JsonProperty(PropertyName = "fotoBanner")]
        public object FotoBanner { get; set; }

        /// <summary>
        /// The property is not nullable, so a missing fechaAlta leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "fechaAlta")]
        public DateTime FechaAlta { get; set; }

        [JsonProperty(PropertyName = "estado")]
        public int Estado { get; set; }

        /// <summary>
        /// A double, so a fractional average such as 4.5 keeps its decimals.
        /// </summary>
        [JsonProperty(PropertyName = "ranking")]
        public double Ranking { get; set; }

        [JsonProperty(PropertyName = "latitud")]
        public double Latitud { get; set; }

        [JsonProperty(PropertyName = "longitud")]
        public double Longitud { get; set; }

        [JsonProperty(PropertyName = "direccion")]
        public string Direccion { get; set; }

        [JsonProperty(PropertyName = "telefono")]
        public string Telefono { get; set; }

        [JsonProperty(PropertyName = "codigopostal")]
        public int Codigopostal { get; set; }

        [JsonProperty(PropertyName = "paginaWeb")]
        public string PaginaWeb { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }

        [JsonProperty(PropertyName = "facebook")]
        public object Facebook { get; set; }

        [JsonProperty(PropertyName = "twitter")]
        public object Twitter { get; set; }

        /// <summary>
        /// Price bounds and opening hours stay strings, so no numeric or time parsing happens on
        /// read.
        /// </summary>
        [JsonProperty(PropertyName = "precioInicial")]
        public string PrecioInicial { get; set; }

        [JsonProperty(PropertyName = "precioFinal")]
        public string PrecioFinal { get; set; }

        [JsonProperty(PropertyName = "horaApertura")]
        public string HoraApertura { get; set; }

        [JsonProperty(PropertyName = "horaCierre")]
        public string HoraCierre { get; set; }

        [JsonProperty(PropertyName = "idGiroEmpresa")]
        public string IdGiroEmpresa { get; set; }

        [JsonProperty(PropertyName = "idPlan")]
        public string IdPlan { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        /// <summary>
        /// Filled from a nested GiroEmpresa object in the JSON, using the class declared below
        /// rather than GiroEmpresaM.
        /// </summary>
        [JsonProperty(PropertyName = "GiroEmpresa")]
        public GiroEmpresa GiroEmpresa { get; set; }

        [JsonProperty(PropertyName = "Plan")]
        public Plan Plan { get; set; }

        [JsonProperty(PropertyName = "totalOpiniones")]
        public string TotalOpiniones { get; set; }

        [JsonProperty(PropertyName = "esSucursal")]
        public object EsSucursal { get; set; }

        [JsonProperty(PropertyName = "oneSignalId")]
        public string OneSignalId { get; set; }

        [JsonProperty(PropertyName = "rfc")]
        public object RFC { get; set; }

        [JsonProperty(PropertyName = "state")]
        public object State { get; set; }

        [JsonProperty(PropertyName = "municipio")]
        public object Municipio { get; set; }

        /// <summary>
        /// These collections carry no JsonProperty and bind to keys equal to their names. In the
        /// List&lt;object&gt; ones, each JSON object element is kept as a raw Json.NET token.
        /// </summary>
        public List<EmpresaAmbiente> EmpresaAmbientes { get; set; }
        public List<EmpresaCaracteristica> EmpresaCaracteristicas { get; set; }
        public List<object> EmpresaCategorias { get; set; }
        public List<EmpresaTiposCocina> EmpresaTiposCocinas { get; set; }
        public List<EmpresaTiposComida> EmpresaTiposComidas { get; set; }
        public List<object> EvaluacionEmpleadoes { get; set; }
        public List<Foto> Fotos { get; set; }
        public List<object> Opinions { get; set; }
        public List<object> Pagoes { get; set; }
        public List<object> Reviews { get; set; }
        public List<object> Favoritos { get; set; }
    }

    /// <summary>
    /// Business line nested in Restaurant, with lowercase members matched by name and a list of
    /// companies kept as objects.
    /// </summary>
    public class GiroEmpresa
    {
        public string idGiroEmpresa { get; set; }
        public string descripcion { get; set; }
        public List<object> Empresas { get; set; }
    }

    /// <summary>
    /// Plan nested in Restaurant. Costo is a decimal, so a price such as 199.99 is kept exactly
    /// instead of being rounded as a double would be.
    /// </summary>
    public class Plan
    {
        public string idPlan { get; set; }
        public string nombre { get; set; }
        public string descripcion { get; set; }
        public decimal costo { get; set; }
        public List<object> Empresas { get; set; }
    }
    /// <summary>
    /// Catalogue entry whose id and description use JsonProperty, with its join rows kept as
    /// objects.
    /// </summary>
    public class AmbienteEmpresa
    {
        [JsonProperty(PropertyName = "idAmbienteEmpresa")]
        public string IdAmbienteEmpresa { get; set; }
        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }
        public List<object> EmpresaAmbientes { get; set; }
    }
    /// <summary>
    /// Join row tying idEmpresa to idAmbienteEmpresa, carrying that AmbienteEmpresa and the company
    /// back-reference as object.
    /// </summary>
    public class EmpresaAmbiente
    {
        public string idEmpresaAmbientes { get; set; }
        public string idEmpresa { get; set; }
        public string idAmbienteEmpresa { get; set; }
        public AmbienteEmpresa AmbienteEmpresa { get; set; }
        public object Empresa { get; set; }
    }
    /// <summary>
    /// Catalogue entry mapped the same way as AmbienteEmpresa.
    /// </summary>
    public class Caracteristica
    {
        [JsonProperty(PropertyName = "idCaracteristica")]
        public string IdCaracteristica { get; set; }
        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }
        public List<object> EmpresaCaracteristicas { get; set; }
    }
    /// <summary>
    /// Join row tying idEmpresa to idCaracteristica, with that Caracteristica and the company kept
    /// as object.
    /// </summary>
    public class EmpresaCaracteristica
    {
        public string idEmpresaCaracteristicas { get; set; }
        public string idEmpresa { get; set; }
        public string idCaracteristica { get; set; }
        public Caracteristica Caracteristica { get; set; }
        public object Empresa { get; set; }
    }
}
