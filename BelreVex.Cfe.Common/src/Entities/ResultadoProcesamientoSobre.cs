/*
 * Reports the outcome of processing a received envelope: a success flag plus an optional message,
 * internal-error flag and received envelope. Each constructor sets ProcesamientoExitoso, while
 * EmpresaDistinta, SobreYaExistia, Empresa and EmisorReceptor can only be set through their
 * setters afterward. There is no parameterless constructor, which DataContractSerializer does not
 * need when deserializing.
 */
using System.Runtime.Serialization;  //DataContract

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResultadoProcesamientoSobre
    {       
        public ResultadoProcesamientoSobre(bool procesamientoExitoso)
        {
            ProcesamientoExitoso = procesamientoExitoso;
        }
  
        public ResultadoProcesamientoSobre(bool procesamientoExitoso, string mensaje)
        {
            ProcesamientoExitoso = procesamientoExitoso;
            Mensaje = mensaje;
        }

        /// <summary>
        /// ExcepcionInterna lets callers tell an internal exception apart from an ordinary
        /// rejection when ProcesamientoExitoso is false.
        /// </summary>
        public ResultadoProcesamientoSobre(bool procesamientoExitoso, string mensaje, bool excepcionInterna)
        {
            ProcesamientoExitoso = procesamientoExitoso;
            Mensaje = mensaje;
            ExcepcionInterna = excepcionInterna;
        }

        public ResultadoProcesamientoSobre(bool procesamientoExitoso, string mensaje, SobreRecibido sobreRecibido)
        {
            ProcesamientoExitoso = procesamientoExitoso;
            Mensaje = mensaje;
            SobreRecibido = sobreRecibido;
        }

        [DataMember]
        public bool ProcesamientoExitoso { get; set; }

        [DataMember]
        public bool EmpresaDistinta { get; set; }

        [DataMember]
        public string Mensaje { get; set; }

        [DataMember]
        public bool ExcepcionInterna { get; set; }

        [DataMember]
        public SobreRecibido SobreRecibido { get; set; }

        [DataMember]
        public bool SobreYaExistia { get; set; }

        [DataMember]
        public Empresa Empresa { get; set; }

        [DataMember]
        public EmisorReceptor EmisorReceptor { get; set; }
    }
}
