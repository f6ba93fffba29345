/*
 * Holds invoicing settings as plain properties and converts them to and from XML text with
 * XmlSerializer. Deserialize builds a new instance from a string, and Serialize writes the current
 * instance back out. Each property maps to a child element with its own name.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
namespace BelreVex.Cfe.Common.Entities
{
    public class ConfiguracionFacturador
    {
        [XmlElement]
        public int FormaPago { get; set; }
        
        [XmlElement]
        public int Moneda { get; set; }

        [XmlElement]
        public int IndFact { get; set; }
        
        [XmlElement]
        public int? TipoCfe { get; set; }
        
        [XmlElement]
        public int TipoCfeLuegoEmitir { get; set; }

        [XmlElement]
        public bool MntBruto { get; set; }

        [XmlElement]
        public bool IvaAlDia { get; set; }

        [XmlElement]
        public string UnidadMedida { get; set; }

        [XmlElement]
        public bool Redondeo { get; set; }

        [XmlElement]
        public int? IdAdendaPredefinida { get; set; }

        [XmlElement]
        public bool CamposAdicionales { get; set; }

        [XmlElement]
        public int Sucursal { get; set; }

        [XmlElement]
        public string Terminal { get; set; }

        [XmlElement]
        public bool ExportacionServicios { get; set; }

        [XmlElement]
        public bool NombreSucursalEnXml { get; set; }

        [XmlElement]
        public bool UsarTipoCambioBcu { get; set; }

        [XmlElement]
        public bool MantenerFechaLuegoDeEmitir { get; set; }

        /// <summary>
        /// With XmlElement on a list, XmlSerializer writes each number as a repeated element named
        /// after the property, with no wrapping element. For example, [3, 7] becomes two
        /// LeyendasObligatoriasCFE elements.
        /// </summary>
        [XmlElement]
        public List<int> LeyendasObligatoriasCFE { get; set; }

        [XmlElement]
        public List<int> LeyendasObligatoriasEmisor { get; set; }

        [XmlElement]
        public List<int> LeyendasObligatoriasCliente { get; set; }

        [XmlElement]
        public List<int> LeyendasObligatoriasProducto { get; set; }

        [XmlElement]
        public List<int> LeyendasObligatoriasAdenda { get; set; }

        /// <summary>
        /// Unlike the connection-data deserializer, any failure is thrown to the caller. Malformed
        /// XML or a different root element raises InvalidOperationException, and a null string
        /// fails when the StringReader is built.
        /// </summary>
        public static ConfiguracionFacturador Deserialize(string xml)
        {
            var serializer = new XmlSerializer(typeof(ConfiguracionFacturador));
            using (TextReader textReader = new StringReader(xml))
            {
                return (ConfiguracionFacturador)serializer.Deserialize(textReader);
            }
        }

        /// <summary>
        /// The text comes from a StringWriter, so its XML declaration names UTF-16 whatever
        /// encoding the string is later stored or sent in.
        /// </summary>
        public string Serialize()
        {
            var serializer = new XmlSerializer(typeof(ConfiguracionFacturador));
            StringBuilder builder = new StringBuilder();
            using (StringWriter textWriter = new StringWriter(builder))
            {
                serializer.Serialize(textWriter, this);
                return builder.ToString();
            }
        }
    }
}
