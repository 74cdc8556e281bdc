/*
 * Flattens a notification for display: id, title, comment, preformatted date text, photo, name and
 * reply, all strings.
 */
namespace QuavoFen.Models
{
    public class NotiDisplay
    {
        public string NotiId { get; set; }
        public string Titulo { get; set; }
        public string Comentario { get; set; }
        public string FechaTexto { get; set; }
        public string Foto { get; set; }
        public string Nombre { get; set; }
        public string Respuesta { get; set; }
    }
}
