/*
 * Holds an update description parsed from XML: a version, a hash and a required .NET version, all
 * kept as plain strings.
 */
using System.IO;
using System.Xml.Serialization;

namespace Cylarix.LibUcfe.Service {
    public class UpdateDescriptor {

        [XmlElement]
        public string Version;

        [XmlElement]
        public string Hash;

        [XmlElement]
        public string NetVersionRequired;

        /// <summary>
        /// The root element must be UpdateDescriptor; XmlSerializer throws
        /// InvalidOperationException on malformed or mismatched XML.
        /// </summary>
        public static UpdateDescriptor Deserialize(string xml) {
            XmlSerializer ser = new XmlSerializer(typeof(UpdateDescriptor));
            return (UpdateDescriptor)ser.Deserialize(new StringReader(xml));
        }
    }
}
