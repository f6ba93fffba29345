/*
 * Base for skin loaders: subclasses implement Load, call SetLoaded to set Loaded, and implement
 * Clone for a new name.
 */
namespace DevExpress.Skins {
	public abstract class SkinCreator {
		public SkinCreator(string skinName) {
			this.SkinName = skinName;
		}
		public bool Loaded { get; private set; }
		protected void SetLoaded() {
			Loaded = true;
		}
		public string SkinName { get; set; }
		public abstract void Load();
		public abstract SkinCreator Clone(string skinName);
	}
}
