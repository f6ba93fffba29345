/*
 * Holds the settings for stub glyphs: whether they are allowed, color randomizing and color mode,
 * letter count and case, font, alignment, padding, background type and corner radius. Each setter
 * returns early on an equal value and otherwise calls OnChanged with the option name and the old
 * and new values. The class shows as an expandable object in a property grid. Padding and Font
 * have ShouldSerialize/Reset pairs instead of DefaultValue: padding defaults to -1 on all sides,
 * and Font is saved only once UseFont is true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
namespace DevExpress.Utils.Drawing {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class StubGlyphOptions : BaseOptions {
		/// <summary>
		/// Created lazily on first read. Replacing it affects only instances constructed
		/// afterwards.
		/// </summary>
		static Font defaultFont;
		GlyphTextSymbolCount letterCount;
		GlyphTextCaseMode caseMode;
		Font font;
		bool useFont;
		GlyphBackgroundType type;
		DefaultBoolean allowStubGlyphs = DefaultBoolean.Default;
		bool randomizeColors = true;
		GlyphColorMode mode = GlyphColorMode.All;
		StringAlignment horzAlignment = StringAlignment.Center;
		StringAlignment lineAlignment = StringAlignment.Center;
		/// <summary>
		/// The constructor overwrites this with -1 on every side.
		/// </summary>
		Padding padding = Padding.Empty;
		int cornerRadius = -1;
		public static Font DefaultFont {
			get {
				if(defaultFont == null) {
					defaultFont = CreateDefaultFont();
				}
				return defaultFont;
			}
			set {
				defaultFont = value;
			}
		}
		[DefaultValue(DefaultBoolean.Default), Description("")]
		public DefaultBoolean AllowStubGlyphs {
			get { return allowStubGlyphs; }
			set {
				if(AllowStubGlyphs == value)
					return;
				DefaultBoolean prevValue = AllowStubGlyphs;
				allowStubGlyphs = value;
				OnChanged("AllowStubGlyphs", prevValue, AllowStubGlyphs);
			}
		}
		static Font CreateDefaultFont() {
			return new Font("Segoe UI", 10, FontStyle.Regular);
		}
		public StubGlyphOptions() {
			// Stores the shared DefaultFont reference directly, not a copy. Because the field is
			// set rather than the property, UseFont stays false.
			font = DefaultFont;
			padding = new Padding(-1);
		}
		[DefaultValue(true), Description("")]
		public bool RandomizeColors {
			get { return randomizeColors; }
			set {
				if(RandomizeColors == value)
					return;
				bool prevValue = RandomizeColors;
				randomizeColors = value;
				OnChanged("RandomizeColors", prevValue, RandomizeColors);
			}
		}
		[DefaultValue(GlyphColorMode.All), Description("")]
		public GlyphColorMode ColorMode {
			get { return mode; }
			set {
				if(ColorMode == value)
					return;
				GlyphColorMode prevValue = ColorMode;
				mode = value;
				OnChanged("ColorMode", prevValue, mode);
			}
		}
		[DefaultValue(StringAlignment.Center), Description("")]
		public StringAlignment HorizontalAlignment {
			get { return horzAlignment; }
			set {
				if(HorizontalAlignment == value)
					return;
				StringAlignment prevValue = HorizontalAlignment;
				horzAlignment = value;
				// The change is reported under the name "Alignment", not the property name.
				OnChanged("Alignment", prevValue, HorizontalAlignment);
			}
		}
		[DefaultValue(StringAlignment.Center), Description("")]
		public StringAlignment VerticalAlignment {
			get { return lineAlignment; }
			set {
				if(VerticalAlignment == value)
					return;
				StringAlignment prevValue = VerticalAlignment;
				lineAlignment = value;
				// Likewise reported as "LineAlignment".
				OnChanged("LineAlignment", prevValue, VerticalAlignment);
			}
		}
		bool ShouldSerializePadding() {
			// Saved only when it differs from the -1 default the constructor sets.
			return Padding != new Padding(-1);
		}
		void ResetPadding() {
			Padding = new Padding(-1);
		}
		[Description("")]
		public Padding Padding {
			get { return padding; }
			set {
				if(Padding == value)
					return;
				Padding prevValue = padding;
				padding = value;
				OnChanged("Padding", prevValue, Padding);
			}
		}
		[DefaultValue(GlyphTextSymbolCount.One), Description("")]
		public GlyphTextSymbolCount LetterCount {
			get { return letterCount; }
			set {
				if(LetterCount == value)
					return;
				GlyphTextSymbolCount prevValue = LetterCount;
				letterCount = value;
				OnChanged("LetterCount", prevValue, LetterCount);
			}
		}
		[DefaultValue(GlyphTextCaseMode.Default), Description("")]
		public GlyphTextCaseMode CaseMode {
			get { return caseMode; }
			set {
				if(CaseMode == value)
					return;
				GlyphTextCaseMode prevValue = CaseMode;
				caseMode = value;
				OnChanged("CaseMode", prevValue, CaseMode);
			}
		}
		bool ShouldSerializeFont() {
			return UseFont;
		}
		/// <summary>
		/// Resets to AppearanceObject.DefaultFont, not this class's DefaultFont. Setting Font makes
		/// UseFont true, so UseFont must be cleared after it.
		/// </summary>
		void ResetFont() {
			Font = AppearanceObject.DefaultFont;
			UseFont = false;
		}
		[Description("")]
		public Font Font {
			get { return font; }
			set {
				if(Font == value)
					return;
				Font prevValue = Font;
				font = value;
				OnChanged("Font", prevValue, Font);
				// Any real font change marks the font as user-set, which ShouldSerializeFont
				// relies on. This runs after OnChanged, so handlers of the Font change still see
				// the old UseFont.
				UseFont = true;
			}
		}
		[Browsable(false), DefaultValue(false)]
		public bool UseFont {
			get { return useFont; }
			set {
				if(UseFont == value)
					return;
				bool prevValue = UseFont;
				useFont = value;
				OnChanged("UseFont", prevValue, UseFont);
			}
		}
		[DefaultValue(GlyphBackgroundType.Rectangle), Description("")]
		public GlyphBackgroundType Type {
			get { return type; }
			set {
				if(Type == value)
					return;
				GlyphBackgroundType prevValue = Type;
				type = value;
				OnChanged("Type", prevValue, Type);
			}
		}
		[DefaultValue(-1), Description("")]
		public int CornerRadius {
			get { return cornerRadius; }
			set {
				if(CornerRadius == value)
					return;
				int prevValue = CornerRadius;
				cornerRadius = value;
				OnChanged("CornerRadius", prevValue, CornerRadius);
			}
		}
		/// <summary>
		/// Copies fields directly, so no change notifications fire. The font is cloned so the two
		/// instances don't share a Font object. A null source font throws on Clone.
		/// </summary>
		public void Assign(StubGlyphOptions options) {
			allowStubGlyphs = options.AllowStubGlyphs;
			font = (Font)options.Font.Clone();
			horzAlignment = options.HorizontalAlignment;
			caseMode = options.CaseMode;
			mode = options.ColorMode;
			cornerRadius = options.CornerRadius;
			letterCount = options.LetterCount;
			lineAlignment = options.VerticalAlignment;
			padding = options.Padding;
			randomizeColors = options.RandomizeColors;
			type = options.Type;
			useFont = options.UseFont;
		}
		[Description("")]
		public new event BaseOptionChangedEventHandler Changed {
			add { base.ChangedCore += value; }
			remove { base.ChangedCore -= value; }
		}
		/// <summary>
		/// Public entry point to the base ShouldSerialize check for the given owner component.
		/// </summary>
		public bool ShouldSerializeOptions(System.ComponentModel.IComponent owner) {
			return ShouldSerialize(owner);
		}
	}
}
