/*
 * Registers a fixed list of 22 built-in skins with SkinManager.Default. Each skin gets its own new
 * SkinBlobXmlCreator, and all of them share one resource path prefix. Nineteen go through
 * RegisterEmbeddedSkin and the last three through RegisterEmbeddedSkinLight. Registration follows
 * the order of the calls, from top to bottom.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins.Info;
using System.Runtime.CompilerServices;
namespace DevExpress.Skins {
	public class SkinRegistrator {
		/// <summary>
		/// This prefix is passed to every creator below, so changing it affects all 22
		/// registrations.
		/// </summary>
		const string ResourceRelativePath = "DevExpress.XtraScheduler.Reporting.DevExpress.Utils.SkinData.";
		/// <summary>
		/// Both public constants hold the same value.
		/// </summary>
		public const string DefaultSkinName = "Basic";
		public const string DefaultDemoSkin = "Basic";
		public static void Register() {
			// Each style gets its own new creator; the style and the shared prefix are its only
			// inputs.
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.DevExpress, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.DevExpressDark, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.VisualStudio2010, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.SevenClassic, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2010Blue, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2010Black, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2010Silver, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2013, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2013DarkGray, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2013LightGray, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.VisualStudio2013Blue, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.VisualStudio2013Light, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.VisualStudio2013Dark, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2016Colorful, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2016Dark, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2016Black, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Bezier, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Basic, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkin(new SkinBlobXmlCreator(SkinStyle.Office2019Colorful, ResourceRelativePath));
			// These last three go to the Light registration method instead, so moving a style
			// between the two groups changes which SkinManager method receives it.
			SkinManager.Default.RegisterEmbeddedSkinLight(new SkinBlobXmlCreator(SkinStyle.Office2019Black, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkinLight(new SkinBlobXmlCreator(SkinStyle.Office2019White, ResourceRelativePath));
			SkinManager.Default.RegisterEmbeddedSkinLight(new SkinBlobXmlCreator(SkinStyle.Office2019DarkGray, ResourceRelativePath));
		}
	}
}
