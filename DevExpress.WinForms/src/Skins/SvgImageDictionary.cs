/*
 * Stores SVG images for a skin image under name-and-index keys and reports additions and removals
 * through a Changed event. Keys compare by a hash built from name and index. A null value on Add
 * is filled from the owning image by name, and int lookups return the value of the first key with
 * that index. BeginUpdate and EndUpdate suppress individual notifications and raise a single
 * Changed when the outermost EndUpdate runs.
 */
namespace DevExpress.Skins {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Utils;
    using DevExpress.Utils.Serializing;
    using DevExpress.Utils.Svg;

    public sealed class SvgImageNameKey {
        int hashCode;
        public int Index { get; set; }
        public string Name { get; set; }
        public SvgImageNameKey(string name, int index) {
            this.Index = index;
            this.Name = name;
            UpdateHashCode();
        }
        /// <summary>
        /// Name must be non-null here. The hash is computed only in the constructor, so setting
        /// Name or Index later leaves it unchanged.
        /// </summary>
        void UpdateHashCode() {
            this.hashCode = this.Name.GetHashCode() * 17 ^ this.Index.GetHashCode();
        }
        public override int GetHashCode() {
            return this.hashCode;
        }
        public override bool Equals(Object obj) {
            SvgImageNameKey svgPaletteName = obj as SvgImageNameKey;
            if(svgPaletteName == null) return false;
            return EqualsCore(this, svgPaletteName);
        }
        /// <summary>
        /// Only the cached hashes are compared, so two keys are equal exactly when their hash
        /// values match.
        /// </summary>
        static bool EqualsCore(SvgImageNameKey svgPaletteKey1, SvgImageNameKey svgPaletteKey2) {
            if(svgPaletteKey1 == null || svgPaletteKey2 == null)
                return svgPaletteKey1 == null && svgPaletteKey2 == null;
            return svgPaletteKey1.GetHashCode() == svgPaletteKey2.GetHashCode();
        }
    }
    public class SvgImageDictionary : Dictionary<SvgImageNameKey, object> {
        SkinImage imageCore;
        int lockUpdateCore;
        public SvgImageDictionary(SkinImage image) {
            this.imageCore = image;
        }
        /// <summary>
        /// A null value is replaced by the owner's SVG image for the key's name. The base Add
        /// throws on a duplicate key before Changed is raised.
        /// </summary>
        public void Add(SvgImageNameKey key, object value) {
            if(value == null) value = imageCore.GetSvgImage(key.Name);
            base.Add(key, value);
            RaiseChanged(CollectionChangedAction.Add, value);
        }
        object FindImageByIndex(int index) {
            var item = Keys.FirstOrDefault(x => x.Index == index);
            if(item != null) return this[item];
            return null;
        }
        /// <summary>
        /// Scans the keys in order for the first one with the index. The getter returns null when
        /// none is found or the value is not an SvgBitmap. The setter only replaces an existing
        /// non-null entry and raises no Changed.
        /// </summary>
        public new SvgBitmap this[int index] {
            get { return FindImageByIndex(index) as SvgBitmap; }
            set {
                var item = Keys.FirstOrDefault(x => x.Index == index);
                if(item != null && this[item] != null) this[item] = value;
            }
        }
        /// <summary>
        /// Builds a dictionary for the same owner. Each SvgBitmap value is rewrapped around its SVG
        /// image's Clone result, and other values are added as the same object. A null value gets
        /// refilled from the owner by Add.
        /// </summary>
        public SvgImageDictionary Clone() {
            SvgImageDictionary res = new SvgImageDictionary(imageCore);
            foreach(KeyValuePair<SvgImageNameKey, object> pair in this) {
                SvgBitmap res2 = pair.Value as SvgBitmap;
                if(res2 != null) res2 = new SvgBitmap(res2.SvgImage.Clone());
                res.Add(new SvgImageNameKey(pair.Key.Name, pair.Key.Index), res2 ?? pair.Value);
            }
            return res;
        }
        /// <summary>
        /// Appends source entries into this dictionary the same way. A key already present makes
        /// the base Add throw, and each entry raises Changed unless updates are locked.
        /// </summary>
        public void Clone(SvgImageDictionary source) {
            foreach(KeyValuePair<SvgImageNameKey, object> pair in source) {
                SvgBitmap res2 = pair.Value as SvgBitmap;
                if(res2 != null) res2 = new SvgBitmap(res2.SvgImage.Clone());
                Add(new SvgImageNameKey(pair.Key.Name, pair.Key.Index), res2 ?? pair.Value);
            }
        }
        /// <summary>
        /// A missing key returns quietly, without raising Changed.
        /// </summary>
        public new void Remove(SvgImageNameKey key) {
            object value = null;
            if(!TryGetValue(key, out value))
                return;
            base.Remove(key);
            RaiseChanged(CollectionChangedAction.Remove, value);
        }
        public event CollectionChangedEventHandler<object> Changed;

        protected void RaiseChanged(CollectionChangedAction action, object value) {
            if(lockUpdateCore != 0) return;
            if(Changed != null)
                Changed(this, new CollectionChangedEventArgs<object>(action, value));
        }
        /// <summary>
        /// True when the dictionary holds any entry.
        /// </summary>
        public bool ShouldSerialize() { return Values.Count > 0; }

        public virtual void BeginUpdate() {
            lockUpdateCore++;
        }
        /// <summary>
        /// Decrements the lock without raising anything. For example, after Begin, Begin, End, only
        /// the second End raises Changed.
        /// </summary>
        public virtual void CancelUpdate() {
            lockUpdateCore--;
        }
        public virtual void EndUpdate() {
            if(--lockUpdateCore == 0) RaiseChanged(CollectionChangedAction.Changed, null);
        }
    }
}
