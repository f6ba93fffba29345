/*
 * Holds the string keys used to look up form-related skin elements and their properties, plus one
 * accessor that returns the form skin for a given provider. The Skin* fields name elements such as
 * frame edges, captions, title-bar and MDI buttons, tab-form parts and decorators. The Opt* fields
 * name properties read from those elements. Callers pass these keys to the Skin returned by
 * GetSkin; nothing here reads or checks them.
 */
using System.ComponentModel;
namespace DevExpress.Skins {
	using DevExpress.LookAndFeel;
	/// <summary>
	/// All members are static. The keys are not readonly, so assigning one changes the key that
	/// every later lookup through that field uses.
	/// </summary>
	public class FormSkins {	
		public static string SkinFormFrameLeft = "FormFrameLeft";
		public static string SkinFormFrameRight = "FormFrameRight";
		public static string SkinFormFrameBottom = "FormFrameBottom";
		public static string SkinFormCaption = "FormCaption";
		public static string SkinFormCaptionMinimized = "FormCaptionMinimized";
		public static string SkinFormMdiBar = "FormMdiBar";
		/// <summary>
		/// MDI button keys appear twice: the FormButtonMdi* set here and the FormBarButtonMdi* set
		/// further down are separate elements with distinct keys.
		/// </summary>
		public static string SkinFormButtonMdiClose = "FormButtonMdiClose";
		public static string SkinFormButtonMdiRestore = "FormButtonMdiRestore";
		public static string SkinFormButtonMdiMinimize = "FormButtonMdiMinimize";
		public static string SkinFormButtonClose = "FormButtonClose";
		public static string SkinFormButtonMinimize = "FormButtonMinimize";
		public static string SkinFormButtonMaximize = "FormButtonMaximize";
		public static string SkinFormButtonFullScreen = "FormButtonFullScreen";
		public static string SkinFormButtonHelp = "FormButtonHelp";
		public static string SkinFormButtonRestore = "FormButtonRestore";
		/// <summary>
		/// Decorator and glow-decorator frames each come in four sides including top, unlike the
		/// FormFrame set above, which has only left, right and bottom.
		/// </summary>
		public static string SkinFormDecoratorFrameLeft = "FormDecoratorFrameLeft";
		public static string SkinFormDecoratorFrameRight = "FormDecoratorFrameRight";
		public static string SkinFormDecoratorFrameTop = "FormDecoratorFrameTop";
		public static string SkinFormDecoratorFrameBottom = "FormDecoratorFrameBottom";
		public static string SkinFormDecoratorGlowFrameLeft = "FormDecoratorGlowFrameLeft";
		public static string SkinFormDecoratorGlowFrameRight = "FormDecoratorGlowFrameRight";
		public static string SkinFormDecoratorGlowFrameTop = "FormDecoratorGlowFrameTop";
		public static string SkinFormDecoratorGlowFrameBottom = "FormDecoratorGlowFrameBottom";
		/// <summary>
		/// Keys for the tab form: the page, close buttons for ordinary and active pages, and the
		/// add-page and more-tabs buttons.
		/// </summary>
		public static string SkinTabFormPage = "TabFormPage";
		public static string SkinTabFormCloseButton = "TabFormCloseButton";
		public static string SkinTabFormActivePageCloseButton = "TabFormActivePageCloseButton";
		public static string SkinTabFormAddPage = "TabFormAddPage";
		public static string SkinTabFormMoreTabsButton = "TabFormMoreTabsButton";
		public static string SkinFormBarButtonMdiClose = "FormBarButtonMdiClose";
		public static string SkinFormBarButtonMdiRestore = "FormBarButtonMdiRestore";
		public static string SkinFormBarButtonMdiMinimize = "FormBarButtonMdiMinimize";
		/// <summary>
		/// These Opt* keys name properties rather than elements, so their values carry no Form
		/// prefix.
		/// </summary>
		public static string OptThickness = "Thickness";
		public static string OptDecoratorOffset = "DecoratorOffset";
		public static string OptBeakFormShadowOffset = "BeakFormShadowOffset";
		public static string OptToolbarShadowOffset = "ToolbarShadowOffset";
		public static string OptInactiveColor = "InactiveColor";
		public static string OptTextShadowColor = "TextShadowColor";
		public static string OptBorderToIconIndent = "BorderToIconIndent";
		public static string OptMdiBorderColor = "MdiBorderColor";
		public static string OptIconToCaptionIndent = "IconToCaptionIndent";
		#region obsolete
		/// <summary>
		/// Hidden from IntelliSense by EditorBrowsable(Never) and from property grids by
		/// Browsable(false), yet still public and usable as keys.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinToolbarDecoratorFrameLeft = "ToolbarDecoratorFrameLeft";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinToolbarDecoratorFrameRight = "ToolbarDecoratorFrameRight";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinToolbarDecoratorFrameTop = "ToolbarDecoratorFrameTop";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinToolbarDecoratorFrameBottom = "ToolbarDecoratorFrameBottom";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormShadowFrameLeft = "BeakFormShadowFrameLeft";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormShadowFrameRight = "BeakFormShadowFrameRight";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormShadowFrameTop = "BeakFormShadowFrameTop";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormShadowFrameBottom = "BeakFormShadowFrameBottom";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormLeftArrow = "BeakFormLeftArrow";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormUpArrow = "BeakFormUpArrow";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormRightArrow = "BeakFormRightArrow";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormDownArrow = "BeakFormDownArrow";
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static string SkinBeakFormBorder = "BeakFormBorder";
		#endregion obsolete
		/// <summary>
		/// Delegates to the shared SkinManager.Default, asking for the Form product's skin for the
		/// given provider. It adds no caching of its own, so each call goes through the manager.
		/// </summary>
		public static Skin GetSkin(ISkinProvider provider) { return SkinManager.Default.GetSkin(SkinProductId.Form, provider); }
	}
}
