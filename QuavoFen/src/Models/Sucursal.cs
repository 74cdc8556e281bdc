/*
 * Pairs an IdSucursal with a NombreSucursal, both plain strings.
 */
namespace QuavoFen.Models
{
    public class Sucursal
    {
        public string IdSucursal { get; set; }
        public string NombreSucursal { get; set; }
    }
}
