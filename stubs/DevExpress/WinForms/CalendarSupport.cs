// Stand-in for the pieces of the DevExpress WinForms core that 001's calendar files call and no file holds, written from their callers:
// the look-and-feel button backgrounds (flat, 3D, ultra flat), drawing a skin element rotated or flipped, and the
// resource localizer base (it reads strings from a ResourceManager; the editors' own table of default strings is in no
// file, so a string missing from the resources is returned as its id's name).
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils.Drawing {
	/// <summary>A button background in the appearance's back colour (darker while pressed), with a one-pixel frame.</summary>
	public class FlatButtonObjectPainter : ObjectPainter {
		protected virtual int BorderWidth { get { return 1; } }
		public override void DrawObject(ObjectInfoArgs e) {
			StyleObjectInfoArgs info = e as StyleObjectInfoArgs;
			AppearanceObject app = info == null ? null : info.Appearance;
			Color back = app == null || app.BackColor.IsEmpty ? SystemColors.Control : app.BackColor;
			if(e.State == ObjectState.Pressed) back = ControlPaint.Dark(back, 0.05f);
			e.Cache.FillRectangle(back, e.Bounds);
			DrawBorder(e, back);
		}
		protected virtual void DrawBorder(ObjectInfoArgs e, Color back) {
			e.Cache.DrawRectangle(new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1), ControlPaint.Dark(back));
		}
		public override Rectangle GetObjectClientRectangle(ObjectInfoArgs e) { return Rectangle.Inflate(e.Bounds, -BorderWidth - 1, -BorderWidth - 1); }
		public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) { return Rectangle.Inflate(client, BorderWidth + 1, BorderWidth + 1); }
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) { return CalcBoundsByClientRectangle(e, Rectangle.Empty); }
	}
	/// <summary>A raised (sunken while pressed) two-pixel 3D frame.</summary>
	public class Style3DButtonObjectPainter : FlatButtonObjectPainter {
		protected override int BorderWidth { get { return 2; } }
		protected override void DrawBorder(ObjectInfoArgs e, Color back) {
			ControlPaint.DrawBorder3D(e.Cache.Graphics, e.Bounds, e.State == ObjectState.Pressed ? Border3DStyle.Sunken : Border3DStyle.Raised);
		}
	}
	/// <summary>A frame in the highlight colour, shown only while hot or pressed.</summary>
	public class UltraFlatButtonObjectPainter : FlatButtonObjectPainter {
		protected override void DrawBorder(ObjectInfoArgs e, Color back) {
			if(e.State == ObjectState.Normal) return;
			e.Cache.DrawRectangle(new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1), SystemColors.Highlight);
		}
	}
	/// <summary>Paints an object into a bitmap, rotates or flips the bitmap and draws it in the object's bounds.</summary>
	public class RotateObjectPaintHelper {
		public void DrawRotated(GraphicsCache cache, ObjectInfoArgs info, ObjectPainter painter, RotateFlipType rotate) {
			Rectangle bounds = info.Bounds;
			if(bounds.Width <= 0 || bounds.Height <= 0) return;
			bool swap = rotate == RotateFlipType.Rotate90FlipNone || rotate == RotateFlipType.Rotate270FlipNone || rotate == RotateFlipType.Rotate90FlipX || rotate == RotateFlipType.Rotate270FlipX;
			Size size = swap ? new Size(bounds.Height, bounds.Width) : bounds.Size;
			using(Bitmap bmp = new Bitmap(size.Width, size.Height))
			using(Graphics g = Graphics.FromImage(bmp))
			using(GraphicsCache bmpCache = new GraphicsCache(g)) {
				info.Bounds = new Rectangle(Point.Empty, size);
				try { ObjectPainter.DrawObject(bmpCache, painter, info); }
				finally { info.Bounds = bounds; }
				bmp.RotateFlip(rotate);
				cache.DrawImage(bmp, bounds);
			}
		}
	}
}

namespace DevExpress.Utils.Localization {
	/// <summary>Strings of a product, looked up by id.</summary>
	public abstract class XtraLocalizer<T> where T : struct {
		public abstract string GetLocalizedString(T id);
	}
	/// <summary>Strings from a resource table; an id the table lacks falls back to the embedded localizer.</summary>
	public abstract class XtraResXLocalizer<T> : XtraLocalizer<T> where T : struct {
		ResourceManager manager;
		protected XtraResXLocalizer(XtraLocalizer<T> embeddedLocalizer) { EmbeddedLocalizer = embeddedLocalizer; }
		public XtraLocalizer<T> EmbeddedLocalizer { get; private set; }
		protected abstract ResourceManager CreateResourceManagerCore();
		protected ResourceManager Manager { get { return manager ?? (manager = CreateResourceManagerCore()); } }
		public override string GetLocalizedString(T id) {
			string res = null;
			try { res = Manager.GetString(id.ToString()); }
			catch(MissingManifestResourceException) { }
			return res ?? EmbeddedLocalizer.GetLocalizedString(id);
		}
	}
}

namespace DevExpress.XtraEditors.Controls {
	/// <summary>Ids of the editors' strings.</summary>
	public enum StringId { None }
	/// <summary>The editors' embedded localizer: its table of default strings is in no file, so it gives each id's name.</summary>
	public class Localizer : DevExpress.Utils.Localization.XtraLocalizer<StringId> {
		public override string GetLocalizedString(StringId id) { return id.ToString(); }
	}
}
