/*
 * Serializable cancellation reason for a received CFE. It carries the received CFE's identifier,
 * an ordinal, and reason and gloss text. The identifier and ordinal are given to the constructor
 * and have private setters, so callers can later change only Motivo and Glosa. All four properties
 * are data members.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Define el nodo Motivo de la anulación de un CFE recibido
    /// </summary>
    [DataContract]
    public class MotivoAnulacionCfeRecibido
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        long m_IdCfeRecibido;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int m_Ordinal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Motivo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Glosa;

        /// <summary>
        /// There is no parameterless constructor, so code that builds this object must supply both
        /// the received CFE identifier and the ordinal.
        /// </summary>
        public MotivoAnulacionCfeRecibido(long idCfeRecibido, int ordinal)
        {
            this.IdCfeRecibido = idCfeRecibido;
            this.Ordinal = ordinal;
        }

        [DataMember]
        public long IdCfeRecibido
        {
            get { return m_IdCfeRecibido; }
            // The private setter still lets data-contract serialization restore the value, while
            // other code cannot reassign it.
            private set { m_IdCfeRecibido = value; }
        }

        [DataMember]
        public int Ordinal
        {
            get { return m_Ordinal; }
            private set { m_Ordinal = value; }
        }

        [DataMember]
        public string Motivo
        {
            get { return m_Motivo; }
            set { m_Motivo = value; }
        }

        [DataMember]
        public string Glosa
        {
            get { return m_Glosa; }
            set { m_Glosa = value; }
        }
    }
}
