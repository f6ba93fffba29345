// Stand-in for the metadata attributes of the LiquidTechnologies.Runtime.Net40 XML runtime (not
// served by any registry): the generated CFE model marks each class and property with them, and
// XmlObjectBase reads them to write the XML. Sequence/Choice = group kind; Prim/Enum/Cls/Untpd =
// value kind; Mnd/Opt/Col = mandatory, optional, repeated.
using System;

namespace LiquidTechnologies.Runtime.Net40
{
    [AttributeUsage(AttributeTargets.Class)]
    public class XmlObjectInfoAttribute : Attribute
    {
        public XmlObjectInfoAttribute(XmlObjectBase.XmlElementGroupType groupType, XmlObjectBase.XmlElementType elementType,
            string elementName, string namespaceUri, bool emptyNamespace, bool isAbstract,
            Conversions.ConversionType conversionType, string simpleTypeName, bool isNillable)
        {
            ElementType = elementType;
        }

        public XmlObjectBase.XmlElementType ElementType { get; private set; }
    }

    /// <summary>Common part: the element's name and namespace, and its occurrence.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ElementInfoAttribute : Attribute
    {
        protected ElementInfoAttribute(string name, string namespaceUri, bool mandatory, string isValidName)
        {
            Name = name;
            Namespace = namespaceUri;
            Mandatory = mandatory;
            IsValidName = isValidName;
        }

        public string Name { get; private set; }
        public string Namespace { get; private set; }
        public bool Mandatory { get; private set; }
        /// <summary>The bool property that says whether an optional primitive or enum is present.</summary>
        public string IsValidName { get; private set; }
    }

    /// <summary>A primitive (text) element with its facets.</summary>
    public abstract class ElementInfoPrimAttribute : ElementInfoAttribute
    {
        protected ElementInfoPrimAttribute(string name, string namespaceUri, bool mandatory, string isValidName,
            Conversions.ConversionType conversionType, WhitespaceUtils.WhitespaceRule whitespaceRule, string pattern,
            string minLength, string maxLength, string minInclusive, string maxInclusive, string minExclusive,
            string maxExclusive, string totalDigits)
            : base(name, namespaceUri, mandatory, isValidName)
        {
            Restrictions = new PrimitiveRestrictions(pattern, minLength, maxLength, minInclusive, maxInclusive,
                minExclusive, maxExclusive, totalDigits);
        }

        public PrimitiveRestrictions Restrictions { get; private set; }
    }

    public class ElementInfoSeqPrimMndAttribute : ElementInfoPrimAttribute
    {
        public ElementInfoSeqPrimMndAttribute(string name, string namespaceUri, string defaultValue,
            Conversions.ConversionType conversionType, string simpleTypeName, WhitespaceUtils.WhitespaceRule whitespaceRule,
            string pattern, string minLength, string maxLength, string minInclusive, string maxInclusive,
            string minExclusive, string maxExclusive, string totalDigits)
            : base(name, namespaceUri, true, null, conversionType, whitespaceRule, pattern, minLength, maxLength,
                minInclusive, maxInclusive, minExclusive, maxExclusive, totalDigits) { }
    }

    public class ElementInfoSeqPrimOptAttribute : ElementInfoPrimAttribute
    {
        public ElementInfoSeqPrimOptAttribute(string name, string namespaceUri, string isValidName, string defaultValue,
            Conversions.ConversionType conversionType, string simpleTypeName, WhitespaceUtils.WhitespaceRule whitespaceRule,
            string pattern, string minLength, string maxLength, string minInclusive, string maxInclusive,
            string minExclusive, string maxExclusive, string totalDigits)
            : base(name, namespaceUri, false, isValidName, conversionType, whitespaceRule, pattern, minLength, maxLength,
                minInclusive, maxInclusive, minExclusive, maxExclusive, totalDigits) { }

        /// <summary>The eight facets given as one array, in the order of the other constructor.</summary>
        public ElementInfoSeqPrimOptAttribute(string name, string namespaceUri, string isValidName, string defaultValue,
            Conversions.ConversionType conversionType, string simpleTypeName, WhitespaceUtils.WhitespaceRule whitespaceRule,
            string[] facets)
            : this(name, namespaceUri, isValidName, defaultValue, conversionType, simpleTypeName, whitespaceRule, facets[0],
                facets[1], facets[2], facets[3], facets[4], facets[5], facets[6], facets[7]) { }
    }

    public class ElementInfoChoicePrimOptAttribute : ElementInfoSeqPrimOptAttribute
    {
        public ElementInfoChoicePrimOptAttribute(string name, string namespaceUri, string isValidName, string defaultValue,
            Conversions.ConversionType conversionType, string simpleTypeName, WhitespaceUtils.WhitespaceRule whitespaceRule,
            string pattern, string minLength, string maxLength, string minInclusive, string maxInclusive,
            string minExclusive, string maxExclusive, string totalDigits)
            : base(name, namespaceUri, isValidName, defaultValue, conversionType, simpleTypeName, whitespaceRule, pattern,
                minLength, maxLength, minInclusive, maxInclusive, minExclusive, maxExclusive, totalDigits) { }

