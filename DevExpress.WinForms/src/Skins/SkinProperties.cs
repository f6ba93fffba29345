/*
 * Provides a lazily allocated hashtable base for skin property sets, and SkinProperties, a typed
 * reader over it. SkinProperties looks a key up in its own table first and then through
 * OriginalProperties, whose indexer continues the search further. Typed getters cast the stored
 * object and substitute a default when nothing is found. The color getters also use the owning
 * Skin for system colors and base-color conversion. GeneratesScaledProperties fills an instance
 * with scaled copies of another instance's integer and padding values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using DevExpress.Skins.Info;
using DevExpress.Utils.Design;
using System.ComponentModel.Design;
using DevExpress.Utils;

namespace DevExpress.Skins {
	public abstract class SkinCustomProperties {
		/// <summary>
		/// Subclasses read this field directly to test for a table without allocating one.
		/// </summary>
		protected Hashtable customPropertiesHash;
		protected internal Hashtable CustomProperties { 
			get {
				if(customPropertiesHash == null) {
					customPropertiesHash = new Hashtable();
					SkinCounters.CreateHashtable ++;
				}
				return customPropertiesHash; 
			}
		}
		protected internal abstract void SetProperty(object name, object val);
		public SkinCustomProperties() {
			SkinCounters.SkinCustomPropertiesCounter ++;
		}
		/// <summary>
		/// Drops current entries, then copies source entries shallowly, so both tables hold the
		/// same value objects. A source without a table leaves this instance without one.
		/// </summary>
		public virtual void Clone(SkinCustomProperties source) {
			customPropertiesHash = null;
			if(source.customPropertiesHash == null) return;
			foreach(DictionaryEntry entry in source.customPropertiesHash) {
				CustomProperties.Add(entry.Key, entry.Value);
			}
			SkinCounters.SkinCustomPropertiesCloneCounter ++;
		}
	}
	public class SkinProperties : SkinCustomProperties {
		Skin owner;
		/// <summary>
		/// While above zero, ConvertColor returns colors unchanged; GetColorCore raises it for the
		/// duration of one lookup.
		/// </summary>
		int suppressConvertColor;
		public SkinProperties() : base() {
			SkinCounters.SkinPropertiesCounter ++;
		}
		public override void Clone(SkinCustomProperties source) {
			base.Clone(source);
			SkinCounters.SkinPropertiesCloneCounter ++;			
		}
		/// <summary>
		/// A stored null counts as missing and falls through to OriginalProperties. The getter
		/// allocates this layer's table on first use.
		/// </summary>
		public object this[object name] { 
			get {
				object obj = CustomProperties[name];
				if(obj != null) return obj;
				if(OriginalProperties != null) return OriginalProperties[name];
				return null;
			}
			set {
				CustomProperties[name] = value;
			}
		}		   
		/// <summary>
		/// Reads only prop's own table. Integers whose lowercased key contains alpha, color,
		/// opacity, fontdelta or switchwidth, or ends in hatchfactor, are not copied at all. Frame
		/// count and delay are copied unscaled. Other integers are multiplied and rounded, e.g. 8
		/// at 1.5 becomes 12. Values of other types are skipped. Add throws if a key already exists
		/// here.
		/// </summary>
		internal void GeneratesScaledProperties(SkinProperties prop, float scaleFactor) { 
			foreach(object key in prop.CustomProperties.Keys) {
				object val = prop.CustomProperties[key];
				if(val is Int32) {
					string keyName = key.ToString();
					var keyNameLwr = keyName.ToLowerInvariant();
					if(keyNameLwr.Contains("alpha") || keyNameLwr.Contains("color") || keyNameLwr.Contains("opacity") || keyNameLwr.Contains("fontdelta") || keyNameLwr.Contains("switchwidth") || keyNameLwr.EndsWith("hatchfactor", System.StringComparison.Ordinal)) continue;
					if(keyName.Equals(CommonSkins.OptFrameCount, StringComparison.Ordinal) || keyName.Equals(CommonSkins.OptFrameDelay, StringComparison.Ordinal)) 
						CustomProperties.Add(key, (int)val);
					else
						CustomProperties.Add(key, ScaleUtils.Round((int)val * scaleFactor));
				}
				// Padding edges are converted to a Padding, scaled and wrapped in a new
				// SkinPaddingEdges.
				if(val is SkinPaddingEdges) CustomProperties.Add(key, new SkinPaddingEdges(ScaleUtils.ScalePadding(((SkinPaddingEdges)val).ToPadding(), scaleFactor)));
			}
		}
		/// <summary>
		/// Checks this layer and only the immediate OriginalProperties.
		/// </summary>
		public virtual bool ContainsProperty(object key) {
			if(CustomProperties.ContainsKey(key)) return true;
			return OriginalProperties != null && OriginalProperties.CustomProperties.ContainsKey(key);
		}
		/// <summary>
		/// Falls back through the OriginalProperties chain when no owner was set here.
		/// </summary>
		public Skin Owner { 
			get {
			if(owner != null) return owner;
			if(OriginalProperties != null) return OriginalProperties.Owner;
				return null;
			}
		}
		internal void SetOwner(Skin skin) { 
			this.owner = skin;
		}
		public SkinPaddingEdges GetPadding(string name, SkinPaddingEdges defaultPadding) {
			object obj = this[name];
			if(obj == null) return defaultPadding;
			return (SkinPaddingEdges)obj;
		}
		protected Color ConvertColor(Color color) {
			if(suppressConvertColor > 0) return color;
			if(Owner != null) return Owner.ConvertColorByBaseColor(color);
			return color;
		}
		/// <summary>
		/// A missing value gives the converted default. A system color goes to Owner.GetSystemColor
		/// without base conversion, but only when an owner exists; otherwise ConvertColor returns
		/// it unchanged.
		/// </summary>
		public Color GetColor(string name, Color defaultColor) {
			object obj = this[name];
			if(obj == null) return ConvertColor(defaultColor);
			Color color = (Color)obj;
			if(Owner != null && color.IsSystemColor) return Owner.GetSystemColor(color);
			return ConvertColor((Color)obj);
		}
		public Color GetColor(string name) {
			return GetColor(name, Color.Empty);
		}
		/// <summary>
		/// Returns the stored color without base-color conversion; finally keeps the counter
		/// balanced if the cast throws.
		/// </summary>
		protected internal Color GetColorCore(string name) {
			try {
				suppressConvertColor ++;
				return GetColor(name, Color.Empty);
			}
			finally {
				suppressConvertColor --;
			}
		}
		/// <summary>
		/// A missing value gives an empty string; a non-string value makes the cast throw.
		/// </summary>
		public string GetString(string name) {
			object obj = this[name];
			if(obj == null) return string.Empty;
			return (string)obj;
		}
		public bool GetBoolean(string name, bool defaultValue) {
			object obj = this[name];
			if(obj == null) return defaultValue;
			return (bool)obj;
		}
		public bool GetBoolean(string name) { return GetBoolean(name, false); }
		public int GetInteger(string name, int defaultValue){
			object obj = this[name];
			if(obj == null) return defaultValue;
			return (int)obj;
		}
		public int GetInteger(string name) {
			return GetInteger(name, 0);
		}
		/// <summary>
		/// Unboxing requires a boxed float; a stored int throws InvalidCastException.
		/// </summary>
		public float GetFloat(string name) {
			object obj = this[name];
			if(obj == null) return 0;
			return (float)obj;
		}
		/// <summary>
		/// ScaleUtils.Round is applied to the scale factor itself before the value is scaled.
		/// </summary>
		public int GetRoundScaledInteger(string name, float scaleFactor) {
			return ScaleUtils.ScaleValue(GetInteger(name, 0), scaleFactor: ScaleUtils.Round(scaleFactor));
		}
		public int GetRoundScaledInteger(string name, int defaultValue, float scaleFactor) {
			return ScaleUtils.ScaleValue(GetInteger(name, defaultValue), scaleFactor: ScaleUtils.Round(scaleFactor));
		}
		/// <summary>
		/// Unlike the overload above, the default is returned without scaling.
		/// </summary>
		public int GetRoundScaledIntegerOrDefault(string name, int defaultValue, float scaleFactor) {
			object obj = this[name];
			if(obj == null) return defaultValue;
			return ScaleUtils.ScaleValue((int)obj, scaleFactor: ScaleUtils.Round(scaleFactor));
		}
		/// <summary>
		/// Goes through the indexer, so it writes only to this layer.
		/// </summary>
		protected internal override void SetProperty(object name, object val) {
			this[name] = val;
			SkinCounters.SkinCustomPropertiesSetPropertyCounter ++;
		}			
		protected internal SkinProperties OriginalProperties { get; set; }
		/// <summary>
		/// Removes the key from this layer and from the immediate OriginalProperties only; deeper
		/// layers keep it.
		/// </summary>
		public void RemoveProperty(object name) {
			if(OriginalProperties != null)
				OriginalProperties.CustomProperties.Remove(name);
			CustomProperties.Remove(name);
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearCustomProperties() {
			if(customPropertiesHash != null) customPropertiesHash.Clear();
		}
	}
}
