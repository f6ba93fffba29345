/*
 * Describes a push-notification action as XML. Descripcion, TipoDelNotificador and a list of
 * ParametroNotificadorPush entries are written as elements. Tipo is get-only, so it is left out
 * and is fixed by the class. Serialize and Deserialize round-trip an instance through a string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class AgregarNotificacionPush : IAccion
    {
        public AgregarNotificacionPush()
        {
        }

        [XmlElement]
        public string Descripcion { get; set; }
        [XmlElement]
        public string TipoDelNotificador { get; set; }
        /// <summary>
        /// XmlElement on a list writes each entry as its own Parametros element directly under the
        /// root, with no wrapping list element. For example, two parameters give two sibling
        /// Parametros elements, each with Nombre, Valor and Encriptado children.
        /// </summary>
        [XmlElement]
        public List<ParametroNotificadorPush> Parametros { get; set; }

        public TipoAccionDesencadenador Tipo
        {
            get { return TipoAccionDesencadenador.AgregarNotificacionPush; }
        }

        public static AgregarNotificacionPush Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AgregarNotificacionPush));
            using (StringReader reader = new StringReader(xml))
            {
                return (AgregarNotificacionPush)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AgregarNotificacionPush));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
