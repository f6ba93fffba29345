// Stand-in for DevExpress WinForms editor buttons (DevExpress.XtraEditors.Controls.EditorButton) and the small interfaces
// 001's button painting uses.
// Built into DevExpress.WinForms.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Delete, DropDown, Combo, SpinRight, SpinLeft, SpinUp, SpinDown, Close, OK, Plus, Minus, Redo, Undo, Down, Up, Left, Right, Glyph, Separator, Search, Clear, Text }

    /// <summary>A button of an editor: its kind, caption, image and appearances per state.</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
            Enabled = Visible = DrawBackground = true;
            Appearance = new AppearanceObject();
            AppearanceHovered = new AppearanceObject();
            AppearancePressed = new AppearanceObject();
            AppearanceDisabled = new AppearanceObject();
        }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public int Width { get; set; }
        public Image Image { get; set; }
        public bool DrawBackground { get; set; }
        public bool AllowAppearanceCombine { get; set; }
        public AppearanceObject Appearance { get; private set; }
        public AppearanceObject AppearanceHovered { get; private set; }
        public AppearanceObject AppearancePressed { get; private set; }
        public AppearanceObject AppearanceDisabled { get; private set; }
        public bool HasDisplayImage { get { return Image != null; } }
        public Size GetDisplayImageSize(float? scaleFactor)
        {
            if (Image == null) return Size.Empty;
            float f = scaleFactor ?? 1f;
            return new Size((int)(Image.Width * f), (int)(Image.Height * f));
        }
    }
}

namespace DevExpress.XtraEditors
{
    public enum InplaceType { Standalone, Grid, Bars, Layout }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Gives the appearance of an element in a state.</summary>
    public interface IStateAppearanceProvider
    {
        AppearanceObject GetAppearance(ObjectState state);
    }

    /// <summary>Gives the system colors of the active look and feel.</summary>
    public interface ISystemColorProvider
    {
        Color GetSystemColor(Color systemColor);
        ActiveLookAndFeelStyle LookAndFeelStyle { get; }
    }
}

namespace DevExpress.Utils.Text
{
    /// <summary>A laid-out string with its links.</summary>
    public class StringInfo
    {
        public string SourceString { get; set; }
        public Rectangle OriginalBounds { get; set; }
        public AppearanceObject Appearance { get; set; }
        /// <summary>This stand-in lays out no links: none is under any point.</summary>
        public object GetLinkByPoint(Point point) { return null; }
    }
    /// <summary>Stand-in for the formatted-text painter: the markup tags are dropped and the plain text is drawn in the string's appearance.</summary>
    public class StringPainter
    {
        public static readonly StringPainter Default = new StringPainter();
        public static string RemoveFormat(string text) { return System.Text.RegularExpressions.Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty); }
        public void UpdateLocation(StringInfo info, Point location) { info.OriginalBounds = new Rectangle(location, info.OriginalBounds.Size); }
        public void DrawString(GraphicsCache cache, StringInfo info)
        {
            AppearanceObject appearance = info.Appearance ?? AppearanceObject.EmptyAppearance;
            appearance.DrawString(cache, RemoveFormat(info.SourceString), info.OriginalBounds);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public static class LookAndFeelHelper
    {
        /// <summary>The system color as the look and feel paints it; without a skin engine, the system color itself.</summary>
        public static Color GetSystemColor(UserLookAndFeel lookAndFeel, Color color) { return color; }
        /// <summary>The skin's colour for a system colour; empty when the skin has none.</summary>
        public static Color GetSystemColorEx(DevExpress.Skins.ISkinProvider provider, Color color)
        {
            return DevExpress.Skins.CommonSkins.GetSkin(provider).Colors.GetColor(color.Name, Color.Empty);
        }
        /// <summary>The colour of text drawn with no background over the parent: its fore colour, or black or white where that does not read on its back colour.</summary>
        public static Color GetTransparentForeColor(DevExpress.Skins.ISkinProvider provider, System.Windows.Forms.Control parent)
        {
            return DevExpress.Utils.Text.ContrastColor.CalcForeColor(parent.BackColor, parent.ForeColor);
        }
    }
}

