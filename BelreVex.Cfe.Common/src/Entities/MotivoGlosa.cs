/*
 * Serializable reason, gloss and detail text for rejecting or cancelling CFEs. Unlike the other
 * reason classes shown, it carries no owner identifier or ordinal. All three properties can be
 * read and set freely.
 */
using System.Runtime.Serialization;
using System.Diagnostics;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Definición del motivo y glosa para rechazo o anulación de CFEs
    /// </summary>
    [DataContract]
    public class MotivoGlosa
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Motivo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Glosa;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Detalle;

        /// <summary>
        /// The empty constructor leaves all three strings null until they are assigned.
        /// </summary>
        public MotivoGlosa(){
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
