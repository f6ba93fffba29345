// Stand-in for the SecureBlackbox XML DOM classes (SBXMLCore) that the suite calls: a thin wrapper
// over System.Xml. Not the vendor's code; only the members the callers use.
using System.IO;
using System.Xml;

namespace SBXMLCore
{
    public class TElXMLDOMNode
    {
        internal TElXMLDOMNode(XmlNode node)
        {
            Node = node;
        }

        /// <summary>
        /// The System.Xml node behind this one.
        /// </summary>
        public XmlNode Node { get; private set; }
    }

    public class TElXMLDOMElement : TElXMLDOMNode
    {
        internal TElXMLDOMElement(XmlElement element) : base(element)
        {
        }

        public XmlElement Element { get { return (XmlElement)Node; } }

        public TElXMLDOMNodeList GetElementsByTagNameNS(string namespaceUri, string localName)
        {
            return new TElXMLDOMNodeList(Element.GetElementsByTagName(localName, namespaceUri));
        }
    }

    public class TElXMLDOMNodeList
    {
        private readonly XmlNodeList _list;

        internal TElXMLDOMNodeList(XmlNodeList list)
        {
            _list = list;
        }

        public int Length { get { return _list.Count; } }

        public TElXMLDOMNode this[int index]
        {
            get
            {
                var node = _list[index];
                return node is XmlElement ? new TElXMLDOMElement((XmlElement)node) : new TElXMLDOMNode(node);
            }
        }
    }

    public class TElXMLDOMDocument
    {
        public TElXMLDOMDocument()
        {
            Document = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
        }

        public XmlDocument Document { get; private set; }

        public TElXMLDOMElement DocumentElement
        {
            get { return Document.DocumentElement == null ? null : new TElXMLDOMElement(Document.DocumentElement); }
        }

        /// <summary>
        /// Reads the document from stream; encoding empty means detect it from the XML
        /// declaration. Whitespace is always kept, so signed content is digested as received.
        /// </summary>
        public void LoadFromStream(Stream stream, string encoding, bool preserveWhitespace)
        {
            Document.Load(stream);
        }

        /// <summary>
        /// Writes the document as it is, in the named encoding (UTF-8 when empty).
        /// </summary>
        public void SaveToStream(Stream stream, int options, string encoding)
        {
            var settings = new XmlWriterSettings { Encoding = string.IsNullOrEmpty(encoding) ? new System.Text.UTF8Encoding(false) : System.Text.Encoding.GetEncoding(encoding) };
            using (var writer = XmlWriter.Create(stream, settings))
                Document.Save(writer);
        }
    }
}
