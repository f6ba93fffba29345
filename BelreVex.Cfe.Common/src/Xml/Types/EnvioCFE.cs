/*
 * Defines the XML shape of an envelope of CFEs sent to DGI. EnvioCFE carries its header,
 * EnvioCFECaratula, and each type writes a version attribute in the DGI namespace, preset to "1.0"
 * by its constructor.
 */
namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;

    /// <summary>The envelope of CFEs sent to DGI: its header (Caratula); the signed CFEs follow it.</summary>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [XmlRootAttribute(Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class EnvioCFE {

        /// <summary>
        /// A new envelope serializes with version="1.0" unless a caller overwrites it.
        /// </summary>
        public EnvioCFE() {
            this.version = "1.0";
        }

        public EnvioCFECaratula Caratula { get; set; }

        [XmlAttributeAttribute()]
        public string version { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class EnvioCFECaratula {

        public EnvioCFECaratula() {
            this.version = "1.0";
        }

        public string RutReceptor { get; set; }

        public string RUCEmisor { get; set; }

        /// <summary>
        /// Kept as a string but typed xsd:integer, so it must hold a whole number.
        /// </summary>
        [XmlElementAttribute(DataType="integer")]
        public string Idemisor { get; set; }

        [XmlElementAttribute(DataType="integer")]
        public string CantCFE { get; set; }

        public System.DateTime Fecha { get; set; }

        /// <summary>
        /// The certificate bytes are written as base64 text.
        /// </summary>
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] X509Certificate { get; set; }

        [XmlAttributeAttribute()]
        public string version { get; set; }
    }
}
