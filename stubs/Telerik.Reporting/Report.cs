// Stand-in for Telerik Reporting's report model (report engine, not served): a report, its named
// items, style sheet and object data sources, with only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public class ReportItemBase
    {
        public string Name { get; set; }
        public ItemCollection Items { get; } = new ItemCollection();
    }

    public class ItemCollection : List<ReportItemBase>
    {
        public ReportItemBase[] Find(string name, bool recursive)
        {
            var found = new List<ReportItemBase>();
            foreach (var item in this)
            {
                if (item.Name == name) found.Add(item);
                if (recursive) found.AddRange(item.Items.Find(name, true));
            }
            return found.ToArray();
        }
    }

    public class Report : ReportItemBase
    {
        public List<StyleRule> StyleSheet { get; } = new List<StyleRule>();
        public object DataSource { get; set; }
    }

    public class TextItemBase : ReportItemBase
    {
        public string Value { get; set; }
    }

    public class TextBox : TextItemBase
    {
    }

    public class PictureBox : ReportItemBase
    {
        public object Value { get; set; }
    }

    public class Table : ReportItemBase
    {
        public object DataSource { get; set; }
    }

    public abstract class ReportSource
    {
    }

    public class InstanceReportSource : ReportSource
    {
        public Report ReportDocument { get; set; }
    }

    public class ObjectDataSourceParameter
    {
        public ObjectDataSourceParameter(string name, Type type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; }
        public Type Type { get; }
        public object Value { get; }
    }

    /// <summary>
    /// DataSource is the type (or instance) whose DataMember method gives the rows; the method's
    /// arguments are taken from Parameters by name.
    /// </summary>
    public class ObjectDataSource
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public List<ObjectDataSourceParameter> Parameters { get; } = new List<ObjectDataSourceParameter>();

        internal IEnumerable GetRows()
        {
            var type = DataSource as Type ?? DataSource.GetType();
            var method = type.GetMethod(DataMember);
            if (method == null) throw new MissingMethodException(type.FullName, DataMember);
            var args = method.GetParameters()
                .Select(p => Parameters.FirstOrDefault(x => x.Name == p.Name)?.Value).ToArray();
            var target = method.IsStatic ? null : (DataSource is Type ? Activator.CreateInstance(type) : DataSource);
            var result = method.Invoke(target, args);
            return result as IEnumerable ?? new[] { result };
        }
    }
}

namespace Telerik.Reporting.Drawing
{
    public class Style
    {
        /// <summary>
        /// Style carries only these two colors in this stub, unlike Telerik's Style, which also has
        /// font, border, padding and other settings.
        /// </summary>
        public System.Drawing.Color Color { get; set; }
        public System.Drawing.Color BackgroundColor { get; set; }
    }

    public interface ISelector
    {
    }

    public class TypeSelector : ISelector
    {
        public Type Type { get; set; }
    }

    public class StyleSelector : ISelector
    {
        public string StyleName { get; set; }
    }

    public class DescendantSelector : ISelector
    {
        public List<ISelector> Selectors { get; } = new List<ISelector>();
    }

    public class StyleRule
    {
        public Style Style { get; } = new Style();
        public List<ISelector> Selectors { get; } = new List<ISelector>();
    }
}
