/*
 * Pairs a client-favourite id with the favourited company's id, photo and name.
 */
namespace QuavoFen.Models
{
    public class ClienteFavoritos
    {
        public string ClienteFavoritoId { get; set; }
        public string EmpresaId { get; set; }
        public string EmpresaFoto { get; set; }
        public string EmpresaNombre { get; set; }
    }
}
