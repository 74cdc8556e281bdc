namespace QuavoFen.Helpers
{
    /// <summary>
    /// A yes/no choice for the profile pickers; ConfirmacionId holds "Si" or "No".
    /// </summary>
    public class Confirmacion
    {
        public string ConfirmacionId { get; set; }
    }
}
