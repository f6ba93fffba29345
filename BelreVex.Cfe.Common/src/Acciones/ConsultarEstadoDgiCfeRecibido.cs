/*
 * Defines an action without parameters whose only serialized content is the empty root element.
 * Tipo identifies the action kind in code but never reaches the XML.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class ConsultarEstadoDgiCfeRecibido : IAccion
    {
        public ConsultarEstadoDgiCfeRecibido()
        {
        }

        public TipoAccionDesencadenador Tipo
        {
            get { return TipoAccionDesencadenador.ConsultarEstadoDgiCfeRecibido; }
        }

        public static ConsultarEstadoDgiCfeRecibido Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ConsultarEstadoDgiCfeRecibido));
            using (StringReader reader = new StringReader(xml))
            {
                return (ConsultarEstadoDgiCfeRecibido)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// A new XmlSerializer is built on every call. The StringBuilder holds the whole document
        /// and is read before the writer is disposed.
        /// </summary>
        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ConsultarEstadoDgiCfeRecibido));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
