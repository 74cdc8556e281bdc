/*
 * Carries a client id, a company id, an action string and a flag.
 */
namespace QuavoFen.Models
{
    public class ClienteRestaurant
    {
        public string IdCliente { get; set; }
        public string IdEmpresa { get; set; }
        public string Action { get; set; }
        public bool IsTrue { get; set; }
    }
}
