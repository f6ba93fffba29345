/*
 * Serializable reason for a rejection or observation on an issued CFE. It links to an optional
 * envelope identifier and a required CFE identifier, and it carries an ordinal and text fields.
 * The constructor sets all three numbers. Afterwards the envelope identifier and the ordinal keep
 * private setters, while IdCfeEmitido stays publicly writable.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Define el nodo de Motivo de un rechazo de observación a CFE
    /// </summary>
    [DataContract]
    public class MotivoRechazoObsCfeEmitido
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        long? m_IdSobreEmitido;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        long m_IdCfeEmitido;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int m_Ordinal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Motivo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Glosa;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Detalle;

        /// <summary>
        /// The envelope identifier may be null, but the CFE identifier and the ordinal must always
        /// be given.
        /// </summary>
        public MotivoRechazoObsCfeEmitido(
            long? idSobreEmitido, long idCfeEmitido, int ordinal)
        {
            this.IdSobreEmitido = idSobreEmitido;
            this.IdCfeEmitido = idCfeEmitido;
            this.Ordinal = ordinal;
        }

        [DataMember]
        public long? IdSobreEmitido
        {
            get { return m_IdSobreEmitido; }
            private set { m_IdSobreEmitido = value; }
        }

        [DataMember]
        public long IdCfeEmitido
        {
            get { return m_IdCfeEmitido; }
            set { m_IdCfeEmitido = value; }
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

        [DataMember]
        public string Detalle
        {
            get { return m_Detalle; }
            set { m_Detalle = value; }
        }
    }
}
