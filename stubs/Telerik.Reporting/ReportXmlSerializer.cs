// Stand-in for Telerik Reporting's .trdx reader (report engine, not served): reads the report
// definition as plain XML, keeping its name, style rules and named items (nested Items).
using System.Linq;
using System.Xml.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting.XmlSerialization
{
    public class ReportXmlSerializer
    {
        public object Deserialize(string path)
        {
            var root = XDocument.Load(path).Root;
            var report = new Report { Name = (string)root.Attribute("Name") };
            foreach (var rule in root.Elements().Where(e => e.Name.LocalName == "StyleSheet").Elements())
            {
                // Only each rule's selectors are read, so the rule's Style keeps its default
                // colors in this stub; Telerik's deserializer restores the style values, the
                // report's data sources and the other item properties as well.
                var styleRule = new StyleRule();
                foreach (var selector in Children(rule, "Selectors"))
                    styleRule.Selectors.Add(ReadSelector(selector));
                report.StyleSheet.Add(styleRule);
            }
            ReadItems(root, report);
            return report;
        }

        private static System.Collections.Generic.IEnumerable<XElement> Children(XElement element, string name)
        {
            return element.Elements().Where(e => e.Name.LocalName == name).Elements();
        }

        private static ISelector ReadSelector(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "TypeSelector":
                    return new TypeSelector { Type = typeof(Report).Assembly.GetType("Telerik.Reporting." + (string)element.Attribute("Type")) };
                case "DescendantSelector":
                    var descendant = new DescendantSelector();
                    foreach (var child in Children(element, "Selectors"))
                        descendant.Selectors.Add(ReadSelector(child));
                    return descendant;
                default:
                    return new StyleSelector { StyleName = (string)element.Attribute("StyleName") };
            }
        }

        private static void ReadItems(XElement element, ReportItemBase parent)
        {
            foreach (var child in Children(element, "Items"))
            {
                ReportItemBase item;
                switch (child.Name.LocalName)
                {
                    case "PictureBox": item = new PictureBox(); break;
                    case "Table": item = new Table(); break;
                    case "TextBox": item = new TextBox { Value = (string)child.Attribute("Value") }; break;
                    default: item = new ReportItemBase(); break;
                }
                item.Name = (string)child.Attribute("Name");
                parent.Items.Add(item);
                ReadItems(child, item);
            }
        }
    }
}
