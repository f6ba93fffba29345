/*
 * Filter for supplier debt queries, extending ClientesFilter with a currency, an optional
 * Antiguedad value, an optional sort order and a PorVencimiento flag.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    public class ProveedorDeudaFilter : ClientesFilter
    {
        public ProveedorDeudaFilter()
        {
        }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public int? Antiguedad { get; set; }

        [DataMember]
        public ProveedorDeudaOrder? Order { get; set; }

        [DataMember]
        public bool PorVencimiento { get; set; }
    }
}
