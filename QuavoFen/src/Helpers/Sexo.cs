namespace QuavoFen.Helpers
{
    /// <summary>
    /// A choice of the profile's sex picker; Descripcion is the stored value.
    /// </summary>
    public class Sexo
    {
        public string Descripcion { get; set; }
    }
}
