// Stand-in for DevExpress WinForms design-time metadata: category, description and toolbox attributes, serialization
// markers. They carry their values and do nothing else.
using System;

namespace System.ComponentModel
{
    [AttributeUsage(AttributeTargets.All)]
    public class DXCategoryAttribute : CategoryAttribute
    {
        public DXCategoryAttribute(string category) : base(category) { }
    }

    /// <summary>Names of the property-grid categories.</summary>
    public static class CategoryName
    {
        public const string Appearance = "Appearance";
        public const string Behavior = "Behavior";
        public const string Layout = "Layout";
        public const string Events = "Events";
        public const string Data = "Data";
        public const string Options = "Options";
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DXDescriptionAttribute : DescriptionAttribute
    {
        public DXDescriptionAttribute() { }
        public DXDescriptionAttribute(string description) : base(description) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DXDisplayNameAttribute : DisplayNameAttribute
    {
        public DXDisplayNameAttribute(Type resourceFinder, string displayName) : base(displayName) { }
        /// <summary>
        /// In this stub the resource type, file and name are ignored, so the display name is always
        /// defaultDisplayName, unlike DevExpress, which looks the name up in the given resources
        /// and falls back to the default.
        /// </summary>
        public DXDisplayNameAttribute(Type resourceFinder, string resourceFile, string resourceName, string defaultDisplayName) : base(defaultDisplayName) { }
    }

    public enum DXToolboxItemKind { Free, Regular, Hidden }

    [AttributeUsage(AttributeTargets.Class)]
    public class DXToolboxItemAttribute : ToolboxItemAttribute
    {
        public DXToolboxItemAttribute(bool defaultType) : base(defaultType) { }
        public DXToolboxItemAttribute(DXToolboxItemKind kind) : base(kind != DXToolboxItemKind.Hidden) { Kind = kind; }
        public DXToolboxItemKind Kind { get; private set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DXBrowsableAttribute : Attribute
    {
        public DXBrowsableAttribute(bool browsable) { Browsable = browsable; }
        public bool Browsable { get; private set; }
    }
}

namespace DevExpress.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ToolboxTabNameAttribute : Attribute
    {
        public ToolboxTabNameAttribute(string tabName) { TabName = tabName; }
        public string TabName { get; private set; }
    }

    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Utils.Design
{
    public enum SmartTagActionType { None, RefreshContent, RefreshContentAfterExecute, RefreshBoundsAfterExecute, CloseAfterExecute }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class SmartTagPropertyAttribute : Attribute
    {
        public SmartTagPropertyAttribute(string displayName, string category) : this(displayName, category, -1, SmartTagActionType.None) { }
        public SmartTagPropertyAttribute(string displayName, string category, SmartTagActionType finalAction) : this(displayName, category, -1, finalAction) { }
        public SmartTagPropertyAttribute(string displayName, string category, int sortOrder, SmartTagActionType finalAction)
        {
            DisplayName = displayName; Category = category; SortOrder = sortOrder; FinalAction = finalAction;
        }
        public string DisplayName { get; private set; }
        public string Category { get; private set; }
        public int SortOrder { get; private set; }
        public SmartTagActionType FinalAction { get; private set; }
    }
}

namespace DevExpress.Utils.Serializing
{
    public enum XtraSerializationVisibility { Hidden, Visible, Collection, Content, Reference, SimpleCollection, NameCollection }
    public enum XtraSerializationFlags { None = 0, DefaultValue = 1, AutoScaleX = 2, AutoScaleY = 4, Cached = 8, DeserializeCollectionItemBeforeCallSetIndex = 16, LoadOnly = 32 }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class XtraSerializablePropertyAttribute : Attribute
    {
        public XtraSerializablePropertyAttribute() : this(XtraSerializationVisibility.Visible) { }
        public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility) { Visibility = visibility; }
        /// <summary>
        /// In this stub useCreateItem is ignored and no property keeps it, unlike DevExpress, where
        /// it sets UseCreateItem so that deserialization creates collection items through the
        /// owner.
        /// </summary>
        public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility, bool useCreateItem) : this(visibility) { }
        public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility, XtraSerializationFlags flags) : this(visibility) { Flags = flags; }
        public XtraSerializablePropertyAttribute(int order) : this() { Order = order; }
        public XtraSerializablePropertyAttribute(XtraSerializationFlags flags) : this() { Flags = flags; }
        public XtraSerializationVisibility Visibility { get; private set; }
        public XtraSerializationFlags Flags { get; private set; }
        public int Order { get; private set; }
    }
}
