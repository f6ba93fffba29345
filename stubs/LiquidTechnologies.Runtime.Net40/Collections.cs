// Stand-in for the collections of the LiquidTechnologies.Runtime.Net40 XML runtime (not served by
// any registry): lists of repeated elements that carry their element name, namespace and bounds.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Xml;

namespace LiquidTechnologies.Runtime.Net40
{
    /// <summary>What the writer needs of any collection.</summary>
    internal interface IXmlCollection : IEnumerable
    {
        string SerializedName { get; }
        string SerializedNamespaceUri { get; }
        int MinOccurs { get; }
        int MaxOccurs { get; }
    }

    public abstract class XmlTemplatedCollectionBase<T> : Collection<T>, IXmlCollection
    {
        protected XmlTemplatedCollectionBase(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs)
        {
            SerializedName = serializedName;
            SerializedNamespaceUri = serializedNamespaceUri;
            MinOccurs = minOccurs;
            MaxOccurs = maxOccurs;
        }

        public string SerializedName { get; private set; }
        public string SerializedNamespaceUri { get; private set; }
        public int MinOccurs { get; private set; }
        /// <summary>-1 means unbounded.</summary>
        public int MaxOccurs { get; private set; }
    }

    public class XmlCollection<T> : XmlTemplatedCollectionBase<T> where T : XmlObjectBase, new()
    {
        protected XmlCollection(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs, bool isEncodingArray)
            : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs) { }
    }

    public class XmlObjectCollection<T> : XmlCollection<T> where T : XmlObjectBase, new()
    {
        public XmlObjectCollection(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs, bool isEncodingArray)
            : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs, isEncodingArray) { }
    }

    public class XmlAbstractCollection<T> : XmlTemplatedCollectionBase<T> where T : XmlObjectInterface
    {
        protected XmlAbstractCollection(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs,
            Type implementingType, string serializedTypeName)
            : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs) { }
    }

    public class XmlEnumCollection<T> : XmlTemplatedCollectionBase<T>
    {
        protected XmlEnumCollection(string serializedName, string serializedNamespaceUri, int minOccurs, int maxOccurs,
            Type implementingType, string invalidValueException, string facetInvalidValueException)
            : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs) { }
    }

    /// <summary>Repeated primitive values; each value added gets the collection's whitespace rule.</summary>
    public class XmlTypeCollection<T> : XmlTemplatedCollectionBase<T>
    {
        private readonly WhitespaceUtils.WhitespaceRule _whitespaceRule;

        protected XmlTypeCollection(string serializedName, string serializedNamespaceUri, Conversions.ConversionType conversionType,
            int minOccurs, int maxOccurs, string facetInvalidValueException, WhitespaceUtils.WhitespaceRule whitespaceRule,
            PrimitiveRestrictions primitiveRestrictions)
            : base(serializedName, serializedNamespaceUri, minOccurs, maxOccurs)
        {
            _whitespaceRule = whitespaceRule;
        }

        protected override void InsertItem(int index, T item)
        {
            object text = item as string;
            if (text != null) item = (T)(object)WhitespaceUtils.Apply((string)text, _whitespaceRule);
            base.InsertItem(index, item);
        }
    }

    public class XmlSimpleTypeCollection<T> : XmlTypeCollection<T>
    {
        public XmlSimpleTypeCollection(string serializedName, string serializedNamespaceUri, Conversions.ConversionType conversionType,
            int minOccurs, int maxOccurs, string facetInvalidValueException, WhitespaceUtils.WhitespaceRule whitespaceRule,
            PrimitiveRestrictions primitiveRestrictions)
            : base(serializedName, serializedNamespaceUri, conversionType, minOccurs, maxOccurs, facetInvalidValueException,
                whitespaceRule, primitiveRestrictions) { }
    }

    /// <summary>An element of any type, kept as a DOM element and written as it is.</summary>
    public class Element : ICloneable
    {
        public Element(XmlElement node) { Node = node; }

        public XmlElement Node { get; private set; }

        public string Namespace { get { return Node.NamespaceURI; } }

        public object Clone() { return new Element((XmlElement)Node.CloneNode(true)); }
    }
}
