/*
 * Pairs an image URL with a name.
 */
namespace QuavoFen.Models
{
    public class Images
    {
        public string Url { get; set; }
        public string Nombre { get; set; }
    }
}
