/*
 * TipoCocina is read from the idTipoCocina and descripcion JSON keys. EmpresaTiposCocina links an
 * empresa to a cocina type, holding both the idTipoCocina string and the nested TipoCocina object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuavoFen.Models
{
    public class TipoCocina
    {
        [JsonProperty(PropertyName = "idTipoCocina")]
        public string IdTipoCocina { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public string Descripcion { get; set; }

        /// <summary>
        /// Untyped, and it has no JsonProperty attribute, unlike the two fields above.
        /// </summary>
        public List<object> EmpresaTiposCocinas { get; set; }
    }

    public class EmpresaTiposCocina
    {
        public string idEmpresaTiposCocina { get; set; }
        public string idEmpresa { get; set; }
        public string idTipoCocina { get; set; }
        public TipoCocina TipoCocina { get; set; }
        public object Empresa { get; set; }
    }
}
