/*
 * Extends ImageOptions with three context image settings: an alignment, plus DefaultBoolean flags
 * for change animation and glyph skinning. Each setter passes the change to SetValue along with
 * the property name. Copying, resetting and the serialization check override the base Core hooks
 * and call the base first, so inherited options are handled as well.
 */
using System.Windows.Forms;

using DevExpress.Utils;
using System.ComponentModel;
namespace DevExpress.XtraEditors.Repository {
	public class ContextImageOptions : ImageOptions { 
		ContextImageAlignment alignmentCore = ContextImageAlignment.Near;
		DefaultBoolean allowChangeAnimationCore = DefaultBoolean.Default;
		DefaultBoolean allowGlyphSkinningCore = DefaultBoolean.Default;
		[DefaultValue(ContextImageAlignment.Near), Description(""), Category("Appearance")]
		public ContextImageAlignment Alignment {
			get { return alignmentCore; }
			set {
				SetValue<ContextImageAlignment>(ref alignmentCore, value, "Alignment");
			}
		}
		[DefaultValue(DefaultBoolean.Default), Description(""), Category("Appearance")]
		public DefaultBoolean AllowChangeAnimation {
			get { return allowChangeAnimationCore; }
			set {
				SetValue<DefaultBoolean>(ref allowChangeAnimationCore, value, "AllowChangeAnimation");
			}
		}
		[DefaultValue(DefaultBoolean.Default), Description(""), Category("Appearance")]
		public virtual DefaultBoolean AllowGlyphSkinning {
			get { return allowGlyphSkinningCore; }
			set {
				SetValue<DefaultBoolean>(ref allowGlyphSkinningCore, value, "AllowGlyphSkinning");
			}
		}
		protected override void AssignCore(ImageOptions source) {
			base.AssignCore(source);
			// A source of the plain base type copies only the inherited options and leaves these
			// three fields unchanged; the fields are written directly, not through SetValue.
			if(source is ContextImageOptions) {
				ContextImageOptions options = source as ContextImageOptions;
				alignmentCore = options.Alignment;
				allowChangeAnimationCore = options.AllowChangeAnimation;
				allowGlyphSkinningCore = options.AllowGlyphSkinning;
			}
		}
		protected override void ResetCore() {
			base.ResetCore();
			// These values equal the field initializers, the DefaultValue attributes and the
			// defaults tested in ShouldSerializeCore, so after a reset none of the three
			// properties causes serialization.
			alignmentCore = ContextImageAlignment.Near;
			allowChangeAnimationCore = DefaultBoolean.Default;
			allowGlyphSkinningCore = DefaultBoolean.Default;
		}
		protected override bool ShouldSerializeCore() {
			return base.ShouldSerializeCore() || Alignment != ContextImageAlignment.Near || AllowChangeAnimation != DefaultBoolean.Default || AllowGlyphSkinning != DefaultBoolean.Default;
		}
	}
}