        public ElementInfoChoicePrimOptAttribute(string name, string namespaceUri, string isValidName, string defaultValue,
            Conversions.ConversionType conversionType, string simpleTypeName, WhitespaceUtils.WhitespaceRule whitespaceRule,
            string[] facets)
            : base(name, namespaceUri, isValidName, defaultValue, conversionType, simpleTypeName, whitespaceRule, facets) { }
    }

    /// <summary>A repeated primitive element; the property is an XmlTypeCollection.</summary>
    public class ElementInfoSeqPrimColAttribute : ElementInfoAttribute
    {
        public ElementInfoSeqPrimColAttribute(string name, string namespaceUri) : base(name, namespaceUri, false, null) { }
    }

    /// <summary>An enumeration element, written through the static ToString method of its type.</summary>
    public abstract class ElementInfoEnumAttribute : ElementInfoAttribute
    {
        protected ElementInfoEnumAttribute(string name, string namespaceUri, bool mandatory, string isValidName,
            Type enumerationsType, string fromStringMethod, string toStringMethod)
            : base(name, namespaceUri, mandatory, isValidName)
        {
            EnumerationsType = enumerationsType;
            ToStringMethod = toStringMethod;
        }

        public Type EnumerationsType { get; private set; }
        public string ToStringMethod { get; private set; }
    }

    public class ElementInfoSeqEnumMndAttribute : ElementInfoEnumAttribute
    {
        public ElementInfoSeqEnumMndAttribute(string name, string namespaceUri, string defaultValue, Type enumerationsType,
            string fromStringMethod, string toStringMethod)
            : base(name, namespaceUri, true, null, enumerationsType, fromStringMethod, toStringMethod) { }
    }

    public class ElementInfoSeqEnumOptAttribute : ElementInfoEnumAttribute
    {
        public ElementInfoSeqEnumOptAttribute(string name, string namespaceUri, string isValidName, string defaultValue,
            Type enumerationsType, string fromStringMethod, string toStringMethod)
            : base(name, namespaceUri, false, isValidName, enumerationsType, fromStringMethod, toStringMethod) { }
    }

    /// <summary>A child object; a PseudoElement child writes its elements straight into this one.</summary>
    public abstract class ElementInfoClsAttribute : ElementInfoAttribute
    {
        protected ElementInfoClsAttribute(string name, string namespaceUri, bool mandatory, XmlObjectBase.XmlElementType elementType)
            : base(name, namespaceUri, mandatory, null)
        {
            ElementType = elementType;
        }

        public XmlObjectBase.XmlElementType ElementType { get; private set; }
    }

    public class ElementInfoSeqClsMndAttribute : ElementInfoClsAttribute
    {
        public ElementInfoSeqClsMndAttribute(string name, string namespaceUri, XmlObjectBase.XmlElementType elementType,
            Type type, bool isRequired)
            : base(name, namespaceUri, true, elementType) { }
    }

    public class ElementInfoSeqClsOptAttribute : ElementInfoClsAttribute
    {
        public ElementInfoSeqClsOptAttribute(string name, string namespaceUri, XmlObjectBase.XmlElementType elementType, Type type)
            : base(name, namespaceUri, false, elementType) { }
    }

    public class ElementInfoChoiceClsOptAttribute : ElementInfoSeqClsOptAttribute
    {
        public ElementInfoChoiceClsOptAttribute(string name, string namespaceUri, XmlObjectBase.XmlElementType elementType, Type type)
            : base(name, namespaceUri, elementType, type) { }
    }

    /// <summary>A repeated child object; the property is an XmlCollection, which holds the bounds.</summary>
    public class ElementInfoSeqClsColAttribute : ElementInfoClsAttribute
    {
        public ElementInfoSeqClsColAttribute(string name, string namespaceUri, XmlObjectBase.XmlElementType elementType)
            : base(name, namespaceUri, false, elementType) { }
    }

    /// <summary>An element of any type (an Element), written as it is.</summary>
    public class ElementInfoChoiceUntpdOptAttribute : ElementInfoAttribute
    {
        public ElementInfoChoiceUntpdOptAttribute(string name, string namespaceUri, string namespaceFilter, string targetNamespace)
            : base(name, namespaceUri, false, null) { }
    }

    /// <summary>A primitive written as an XML attribute of the element.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeInfoPrimitiveAttribute : Attribute
    {
        public AttributeInfoPrimitiveAttribute(string name, string namespaceUri, Conversions.ConversionType conversionType,
            string defaultValue, WhitespaceUtils.WhitespaceRule whitespaceRule, string isValidName, string pattern,
            string minLength, string maxLength, string minInclusive, string maxInclusive, string minExclusive,
            string maxExclusive, string totalDigits)
        {
            Name = name;
            Namespace = namespaceUri;
        }

        public string Name { get; private set; }
        public string Namespace { get; private set; }
    }
}
