// Stand-in for the DevExpress WinForms appearance objects (DevExpress.Utils): colors, font and text options of a painted
// element, with the default-combining and change notification the 001 sources call. Built into DevExpress.WinForms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, NoWrap, Wrap }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum HKeyPrefix { Default, None, Show, Hide }

    public class BaseOptionChangedEventArgs : EventArgs
    {
        public BaseOptionChangedEventArgs() : this(string.Empty, null, null) { }
        public BaseOptionChangedEventArgs(string name, object oldValue, object newValue) { Name = name; OldValue = oldValue; NewValue = newValue; }
        public string Name { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; set; }
    }

    public delegate void BaseOptionChangedEventHandler(object sender, BaseOptionChangedEventArgs e);

    /// <summary>A group of options that reports each change; changes inside BeginUpdate/EndUpdate are reported once.</summary>
    public class BaseOptions : INotifyPropertyChanged
    {
        private int lockUpdate;
        private BaseOptionChangedEventHandler changedCore;
        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void AddChangedCoreHandler(BaseOptionChangedEventHandler handler) { changedCore += handler; }
        protected event BaseOptionChangedEventHandler ChangedCore { add { AddChangedCoreHandler(value); } remove { RemoveChangedCoreHandler(value); } }
        protected internal virtual void RemoveChangedCoreHandler(BaseOptionChangedEventHandler handler) { changedCore -= handler; }
        public virtual void BeginUpdate() { lockUpdate++; }
        public virtual void EndUpdate() { if (--lockUpdate == 0) RaiseOnChanged(new BaseOptionChangedEventArgs()); }
        public virtual void CancelUpdate() { lockUpdate--; }
        protected bool IsLockUpdate { get { return lockUpdate != 0; } }
        public virtual void Assign(BaseOptions options) { }

        /// <summary>True when the options are to be written for the owner (a component being designed or not).</summary>
        public virtual bool ShouldSerialize(IComponent owner) { return ShouldSerialize(); }
        /// <summary>True when a property with a default value differs from it.</summary>
        public virtual bool ShouldSerialize()
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                var defaultValue = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (defaultValue != null && !Equals(property.GetValue(this), defaultValue.Value)) return true;
            }
            return false;
        }
        /// <summary>Sets every property with a default value back to it.</summary>
        public virtual void Reset()
        {
            BeginUpdate();
            try
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
                {
                    var defaultValue = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                    if (defaultValue != null && !property.IsReadOnly) property.SetValue(this, defaultValue.Value);
                }
            }
            finally { EndUpdate(); }
        }
        protected void OnChanged(string name, object oldValue, object newValue)
        {
            if (IsLockUpdate) return;
            RaiseOnChanged(new BaseOptionChangedEventArgs(name, oldValue, newValue));
            RaisePropertyChanged(name);
        }
        protected virtual void RaiseOnChanged(BaseOptionChangedEventArgs e) { if (changedCore != null) changedCore(this, e); }
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>Which values of an appearance are its own rather than taken from its parent or the defaults.</summary>
    public class AppearanceOptions : BaseOptions
    {
        private bool useForeColor, useBackColor, useBorderColor, useFont, useImage, useTextOptions, highPriority;
        public bool UseForeColor { get { return useForeColor; } set { Set(ref useForeColor, value, "UseForeColor"); } }
        public bool UseBackColor { get { return useBackColor; } set { Set(ref useBackColor, value, "UseBackColor"); } }
        public bool UseBorderColor { get { return useBorderColor; } set { Set(ref useBorderColor, value, "UseBorderColor"); } }
        public bool UseFont { get { return useFont; } set { Set(ref useFont, value, "UseFont"); } }
        public bool UseImage { get { return useImage; } set { Set(ref useImage, value, "UseImage"); } }
        public bool UseTextOptions { get { return useTextOptions; } set { Set(ref useTextOptions, value, "UseTextOptions"); } }
        public bool HighPriority { get { return highPriority; } set { Set(ref highPriority, value, "HighPriority"); } }
        private void Set(ref bool field, bool value, string name)
        {
            if (field == value) return;
            bool old = field;
            field = value;
            OnChanged(name, old, value);
        }
        public override void Assign(BaseOptions options)
        {
            var source = options as AppearanceOptions;
            if (source == null) return;
            BeginUpdate();
            UseForeColor = source.UseForeColor; UseBackColor = source.UseBackColor; UseBorderColor = source.UseBorderColor;
            UseFont = source.UseFont; UseImage = source.UseImage; UseTextOptions = source.UseTextOptions; HighPriority = source.HighPriority;
            CancelUpdate();
        }
        public override bool ShouldSerialize() { return useForeColor || useBackColor || useBorderColor || useFont || useImage || useTextOptions || highPriority; }
        public override void Reset() { BeginUpdate(); useForeColor = useBackColor = useBorderColor = useFont = useImage = useTextOptions = highPriority = false; EndUpdate(); }
    }

    /// <summary>Alignment, wrapping and trimming of text, turned into a StringFormat.</summary>
    public class TextOptions : BaseOptions
    {
        private HorzAlignment hAlignment;
        private VertAlignment vAlignment;
        private WordWrap wordWrap;
        private Trimming trimming;
        private HKeyPrefix hotkeyPrefix;
        private bool rightToLeft;

        public TextOptions() { }
        /// <summary>
        /// This stub ignores the owner and keeps no link to it. It differs from DevExpress, where
        /// TextOptions holds its owning appearance. Here the AppearanceObject constructor
        /// subscribes to the options' changes through AddChangedCoreHandler instead.
        /// </summary>
        public TextOptions(AppearanceObject owner) { }

        public static readonly TextOptions DefaultOptions = new TextOptions();
        public static readonly TextOptions DefaultOptionsNoWrap = new TextOptions { WordWrap = WordWrap.NoWrap };
        public static StringFormat DefaultStringFormat { get { return DefaultOptions.GetStringFormat(); } }

        public HorzAlignment HAlignment { get { return hAlignment; } set { if (hAlignment == value) return; var o = hAlignment; hAlignment = value; OnChanged("HAlignment", o, value); } }
        public VertAlignment VAlignment { get { return vAlignment; } set { if (vAlignment == value) return; var o = vAlignment; vAlignment = value; OnChanged("VAlignment", o, value); } }
        public WordWrap WordWrap { get { return wordWrap; } set { if (wordWrap == value) return; var o = wordWrap; wordWrap = value; OnChanged("WordWrap", o, value); } }
        public Trimming Trimming { get { return trimming; } set { if (trimming == value) return; var o = trimming; trimming = value; OnChanged("Trimming", o, value); } }
        public HKeyPrefix HotkeyPrefix { get { return hotkeyPrefix; } set { if (hotkeyPrefix == value) return; var o = hotkeyPrefix; hotkeyPrefix = value; OnChanged("HotkeyPrefix", o, value); } }
        public bool RightToLeft { get { return rightToLeft; } set { if (rightToLeft == value) return; rightToLeft = value; OnChanged("RightToLeft", !value, value); } }

        public override void Assign(BaseOptions options)
        {
            var source = options as TextOptions;
            if (source == null) return;
            BeginUpdate();
            HAlignment = source.HAlignment; VAlignment = source.VAlignment; WordWrap = source.WordWrap;
            Trimming = source.Trimming; HotkeyPrefix = source.HotkeyPrefix; RightToLeft = source.RightToLeft;
            CancelUpdate();
        }

        public override void Reset() { Assign(DefaultOptions); }
        public override bool ShouldSerialize() { return !IsDefault(); }
        private bool IsDefault()
        {
            return hAlignment == HorzAlignment.Default && vAlignment == VertAlignment.Default && wordWrap == WordWrap.Default
                && trimming == Trimming.Default && hotkeyPrefix == HKeyPrefix.Default && !rightToLeft;
        }

        public StringFormat GetStringFormat() { return GetStringFormat(DefaultOptions); }
        public StringFormatFlags GetFormatFlags(WordWrap defaultWordWrap)
        {
            StringFormatFlags flags = (wordWrap == WordWrap.Default ? defaultWordWrap : wordWrap) == WordWrap.Wrap ? 0 : StringFormatFlags.NoWrap;
            return rightToLeft ? flags | StringFormatFlags.DirectionRightToLeft : flags;
        }
        public StringAlignment GetHAlignment(HorzAlignment defaultAlignment)
        {
            HorzAlignment h = hAlignment == HorzAlignment.Default ? defaultAlignment : hAlignment;
            return h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
        }
        public StringAlignment GetVAlignment(VertAlignment defaultAlignment)
        {
            VertAlignment v = vAlignment == VertAlignment.Default ? defaultAlignment : vAlignment;
            return v == VertAlignment.Top ? StringAlignment.Near : v == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
        }
        public StringTrimming GetTrimming(Trimming defaultTrimming)
        {
            switch (trimming == Trimming.Default ? defaultTrimming : trimming)
            {
                case Trimming.None: return StringTrimming.None;
                case Trimming.Character: return StringTrimming.Character;
                case Trimming.Word: return StringTrimming.Word;
                case Trimming.EllipsisWord: return StringTrimming.EllipsisWord;
                case Trimming.EllipsisPath: return StringTrimming.EllipsisPath;
                default: return StringTrimming.EllipsisCharacter;
            }
        }
        public System.Drawing.Text.HotkeyPrefix GetHotkeyPrefix(HKeyPrefix defaultPrefix)
        {
            switch (hotkeyPrefix == HKeyPrefix.Default ? defaultPrefix : hotkeyPrefix)
            {
                case HKeyPrefix.Show: return System.Drawing.Text.HotkeyPrefix.Show;
                case HKeyPrefix.Hide: return System.Drawing.Text.HotkeyPrefix.Hide;
                default: return System.Drawing.Text.HotkeyPrefix.None;
            }
        }
        /// <summary>Values left at Default are taken from the given defaults.</summary>
        public StringFormat GetStringFormat(TextOptions defaultOptions)
        {
            var format = (StringFormat)StringFormat.GenericDefault.Clone();
            HorzAlignment h = hAlignment == HorzAlignment.Default ? defaultOptions.HAlignment : hAlignment;
            VertAlignment v = vAlignment == VertAlignment.Default ? defaultOptions.VAlignment : vAlignment;
            WordWrap w = wordWrap == WordWrap.Default ? defaultOptions.WordWrap : wordWrap;
            Trimming t = trimming == Trimming.Default ? defaultOptions.Trimming : trimming;
            HKeyPrefix k = hotkeyPrefix == HKeyPrefix.Default ? defaultOptions.HotkeyPrefix : hotkeyPrefix;
            format.Alignment = h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = v == VertAlignment.Top ? StringAlignment.Near : v == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (w != WordWrap.Wrap) format.FormatFlags |= StringFormatFlags.NoWrap;
            if (rightToLeft) format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            format.Trimming = t == Trimming.None ? StringTrimming.None : t == Trimming.Word ? StringTrimming.Word
                : t == Trimming.EllipsisWord ? StringTrimming.EllipsisWord : t == Trimming.EllipsisPath ? StringTrimming.EllipsisPath
                : t == Trimming.Character ? StringTrimming.Character : StringTrimming.EllipsisCharacter;
            format.HotkeyPrefix = k == HKeyPrefix.Show ? System.Drawing.Text.HotkeyPrefix.Show : k == HKeyPrefix.Hide ? System.Drawing.Text.HotkeyPrefix.Hide : System.Drawing.Text.HotkeyPrefix.None;
            return format;
        }
    }

    /// <summary>Something that owns appearances and is told when they change.</summary>
    public interface IAppearanceOwner
    {
        bool IsLoading { get; }
    }

    /// <summary>The default colors, font and alignment of an element, used where an appearance sets none.</summary>
    public class AppearanceDefault
    {
        public AppearanceDefault() : this(Color.Empty, Color.Empty) { }
        public AppearanceDefault(Color foreColor, Color backColor) : this(foreColor, backColor, Color.Empty, Color.Empty, HorzAlignment.Default, VertAlignment.Default, null) { }
        public AppearanceDefault(Color foreColor, Color backColor, Font font) : this(foreColor, backColor, Color.Empty, Color.Empty, HorzAlignment.Default, VertAlignment.Default, font) { }
        public AppearanceDefault(Color foreColor, Color backColor, HorzAlignment hAlignment) : this(foreColor, backColor, Color.Empty, Color.Empty, hAlignment, VertAlignment.Default, null) { }
        public AppearanceDefault(Color foreColor, Color backColor, Color borderColor) : this(foreColor, backColor, borderColor, Color.Empty, HorzAlignment.Default, VertAlignment.Default, null) { }
        public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2) : this(foreColor, backColor, borderColor, backColor2, HorzAlignment.Default, VertAlignment.Default, null) { }
        public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2, HorzAlignment hAlignment, VertAlignment vAlignment) : this(foreColor, backColor, borderColor, backColor2, hAlignment, vAlignment, null) { }
        public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2, HorzAlignment hAlignment, VertAlignment vAlignment, Font font)
        {
            ForeColor = foreColor; BackColor = backColor; BorderColor = borderColor; BackColor2 = backColor2;
            HAlignment = hAlignment; VAlignment = vAlignment; Font = font;
        }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public Font Font { get; set; }
        /// <summary>Styles added to the font (bold, italic...).</summary>
        public FontStyle FontStyleDelta { get; set; }
        public AppearanceDefault Clone() { return (AppearanceDefault)MemberwiseClone(); }
    }

    /// <summary>
    /// The colors, font, image and text options of a painted element. A value counts when its Use option is set; otherwise
    /// it comes from the parent appearance, if any.
    /// </summary>
    public class AppearanceObject : IDisposable, ICloneable
    {
        private static Font defaultFont;
        private Color foreColor, backColor, backColor2, borderColor;
        private Font font;
        private Image image;
        private LinearGradientMode gradientMode = LinearGradientMode.Horizontal;
        private AppearanceOptions options;
        private TextOptions textOptions;
        private int lockUpdate;
        private EventHandler changed, paintChanged, sizeChanged;

        public AppearanceObject() : this(null, null, string.Empty, false) { }
        public AppearanceObject(AppearanceObject parentAppearance) : this(null, parentAppearance, string.Empty, false) { }
        public AppearanceObject(IAppearanceOwner owner, bool reserved) : this(owner, null, string.Empty, false) { }
        public AppearanceObject(IAppearanceOwner owner, AppearanceObject parentAppearance) : this(owner, parentAppearance, string.Empty, false) { }
        public AppearanceObject(IAppearanceOwner owner, AppearanceObject parentAppearance, string name) : this(owner, parentAppearance, name, false) { }
        public AppearanceObject(IAppearanceOwner owner, AppearanceObject parentAppearance, string name, bool reserved)
        {
            Owner = owner;
            ParentAppearance = parentAppearance;
            Name = name;
            options = CreateOptions();
            textOptions = CreateTextOptions();
            options.AddChangedCoreHandler(OnOptionsChanged);
            textOptions.AddChangedCoreHandler(OnOptionsChanged);
        }
        public AppearanceObject(string name) : this(null, null, name, false) { }

        public static Font DefaultFont
        {
            get { return defaultFont ?? (defaultFont = SystemFonts.DefaultFont); }
            set { defaultFont = value; }
        }
        public static Font DefaultMenuFont { get { return SystemFonts.MenuFont ?? DefaultFont; } }
        public static readonly AppearanceObject EmptyAppearance = new AppearanceObject();
        public static float FontSizeDelta { get; set; }
        public static FontStyle FontStyleDelta { get; set; }

        public IAppearanceOwner Owner { get; private set; }
        public AppearanceObject ParentAppearance { get; set; }
        public string Name { get; set; }
        public bool IsDisposed { get; private set; }

        protected virtual AppearanceOptions CreateOptions() { return new AppearanceOptions(); }
        protected virtual TextOptions CreateTextOptions() { return new TextOptions(this); }

        public AppearanceOptions Options { get { return options; } }
        public TextOptions TextOptions { get { return textOptions; } }
        public HorzAlignment HAlignment { get { return GetTextOptions().HAlignment; } }
        /// <summary>The text format (alignment, wrapping, trimming) of the appearance.</summary>
        public StringFormat GetStringFormatInfo() { return GetStringFormat(); }

        public Color ForeColor { get { return foreColor; } set { if (foreColor == value) return; foreColor = value; options.UseForeColor = value != Color.Empty; OnPaintChanged(); } }
        public Color BackColor { get { return backColor; } set { if (backColor == value) return; backColor = value; options.UseBackColor = value != Color.Empty; OnPaintChanged(); } }
        public Color BackColor2 { get { return backColor2; } set { if (backColor2 == value) return; backColor2 = value; OnPaintChanged(); } }
        public Color BorderColor { get { return borderColor; } set { if (borderColor == value) return; borderColor = value; options.UseBorderColor = value != Color.Empty; OnPaintChanged(); } }
        public LinearGradientMode GradientMode { get { return gradientMode; } set { if (gradientMode == value) return; gradientMode = value; OnPaintChanged(); } }
        public Font Font { get { return font ?? DefaultFont; } set { if (font == value) return; font = value; options.UseFont = value != null; OnSizeChanged(); } }
        public Image Image { get { return image; } set { if (image == value) return; image = value; options.UseImage = value != null; OnSizeChanged(); } }
        public int FontHeight { get { return GetFont().Height; } }

        public virtual event EventHandler Changed { add { changed += value; } remove { changed -= value; } }
        public virtual event EventHandler PaintChanged { add { paintChanged += value; } remove { paintChanged -= value; } }
        public virtual event EventHandler SizeChanged { add { sizeChanged += value; } remove { sizeChanged -= value; } }

        public void BeginUpdate() { lockUpdate++; }
        public void EndUpdate() { if (--lockUpdate == 0) OnChanged(); }
        public void CancelUpdate() { lockUpdate--; }
        protected bool IsLoading { get { return lockUpdate != 0 || (Owner != null && Owner.IsLoading); } }

        private void OnOptionsChanged(object sender, BaseOptionChangedEventArgs e) { OnChanged(); }
        protected internal virtual void OnPaintChanged() { if (IsLoading) return; if (paintChanged != null) paintChanged(this, EventArgs.Empty); OnChanged(); }
        protected internal virtual void OnSizeChanged() { if (IsLoading) return; if (sizeChanged != null) sizeChanged(this, EventArgs.Empty); OnChanged(); }
        protected internal virtual void OnChanged() { if (IsLoading) return; if (changed != null) changed(this, EventArgs.Empty); }

        /// <summary>Copies every value and option of the source.</summary>
        public virtual void Assign(AppearanceObject source)
        {
            if (source == null || source == this) return;
            BeginUpdate();
            try
            {
                foreColor = source.foreColor; backColor = source.backColor; backColor2 = source.backColor2; borderColor = source.borderColor;
                font = source.font; image = source.image; gradientMode = source.gradientMode;
                options.Assign(source.options);
                textOptions.Assign(source.textOptions);
            }
            finally { EndUpdate(); }
        }

        /// <summary>Takes the default values and marks none of them as the appearance's own.</summary>
        public virtual void Assign(AppearanceDefault appearanceDefault)
        {
            if (appearanceDefault == null) return;
            BeginUpdate();
            try
            {
                foreColor = appearanceDefault.ForeColor; backColor = appearanceDefault.BackColor; backColor2 = appearanceDefault.BackColor2;
                borderColor = appearanceDefault.BorderColor; gradientMode = appearanceDefault.GradientMode;
                if (appearanceDefault.Font != null) font = appearanceDefault.Font;
                if (appearanceDefault.HAlignment != HorzAlignment.Default) textOptions.HAlignment = appearanceDefault.HAlignment;
                if (appearanceDefault.VAlignment != VertAlignment.Default) textOptions.VAlignment = appearanceDefault.VAlignment;
            }
            finally { EndUpdate(); }
        }

        /// <summary>Fills every value this appearance does not set from the source (or the defaults).</summary>
        public void Combine(AppearanceObject source)
        {
            if (source == null) return;
            BeginUpdate();
            try
            {
                if (!options.UseForeColor && source.GetForeColor() != Color.Empty) { foreColor = source.GetForeColor(); options.UseForeColor = true; }
                if (!options.UseBackColor && source.GetBackColor() != Color.Empty) { backColor = source.GetBackColor(); backColor2 = source.backColor2; gradientMode = source.gradientMode; options.UseBackColor = true; }
                if (!options.UseBorderColor && source.GetBorderColor() != Color.Empty) { borderColor = source.GetBorderColor(); options.UseBorderColor = true; }
                if (!options.UseFont && source.Options.UseFont) { font = source.font; options.UseFont = true; }
                if (!options.UseImage && source.Options.UseImage) { image = source.image; options.UseImage = true; }
                if (!options.UseTextOptions && source.Options.UseTextOptions) { textOptions.Assign(source.textOptions); options.UseTextOptions = true; }
            }
            finally { EndUpdate(); }
        }
        public void Combine(AppearanceDefault appearanceDefault)
        {
            if (appearanceDefault == null) return;
            BeginUpdate();
            try
            {
                if (!options.UseForeColor && appearanceDefault.ForeColor != Color.Empty) foreColor = appearanceDefault.ForeColor;
                if (!options.UseBackColor && appearanceDefault.BackColor != Color.Empty) { backColor = appearanceDefault.BackColor; backColor2 = appearanceDefault.BackColor2; }
                if (!options.UseBorderColor && appearanceDefault.BorderColor != Color.Empty) borderColor = appearanceDefault.BorderColor;
                if (!options.UseFont && appearanceDefault.Font != null) font = appearanceDefault.Font;
                if (!options.UseFont && appearanceDefault.FontStyleDelta != FontStyle.Regular) font = new Font(GetFont(), GetFont().Style | appearanceDefault.FontStyleDelta);
                if (!options.UseTextOptions)
                {
                    if (appearanceDefault.HAlignment != HorzAlignment.Default) textOptions.HAlignment = appearanceDefault.HAlignment;
                    if (appearanceDefault.VAlignment != VertAlignment.Default) textOptions.VAlignment = appearanceDefault.VAlignment;
                }
            }
            finally { EndUpdate(); }
        }

        public virtual void Reset()
        {
            BeginUpdate();
            try
            {
                foreColor = backColor = backColor2 = borderColor = Color.Empty;
                font = null; image = null; gradientMode = LinearGradientMode.Horizontal;
                options.Reset();
                textOptions.Reset();
            }
            finally { EndUpdate(); }
        }

        public virtual bool ShouldSerialize() { return options.ShouldSerialize() || textOptions.ShouldSerialize(); }

        public Color GetForeColor() { return options.UseForeColor || ParentAppearance == null ? foreColor : ParentAppearance.GetForeColor(); }
        public Color GetBackColor() { return options.UseBackColor || ParentAppearance == null ? backColor : ParentAppearance.GetBackColor(); }
        public Color GetBackColor2() { return options.UseBackColor || ParentAppearance == null ? backColor2 : ParentAppearance.GetBackColor2(); }
        public Color GetBorderColor() { return options.UseBorderColor || ParentAppearance == null ? borderColor : ParentAppearance.GetBorderColor(); }
        /// <summary>The back and border colors as the look and feel paints them (a system color resolved through it).</summary>
        public Color GetBackColor(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) { return DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(lookAndFeel, GetBackColor()); }
        public Color GetBorderColor(DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) { return DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(lookAndFeel, GetBorderColor()); }
        public Font GetFont() { return options.UseFont || ParentAppearance == null ? Font : ParentAppearance.GetFont(); }
        public Image GetImage() { return options.UseImage || ParentAppearance == null ? image : ParentAppearance.GetImage(); }
        public TextOptions GetTextOptions() { return options.UseTextOptions || ParentAppearance == null ? textOptions : ParentAppearance.GetTextOptions(); }
        public StringFormat GetStringFormat() { return GetTextOptions().GetStringFormat(); }
        public StringFormat GetStringFormat(TextOptions defaultOptions) { return GetTextOptions().GetStringFormat(defaultOptions); }

        public Brush GetForeBrush(GraphicsCache cache) { return cache.GetSolidBrush(GetForeColor()); }
        public Brush GetBackBrush(GraphicsCache cache) { return cache.GetSolidBrush(GetBackColor()); }
        public Brush GetBackBrush(GraphicsCache cache, Rectangle rect)
        {
            Color c2 = GetBackColor2();
            if (c2 == Color.Empty || rect.Width <= 0 || rect.Height <= 0) return GetBackBrush(cache);
            return cache.GetGradientBrush(rect, GetBackColor(), c2, GradientMode);
        }
        public Pen GetBorderPen(GraphicsCache cache) { return cache.GetPen(GetBorderColor()); }

        public void FillRectangle(GraphicsCache cache, Rectangle bounds) { FillRectangle(cache, bounds, false); }
        public void FillRectangle(GraphicsCache cache, Rectangle bounds, bool useZeroOffset)
        {
            if (GetBackColor() == Color.Empty || GetBackColor() == Color.Transparent) return;
            cache.FillRectangle(GetBackBrush(cache, bounds), bounds);
        }
        public void DrawBackground(GraphicsCache cache, Rectangle bounds) { FillRectangle(cache, bounds); }
        public void DrawBackground(Graphics graphics, GraphicsCache cache, Rectangle bounds) { FillRectangle(cache, bounds); }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds) { DrawString(cache, text, bounds, GetStringFormat()); }
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, StringFormat format) { cache.DrawString(text, GetFont(), GetForeBrush(cache), bounds, format); }
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Brush foreBrush) { cache.DrawString(text, GetFont(), foreBrush, bounds, GetStringFormat()); }
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Font font, StringFormat format) { cache.DrawString(text, font, GetForeBrush(cache), bounds, format); }
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Brush foreBrush, StringFormat format) { cache.DrawString(text, GetFont(), foreBrush, bounds, format); }
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Font font, Brush foreBrush, StringFormat format) { cache.DrawString(text, font, foreBrush, bounds, format); }
        /// <summary>Text turned by the angle (degrees) about the centre of the bounds.</summary>
        public void DrawVString(GraphicsCache cache, string text, Font font, Brush foreBrush, Rectangle bounds, StringFormat format, int angle)
        {
            cache.DrawVString(text, font, foreBrush, bounds, format, angle);
        }

        public SizeF CalcTextSize(GraphicsCache cache, string text, int width) { return CalcTextSize(cache.Graphics, GetStringFormat(), text, width); }
        public SizeF CalcTextSize(Graphics g, string text, int width) { return CalcTextSize(g, GetStringFormat(), text, width); }
        public SizeF CalcTextSize(Graphics g, StringFormat format, string text, int width)
        {
            if (g != null) return g.MeasureString(text ?? string.Empty, GetFont(), width <= 0 ? int.MaxValue : width, format);
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
                return graphics.MeasureString(text ?? string.Empty, GetFont(), width <= 0 ? int.MaxValue : width, format);
        }
        public Size CalcTextSizeInt(GraphicsCache cache, string text, int width) { return Size.Ceiling(CalcTextSize(cache, text, width)); }
        public Size CalcDefaultTextSize() { return CalcDefaultTextSize((Graphics)null); }
        public Size CalcDefaultTextSize(GraphicsCache cache) { return CalcDefaultTextSize(cache == null ? null : cache.Graphics); }
        public Size CalcDefaultTextSize(Graphics g) { return Size.Ceiling(CalcTextSize(g, "Wg", 0)); }

        public virtual object Clone()
        {
            var clone = (AppearanceObject)Activator.CreateInstance(GetType());
            clone.Assign(this);
            return clone;
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
            changed = paintChanged = sizeChanged = null;
        }
        public override string ToString() { return Name ?? string.Empty; }
    }

    /// <summary>Combines appearances with defaults, highest priority first.</summary>
    public static class AppearanceHelper
    {
        public static void Combine(AppearanceObject destination, AppearanceObject[] appearances)
        {
            foreach (var appearance in appearances)
                destination.Combine(appearance);
        }
        public static void Combine(AppearanceObject destination, AppearanceObject[] appearances, AppearanceDefault appearanceDefault)
        {
            Combine(destination, appearances);
            destination.Combine(appearanceDefault);
        }
        public static void Combine(AppearanceObject destination, AppearanceObject appearance, AppearanceDefault appearanceDefault)
        {
            destination.Combine(appearance);
            destination.Combine(appearanceDefault);
        }
    }
}
