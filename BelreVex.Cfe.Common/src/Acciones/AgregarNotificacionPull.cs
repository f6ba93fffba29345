/*
 * Represents a settings-free action whose XML form is just a root element named
 * AgregarNotificacionPull. Serialize and Deserialize convert between that string and an instance,
 * and they share no state.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class AgregarNotificacionPull : IAccion
    {
        public AgregarNotificacionPull()
        {
        }

        public TipoAccionDesencadenador Tipo
        {
            get { return TipoAccionDesencadenador.AgregarNotificacionPull; }
        }

        /// <summary>
        /// Malformed XML or a different root element makes XmlSerializer throw
        /// InvalidOperationException, and a null string fails in the StringReader constructor.
        /// </summary>
        public static AgregarNotificacionPull Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AgregarNotificacionPull));
            using (StringReader reader = new StringReader(xml))
            {
                return (AgregarNotificacionPull)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AgregarNotificacionPull));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
