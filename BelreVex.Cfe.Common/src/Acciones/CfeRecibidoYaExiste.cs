/*
 * Represents a condition with no parameters, serialized as an empty CfeRecibidoYaExiste root
 * element. Its kind is reported by the get-only Tipo, and it implements ICondicion rather than
 * IAccion.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class CfeRecibidoYaExiste : ICondicion
    {
        public CfeRecibidoYaExiste()
        {

        }
        public TipoCondicionDesencadenador Tipo
        {
            get { return TipoCondicionDesencadenador.CfeRecibidoYaExiste; }
        }

        public static CfeRecibidoYaExiste Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CfeRecibidoYaExiste));
            using (StringReader reader = new StringReader(xml))
            {
                return (CfeRecibidoYaExiste)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// The output comes from a StringWriter, so its XML declaration states utf-16 encoding no
        /// matter how the string is later stored.
        /// </summary>
        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CfeRecibidoYaExiste));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
