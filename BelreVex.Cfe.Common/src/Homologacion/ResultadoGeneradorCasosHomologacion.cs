using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Homologacion
{
    /// <summary>
    /// Almacena el resultado de la generación de los casos de homologación.
    /// </summary>
    [DataContract]
    public class ResultadoGeneradorCasosHomologacion
    {
        /// <summary>
        /// Serializable so the generation outcome can cross a service boundary.
        /// </summary>
        [DataMember]
        public bool ProcesamientoExitoso { get; set; }
        [DataMember]
        public string Mensaje { get; set; }

        /// <summary>
        /// Mensaje carries the explanation for either outcome; nothing here enforces a non-empty
        /// message on failure.
        /// </summary>
        public ResultadoGeneradorCasosHomologacion(bool procesamientoExitoso, string mensaje)
        {
            ProcesamientoExitoso = procesamientoExitoso;
            Mensaje = mensaje;
        }
    }
}
