// Stand-in for the Trx framework (Trx.Utilities.Dom2Obj): written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Trx.Utilities.Dom2Obj
{
    /// <summary>
    /// Builds an object from an XML description of it:
    /// <list type="bullet">
    /// <item>the root element names the class in its <c>type</c> attribute (assembly-qualified, or a
    /// full name looked up in the loaded assemblies); any other element may do the same to pick a
    /// subclass of the member's type;</item>
    /// <item>every other attribute, and every child element, sets the public property or field of
    /// that name (case ignored): a simple value (text, number, bool, enum, date, char) from the
    /// text; an object from the element, recursively;</item>
    /// <item>a list member gets one item per child element; a dictionary member one entry per child
    /// element, whose <c>key</c> attribute gives the key.</item>
    /// </list>
    /// </summary>
    public static class Digester
    {
        public static object DigestString(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return Digest(document.DocumentElement);
        }

        public static object DigestFile(string fileName)
        {
            var document = new XmlDocument();
            document.Load(fileName);
            return Digest(document.DocumentElement);
        }

        private static object Digest(XmlElement root)
        {
            if (!root.HasAttribute("type"))
                throw new XmlException(string.Format("The root element '{0}' names no type.", root.Name));
            return Build(root, typeof(object));
        }

        private static object Build(XmlElement element, Type declaredType)
        {
            Type type = element.HasAttribute("type") ? ResolveType(element.GetAttribute("type")) : declaredType;
            if (IsSimple(type))
                return Convert(element.InnerText, type);

            object instance = Activator.CreateInstance(type, true);
            Fill(instance, element);
            return instance;
        }

        private static void Fill(object instance, XmlElement element)
        {
            if (instance is IDictionary dictionary)
            {
                Type[] arguments = DictionaryArguments(instance.GetType());
                foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
                    dictionary[Convert(child.GetAttribute("key"), arguments[0])] = Build(child, arguments[1]);
                return;
            }
            if (instance is IList list)
            {
                Type itemType = ItemType(instance.GetType());
                foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
                    list.Add(Build(child, itemType));
                return;
            }
            Type collectionItem = GenericCollectionItem(instance.GetType());
            if (collectionItem != null && !IsSimple(instance.GetType()))
            {
                MethodInfo add = instance.GetType().GetMethod("Add", new[] { collectionItem });
                foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
                    add.Invoke(instance, new[] { Build(child, collectionItem) });
                return;
            }

            foreach (XmlAttribute attribute in element.Attributes)
                if (attribute.Name != "type" && attribute.Name != "key" && !attribute.Name.StartsWith("xmlns", StringComparison.Ordinal))
                    SetMember(instance, attribute.Name, memberType => Convert(attribute.Value, memberType));
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
                SetMember(instance, child.Name, memberType => memberType == null ? null : Build(child, memberType), child);
        }

        private static void SetMember(object instance, string name, Func<Type, object> value, XmlElement element = null)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            Type type = instance.GetType();
            PropertyInfo property = type.GetProperty(name, flags);
            FieldInfo field = property == null ? type.GetField(name, flags) : null;
            if (property == null && field == null)
                throw new XmlException(string.Format("{0} has no member '{1}'.", type.FullName, name));

            Type memberType = property != null ? property.PropertyType : field.FieldType;
            bool writable = property != null ? property.CanWrite && property.GetSetMethod() != null : !field.IsInitOnly;
            if (!writable)
            {
                // A collection that only has a getter is filled in place.
                object current = property != null ? property.GetValue(instance, null) : field.GetValue(instance);
                if (current == null || element == null)
                    throw new XmlException(string.Format("{0}.{1} cannot be set.", type.FullName, name));
                Fill(current, element);
                return;
            }

            object converted = value(memberType);
            if (property != null)
                property.SetValue(instance, converted, null);
            else
                field.SetValue(instance, converted);
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                   || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        private static object Convert(string text, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (string.IsNullOrEmpty(text))
                    return null;
                type = underlying;
            }
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(bool))
                return text == "1" || bool.Parse(text);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static Type ResolveType(string name)
        {
            Type type = Type.GetType(name, false);
            if (type == null)
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(assembly => assembly.GetType(name, false))
                    .FirstOrDefault(found => found != null);
            if (type == null)
                throw new XmlException(string.Format("Type '{0}' not found.", name));
            return type;
        }

        private static Type[] DictionaryArguments(Type type)
        {
            Type generic = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return generic != null ? generic.GetGenericArguments() : new[] { typeof(string), typeof(object) };
        }

        private static Type ItemType(Type type)
        {
            return GenericCollectionItem(type) ?? typeof(object);
        }

        private static Type GenericCollectionItem(Type type)
        {
            Type generic = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            return generic != null ? generic.GetGenericArguments()[0] : null;
        }
    }
}
