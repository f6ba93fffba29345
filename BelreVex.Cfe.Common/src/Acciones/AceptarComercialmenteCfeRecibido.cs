/*
 * Represents an action that carries no settings of its own. Serialize writes an empty root element
 * named after the class into a string, and Deserialize rebuilds an instance from such a string.
 * The action kind comes only from the Tipo getter, which XmlSerializer skips because it is
 * read-only.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class AceptarComercialmenteCfeRecibido : IAccion
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public AceptarComercialmenteCfeRecibido()
        {
        }

        public TipoAccionDesencadenador Tipo
        {
            get { return TipoAccionDesencadenador.AceptarComercialmenteCfeRecibido; }
        }

        public static AceptarComercialmenteCfeRecibido Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AceptarComercialmenteCfeRecibido));
            using (StringReader reader = new StringReader(xml))
            {
                return (AceptarComercialmenteCfeRecibido)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AceptarComercialmenteCfeRecibido));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
