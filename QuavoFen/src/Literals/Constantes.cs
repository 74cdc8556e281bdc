/*
 * Holds a fixed plan identifier string, shared statically as PlanBasicoId.
 */
namespace QuavoFen.Literals
{
    public class Constantes
    {
        public Constantes()
        {
        }

        public static string PlanBasicoId = "f6a2acb0-ea88-4cdd-8633-4de29ac153a4";
    }
}
