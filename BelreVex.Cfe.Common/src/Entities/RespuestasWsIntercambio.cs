/*
 * XML root "Respuestas" that wraps an array of answers, each with a code, description and detail.
 * Serialize runs XmlSerializer into a StringBuilder through Utf8StringWriter, so the XML
 * declaration names UTF-8 and not the UTF-16 a plain StringWriter reports.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [Serializable, XmlRoot("Respuestas")]
    public class RespuestasWsIntercambio
    {
        public RespuestasWsIntercambio()
        {
        }

        /// <summary>
        /// Each array item becomes a "Respuesta" element directly under the root, with no wrapping
        /// element.
        /// </summary>
        [XmlElement("Respuesta")]
        public RespuestaWsIntercambio[] Respuestas { get; set; }

        public string Serialize()
        {
            var xs = new XmlSerializer(typeof(RespuestasWsIntercambio));
            var resultado = new StringBuilder();
            // XmlSerializer takes the declared encoding from the writer's Encoding property, which
            // this writer overrides.
            using (var sw = new Utf8StringWriter(resultado))
            {
                xs.Serialize(sw, this);
                return resultado.ToString();
            }
        }

    }

    public class Utf8StringWriter : StringWriter
    {
        public Utf8StringWriter(StringBuilder sb) : base(sb) { }
        public override Encoding Encoding => Encoding.UTF8;

    }

    [Serializable, XmlRoot("Respuesta")]
    public class RespuestaWsIntercambio
    {
        /// <summary>Code of an answer not yet known (no call made or no answer read).</summary>
        public const string CODIGO_INDETERMINADO = "-1";

        public RespuestaWsIntercambio()
        {
            // Starting from empty strings keeps all three elements in the output, since
            // XmlSerializer leaves out null string members.
            Codigo = "";
            Descripcion = "";
            Detalle = "";
        }

        [XmlElement("Codigo")]
        public string Codigo { get; set; }

        [XmlElement("Descripcion")]
        public string Descripcion { get; set; }

        [XmlElement("Detalle")]
        public string Detalle { get; set; }

    }


}
