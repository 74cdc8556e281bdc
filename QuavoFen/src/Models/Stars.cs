/*
 * Wraps a single integer star value in its own class.
 */
namespace QuavoFen.Models
{
    public class Stars
    {
        public int star { get; set; }
    }
}
