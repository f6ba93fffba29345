/*
 * Serializable success flag and message; the only constructor requires both, and the setters still
 * allow later changes.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResultadoPruebaCorreo
    {
        /// <summary>
        /// No check here, so a null message is stored as given.
        /// </summary>
        public ResultadoPruebaCorreo(bool procesamientoExitoso, string mensaje)
        {
            this.ProcesamientoExitoso = procesamientoExitoso;
            this.Mensaje = mensaje;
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
        #endregion
    }
}
