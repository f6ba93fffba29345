/*
 * Serializable outcome of a processing step: a success flag plus an optional message,
 * internal-exception flag, ReporteCfeAnulado, Empresa and EmisorReceptor. The four constructors
 * all set the flag and then progressively more members, and anything a constructor skips keeps its
 * default of null or false. AvisoYaExistia, Empresa and EmisorReceptor are set by no constructor,
 * so callers assign them through the setters afterwards.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResultadoProcesamientoAvisoAnul
    {
        public ResultadoProcesamientoAvisoAnul(bool procesamientoExitoso)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
        }

        public ResultadoProcesamientoAvisoAnul(bool procesamientoExitoso, string mensaje)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
        }

        /// <summary>
        /// The only constructor that sets ExcepcionInterna; every other overload leaves it false.
        /// </summary>
        public ResultadoProcesamientoAvisoAnul(bool procesamientoExitoso, string mensaje, bool excepcionInterna)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
            this.ExcepcionInterna = excepcionInterna;
        }

        /// <summary>
        /// Carries the report but leaves ExcepcionInterna false, so a result cannot hold both
        /// through construction alone.
        /// </summary>
        public ResultadoProcesamientoAvisoAnul(bool procesamientoExitoso, string mensaje, ReporteCfeAnulado reporteCfeAnulado)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
            this.ReporteCfeAnulado = reporteCfeAnulado;
        }

        #region Properties
        /// <summary>
        /// DataContractSerializer runs no constructor when deserializing, so received values come
        /// only from these members.
        /// </summary>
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
        public ReporteCfeAnulado ReporteCfeAnulado
        {
            get;

            set;
        }

        [DataMember]
        public bool AvisoYaExistia
        {
            get;

            set;
        }
        
        [DataMember]
        public Empresa Empresa
        {
            get;

            set;
        }

        [DataMember]
        public EmisorReceptor EmisorReceptor
        {
            get;

            set;
        }
        #endregion
    }
}
