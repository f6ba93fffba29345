/*
 * Temporarily switches skin colorization to a mask colour and restores the earlier settings on
 * Dispose, so an instance is meant to wrap painting in a using block. The element constructor
 * changes one element's owner and image. The colour-only constructor changes static Skin settings.
 * Both constructors raise WindowsFormsSettings.AutoCorrectForeColor from Default to True. When
 * blending is refused or the appearance is null, the factory methods return an instance built with
 * Color.Empty, which changes nothing. The saved values live in fields that Dispose writes back, so
 * nested instances must be disposed in reverse order to end with the outer settings.
 */
using System;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
namespace DevExpress.Skins {
	public class SkinElementCustomColorizer : IDisposable {
		/// <summary>
		/// These hold the values captured before the change, and Dispose writes them back; which of
		/// them are filled depends on the constructor used.
		/// </summary>
		Color savedMaskColor;
		SkinColorizationMode savedColorizationMode;
		bool savedResetRTLImages;
		bool savedUseSmartColorizationForImages;
		DefaultBoolean savedAutoCorrectForeColor;
		/// <summary>
		/// Set only when a constructor actually changed something; Dispose reads it to decide
		/// whether to restore anything.
		/// </summary>
		bool settingsChanged;
		public SkinElementCustomColorizer(SkinElementInfo info, Color color) {
			ElementInfo = info;
			// If the info, element, owner or image is missing, nothing is saved and
			// settingsChanged stays false, so Dispose does nothing.
			if(CanUseCustomColorizer) {
				savedAutoCorrectForeColor = DevExpress.XtraEditors.WindowsFormsSettings.AutoCorrectForeColor;
				savedMaskColor = ElementInfo.Element.Owner.MaskColor;
				settingsChanged = true;
				savedColorizationMode = ElementInfo.Element.Owner.ColorizationMode;
				ElementInfo.Element.Image.ResetRtlImage();
				ElementInfo.Element.Image.UseSmartColorization = true;
				ElementInfo.Element.Owner.MaskColor = color;
				ElementInfo.Element.Owner.UpdateColorizationMode(SkinColorizationMode.SmartBlending);
				// Only a Default setting is overridden, so an explicit True or False set by the
				// application is kept; Dispose then writes back the saved value.
				if(DevExpress.XtraEditors.WindowsFormsSettings.AutoCorrectForeColor == DefaultBoolean.Default)
					DevExpress.XtraEditors.WindowsFormsSettings.AutoCorrectForeColor = DefaultBoolean.True;
			}
		}
		public SkinElementCustomColorizer(Color maskColor) {
			// An empty or fully transparent colour leaves every global untouched; Dispose then
			// sees that nothing was changed and returns early.
			if (maskColor.IsEmpty || maskColor.A == 0)
				return;
			savedMaskColor = Skin.SmartColorizationMaskColor;
			settingsChanged = true;
			savedUseSmartColorizationForImages = Skin.UseSmartColorizationForImages;
			savedResetRTLImages = Skin.ResetRTLImages;
			savedAutoCorrectForeColor = DevExpress.XtraEditors.WindowsFormsSettings.AutoCorrectForeColor;
			Skin.SmartColorizationMaskColor = maskColor;
			Skin.UseSmartColorizationForImages = true;
			Skin.ResetRTLImages = true;
			if(DevExpress.XtraEditors.WindowsFormsSettings.AutoCorrectForeColor == DefaultBoolean.Default)
				DevExpress.XtraEditors.WindowsFormsSettings.AutoCorrectForeColor = DefaultBoolean.True;
		}
		public static SkinElementCustomColorizer CreateSkinElementColorizer(Color color, bool allowBorderColorBlending) {
			// CanUseBackgroundColorBlending decides whether blending applies. When it refuses, the
			// Empty colour gives an instance that changes nothing but can still be disposed.
			if(!DevExpress.XtraEditors.WindowsFormsSettings.CanUseBackgroundColorBlending(color, allowBorderColorBlending))
				return new SkinElementCustomColorizer(Color.Empty);
			return new SkinElementCustomColorizer(color);
		}
		public static SkinElementCustomColorizer CreateBackColorColorizer(DevExpress.Utils.AppearanceObject appearance, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, bool allowBorderColorBlending, string api, bool useApiTrace = true) {
			if(appearance == null) return new SkinElementCustomColorizer(Color.Empty);
			// Whether blending applies is judged from the raw BackColor, but the mask colour
			// itself is resolved through lookAndFeel in GetColor.
			if(!DevExpress.XtraEditors.WindowsFormsSettings.CanUseBackgroundColorBlending(appearance.BackColor, allowBorderColorBlending))
				return new SkinElementCustomColorizer(Color.Empty);
			Color color = GetColor(appearance, lookAndFeel, true);
			return new SkinElementCustomColorizer(color);
		}
		public static SkinElementCustomColorizer CreateBorderColorColorizer(DevExpress.Utils.AppearanceObject appearance, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, bool allowBorderColorBlending, string api, bool useApiTrace = true) {
			if(appearance == null) return new SkinElementCustomColorizer(Color.Empty);
			if(!DevExpress.XtraEditors.WindowsFormsSettings.CanUseBackgroundColorBlending(appearance.BorderColor, allowBorderColorBlending))
				return new SkinElementCustomColorizer(Color.Empty);
			Color color = GetColor(appearance, lookAndFeel, false);
			return new SkinElementCustomColorizer(color);
		}
		static Color GetColor(DevExpress.Utils.AppearanceObject appearance, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, bool backColor) {
			// UseSmartColorizationForImages is switched on only for the lookup and then set back
			// to its earlier value; an exception from the lookup leaves it on.
			bool oldUseColorizationState = Skin.UseSmartColorizationForImages;
			Skin.UseSmartColorizationForImages = true;
			Color color = Color.Empty;
			if(backColor) {
				color = appearance.GetBackColor(lookAndFeel);
			} else {
				color = appearance.GetBorderColor(lookAndFeel);
			}
			Skin.UseSmartColorizationForImages = oldUseColorizationState;
			return color;
		}
		private bool CanUseCustomColorizer {
			// Dispose checks this again to choose which branch restores, so it must give the same
			// answer at both times. An instance from the colour-only constructor has no
			// ElementInfo, so it restores the static Skin settings.
			get {
				return ElementInfo != null && ElementInfo.Element != null && ElementInfo.Element.Owner != null && ElementInfo.Element.Image != null;
			}
		}
		SkinElementInfo ElementInfo { get; set; }
		#region IDisposable Members
		public void Dispose() {
			// When the constructor changed nothing, nothing is restored.
			if (!settingsChanged)
				return;
			DevExpress.XtraEditors.WindowsFormsSettings.AutoCorrectForeColor = savedAutoCorrectForeColor;
			// The painter's static last-image fields are cleared whichever branch runs below.
			SkinElementPainter.LastImageIndex = 0;
			SkinElementPainter.LastSkinImage = null;
			if(CanUseCustomColorizer) {
				ElementInfo.Element.Image.ResetRtlImage();
				ElementInfo.Element.Image.UseSmartColorization = false;
				ElementInfo.Element.Owner.MaskColor = savedMaskColor;
				ElementInfo.Element.Owner.UpdateColorizationMode(savedColorizationMode);
			}
			else {
				Skin.ResetRTLImages = savedResetRTLImages;
				Skin.UseSmartColorizationForImages = savedUseSmartColorizationForImages;
				Skin.SmartColorizationMaskColor = savedMaskColor;
			}
		}
		#endregion
	}
}
