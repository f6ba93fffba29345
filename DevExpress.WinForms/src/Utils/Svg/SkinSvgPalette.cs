/*
 * Keys skin SVG palettes by an index and a name, and stores them in a dictionary that can look a
 * palette up by name, index or object state. The dictionary subscribes to each palette it adds and
 * unsubscribes on removal. Edits inside a stored palette, as well as adds, removals and clears,
 * therefore surface through the dictionary's own Changed event. BeginUpdate and EndUpdate suppress
 * these notifications and raise one Changed when the nesting count returns to zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;

using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Design;
using DevExpress.Skins.Info;
using DevExpress.Utils.Svg;

namespace DevExpress.Utils.Svg
{
    // The class declares a key for a Skin Svg Palette
    public class SvgPaletteKey : IEquatable<SvgPaletteKey>
    {
        private readonly int index;
        private readonly string name;

        public SvgPaletteKey(int index, string name)
        {
            this.index = index;
            this.name = name;
        }
        public int Index { get { return index; } }
        public string Name { get { return name; } }

        #region IEquatable<SvgPaletteKey>
        /// <summary>
        /// Equal only when both index and name match, and the name comparison is ordinal and
        /// case-sensitive, unlike FindPaletteByName.
        /// </summary>
        public bool Equals(SvgPaletteKey obj)
        {
            if (obj == null) return false;
            return index == obj.index && name == obj.name;

        }
        #endregion
        public override bool Equals(object obj)
        {
            return Equals(obj as SvgPaletteKey);
        }
        public override int GetHashCode()
        {
            return HashCodeHelper.FinishGeneric(HashSeed, index, name);
        }
        public static bool operator ==(SvgPaletteKey key1, SvgPaletteKey key2)
        {
            return EqualsCore(key1, key2);
        }
        public static bool operator !=(SvgPaletteKey key1, SvgPaletteKey key2)
        {
            return !EqualsCore(key1, key2);
        }
        /// <summary>
        /// The object casts force reference comparison, so the overloaded operators do not call
        /// themselves.
        /// </summary>
        static bool EqualsCore(SvgPaletteKey key1, SvgPaletteKey key2)
        {
            if (key1 == (object)key2) return true;
            if (key1 == (object)null || key2 == (object)null) return false;
            return key1.Equals(key2);
        }
        static int HashSeed = HashCodeHelper.StartGeneric(typeof(SvgPaletteKey).Name);
    }
    // The class stores a collection of Skin Svg Palettes
    public class SvgPaletteDictionary : Dictionary<SvgPaletteKey, SvgPalette>
    {
        public SvgPaletteDictionary()
        {
            SkinCounters.SvgPaletteDictionaryCounter++;
        }

        /// <summary>
        /// Appends clones under the same keys without clearing first, so a key already present
        /// makes Add throw. Each added clone is subscribed to and raises Changed unless an update
        /// is pending.
        /// </summary>
        public void Clone(SvgPaletteDictionary source)
        {
            SkinCounters.SvgPaletteDictionaryCloneCounter++;
            foreach (var v in source)
            {
                Add(v.Key, v.Value.Clone());
            }
        }
        // Gets a local palette's name
        public string GetName(SvgPalette palette)
        {
            // Compares by reference and returns the first matching key's name, or an empty string
            // when the palette is not stored.
            foreach (var v in this)
            {
                if (v.Value == palette)
                    return v.Key.Name;
            }
            return string.Empty;
        }
        // Finds a Skin Svg palette by name
        SvgPalette FindPaletteByName(string name)
        {
            foreach (var v in this)
            {
                // A linear scan with a case-insensitive comparison; the first match in enumeration
                // order wins.
                if (string.Equals(v.Key.Name, name, StringComparison.InvariantCultureIgnoreCase))
                    return v.Value;
            }
            return null;
        }
        // Finds a Skin Svg palette by state
        SvgPalette FindPaletteByState(ObjectState state)
        {
            // Uses the state's ToString text as the palette name.
            return FindPaletteByName(state.ToString());
        }
        // Finds a Skin Svg palette by index
        SvgPalette FindPaletteByIndex(int index)
        {
            foreach (var v in this)
            {
                if (v.Key.Index == index)
                    return v.Value;
            }
            return null;
        }
        // Finds a palette
        public SvgPalette FindPalette(object key)
        {
            // A string is tried as a name, an int as an index and an enum as a state; any other
            // key returns null.
            if (key is string) return FindPaletteByName((string)key);
            if (key is int) return FindPaletteByIndex((int)key);
            if (key is Enum) return FindPaletteByState((ObjectState)key);
            return null;
        }
        int lockUpdateCore;
        public virtual void BeginUpdate() { lockUpdateCore++; }
        public virtual void CancelUpdate() { lockUpdateCore--; }
        /// <summary>
        /// Changed is raised only when the outermost EndUpdate brings the count back to zero;
        /// CancelUpdate lowers the count without raising it.
        /// </summary>
        public virtual void EndUpdate()
        {
            if (--lockUpdateCore == 0)
                RaiseChanged(CollectionChangedAction.Changed, null);
        }
        public new void Clear()
        {
            base.Clear();
            RaiseChanged(CollectionChangedAction.Changed, null);
        }
        /// <summary>
        /// Subscribes to the palette's own Changed so that edits inside it propagate through this
        /// dictionary.
        /// </summary>
        public new void Add(SvgPaletteKey key, SvgPalette value)
        {
            base.Add(key, value);
            value.Changed += OnSvgPaletteChanged;
            RaiseChanged(CollectionChangedAction.Add, value);
        }
        /// <summary>
        /// A missing key is ignored and raises no event.
        /// </summary>
        public new void Remove(SvgPaletteKey key)
        {
            SvgPalette palette = null;
            if (!TryGetValue(key, out palette))
                return;
            base.Remove(key);
            palette.Changed -= OnSvgPaletteChanged;
            RaiseChanged(CollectionChangedAction.Remove, palette);
        }
        void OnSvgPaletteChanged(object sender, EventArgs e)
        {
            RaiseChanged(CollectionChangedAction.Changed, sender as SvgPalette);
        }
        public event CollectionChangedEventHandler<SvgPalette> Changed;
        protected void RaiseChanged(CollectionChangedAction action, SvgPalette palette)
        {
            // Nothing is raised while any BeginUpdate is pending.
            if (lockUpdateCore != 0) return;
            if (Changed != null) Changed(this, new CollectionChangedEventArgs<SvgPalette>(action, palette));
        }

        // The palette that will be applied to a Skin Svg image in the specified paletteIndex
        public SvgPalette this[int paletteIndex] { get { return FindPaletteByIndex(paletteIndex); } set { } }
        // The palette that will be applied to a Skin Svg image in the specified palette state
        public SvgPalette this[ObjectState state] { get { return FindPaletteByState(state); } set { } }
        // The palette that will be applied to a Skin Svg image using its name
        public SvgPalette this[string paletteName] { get { return FindPaletteByName(paletteName); } set { } }
        #region Serialization
        /// <summary>
        /// Uses |= rather than a short-circuit, so every palette's ShouldSerialize is called. The
        /// result is true if any palette returns true, and false for an empty dictionary.
        /// </summary>
        public bool ShouldSerialize()
        {
            bool res = false;
            foreach (var val in Values)
                res |= val.ShouldSerialize();
            return res;
        }
        #endregion
        /// <summary>
        /// Forwards the reset to every stored palette.
        /// </summary>
        internal protected void ResetHashCode()
        {
            foreach (var v in Values)
            {
                v.ResetHashCode();
            }
        }
    }
}
