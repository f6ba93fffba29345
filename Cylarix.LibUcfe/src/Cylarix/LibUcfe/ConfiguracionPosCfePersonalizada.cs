/*
 * Pairs a terminal with its configuration text, each serialized by XmlSerializer as its own
 * element.
 */
using System;

namespace Cylarix.LibUcfe
{
    [Serializable]
    public class ConfiguracionPosCfePersonalizada
    {
        [System.Xml.Serialization.XmlElement]
        public string Terminal { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string Configuracion { get; set; }
    }
}
