/*
 * Carries a trade name together with an EstadoReporte value as a data contract. Only the two
 * properties are serialized, and the backing fields are hidden from debugger views.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EstadoReporteEmpresa
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_NombreFantasia;
        /// <summary>
        /// Until it is assigned, this field holds the default value of the EstadoReporte enum.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        EstadoReporte m_Estado;

        public EstadoReporteEmpresa() { }

        [DataMember]
        public string NombreFantasia
        {
            get { return m_NombreFantasia; }
            set { m_NombreFantasia = value; }
        }

        [DataMember]
        public EstadoReporte Estado
        {
            get { return m_Estado; }
            set { m_Estado = value; }
        }
    }
}
