/*
 * Serializable outcome of a processing step that carries a success flag with an optional message,
 * internal-exception flag and SobreEmitido. The constructors set the flag and then progressively
 * more of the rest, and unset members stay null or false. RtaYaExistia is set by no constructor
 * and must be assigned afterwards.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResultadoProcesamientoRtaSobre
    {
        public ResultadoProcesamientoRtaSobre(bool procesamientoExitoso)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
        }

        public ResultadoProcesamientoRtaSobre(bool procesamientoExitoso, string mensaje)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
        }

        /// <summary>
        /// Only this overload sets ExcepcionInterna.
        /// </summary>
        public ResultadoProcesamientoRtaSobre(bool procesamientoExitoso, string mensaje, bool excepcionInterna)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
            this.ExcepcionInterna = excepcionInterna;
        }

        /// <summary>
        /// Leaves ExcepcionInterna false while attaching the SobreEmitido.
        /// </summary>
        public ResultadoProcesamientoRtaSobre(bool procesamientoExitoso, string mensaje, SobreEmitido sobreEmitido)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
            this.SobreEmitido = sobreEmitido;
        }

        #region Properties
        [DataMember]
        public bool ProcesamientoExitoso
        {
            get;

            set;
        }

        [DataMember]
        public string Mensaje
        {
            get;

            set;
        }

        [DataMember]
        public bool ExcepcionInterna
        {
            get;

            set;
        }

        [DataMember]
        public SobreEmitido SobreEmitido
        {
            get;

            set;
        }

        /// <summary>
        /// Defaults to false unless a caller assigns it after construction.
        /// </summary>
        [DataMember]
        public bool RtaYaExistia
        {
            get;

            set;
        }
        #endregion
    }
}
