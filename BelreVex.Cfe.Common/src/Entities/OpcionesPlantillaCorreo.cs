/*
 * Holds e-mail template settings and converts them to and from XML text. There is one shared
 * template string, one template string per document kind, and a boolean PlantillaPorCfe. Serialize
 * and Deserialize use the same XmlSerializer type shape, so text written by Serialize can be read
 * back by Deserialize.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.IO;

namespace BelreVex.Cfe.Common.Entities
{
    public class OpcionesPlantillaCorreo
    {
        [XmlElement]
        public bool PlantillaPorCfe { get; set; }

        [XmlElement]
        public string PlantillaTodos { get; set; }

        [XmlElement]
        public string PlantillaTicket { get; set; }

        [XmlElement]
        public string PlantillaFactura { get; set; }

        [XmlElement]
        public string PlantillaRemito { get; set; }

        [XmlElement]
        public string PlantillaRemitoExp { get; set; }

        [XmlElement]
        public string PlantillaFacturaExp { get; set; }

        [XmlElement]
        public string PlantillaResguardo { get; set; }

        [XmlElement]
        public string PlantillaTicketCtaAj { get; set; }

        [XmlElement]
        public string PlantillaFacturaCtaAj { get; set; }

        [XmlElement]
        public string PlantillaBoleta { get; set; }

        [XmlElement]
        public string PlantillaTicketCobranza { get; set; }

        [XmlElement]
        public string PlantillaFacturaCobranza { get; set; }


        /// <summary>
        /// Any failure returns a fresh instance with every property at its default (false or null),
        /// so callers do not get an exception. That includes null input, where StringReader throws,
        /// and malformed or mismatched XML.
        /// </summary>
        public static OpcionesPlantillaCorreo Deserialize(string xml)
        {
            try
            {
                XmlSerializer xmlDeserializer = new XmlSerializer(typeof(OpcionesPlantillaCorreo));
                using (StringReader reader = new StringReader(xml))
                {
                    return (OpcionesPlantillaCorreo)xmlDeserializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return new OpcionesPlantillaCorreo();
            }
        }


        /// <summary>
        /// Writes through a StringWriter over a StringBuilder, so the XML declaration names utf-16,
        /// the StringWriter's encoding.
        /// </summary>
        public string Serialize()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(OpcionesPlantillaCorreo));
            StringBuilder output = new StringBuilder();

            //Serializo obj en un StringWriter. 
            using (StringWriter stringWriter = new StringWriter(output))
            {
                xmlSerializer.Serialize(stringWriter, this);
                return output.ToString(); ;
            }
        }
    }
}
