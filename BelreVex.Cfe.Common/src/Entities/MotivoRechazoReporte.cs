/*
 * Serializable rejection reason for a report version, with reason, gloss and detail text. It has
 * only a parameterless constructor and every setter is public. The caller must therefore assign
 * IdVersionReporte and Ordinal after creating the object.
 */
using System.Runtime.Serialization;
using System.Diagnostics;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Definición del motivo para rechazo de Reportes
    /// </summary>
    [DataContract]
    public class MotivoRechazoReporte
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        long m_IdVersionReporte;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int m_Ordinal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Motivo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Glosa;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Detalle;

        /// <summary>
        /// After this constructor runs, IdVersionReporte and Ordinal are both 0 and the strings are
        /// null until they are set.
        /// </summary>
        public MotivoRechazoReporte()
        {
        }

 
        [DataMember]
        public long IdVersionReporte
        {
            get { return m_IdVersionReporte; }
            set { m_IdVersionReporte = value; }
        }

        [DataMember]
        public int Ordinal
        {
            get { return m_Ordinal; }
            set { m_Ordinal = value; }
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
