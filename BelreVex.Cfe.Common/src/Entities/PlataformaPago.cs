/*
 * Holds the state of a document's two payment channels, Pfe and Sistarbanc. Each channel has a
 * status, an error code and message, a send count, and send, retry, query and payment timestamps,
 * and the class converts all of this to and from XML. The two serializers see different members.
 * The data contract writes the DateTime? properties and IdCfeEmitido. XmlSerializer skips those
 * and writes paired string properties, which format and parse the same dates with one shared
 * format constant. Serialize and Deserialize both go through XmlSerializer, so only members it can
 * see survive a round trip through them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class PlataformaPago
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the instance that
        /// Deserialize returns, so removing it or making it non-public breaks both methods.
        /// </summary>
        public PlataformaPago()
        { }

        /// <summary>
        /// Marked XmlIgnore, so an object built by Deserialize always has IdCfeEmitido at 0 and the
        /// caller must set it afterwards.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public long IdCfeEmitido { get; set; }

        [DataMember]
        public EstadoPlataformaPago? EstadoPfe { get; set; }

        [DataMember]
        public string MensajeErrorEnvioPfe { get; set; }

        [DataMember]
        public string CodigoErrorEnvioPfe { get; set; }

        /// <summary>
        /// XmlIgnore hides the DateTime? from XmlSerializer, which reads and writes the date only
        /// through the string property below. The other five date pairs follow the same split.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public DateTime? FechaEnvioPfe { get; set; }

        /// <summary>
        /// Has no DataMember, so the data contract leaves this string out. The XmlElement name
        /// gives it the date property's name, so the XML element is still called FechaEnvioPfe.
        /// </summary>
        [XmlElement("FechaEnvioPfe")]
        public string FechaEnvioPfeString
        {
            // A null date gives a null string, and XmlSerializer then writes no element at all.
            get { return FechaEnvioPfe != null ? FechaEnvioPfe.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            // Null or empty text clears the date, and an absent element leaves it at its default
            // of null. Text that does not match the format exactly makes ParseExact throw
            // FormatException, which Deserialize reports wrapped in an InvalidOperationException.
            set { FechaEnvioPfe = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        [DataMember]
        public EstadoPlataformaPago? EstadoSistarbanc { get; set; }

        [DataMember]
        public string MensajeErrorEnvioSistarbanc { get; set; }

        [DataMember]
        public string CodigoErrorEnvioSistarbanc { get; set; }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaEnvioSistarbanc { get; set; }

        [XmlElement("FechaEnvioSistarbanc")]
        public string FechaEnvioSistarbancString
        {
            get { return FechaEnvioSistarbanc != null ? FechaEnvioSistarbanc.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            set { FechaEnvioSistarbanc = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        [DataMember]
        public int? CantidadEnviosPfe { get; set; }

        [DataMember]
        public int? CantidadEnviosSistarbanc { get; set; }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaReintentoPfe { get; set; }

        [XmlElement("FechaReintentoPfe")]
        public string FechaReintentoPfeString
        {
            get { return FechaReintentoPfe != null ? FechaReintentoPfe.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            set { FechaReintentoPfe = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaReintentoSistarbanc { get; set; }

        [XmlElement("FechaReintentoSistarbanc")]
        public string FechaReintentoSistarbancString
        {
            get { return FechaReintentoSistarbanc != null ? FechaReintentoSistarbanc.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            set { FechaReintentoSistarbanc = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaConsultaPfe { get; set; }

        [XmlElement("FechaConsultaPfe")]
        public string FechaConsultaPfeString
        {
            get { return FechaConsultaPfe != null ? FechaConsultaPfe.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            set { FechaConsultaPfe = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaConsultaSistarbanc { get; set; }

        [XmlElement("FechaConsultaSistarbanc")]
        public string FechaConsultaSistarbancString
        {
            get { return FechaConsultaSistarbanc != null ? FechaConsultaSistarbanc.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            set { FechaConsultaSistarbanc = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaPagoPfe { get; set; }

        [XmlElement("FechaPagoPfe")]
        public string FechaPagoPfeString
        {
            get { return FechaPagoPfe != null ? FechaPagoPfe.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            set { FechaPagoPfe = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaPagoSistarbanc { get; set; }

        [XmlElement("FechaPagoSistarbanc")]
        public string FechaPagoSistarbancString
        {
            get { return FechaPagoSistarbanc != null ? FechaPagoSistarbanc.Value.ToString(Constants.ISODateFormatFromDateTimeToString) : null; }
            set { FechaPagoSistarbanc = !string.IsNullOrEmpty(value) ? DateTime.ParseExact(value, Constants.ISODateFormatFromDateTimeToString, CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        /// <summary>
        /// Builds a new XmlSerializer on each call. Because StringWriter reports UTF-16, the XML
        /// declaration says encoding="utf-16" even if the string is later stored in another
        /// encoding.
        /// </summary>
        public string Serialize()
        {
            var mySerializer = new XmlSerializer(typeof(PlataformaPago));
            var stringBuilder = new StringBuilder();
            using (var writer = new StringWriter(stringBuilder))
            {
                mySerializer.Serialize(writer, this);
                // The builder is read after Serialize has written everything, and disposing the
                // writer at the end of the using does not clear it.
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// A null xml makes StringReader throw ArgumentNullException. Malformed XML, or a root
        /// element other than PlataformaPago, makes Deserialize throw InvalidOperationException.
        /// </summary>
        public static PlataformaPago Deserialize(string xml)
        {
            var mySerializer = new XmlSerializer(typeof(PlataformaPago));
            using (var reader = new StringReader(xml))
            {
                return (PlataformaPago)mySerializer.Deserialize(reader);
            }
        }
    }
}
