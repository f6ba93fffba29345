/*
 * Holds one Nombre/Valor pair with an Encriptado flag, each written as a child element when
 * serialized within a push action.
 */
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Acciones
{
    public class ParametroNotificadorPush
    {
        public ParametroNotificadorPush()
        {
        }

        [XmlElement]
        public string Nombre { get; set; }
        [XmlElement]
        public string Valor { get; set; }
        [XmlElement]
        public bool Encriptado { get; set; }
    }
}
