/*
 * TipoComida is read from the idTipoComida and descripcion JSON keys. EmpresaTiposComida links an
 * empresa to a comida type, holding both the idTipoComida string and the nested TipoComida object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class TipoComida
    {
        [JsonProperty(PropertyName = "idTipoComida")]
        public string IdTipoComida { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }

        /// <summary>
        /// Untyped, and it has no JsonProperty attribute, unlike the two fields above.
        /// </summary>
        public List<object> EmpresaTiposComidas { get; set; }
    }

    public class EmpresaTiposComida
    {
        public string idEmpresaTiposComida { get; set; }
        public string idEmpresa { get; set; }
        public string idTipoComida { get; set; }
        public TipoComida TipoComida { get; set; }
        public object Empresa { get; set; }
    }
}
