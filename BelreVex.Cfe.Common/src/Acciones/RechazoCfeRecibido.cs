/*
 * Groups Motivo, Glosa and Detalle as string elements, and one instance becomes one MotivosRechazo
 * element in the rejection XML.
 */
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class RechazoCfeRecibido
    {
        public RechazoCfeRecibido()
        {
        }

        [XmlElement]
        public string Motivo { get; set; }
        [XmlElement]
        public string Glosa { get; set; }
        [XmlElement]
        public string Detalle { get; set; }
    }
}
