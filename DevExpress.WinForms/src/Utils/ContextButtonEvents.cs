/*
 * Carries data for context-button interactions. A hit-test result holds the point, the test result
 * and the item view info under the cursor, and event argument types cover item clicks, value
 * changes and tooltip requests. The hit info is changed in place through its internal setters and
 * Clear. The click arguments can translate the item's client bounds to screen coordinates through
 * the owning control.
 */
namespace DevExpress.Utils {
    using System;
    using System.Drawing;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors;
    using System.ComponentModel;

    public class ContextItemHitInfo {
        protected Point fhitPoint;
        protected ContextItemHitTest fhitTest;
        protected ContextItemViewInfo fhitViewInfo;

        public ContextItemHitInfo(Point hitPoint) {
            this.fhitPoint = hitPoint;
        }

        public ContextItemHitInfo(Point hitPoint, ContextItemViewInfo hitViewInfo) {
            this.fhitPoint = hitPoint;
            this.fhitViewInfo = hitViewInfo;
        }

        public Point HitPoint { get { return fhitPoint; } }

        public ContextItemHitTest HitTest { get { return this.fhitTest; } }

        public virtual ContextItemViewInfo HitViewInfo { get { return fhitViewInfo; } set { fhitViewInfo = value; } }

        protected internal virtual void SetHitPoint(Point newValue) { this.fhitPoint = newValue; }

        protected internal virtual void SetHitTest(ContextItemHitTest newValue) { this.fhitTest = newValue; }

        /// <summary>
        /// Resets to no hit. The point moves to -10000, -10000, far outside any usual client area,
        /// so it does not match a real item.
        /// </summary>
        protected internal virtual void Clear() {
            this.fhitTest = ContextItemHitTest.None;
            this.fhitPoint = new Point(-10000, -10000);
            this.fhitViewInfo = null;
        }
    }

    public class ContextItemClickEventArgs : System.EventArgs {
        public ContextItemClickEventArgs(ContextItem item, ContextItemViewInfo itemInfo) {
            this.Item = item;
            this.ItemInfo = itemInfo;
        }

        public ContextItemClickEventArgs(ContextItem item, ContextItemViewInfo itemInfo, object dataItem)
            : this(item, itemInfo) {
            this.DataItem = dataItem;
        }

        public ContextItem Item {
            get;
            private set;
        }

        public object DataItem {
            get; set;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public ContextItemViewInfo ItemInfo {
            get; set;
        }

        /// <summary>
        /// Converts ItemInfo.Bounds from the owner control's client coordinates to screen
        /// coordinates, and returns Rectangle.Empty when no view info is set.
        /// </summary>
        public Rectangle ScreenBounds {
            get {
                if(this.ItemInfo != null)
                    return this.ItemInfo.ViewInfo.OwnerControl.RectangleToScreen(this.ItemInfo.Bounds);
                return Rectangle.Empty;
            }
        }
    }

    public class ContextButtonValueEventArgs : System.EventArgs {
        public ContextButtonValueEventArgs(ContextItem item, object newValue) {
            this.Item = item;
            this.Value = newValue;
        }

        public ContextItem Item { get; private set; }

        public object Value { get; private set; }
    }

    public class ContextButtonToolTipEventArgs : System.EventArgs {
        ContextItem item;
        object value;
        string text;

        public ContextButtonToolTipEventArgs(ContextItem item) {
            this.item = item;
            // Without an explicit value, Value holds the boxed int -1 rather than null.
            this.value = -1;
            this.text = string.Empty;
        }

        public ContextButtonToolTipEventArgs(ContextItem item, object value) {
            this.item = item;
            this.value = value;
            this.text = string.Empty;
        }

        public ContextItem Item { get { return this.item; } }

        public object Value { get { return this.value; } }

        public string Text {
            get { return this.text; }
            // Handlers set Text to supply the tooltip content; it starts as an empty string.
            set {
                if(this.text == value) return;
                this.text = value;
            }
        }
    }
}
