/*
 * Holds the label id that a condition tests and turns it into XML and back. Deserialize expects a
 * CfeTieneEtiqueta root whose IdEtiqueta child parses as an int.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class CfeTieneEtiqueta : ICondicion
    {
        public CfeTieneEtiqueta()
        {
        }

        /// <summary>
        /// A non-numeric IdEtiqueta value makes deserialization throw. A missing one leaves 0, so
        /// in the object an id of 0 looks the same as an absent one.
        /// </summary>
        [XmlElement]
        public int IdEtiqueta { get; set; }

        public TipoCondicionDesencadenador Tipo
        {
            get { return TipoCondicionDesencadenador.CfeTieneEtiqueta; }
        }

        public static CfeTieneEtiqueta Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CfeTieneEtiqueta));
            using (StringReader reader = new StringReader(xml))
            {
                return (CfeTieneEtiqueta)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CfeTieneEtiqueta));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
