/*
 * Holds per-client configuration values (resolutions, publication URLs, UI amounts and dates, tax
 * rates, validator settings and flags) as a flat property bag. It can travel through both the
 * data-contract serializer and XmlSerializer. Deserialize and Serialize round-trip the whole
 * object through XmlSerializer and a string, so each public property marked XmlElement becomes its
 * own XML element. Most value-type fields are Nullable, so a missing element reads back as null
 * rather than a default. Nothing in the class validates a value or checks one field against
 * another.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.IO;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization; XmlSerializer, used
    /// by Serialize and Deserialize, ignores those attributes and works from the public properties.
    /// </summary>
    [DataContract]
    public class ParametrosUcfeCliente
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build the instance in
        /// Deserialize; every property starts at its default (null, or false for the plain bools).
        /// </summary>
        public ParametrosUcfeCliente()
        {

        }

        #region Properties

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string ResolucionDgi
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string ResolucionDgiResguardos
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string ResolucionDgiRemitos
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string ResolucionDgiExportacion
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string ResolucionDgiCtaAjena
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string SitioPublicacion
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string UrlPublicacionCfeDgi
        {
            get;
            set;
        }

        //// RS

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<int> FechaValorUi
        {
            get;
            set;
        }

        /// <summary>
        /// The class never relates ValorUi, SiguienteValorUi and FechaValorUi to each other;
        /// nothing here chooses between the current and the next value.
        /// </summary>
        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> ValorUi
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> SiguienteValorUi
        {
            get;
            set;
        }

        /// <summary>
        /// This is a second, independent set parallel to FechaValorUi, ValorUi and
        /// SiguienteValorUi; the two sets are stored separately.
        /// </summary>
        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<int> FechaValorUiMediosPago
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> ValorUiMediosPago
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> SiguienteValorUiMediosPago
        {
            get;
            set;
        }

        //// Validaciones

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<bool> DebeEnviarTodosLosCfeADgi
        {
            get;
            set;
        }
        
        /// <summary>
        /// The nested validator settings serialize as child elements; a null value leaves the
        /// element out on write and reads back as null.
        /// </summary>
        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public ParametrosCabezalVsDetalleCfeValidator ValidadorCabezalVsDetalle
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public ParametrosImpuestosCfeValidator ValidadorImpuestos
        {
            get;
            set;
        }
        
        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public ParametrosTotalesCfeValidator ValidadorTotales
        {
            get;
            set;
        }

        //// POS2000

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string CodigoTerminalPos2000
        {
            get;
            set;
        }

        //// UCFE

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> MontoEnUiParaEnviarDgi
        {
            get;
            set;
        }

        /// <summary>
        /// This is stored next to MontoEnUiParaEnviarDgi and FechaMontoEnUiParaEnviarDgiNuevo with
        /// no switch-over logic in this class; the date is only data.
        /// </summary>
        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> MontoEnUiParaEnviarDgiNuevo
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<DateTime> FechaMontoEnUiParaEnviarDgiNuevo
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> IvaTasaMinima
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<decimal> IvaTasaBasica
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<int> FormateoDecimales
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public string VersionActualizar
        {
            get;
            set;
        }

        /// <summary>
        /// This is a plain bool, like TieneControlesReceptor and EsUcfeTest below, and unlike the
        /// Nullable flags above. A missing element deserializes to false, so "not configured" and
        /// "off" look the same.
        /// </summary>
        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public bool Formato21Activo
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<DateTime> FechaFormato25Validaciones
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<DateTime> FechaFormato25RemoverCampos
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public bool TieneControlesReceptor
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public bool EsUcfeTest
        {
            get;
            set;
        }

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<DateTime> FechaBajaEmisorReceptor
        {
            get;
            set;
        }

        //// BORRADOR

        [DataMember]
        [System.Xml.Serialization.XmlElement]
        public Nullable<bool> EliminarUcfeCliente
        {
            get;
            set;
        }

        //// Serialize y Deserialize

        public static ParametrosUcfeCliente Deserialize(string xml)
        {
            // A new XmlSerializer is built on each call; for the constructor that takes only a
            // Type, .NET caches the generated serializer, so repeated calls do not regenerate it.
            // Malformed XML or a different root element makes Deserialize throw
            // InvalidOperationException, and a null xml fails in the StringReader constructor.
            XmlSerializer serializer = new XmlSerializer(typeof(ParametrosUcfeCliente));

            using (StringReader reader = new StringReader(xml))
            {
                return (ParametrosUcfeCliente)serializer.Deserialize(reader);
            }
        }

        public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ParametrosUcfeCliente));

            // StringWriter reports UTF-16 as its encoding, so the XML declaration in the result
            // says utf-16 whatever encoding the string is later saved in.
            StringBuilder xmlString = new StringBuilder();

            using (StringWriter writer = new StringWriter(xmlString))
            {
                serializer.Serialize(writer, this);
                // Serialize has finished writing before the builder is read, so the returned
                // string holds the complete document.
                return xmlString.ToString();
            }
        }

        #endregion
    }
}
