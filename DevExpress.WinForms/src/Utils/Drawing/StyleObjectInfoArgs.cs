/*
 * Adds a foreground and background appearance, a right-to-left flag and a glass-drawing flag to
 * object arguments. The appearance is created lazily as a clone of the empty appearance, and the
 * back appearance falls back to it. Assign copies the appearance references rather than cloning
 * them.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing {
	public class StyleObjectInfoArgs : ObjectInfoArgs {
		AppearanceObject backAppearance;
		AppearanceObject appearance;
		bool isDrawOnGlass;
		public StyleObjectInfoArgs()
			: this(null) {
		}
		public StyleObjectInfoArgs(GraphicsCache cache)
			: this(cache, Rectangle.Empty, null, ObjectState.Normal) {
		}
		public StyleObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
			: this(cache, bounds, appearance, null, ObjectState.Normal) {
		}
		public StyleObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, ObjectState state)
			: this(cache, bounds, appearance, null, state) {
		}
		public StyleObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, AppearanceObject backAppearance, ObjectState state)
			: base(cache, bounds, state) {
			this.backAppearance = backAppearance;
			this.appearance = appearance;
		}
		public bool RightToLeft { get; set; }
		/// <summary>
		/// Replaces only the foreground; a back appearance already pinned is not changed.
		/// </summary>
		public void SetAppearance(AppearanceObject appearance) {
			this.appearance = appearance;
		}
		public override void Assign(ObjectInfoArgs info) {
			base.Assign(info);
			StyleObjectInfoArgs appInfo = info as StyleObjectInfoArgs;
			if (appInfo == null) return;
			this.appearance = appInfo.appearance;
			this.backAppearance = appInfo.backAppearance;
			this.isDrawOnGlass = appInfo.isDrawOnGlass;
		}
		public virtual AppearanceObject Appearance {
			get {
				// Cloned so that changes to this appearance never alter the shared
				// EmptyAppearance.
				if (appearance == null) appearance = (AppearanceObject)AppearanceObject.EmptyAppearance.Clone();
				return appearance;
			}
		}
		public virtual AppearanceObject BackAppearance {
			get {
				// The first read pins BackAppearance to the current Appearance object, so a later
				// SetAppearance no longer affects it.
				if (backAppearance == null) backAppearance = Appearance;
				return backAppearance;
			}
			set { backAppearance = value; }
		}
		public bool IsDrawOnGlass {
			get { return isDrawOnGlass; }
			set { isDrawOnGlass = value; }
		}
	}
}
