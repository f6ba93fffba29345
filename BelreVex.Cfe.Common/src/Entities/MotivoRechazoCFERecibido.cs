/*
 * Serializable rejection reason for a received CFE, with reason, gloss and detail text. The
 * received CFE identifier and the ordinal are fixed by the constructor through private setters.
 * Only Motivo, Glosa and Detalle stay writable afterwards, and every property is a data member.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Define el nodo Motivo de un mensaje de Respuesta.
    /// </summary>
    [DataContract]
    public class MotivoRechazoCfeRecibido
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        long m_IdCfeRecibido;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int m_Ordinal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Motivo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Glosa;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Detalle;

        /// <summary>
        /// Because this is the only constructor, every instance starts with the identifier and
        /// ordinal supplied here.
        /// </summary>
        public MotivoRechazoCfeRecibido(long idCfeRecibido, int ordinal)
        {
            this.IdCfeRecibido = idCfeRecibido;
            this.Ordinal = ordinal;
        }

        [DataMember]
        public long IdCfeRecibido
        {
            get { return m_IdCfeRecibido; }
            private set { m_IdCfeRecibido = value; }
        }

        [DataMember]
        public int Ordinal
        {
            get { return m_Ordinal; }
            // The private setter lets the constructor assign the ordinal once, and outside code
            // cannot reassign it later.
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
 
        [DataMember]
        public string Detalle
        {
            get { return m_Detalle; }
            set { m_Detalle = value; }
        }
    }
}
