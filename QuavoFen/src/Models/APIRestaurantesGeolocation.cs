/*
 * Data shapes for a geolocation result. RestaurantGeolocation holds a latitude and a list of
 * Company entries, and every Company field, ranking included, is a string.
 */
using System.Collections.Generic;

namespace QuavoFen.Models
{
    public class RestaurantGeolocation
    {
        public double latitude { get; set; }
        public List<Company> empresas { get; set; }
    }

    public class Company
    {
        public string idEmpresa { get; set; }
        public string ranking { get; set; }
        public string fotoPerfil { get; set; }
        public string nombreComercial { get; set; }
        public string direccion { get; set; }
    }
}
