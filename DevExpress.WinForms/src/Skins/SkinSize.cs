using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.Skins.Info;
using DevExpress.Utils;
using System.ComponentModel.Design.Serialization;
#if !LAYOUT_SKINS
using System.ComponentModel.Design;
using DevExpress.Utils.Design;
#else
using WinForms = System.Windows.Forms;
#endif
namespace DevExpress.Skins {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SkinSize: System.ICloneable {
		private Size minSize;
		private bool allowHGrow, allowVGrow;
		internal static readonly int MemSize = 10;
		internal static Size DefaultSize = new Size(10, 10);
		public SkinSize() : this(DefaultSize, true, true) {}
		public SkinSize(Size minSize) : this(minSize, true, true) {}
		public SkinSize(Size minSize, bool allowGrow) : this(minSize, allowGrow, allowGrow) {}
		public SkinSize(Size minSize, bool allowHGrow, bool allowVGrow) {
			this.minSize = minSize;
			this.allowHGrow = allowHGrow;
			this.allowVGrow = allowVGrow;
			SkinCounters.SkinSizeCounter ++;
		}
		public virtual object Clone() {
			SkinCounters.SkinSizeCloneCounter ++;
			return MemberwiseClone();
		}
		/// <summary>
		/// Gets or sets minimal size 
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public virtual Size MinSize {
			get { return minSize; }
			set { 
				if(value.Width < 0) value.Width = 0;
				if(value.Height < 0) value.Height = 0;
				minSize = value; 
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the element can be stetched horizontally
		/// </summary>
		[DefaultValue(true)]
		public virtual bool AllowHGrow { get { return allowHGrow; } set { allowHGrow = value; } }
		/// <summary>
		/// Gets or sets a value indicating whether the element can be strethced vertically
		/// </summary>
		[DefaultValue(true)]
		public virtual bool AllowVGrow { get { return allowVGrow; } set { allowVGrow = value; } }
		public override string ToString() {
			if(ShouldSerializeMinSize()) return string.Format("({0})", MinSize);
			return string.Empty;
		}
		internal bool ShouldSerialize() {
			return ShouldSerializeMinSize() || !AllowHGrow || !AllowVGrow;
		}
		bool ShouldSerializeMinSize() { 
			return MinSize != DefaultSize;
		}
	}
	public class SkinSizeTouch : SkinSize {
		internal static readonly int MemSize = IntPtr.Size + 4 + 1; 
		private SkinSize OriginalSize;
		private Size? sizeTouch;   
		public SkinSizeTouch(SkinSize size) {
			OriginalSize = size;
			ScaleFactor = 1.0f;
			this.AllowScale = true;
			SkinCounters.SkinSizeTouchCounter ++;
		}
		public override object Clone() {
			SkinCounters.SkinSizeTouchCloneCounter ++;
			return base.Clone();
		}
		public bool AllowScale { get; set; }
		public override bool AllowHGrow {
			get { return OriginalSize.AllowHGrow; }
			set { OriginalSize.AllowHGrow = value; }
		}
		public override bool AllowVGrow {
			get { return OriginalSize.AllowVGrow; }
			set { OriginalSize.AllowVGrow = value; }
		}
		public float ScaleFactor { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Size? SizeTouch { 
			get { return sizeTouch; } 
			set { sizeTouch = value; } 
		}
		public override Size MinSize {
			get { 
				if(sizeTouch.HasValue) return ScaleSize(sizeTouch.Value, ScaleFactor);
				if(OriginalSize == null) return base.MinSize;
				return ScaleSize(OriginalSize.MinSize, ScaleFactor); 
			}
			set { 
				sizeTouch = value;
			}
		}
		public bool HasCustomSize { get { return sizeTouch.HasValue; } }
		internal Size ScaleSize(Size size, float scaleFactor) {
			if(!AllowScale) return size;
			return new Size((int)(size.Width * scaleFactor), (int)(size.Height * scaleFactor));
		}
	}
	public class SkinSizeCompact : SkinSize {
		private SkinSize OriginalSize;
		private Size? sizeCompact;   
		public SkinSizeCompact(SkinSize size) {
			OriginalSize = size;
		}
		public override bool AllowHGrow {
			get { return OriginalSize.AllowHGrow; }
			set { OriginalSize.AllowHGrow = value; }
		}
		public override bool AllowVGrow {
			get { return OriginalSize.AllowVGrow; }
			set { OriginalSize.AllowVGrow = value; }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Size? SizeCompact { 
			get { return sizeCompact; } 
			set { sizeCompact = value; } 
		}
		void ResetMinSize() { sizeCompact = null; }
		public override Size MinSize {
			get { 
				if(sizeCompact.HasValue) return sizeCompact.Value;
				if(OriginalSize == null) return base.MinSize;
				return ScaleSize(OriginalSize.MinSize, 0.5f); 
			}
			set { 
				sizeCompact = value;
			}
		}
		public bool HasCustomSize { get { return sizeCompact.HasValue; } }
		internal Size ScaleSize(Size size, float scaleFactor) {
			return ScaleUtils.ScaleSize(size, false, scaleFactor);
		}
	}
}
