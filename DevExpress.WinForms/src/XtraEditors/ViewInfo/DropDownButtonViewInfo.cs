/*
 * Describes editor buttons for drawing and hit testing. A drop-down button's info args own two
 * child infos, a glyph part and a drop-down arrow part, both styled from the source button's
 * appearance. Setting the cache, offsetting, filling or transparency on the composite is pushed
 * down to both children, so they stay in step with their parent. The collection holds button infos
 * in order and supports copying, order-sensitive comparison, total width, hit testing by point or
 * button, and bulk cache, state and offset updates.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace DevExpress.XtraEditors.ViewInfo {
    public class DropDownButtonObjectInfoArgs : EditorButtonObjectInfoArgs {
        DropDownButtonViewInfo viewInfo;
        EditorButtonObjectInfoArgs arrowButtonInfo, baseButtonInfo;
        /// <summary>
        /// Chains to the main constructor with a null cache, so a cache has to be set through Cache
        /// before drawing.
        /// </summary>
        public DropDownButtonObjectInfoArgs(DropDownButtonViewInfo viewInfo, Controls.EditorButton button, AppearanceObject style) : this(null, viewInfo, button, style) {
        }
        public DropDownButtonObjectInfoArgs(GraphicsCache cache, DropDownButtonViewInfo viewInfo, Controls.EditorButton button, AppearanceObject backStyle) : base(cache, button, backStyle) {
            this.viewInfo = viewInfo;
            this.SetAppearance(button.Appearance);
            Controls.EditorButton baseButton = new Controls.EditorButton(Controls.ButtonPredefines.Glyph);
            Controls.EditorButton arrowButton = new Controls.EditorButton(Controls.ButtonPredefines.DropDown);
            baseButton.Appearance.Assign(button.Appearance);
            arrowButton.Appearance.Assign(button.Appearance);
            this.baseButtonInfo = new EditorButtonObjectInfoArgs(baseButton, backStyle);
            this.arrowButtonInfo = new EditorButtonObjectInfoArgs(arrowButton, backStyle);
            // Only the glyph part is marked not built-in; the arrow part keeps its default.
            this.baseButtonInfo.BuiltIn = false;
            // The chained assignment makes both children point back to this composite as their
            // parent.
            this.baseButtonInfo.ParentButtonInfo = arrowButtonInfo.ParentButtonInfo = this;
        }
        public override void Assign(ObjectInfoArgs info) {
            base.Assign(info);
            DropDownButtonObjectInfoArgs viewInfo = info as DropDownButtonObjectInfoArgs;
            if (viewInfo != null) {
                this.baseButtonInfo.Assign(viewInfo.baseButtonInfo);
                this.arrowButtonInfo.Assign(viewInfo.arrowButtonInfo);
                // Child infos are assigned from the source's children rather than replaced, so the
                // instances created in the constructor are kept.
                this.viewInfo = viewInfo.ViewInfo;
            }
        }
        public override bool Compare(EditorButtonObjectInfoArgs info) {
            // Base state is checked first, so a mismatch there returns false without looking at
            // the children.
            if(!base.Compare(info)) return false;
            DropDownButtonObjectInfoArgs viewInfo = info as DropDownButtonObjectInfoArgs;
            // A plain button info never compares equal to a drop-down one, even when the base
            // state matches.
            if (viewInfo == null) return false;
            return BaseButtonInfo.Compare(viewInfo.BaseButtonInfo) && ArrowButtonInfo.Compare(viewInfo.ArrowButtonInfo);
        }
        /// <summary>
        /// Passes a null back style, so the new instance's children start with no back style until
        /// Assign copies state in.
        /// </summary>
        protected override EditorButtonObjectInfoArgs CreateInstance() {
            return new DropDownButtonObjectInfoArgs(ViewInfo, this.Button, null);
        }
        public override void OffsetContent(int x, int y) {
            base.OffsetContent(x, y);
            BaseButtonInfo.OffsetContent(x, y);
            ArrowButtonInfo.OffsetContent(x, y);
        }
        /// <summary>
        /// The setter passes the same cache to both children, so the whole button draws through one
        /// cache.
        /// </summary>
        public override GraphicsCache Cache {
            get {
                return base.Cache;
            }
            set {
                base.Cache = value;
                BaseButtonInfo.Cache = value;
                ArrowButtonInfo.Cache = value;
            }
        }
        public virtual Controls.EditorButton BaseButton {
            get { return BaseButtonInfo.Button; }
        }
        public virtual Controls.EditorButton ArrowButton {
            get { return ArrowButtonInfo.Button; }
        }
        public virtual EditorButtonObjectInfoArgs ArrowButtonInfo {
            get { return arrowButtonInfo; }
        }
        public virtual EditorButtonObjectInfoArgs BaseButtonInfo { get { return baseButtonInfo; } }
        /// <summary>
        /// Always reads false, so the composite never fills itself; the value set only reaches the
        /// two children.
        /// </summary>
        public override bool FillBackground {
            get { return false; }
            set {
                BaseButtonInfo.FillBackground = ArrowButtonInfo.FillBackground = value;
            }
        }
        /// <summary>
        /// Always reads true for the composite, while the set value goes only to the children.
        /// </summary>
        public override bool Transparent {
            get { return true; }
            set {
                BaseButtonInfo.Transparent = ArrowButtonInfo.Transparent = value;
            }
        }
        public DropDownButtonViewInfo ViewInfo { get { return viewInfo; } }
    }
    public class EditorButtonObjectCollection : System.Collections.CollectionBase, IEnumerable<EditorButtonObjectInfoArgs> {
        public EditorButtonObjectCollection() {}
        /// <summary>
        /// Clears first, then adds the result of each source item's Clone() in the same order.
        /// </summary>
        protected internal virtual void Assign(EditorButtonObjectCollection collection) {
            Clear();
            for(int i = 0; i < collection.Count; i++) {
                Add(collection[i].Clone());
            }
        }
        /// <summary>
        /// Order-sensitive: the same items in a different order compare unequal, and a count
        /// mismatch returns false before any item is checked.
        /// </summary>
        public virtual bool Compare(EditorButtonObjectCollection collection) {
            if(Count != collection.Count) return false;
            for(int i = 0; i < Count; i++) {
                if(!this[i].Compare(collection[i])) return false;
            }
            return true;
        }
        public EditorButtonObjectInfoArgs this[int index] { get {return List[index] as EditorButtonObjectInfoArgs; } }
        protected internal void Insert(int index, EditorButtonObjectInfoArgs info) {
            List.Insert(index, info);
        }
        public virtual int Add(EditorButtonObjectInfoArgs info) {
            return List.Add(info);
        }
        /// <summary>
        /// Sums the widths of the item bounds with no gaps counted, for example 20 and 16 give 36;
        /// an empty collection gives 0.
        /// </summary>
        public virtual int Width { get {
                int width = 0;
                for(int i = 0; i < Count; i++) {
                    width += this[i].Bounds.Width;
                }
                return width;
            } }
        /// <summary>
        /// Returns the first item in list order whose bounds contain the point, so where bounds
        /// overlap the earlier item wins; null if none match.
        /// </summary>
        public virtual EditorButtonObjectInfoArgs this[Point p] {
            get {
                foreach(EditorButtonObjectInfoArgs bi in this) {
                    if(bi.Bounds.Contains(p)) return bi;
                }
                return null;
            }
        }
        /// <summary>
        /// Matches by reference, so an equal but different button object is not found.
        /// </summary>
        public virtual EditorButtonObjectInfoArgs this[DevExpress.XtraEditors.Controls.EditorButton button] {
            get {
                foreach(EditorButtonObjectInfoArgs bi in this) {
                    if(bi.Button == button) return bi;
                }
                return null;
            }
        }
        public virtual void SetCache(GraphicsCache cache) {
            for(int i = 0; i < Count; i++) this[i].Cache = cache;
        }
        public virtual void ResetState() {
            for(int i = 0; i < Count; i ++) this[i].State = ObjectState.Normal;
        }
        public virtual void Offset(int x, int y) {
            for(int i = 0;i < Count; i ++) this[i].OffsetContent(x, y);
        }
        IEnumerator<EditorButtonObjectInfoArgs> IEnumerable<EditorButtonObjectInfoArgs>.GetEnumerator() {
            foreach(EditorButtonObjectInfoArgs bi in List) {
                yield return bi;
            }
        }
    }
}
