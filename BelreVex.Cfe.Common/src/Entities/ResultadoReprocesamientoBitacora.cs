/*
 * Data-contract result of a reprocessing run: a success flag and a message.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResultadoReprocesamientoBitacora
    {
        public ResultadoReprocesamientoBitacora() { }

        [DataMember]
        public bool ProcesamientoExitoso { get; set; }

        [DataMember]
        public string Mensaje { get; set; }
    }
}
