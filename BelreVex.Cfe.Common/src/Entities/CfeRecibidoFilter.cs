/*
 * Abstract serializable base for filters: it carries the company id and an optional order. Its
 * KnownType list lets the data contract serializer carry any of the six listed subclasses wherever
 * this base type is declared.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [KnownType(typeof(CfeRecibidoFilterByNumber))]
    [KnownType(typeof(CfeRecibidoFilterByDeuda))]
    [KnownType(typeof(CfeRecibidoFilterByFechaEnvioErp))]
    [KnownType(typeof(CfeRecibidoFilterByFechaComprobante))]
    [KnownType(typeof(CfeRecibidoFilterByFechaAlta))]
    [KnownType(typeof(CfeRecibidoFilterByEstado))]
    [DataContractAttribute]
    public abstract class CfeRecibidoFilter // No derivar de FilterBase, no aplica Menú
    {
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Null means no ordering was chosen.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CfeRecibidoOrder? Order { get; set; }
    }
}
