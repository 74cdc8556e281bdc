/*
 * Plain data for one photo: a url, the idEmpresa and idCliente it refers to, a date, an isSlider
 * flag, and untyped Empresa and Cliente objects.
 */
using System;

namespace QuavoFen.Models
{
    public class Foto
    {
        public string urlFoto { get; set; }
        public string idEmpresa { get; set; }
        public string idCliente { get; set; }
        public DateTime fecha { get; set; }
        public bool isSlider { get; set; }
        public object Empresa { get; set; }
        public object Cliente { get; set; }
    }
}
