/*
 * Holds the list of RechazoCfeRecibido entries for a rejection action and converts the instance to
 * and from XML. Each entry appears as a repeated MotivosRechazo element carrying Motivo, Glosa and
 * Detalle children.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class RechazarComercialmenteCfeRecibido : IAccion
    {
        public RechazarComercialmenteCfeRecibido()
        {
        }

        /// <summary>
        /// An empty list writes no elements, and so does a null list, so the XML itself records no
        /// difference between the two.
        /// </summary>
        [XmlElement]
        public List<RechazoCfeRecibido> MotivosRechazo { get; set; }

        public TipoAccionDesencadenador Tipo
        {
            get { return TipoAccionDesencadenador.RechazarComercialmenteCfeRecibido; }
        }

        public static RechazarComercialmenteCfeRecibido Deserialize(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RechazarComercialmenteCfeRecibido));
            using (StringReader reader = new StringReader(xml))
            {
                return (RechazarComercialmenteCfeRecibido)serializer.Deserialize(reader);
            }
        }

        public String Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RechazarComercialmenteCfeRecibido));

            StringBuilder sb = new StringBuilder();
            using (StringWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, this);
                return sb.ToString();
            }
        }
    }
}
