/*
 * Data-contract row that pairs a user, a CFE type and a series with a span of numbers bounded by
 * NumeroDesde and NumeroHasta.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContractAttribute]
    public class ReporteCierreDeOperacionesNumeracion : EntityBase
    {
        public ReporteCierreDeOperacionesNumeracion() { }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Usuario { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CfeTypes TipoCfe { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Serie { get; set; }

        /// <summary>
        /// Start of the span that NumeroHasta closes. The setters accept any int and impose no
        /// order between the two bounds.
        /// </summary>
        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int NumeroDesde { get; set; }

        [DataMemberAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int NumeroHasta { get; set; }
    }
}
