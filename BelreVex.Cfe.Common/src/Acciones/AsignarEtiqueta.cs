/*
 * Stores one label id for an assignment action and converts the instance to and from XML text.
 * Only IdEtiqueta appears in the XML, because the Tipo property has no setter.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class AsignarEtiqueta : IAccion
    {
        public AsignarEtiqueta()
        {
        }

        /// <summary>
        /// When the element is absent on deserialization, the int keeps its default of 0, and no
        /// range check is applied to the value.
        /// </summary>
        [XmlElement]
        public int IdEtiqueta { get; set; }

        public TipoAccionDesencadenador Tipo
        {
            get { return TipoAccionDesencadenador.AsignarEtiqueta; }
        }

        public static AsignarEtiqueta Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AsignarEtiqueta));
            using (StringReader reader = new StringReader(xml))
            {
                return (AsignarEtiqueta)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AsignarEtiqueta));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
