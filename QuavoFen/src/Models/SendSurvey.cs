/*
 * Payload for a survey submission. It carries ids for empresa, sucursal, cliente and empleado,
 * four question and answer pairs, a titled comment with a photo, the plan and an anonymous flag.
 */
namespace QuavoFen.Models
{
    public class SendSurvey
    {
        public string idEmpresa { get; set; }
        public string idSucursal { get; set; }
        public string idCliente { get; set; }
        /// <summary>
        /// There are exactly four pregunta and respuesta pairs, so a fifth question has no field
        /// here.
        /// </summary>
        public string pregunta1 { get; set; }
        public string respuesta1 { get; set; }
        public string pregunta2 { get; set; }
        public string respuesta2 { get; set; }
        public string pregunta3 { get; set; }
        public string respuesta3 { get; set; }
        public string pregunta4 { get; set; }
        public string respuesta4 { get; set; }
        public string tituloComentario { get; set; }
        public string comentario { get; set; }
        public string fotoComentario { get; set; }
        public string idEmpleado { get; set; }
        public string idOpinion { get; set; }
        public string planEmpresa { get; set; }
        public bool anonymous { get; set; }
    }
}
