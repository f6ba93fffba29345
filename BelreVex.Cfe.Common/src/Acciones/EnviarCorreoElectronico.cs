/*
 * Carries the settings of an e-mail action (Asunto, Destinatarios, CuerpoCorreo, PlantillaCorreo,
 * and two Adjuntar flags with ParametrosRepresentacionImpresa) and converts them to and from XML.
 * Each public read/write property becomes a child element in declaration order. Tipo is excluded
 * because it has no setter.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class EnviarCorreoElectronico : IAccion
    {
        public EnviarCorreoElectronico()
        {
        }

        [XmlElement]
        public string Asunto { get; set; }
        /// <summary>
        /// Stored as one string, which this code neither splits nor validates.
        /// </summary>
        [XmlElement]
        public string Destinatarios { get; set; }
        /// <summary>
        /// Booleans serialize as true or false. Absent elements deserialize to false, and an absent
        /// PlantillaCorreo deserializes to 0.
        /// </summary>
        [XmlElement]
        public bool AdjuntarRepresentacionImpresa { get; set; }
        [XmlElement]
        public string ParametrosRepresentacionImpresa { get; set; }
        [XmlElement]
        public bool AdjuntarXml { get; set; }
        [XmlElement]
        public string CuerpoCorreo { get; set; }
        [XmlElement]
        public int PlantillaCorreo { get; set; }

        public TipoAccionDesencadenador Tipo
        {
            get { return TipoAccionDesencadenador.EnviarCorreoElectronico; }
        }

        public static EnviarCorreoElectronico Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(EnviarCorreoElectronico));
            using (StringReader reader = new StringReader(xml))
            {
                return (EnviarCorreoElectronico)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(EnviarCorreoElectronico));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
