/*
 * Describes an available update as XML with version, hash and required .NET version elements, all
 * kept as strings, and builds it from XML text.
 */
using System;
using System.Xml.Serialization;

namespace Cylarix.LibUcfe.Service
{
    /// <summary>
    /// Descriptor de actualización del servicio
    /// </summary>
    public class UpdateDescriptor
    {
        [XmlElement]
        public string Version;

        [XmlElement]
        public string Hash;

        [XmlElement]
        public string NetVersionRequired;

        public static UpdateDescriptor Deserialize(string xml)
        {
            var serializer = new XmlSerializer(typeof(UpdateDescriptor));
            // Malformed XML makes XmlSerializer throw InvalidOperationException.
            var descriptor = (UpdateDescriptor)serializer.Deserialize(new System.IO.StringReader(xml));
            return descriptor;
        }
    }
}
