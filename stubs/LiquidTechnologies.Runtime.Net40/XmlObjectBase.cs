// Stand-in for the object base of the LiquidTechnologies.Runtime.Net40 XML runtime (not served by
// any registry), written from the generated CFE model's calls: it reads the model's
// XmlObjectInfo/ElementInfo* attributes to check values against their facets and to write the
// element tree (in property order, mandatory elements required, optional ones only when present).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace LiquidTechnologies.Runtime.Net40
{
    public interface XmlObjectInterface
    {
    }

    public abstract class XmlObjectBase : XmlObjectInterface, ICloneable
    {
        /// <summary>How the class's elements are grouped (the model spells these several ways).</summary>
        public enum XmlElementGroupType
        {
            Sequence, SEQUENCE = Sequence, getSequence = Sequence, InOrder = Sequence, ElementSequence = Sequence,
            Model = Sequence, Single = Sequence,
            Choice,
            None, NONE = None, _NONE = None
        }

        /// <summary>Element: written as an element of its own. PseudoElement: a group whose
        /// elements are written straight into the parent (the model spells these several ways).</summary>
        public enum XmlElementType
        {
            Element, ELEMENT = Element, Normal = Element, LocalElement = Element, NotChoice = Element,
            DefaultForm = Element, Default = Element, SingleOptional = Element, Object = Element, Class = Element,
            PseudoElement, Choice = PseudoElement, Single = PseudoElement,
            ComplexType, COMPLEX = ComplexType,
            None
        }

        protected string _elementName;

        protected virtual void Init() { }

        public virtual object Clone() { return MemberwiseClone(); }

        public virtual string Namespace { get { return TargetNamespace; } }

        protected virtual string TargetNamespace { get { return ""; } }

        public virtual XmlObjectBase GetBase() { return this; }

        protected void SetElementName(XmlObjectBase value, string elementName)
        {
            value._elementName = elementName;
        }

        protected void Throw_IfPropertyIsNull(object value, string propertyName)
        {
            if (value == null)
                throw new LtInvalidValueException("Property '" + propertyName + "' is mandatory and cannot be set to null.");
        }

        /// <summary>Checks an any-element's namespace against the schema's namespace list ("##any",
        /// "##other", or URIs with "##targetNamespace" and "##local").</summary>
        protected void TestNamespace(string namespaceUri, string namespaceList, string targetNamespace)
        {
            namespaceUri = namespaceUri ?? "";
            if (namespaceList == "##any") return;
            if (namespaceList == "##other" ? namespaceUri != "" && namespaceUri != targetNamespace
                : namespaceList.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(n => n == "##targetNamespace" ? targetNamespace : n == "##local" ? "" : n).Contains(namespaceUri))
                return;
            throw new LtInvalidValueException("Namespace '" + namespaceUri + "' is not in the list '" + namespaceList + "'.");
        }

        // ---- metadata ----

        private sealed class Member
        {
            public PropertyInfo Property;
            public ElementInfoAttribute Element;
            public AttributeInfoPrimitiveAttribute Attribute;
        }

        private static readonly Dictionary<Type, Member[]> Members = new Dictionary<Type, Member[]>();

        /// <summary>The element and attribute properties of a type, base class first, in declaration order.</summary>
        private static Member[] GetMembers(Type type)
        {
            lock (Members)
            {
                Member[] members;
                if (Members.TryGetValue(type, out members)) return members;
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(XmlObjectBase); t = t.BaseType) chain.Insert(0, t);
                members = chain
                    .SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .OrderBy(p => p.MetadataToken))
                    .Select(p => new Member
                    {
                        Property = p,
                        Element = (ElementInfoAttribute)Attribute.GetCustomAttribute(p, typeof(ElementInfoAttribute)),
                        Attribute = (AttributeInfoPrimitiveAttribute)Attribute.GetCustomAttribute(p, typeof(AttributeInfoPrimitiveAttribute))
                    })
                    .Where(m => m.Element != null || m.Attribute != null)
                    .ToArray();
                Members[type] = members;
                return members;
            }
        }

        private static bool IsPseudoElement(ElementInfoAttribute info, object value)
        {
            ElementInfoClsAttribute cls = info as ElementInfoClsAttribute;
            if (cls != null && cls.ElementType == XmlElementType.PseudoElement) return true;
            XmlObjectInfoAttribute classInfo = (XmlObjectInfoAttribute)Attribute.GetCustomAttribute(value.GetType(), typeof(XmlObjectInfoAttribute));
            return classInfo != null && classInfo.ElementType == XmlElementType.PseudoElement;
        }

        // ---- facets ----

        /// <summary>Checks a value against the facets of the index-th element of this class (the
        /// order of the element properties); throws LtInvalidValueException when one is broken.</summary>
        protected void CheckElementRestriction(int index, object value)
        {
            Member[] elements = GetMembers(GetType()).Where(m => m.Element != null).ToArray();
            if (index < 0 || index >= elements.Length)
                throw new LtInvalidStateException("Element index " + index + " is out of range for " + GetType().Name + ".");
            ElementInfoPrimAttribute info = elements[index].Element as ElementInfoPrimAttribute;
            if (info == null || value == null) return;
            CheckFacets(info.Name, info.Restrictions, value);
        }

        private static bool Given(string facet)
        {
            return !string.IsNullOrEmpty(facet) && facet != "-1";
        }

        internal static void CheckFacets(string name, PrimitiveRestrictions r, object value)
        {
            string text = FormatValue(value);
            string s = value as string;
            if (s != null)
            {
                if (Given(r.MinLength) && s.Length < int.Parse(r.MinLength))
                    throw Broken(name, text, "minimum length", r.MinLength);
                if (Given(r.MaxLength) && s.Length > int.Parse(r.MaxLength))
                    throw Broken(name, text, "maximum length", r.MaxLength);
            }
            if (Given(r.Pattern) && !Regex.IsMatch(text, "^(?:" + r.Pattern + ")$"))
                throw Broken(name, text, "pattern", r.Pattern);
            if (s != null) return;
            if (Given(r.MinInclusive) && Compare(value, r.MinInclusive) < 0)
                throw Broken(name, text, "minimum", r.MinInclusive);
            if (Given(r.MaxInclusive) && Compare(value, r.MaxInclusive) > 0)
                throw Broken(name, text, "maximum", r.MaxInclusive);
            if (Given(r.MinExclusive) && Compare(value, r.MinExclusive) <= 0)
                throw Broken(name, text, "exclusive minimum", r.MinExclusive);
            if (Given(r.MaxExclusive) && Compare(value, r.MaxExclusive) >= 0)
                throw Broken(name, text, "exclusive maximum", r.MaxExclusive);
            if (Given(r.TotalDigits) && text.Count(char.IsDigit) > int.Parse(r.TotalDigits))
                throw Broken(name, text, "total digits", r.TotalDigits);
        }

        private static int Compare(object value, string limit)
        {
            XmlDateTime date = value as XmlDateTime;
            if (date != null)
            {
                if (!date.IsSet) return 0;
                return date.ToDateTime().CompareTo(DateTime.ParseExact(limit, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            decimal number = value is BigInteger ? (decimal)(BigInteger)value : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            return number.CompareTo(decimal.Parse(limit, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private static LtInvalidValueException Broken(string name, string text, string facet, string limit)
        {
            return new LtInvalidValueException("Value '" + text + "' of element '" + name + "' breaks its " + facet +
                                               " restriction (" + limit + ").");
        }

        internal static string FormatValue(object value)
        {
            if (value is bool) return (bool)value ? "true" : "false";
            IFormattable formattable = value as IFormattable;
            if (formattable != null) return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        // ---- writing ----

        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding { get { return new UTF8Encoding(false); } }
        }

        /// <summary>The XML text of this object as a document, with this object as its root element.</summary>
        public string ToXml()
        {
            string name = _elementName;
            string namespaceUri = Namespace;
            int space = name.IndexOf(' ');
            if (space >= 0)
            {
                namespaceUri = name.Substring(0, space);
                name = name.Substring(space + 1);
            }
            Utf8StringWriter text = new Utf8StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartDocument();
                WriteElement(writer, this, name, namespaceUri);
                writer.WriteEndDocument();
            }
            return text.ToString();
        }

        private static void WriteElement(XmlWriter writer, XmlObjectBase value, string name, string namespaceUri)
        {
            writer.WriteStartElement(name, namespaceUri ?? "");
            foreach (Member member in GetMembers(value.GetType()).Where(m => m.Attribute != null))
            {
                object attribute = member.Property.GetValue(value, null);
                if (attribute != null)
                    writer.WriteAttributeString(member.Attribute.Name, member.Attribute.Namespace ?? "", FormatValue(attribute));
            }
            WriteContent(writer, value, name);
            writer.WriteEndElement();
        }

        private static void WriteContent(XmlWriter writer, XmlObjectBase value, string name)
        {
            foreach (Member member in GetMembers(value.GetType()).Where(m => m.Element != null))
            {
                ElementInfoAttribute info = member.Element;
                if (!info.Mandatory && !string.IsNullOrEmpty(info.IsValidName) && !IsValid(value, info.IsValidName))
                    continue;
                object child = member.Property.GetValue(value, null);
                XmlDateTime date = child as XmlDateTime;
                if (child == null || (date != null && !date.IsSet))
                {
                    if (info.Mandatory)
                        throw new LtInvalidStateException("Mandatory element '" + info.Name + "' of '" + name + "' is missing.");
                    continue;
                }

                IXmlCollection collection = child as IXmlCollection;
                ElementInfoEnumAttribute enumInfo = info as ElementInfoEnumAttribute;
                Element untyped = child as Element;
                if (collection != null)
                {
                    int count = collection.Cast<object>().Count();
                    if (count < collection.MinOccurs || (collection.MaxOccurs >= 0 && count > collection.MaxOccurs))
                        throw new LtInvalidStateException("Element '" + info.Name + "' of '" + name + "' occurs " + count +
                            " times; it must occur " + collection.MinOccurs + " to " + collection.MaxOccurs + " times.");
                    foreach (object item in collection)
                        WriteChild(writer, info, item);
                }
                else if (enumInfo != null)
                {
                    MethodInfo toString = enumInfo.EnumerationsType.GetMethod(enumInfo.ToStringMethod, BindingFlags.Public | BindingFlags.Static);
                    string text;
                    try
                    {
                        text = (string)toString.Invoke(null, new[] { child });
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        throw;
                    }
                    writer.WriteElementString(info.Name, info.Namespace, text);
                }
                else if (untyped != null)
                    untyped.Node.WriteTo(writer);
                else
                    WriteChild(writer, info, child);
            }
        }

        private static void WriteChild(XmlWriter writer, ElementInfoAttribute info, object child)
        {
            XmlObjectBase obj = child as XmlObjectBase;
            if (obj == null)
                writer.WriteElementString(info.Name, info.Namespace, FormatValue(child));
            else if (IsPseudoElement(info, obj))
                WriteContent(writer, obj, info.Name);
            else
                WriteElement(writer, obj, info.Name, info.Namespace);
        }

        private static bool IsValid(object value, string isValidName)
        {
            PropertyInfo flag = value.GetType().GetProperty(isValidName, BindingFlags.Public | BindingFlags.Instance);
            if (flag == null)
                throw new LtInvalidStateException("Type " + value.GetType().Name + " has no property " + isValidName + ".");
            return (bool)flag.GetValue(value, null);
        }
    }

    public abstract class XmlGeneratedClass : XmlObjectBase
    {
    }
}
