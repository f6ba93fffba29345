/*
 * Abstract base for filters over emitted receipts, with a round trip to and from an XML string.
 * Both methods build an XmlSerializer for the base type, so the XmlInclude list is what lets a
 * subclass instance be written with its xsi:type and read back as that same subclass. The
 * KnownType list does the same job for DataContract serialization.
 */
using System.Text;

namespace BelreVex.Cfe.Common.Entities
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

   
    /// <summary>
    /// A new filter subclass must be added here and to the KnownType list, or XmlSerializer throws
    /// InvalidOperationException when it meets that subclass.
    /// </summary>
    [XmlInclude(typeof(CfeEmitidoFilterBySignDate))]
    [XmlInclude(typeof(CfeEmitidoFilterByFechaComprobante))]
    [XmlInclude(typeof(CfeEmitidoFilterPendientes))]
    [XmlInclude(typeof(CfeEmitidoFilterByNumber))]
    [XmlInclude(typeof(CfeEmitidoFilterByReceptor))]
    [XmlInclude(typeof(CfeEmitidoFilterByUuid))]
    [XmlInclude(typeof(CfeEmitidoFilterByMandante))]
    [XmlInclude(typeof(CfeEmitidoFilterByTerminal))]
    [XmlInclude(typeof(CfeEmitidoFilterByModalidadDeVenta))]
    [DataContract]
    [KnownType(typeof(CfeEmitidoFilterByUuid))]
    [KnownType(typeof(CfeEmitidoFilterBySignDate))]
    [KnownType(typeof(CfeEmitidoFilterByFechaComprobante))]
    [KnownType(typeof(CfeEmitidoFilterPendientes))]
    [KnownType(typeof(CfeEmitidoFilterByNumber))]
    [KnownType(typeof(CfeEmitidoFilterByReceptor))]
    [KnownType(typeof(CfeEmitidoFilterByMandante))]
    [KnownType(typeof(CfeEmitidoFilterByTerminal))]
    [KnownType(typeof(CfeEmitidoFilterByModalidadDeVenta))]
    public abstract class CfeEmitidoFilter
    {
        /// <summary>
        /// Marker a caller puts in the exported column list to have contingency receipts included.
        /// </summary>
        public const string IncludeRecepcionAmbiente = "IncludeRecepcionAmbiente";

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public CfeEmitidoOrder? Order { get; set; }

        public string Serialize()
        {
            var xmlSerializer = new XmlSerializer(typeof(CfeEmitidoFilter));
            StringBuilder sb = new StringBuilder();
            // The writer appends into sb, so sb holds the complete XML once Serialize returns.
            using (System.IO.StringWriter writer = new System.IO.StringWriter(sb))
            {
                xmlSerializer.Serialize(writer, this);
                return sb.ToString();
            }            
        }

        public static CfeEmitidoFilter Deserialize(string xml)
        {
            var xmlSerializer = new XmlSerializer(typeof(CfeEmitidoFilter));

            using (System.IO.StringReader reader = new System.IO.StringReader(xml))
            {
                // The cast yields the concrete subclass named in the XML; malformed XML makes
                // Deserialize throw InvalidOperationException.
                return (CfeEmitidoFilter)xmlSerializer.Deserialize(reader);
            }
        }
    }
}
