/*
 * Holds the drawing state for one editor button. That state is the button itself, a normal
 * appearance that freezes the button's Appearance over static defaults, and hovered, pressed and
 * disabled appearances that are built on first read. Constructors and UpdateButtonAppearance
 * rebuild the normal appearance and clear the cached state appearances, so the next read recreates
 * them from the button's current settings. Painters ask for a state's appearance through
 * IStateAppearanceProvider. Clone builds a new instance through the overridable CreateInstance and
 * then copies fields with Assign. Compare treats two infos as equal when they have the same
 * runtime type, bounds and state.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.Utils.Text;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using System.Windows.Forms;
using DevExpress.Utils.Paint;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors.Buttons;
using DevExpress.Skins.XtraForm;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Html;
using DevExpress.Utils.Svg;
namespace DevExpress.XtraEditors.Drawing {
	public class EditorButtonObjectInfoArgs : StyleObjectInfoArgs, IStateAppearanceProvider, ISystemColorProvider {
		bool fillBackground;
		/// <summary>
		/// Only this constructor sets isStandalone; every other path leaves it false.
		/// </summary>
		public EditorButtonObjectInfoArgs(EditorButton button, AppearanceObject backStyle, bool isStandalone) : this(button, backStyle) {
			this.isStandalone = isStandalone;
		}
		public EditorButtonObjectInfoArgs(EditorButton button, AppearanceObject backStyle) : this(null, button, backStyle) {
		}
		/// <summary>
		/// The appearance argument is built by a static helper because instance members cannot be
		/// used in a base-constructor call. Bounds start empty and state starts Normal until a
		/// painter or view info sets them.
		/// </summary>
		public EditorButtonObjectInfoArgs(GraphicsCache cache, EditorButton button, AppearanceObject backStyle) : base(cache, Rectangle.Empty, CreateButtonAppearance(button, defAppearance), backStyle, ObjectState.Normal) {
			this.showHotKeyPrefix = true;
			this.button = button;
			DrawBorder = true;
			DrawBackground = button.DrawBackground;
			// Clears the lazily built state appearances and copies RightToLeft onto the normal
			// appearance's text options.
			UpdateAppearancesCore();
		}
		/// <summary>
		/// Passes a null cache and a null back style; otherwise it sets up the same state as the
		/// public constructor.
		/// </summary>
		protected EditorButtonObjectInfoArgs(EditorButton button) : base(null, Rectangle.Empty, CreateButtonAppearance(button, defAppearance), null, ObjectState.Normal) {
			this.showHotKeyPrefix = true;
			this.button = button;
			DrawBorder = true;
			DrawBackground = button.DrawBackground;
			UpdateAppearancesCore();
		}
		/// <summary>
		/// The focus rectangle is allowed by default but not drawn until DrawFocusRectangle is set.
		/// </summary>
		bool drawFocusRectangle, showFocusRectangle = true;
		EditorButtonObjectInfoArgs parentButtonInfo;
		EditorButton button;
		Size indent;
		bool showHotKeyPrefix;
		bool transparent;
		bool allowHtmlDraw;
		bool isStandalone;
		/// <summary>
		/// The normal, hovered and pressed defaults are identical: ControlText on Control, centred.
		/// The disabled default differs only in its GrayText fore color.
		/// </summary>
		static AppearanceDefault defAppearance = new AppearanceDefault(
			SystemColors.ControlText, Color.Empty,
			SystemColors.Control, Color.Empty,
			HorzAlignment.Center, VertAlignment.Center);
		/// <summary>
		/// Cached state appearances; each stays null until its property is first read and returns
		/// to null on UpdateAppearancesCore.
		/// </summary>
		AppearanceObject appearanceHoveredCore, appearancePressedCore, appearanceDisabledCore;
		static AppearanceDefault defAppearanceHovered = new AppearanceDefault(
			SystemColors.ControlText, Color.Empty,
			SystemColors.Control, Color.Empty,
			HorzAlignment.Center, VertAlignment.Center);
		static AppearanceDefault defAppearancePressed = new AppearanceDefault(
			SystemColors.ControlText, Color.Empty,
			SystemColors.Control, Color.Empty,
			HorzAlignment.Center, VertAlignment.Center);
		static AppearanceDefault defAppearanceDisabled = new AppearanceDefault(
			SystemColors.GrayText, Color.Empty,
			SystemColors.Control, Color.Empty,
			HorzAlignment.Center, VertAlignment.Center);
		internal bool CellSelected { get; set; }
		internal bool GridFocused { get; set; }
		internal InplaceType InplaceType { get; set; }
		internal object ContextHtml { get; set; }
		protected internal int MaxTextWidth { get; set; }
		internal StringInfo StringInfo { get; set; }
		/// <summary>
		/// Defaults to true; the check-button painter replaces the pressed fore color only when
		/// this is false.
		/// </summary>
		bool builtIn = true;
		internal bool DrawBorder { get; set; }
		internal bool DrawDropDownArrow { get; set; }
		public bool DrawBackground { get; set; }
		public bool AllowHtmlDraw { get => allowHtmlDraw; set => allowHtmlDraw = value;  }
		public bool ShowFocusRectangle { get => showFocusRectangle; set => showFocusRectangle = value; }
		#region GlyphSkinning
		public bool AllowGlyphSkinning { get; set; }
		/// <summary>
		/// Returns false when the flag is off. When State is exactly Disabled, it returns true only
		/// if the button's disabled appearance sets a fore color, so a disabled button with an
		/// empty ForeColor draws an unskinned glyph.
		/// </summary>
		public bool GetAllowGlyphSkinning() { 
			if(!AllowGlyphSkinning) return false;
			if(this.State == ObjectState.Disabled) {
				if(button != null) return !button.AppearanceDisabled.ForeColor.IsEmpty;
				return false;
			}
			return true;
		}
		#endregion GlyphSkinning
		public bool IsStandalone { get { return isStandalone; } }
		public bool BuiltIn { get { return builtIn; } set { builtIn = value; } }
		/// <summary>
		/// Call after the button's appearance changes; otherwise the frozen copy and the cached
		/// state appearances keep the old values.
		/// </summary>
		public void UpdateButtonAppearance() {
			SetAppearance(CreateButtonAppearance(button, DefaultAppearance));
			UpdateAppearancesCore();
		}
		static AppearanceObject CreateButtonAppearance(EditorButton button, AppearanceDefault defaultAppearance) {
			return new FrozenAppearance(button.Appearance, defaultAppearance);
		}
		void UpdateAppearancesCore() {
			appearanceHoveredCore = appearancePressedCore = appearanceDisabledCore = null;
			this.Appearance.TextOptions.RightToLeft = this.RightToLeft;
		}
		/// <summary>
		/// With AllowAppearanceCombine, the state appearance, the button's normal appearance and
		/// the defaults are combined in that order. Otherwise only the state appearance is frozen
		/// over the defaults.
		/// </summary>
		protected virtual AppearanceObject CreateAppearance(AppearanceObject buttonAppearance, AppearanceDefault defaultAppearance) {
			if(button.AllowAppearanceCombine) {
				FrozenAppearance result = new FrozenAppearance();
				AppearanceHelper.Combine(result, new AppearanceObject[] { buttonAppearance, button.Appearance }, defaultAppearance);
				return result;
			} else return new FrozenAppearance(buttonAppearance, defaultAppearance);
		}
		/// <summary>
		/// RightToLeft is copied only when the cache is built, so a later change reaches this
		/// appearance only after UpdateButtonAppearance clears it.
		/// </summary>
		public AppearanceObject AppearanceHovered {
			get {
				if(appearanceHoveredCore == null) {
					appearanceHoveredCore = CreateAppearance(button.AppearanceHovered, DefaultAppearanceHovered);
					appearanceHoveredCore.TextOptions.RightToLeft = this.RightToLeft;
				}
				return appearanceHoveredCore;
			}
		}
		public AppearanceObject AppearancePressed {
			get {
				if(appearancePressedCore == null) {
					appearancePressedCore = CreateAppearance(button.AppearancePressed, DefaultAppearancePressed);
					appearancePressedCore.TextOptions.RightToLeft = this.RightToLeft;
				}
				return appearancePressedCore;
			}
		}
		public AppearanceObject AppearanceDisabled {
			get {
				if(appearanceDisabledCore == null) {
					appearanceDisabledCore = CreateAppearance(button.AppearanceDisabled, DefaultAppearanceDisabled);
					appearanceDisabledCore.TextOptions.RightToLeft = this.RightToLeft;
				}
				return appearanceDisabledCore;
			}
		}
		public AppearanceDefault DefaultAppearance { get { return defAppearance; } }
		public AppearanceDefault DefaultAppearanceHovered { get { return defAppearanceHovered; } }
		public AppearanceDefault DefaultAppearancePressed { get { return defAppearancePressed; } }
		public AppearanceDefault DefaultAppearanceDisabled { get { return defAppearanceDisabled; } }
		/// <summary>
		/// Derived classes override this to return their own type; Clone depends on it, and Compare
		/// rejects instances of a different type.
		/// </summary>
		protected virtual EditorButtonObjectInfoArgs CreateInstance() {
			return new EditorButtonObjectInfoArgs(button, null);
		}
		protected internal virtual EditorButtonObjectInfoArgs Clone() {
			EditorButtonObjectInfoArgs res = CreateInstance();
			res.Assign(this);
			return res;
		}
		public UserLookAndFeel LookAndFeel { get; set; }
		public Padding Padding { get; set; }
		/// <summary>
		/// After the base copy, only the fields listed below are taken from another
		/// EditorButtonObjectInfoArgs. Transparent, Padding, LookAndFeel, ParentButtonInfo and
		/// isStandalone keep this instance's values.
		/// </summary>
		public override void Assign(ObjectInfoArgs info) {
			base.Assign(info);
			EditorButtonObjectInfoArgs pe = info as EditorButtonObjectInfoArgs;
			if(pe == null) return;
			this.fillBackground = pe.fillBackground;
			this.drawFocusRectangle = pe.drawFocusRectangle;
			this.button = pe.button;
			this.indent = pe.indent;
			this.showHotKeyPrefix = pe.showHotKeyPrefix;
			this.AllowGlyphSkinning = pe.AllowGlyphSkinning;
			this.AllowHtmlDraw = pe.AllowHtmlDraw;
		}
		public virtual bool Transparent { get { return transparent; } set { transparent = value; } }
		public virtual Size Indent { get { return indent; } set { indent = value; } }
		public virtual bool FillBackground { get { return fillBackground; } set { fillBackground = value; } }
		public virtual bool ShowHotKeyPrefix { get { return showHotKeyPrefix; } set { showHotKeyPrefix = value; } }
		public virtual bool DrawFocusRectangle { get { return drawFocusRectangle; } set { drawFocusRectangle = value; } }
		public virtual EditorButton Button { get { return button; } }
		public EditorButtonObjectInfoArgs ParentButtonInfo { get { return parentButtonInfo; } set { parentButtonInfo = value; } }
		/// <summary>
		/// Only the runtime type, Bounds and State are compared, so differing appearances or flags
		/// still count as equal.
		/// </summary>
		public virtual bool Compare(EditorButtonObjectInfoArgs info) {
			if(info == null) return false;
			if(!GetType().Equals(info.GetType())) return false;
			return (this.Bounds == info.Bounds &&
				this.State == info.State);
		}
		public virtual bool IsCustomWidth { get { return Button.Kind == ButtonPredefines.Glyph; } }
		public virtual bool IsImageExists { get { return Button.Kind == ButtonPredefines.Glyph && Button.HasDisplayImage; } }
		/// <summary>
		/// Returns Empty unless the button is a Glyph kind with a display image. The scale factor
		/// is null when there is no cache.
		/// </summary>
		public virtual Size ImageSize { get { 
			if(!IsImageExists) return Size.Empty; 
			return Button.GetDisplayImageSize(Cache?.ScaleFactor);
		} }
		/// <summary>
		/// The checks run in priority order. A state flagged both Pressed and Hot gets the pressed
		/// appearance, and Disabled outranks both.
		/// </summary>
		AppearanceObject IStateAppearanceProvider.GetAppearance(ObjectState state) {
			if((state & ObjectState.Disabled) == ObjectState.Disabled) return this.AppearanceDisabled;
			if((state & ObjectState.Pressed) == ObjectState.Pressed) return this.AppearancePressed;
			if((state & ObjectState.Hot) == ObjectState.Hot) return this.AppearanceHovered;
			return this.Appearance;
		}
		internal BaseButton ButtonControl { get; set; }
		Color ISystemColorProvider.GetSystemColor(Color systemColor) {
			return DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(this.LookAndFeel, systemColor);
		}
		/// <summary>
		/// Falls back to the default look and feel's active style when none is assigned.
		/// </summary>
		DevExpress.LookAndFeel.ActiveLookAndFeelStyle ISystemColorProvider.LookAndFeelStyle {
			get {
				return this.LookAndFeel != null ? this.LookAndFeel.ActiveStyle : DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveStyle;
			}
		}
		public bool IsReady { get; set; }
		internal ButtonPredefines GetActualKind(ButtonPredefines kind) {
			return kind;
		}
	}
}
