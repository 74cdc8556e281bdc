/*
 * Holds an id and a description for an EstadoCivil entry.
 */
namespace QuavoFen.Models
{
    public class EstadoCivil
    {
        public string EstadoCivilId { get; set; }
        public string Descripcion { get; set; }
    }
}
