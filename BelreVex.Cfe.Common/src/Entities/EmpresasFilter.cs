using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Utilizado para filtrar las empresas en la grilla de la página Empresas.
    /// </summary>
    [DataContract]
    public class EmpresasFilter
    {
        /// <summary>
        /// The debugger hides the backing fields so only the properties show when inspecting a
        /// filter instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Rut;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_NombreFantasia;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_RazonSocial;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool? m_Deshabilitada;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool? m_ConProcesoDeHomologacion;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int? m_IdDistribuidor;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="EmpresasFilter"/>.
        /// </summary>
        public EmpresasFilter() { }

        /// <summary>
        /// Obtiene o establece el rut de la empresa.
        /// </summary>
        [DataMember]
        public string Rut
        {
            get { return m_Rut; }
            set { m_Rut = value; }
        }

        /// <summary>
        /// Obtiene o establece el nombre de fantasía de la empresa.
        /// </summary>
        [DataMember]
        public string NombreFantasia
        {
            get { return m_NombreFantasia; }
            set { m_NombreFantasia = value; }
        }

        /// <summary>
        /// Obtiene o establece la razón social de la empresa.
        /// </summary>
        [DataMember]
        public string RazonSocial
        {
            get { return m_RazonSocial; }
            set { m_RazonSocial = value; }
        }

        /// <summary>
        /// Obtiene o establece si la empresa está habilitada o no, o sin valor para no considerar este filtro.
        /// </summary>
        [DataMember]
        public bool? Deshabilitada
        {
            get { return m_Deshabilitada; }
            set { m_Deshabilitada = value; }
        }

        /// <summary>
        /// Obtiene o establece si la empresa está en el proceso de homologación o no, o sin valor para no considerar este filtro.
        /// </summary>
        [DataMember]
        public bool? ConProcesoDeHomologacion
        {
            get { return m_ConProcesoDeHomologacion; }
            set { m_ConProcesoDeHomologacion = value; }
        }

        /// <summary>
        /// Obtiene o establece el identificador de distribuidor de la empresa, o sin valor para no incluir este filtro.
        /// </summary>
        [DataMember]
        public int? IdDistribuidor
        {
            get { return m_IdDistribuidor; }
            set { m_IdDistribuidor = value; }
        }
    }
}
