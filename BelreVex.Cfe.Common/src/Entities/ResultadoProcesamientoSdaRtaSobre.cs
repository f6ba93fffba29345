/*
 * Same shape as ResultadoProcesamientoRtaSobre but a separate type, with SdaRtaYaExistia in place
 * of RtaYaExistia, so the two are not interchangeable. Each constructor sets the success flag and
 * optionally a message, an internal-exception flag or a SobreEmitido. Members a constructor skips
 * keep null or false.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResultadoProcesamientoSdaRtaSobre
    {
        public ResultadoProcesamientoSdaRtaSobre(bool procesamientoExitoso)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
        }

        public ResultadoProcesamientoSdaRtaSobre(bool procesamientoExitoso, string mensaje)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
        }

        /// <summary>
        /// Only this overload sets ExcepcionInterna; the others leave it false.
        /// </summary>
        public ResultadoProcesamientoSdaRtaSobre(bool procesamientoExitoso, string mensaje, bool excepcionInterna)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
            this.ExcepcionInterna = excepcionInterna;
        }

        public ResultadoProcesamientoSdaRtaSobre(bool procesamientoExitoso, string mensaje, SobreEmitido sobreEmitido)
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
        /// Set by no constructor, so it stays false until assigned.
        /// </summary>
        [DataMember]
        public bool SdaRtaYaExistia
        {
            get;

            set;
        }           
        #endregion
    }
}
