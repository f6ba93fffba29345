/*
 * Stores a rule as free text in the Regla element and round-trips it through XML. Nothing here
 * parses or checks the rule.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class ReglaSobreXmlCfe : ICondicion
    {
        public ReglaSobreXmlCfe()
        {
        }

        /// <summary>
        /// Characters such as &lt; and &amp; in the rule are escaped on Serialize and unescaped on
        /// Deserialize. A null Regla produces no element at all.
        /// </summary>
        [XmlElement]
        public string Regla { get; set; }

        public TipoCondicionDesencadenador Tipo
        {
            get { return TipoCondicionDesencadenador.ReglaSobreXmlCfe; }
        }

        public static ReglaSobreXmlCfe Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ReglaSobreXmlCfe));
            using (StringReader reader = new StringReader(xml))
            {
                return (ReglaSobreXmlCfe)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ReglaSobreXmlCfe));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
