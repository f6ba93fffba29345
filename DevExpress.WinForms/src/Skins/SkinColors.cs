/*
 * Resolves named skin colors through layers: each SkinColors has its own table and may fall back
 * to an OriginalColors instance, which is searched the same way in turn. The public lookups return
 * the given default, or black, when no layer has a table at all; otherwise they pass into
 * GetColorCore. GetColorCore resolves a system color through the owning Skin. Any other color,
 * including a default used for a missing entry, goes through the Skin's base-color conversion
 * unless its name is listed in RestrictedColors.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using DevExpress.Skins.Info;
using DevExpress.Utils.Design;
using System.ComponentModel.Design;
using DevExpress.Utils;

namespace DevExpress.Skins {
	public class SkinColors : SkinCustomProperties {
		/// <summary>
		/// Created on first read; only the keys of its table matter, and they mark names whose
		/// colors skip base-color conversion.
		/// </summary>
		SkinRestrictedColors restrictedColors;
		Skin owner;
		public SkinColors(Skin owner) {
			this.owner = owner;
			SkinCounters.SkinColorsCounter ++;
		}
		public override void Clone(SkinCustomProperties source) {
			base.Clone(source);
			SkinCounters.SkinColorsCloneCounter ++;			
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public SkinRestrictedColors RestrictedColors {
			get {
				if(restrictedColors == null) restrictedColors = new SkinRestrictedColors();
				return restrictedColors; 
			}
		}
		[Browsable(false)]
		public Skin Owner { get { return owner; } }
		/// <summary>
		/// Uses the first name that resolves in any layer: for names {A, B} with only B set, B's
		/// color is returned. If none resolve, the default is returned without conversion, unlike
		/// the single-name overloads.
		/// </summary>
		public Color GetColor(object[] names, Color defaultColor) {
			if(ColorsHashtableIsNull) return defaultColor;
			object name = null;
			for(int i = 0; i < names.Length; i++) {
				if(GetObjectFromColorsHashtable(names[i]) != null) {
					name = names[i];
					break;
				}
			}
			if(name == null) return defaultColor;
			return GetColorCore(name, GetObjectFromColorsHashtable(name), defaultColor);
		}
		/// <summary>
		/// The restriction check uses name when it resolves and defaultName otherwise, including
		/// when neither resolves.
		/// </summary>
		public Color GetColor(object name, object defaultName, Color defaultColor) {
			if(ColorsHashtableIsNull) return defaultColor;
			bool hasColor = GetObjectFromColorsHashtable(name) != null;
			return GetColorCore(hasColor ? name : defaultName, GetObjectFromColorsHashtable(name) ?? GetObjectFromColorsHashtable(defaultName), defaultColor);
		}
		public Color GetColor(object name, Color defaultColor) {
			if(ColorsHashtableIsNull) return defaultColor;
			return GetColorCore(name, GetObjectFromColorsHashtable(name), defaultColor);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Color GetPrimaryColor(object name, Color defaultColor) {
			if(ColorsHashtableIsNull) return defaultColor;
			return GetColorCore(name, GetObjectFromColorsHashtable(name), defaultColor, true);
		}
		Color GetColorCore(object name, object obj, Color defaultColor) {
			bool isRestricted = RestrictedColors.CustomProperties.Contains(name);
			return GetColorCore(name, obj, defaultColor, isRestricted);
		}
		Color GetColorCore(object name, object obj, Color defaultColor, bool isRestricted) {
			return GetColorCore(name, obj, defaultColor, isRestricted, false);
		}
		/// <summary>
		/// useAltSvgColor only affects the system-color path.
		/// </summary>
		Color GetColorCore(object name, object obj, Color defaultColor, bool isRestricted, bool useAltSvgColor) {
			if(obj == null) {
				if(!isRestricted) return Owner.ConvertColorByBaseColor(defaultColor);
				return defaultColor;
			}
			// Unboxing cast: a stored value that is not a Color throws InvalidCastException.
			Color clr = (Color)obj;
			if(clr.IsSystemColor) {
				return Owner.GetSystemColorCore(clr, false, useAltSvgColor);
			}
			if(!isRestricted) return Owner.ConvertColorByBaseColor(clr);
			return clr;
		}
		public Color GetColor(object name) {
			return GetColor(name, Color.Black);
		}
		public Color GetColor(object name, bool useAltSvgColor) {
			if(ColorsHashtableIsNull) return Color.Black;
			return GetColorCore(name, GetObjectFromColorsHashtable(name), Color.Black, RestrictedColors.CustomProperties.Contains(name), useAltSvgColor);
		}
		/// <summary>
		/// The setter writes only to this layer, while the getter reads through the fallback layers
		/// and defaults to black.
		/// </summary>
		public Color this[object name] { 
			get { return GetColor(name); } 
			set { CustomProperties[name] = value; }
		}
		/// <summary>
		/// Looks only at this layer and the immediate OriginalColors, not further down the chain.
		/// Reading CustomProperties allocates an empty table, after which ColorsHashtableIsNull is
		/// false for this instance.
		/// </summary>
		public bool Contains(string name) { 
			if(CustomProperties.ContainsKey(name)) return true;
			return OriginalColors != null && OriginalColors.CustomProperties.ContainsKey(name); 
		}	   
		protected internal override void SetProperty(object name, object val) {
			CustomProperties[name] = val;
			SkinCounters.SkinCustomPropertiesSetPropertyCounter ++;
		}
		/// <summary>
		/// True only when this layer has no table and, recursively, no fallback layer has one
		/// either.
		/// </summary>
		private bool ColorsHashtableIsNull {
			get {
				if(customPropertiesHash != null) return false;
				return OriginalColors == null || OriginalColors.ColorsHashtableIsNull;
			}
		}
		/// <summary>
		/// Reads the raw field with ?. so a lookup never allocates a table; returns the first
		/// non-null value found walking down the chain.
		/// </summary>
		private object GetObjectFromColorsHashtable(object key) {
			object color = customPropertiesHash?[key];
			if(color != null)
				return color;
			return OriginalColors != null ? OriginalColors.GetObjectFromColorsHashtable(key) : null;
		}		
		protected internal SkinColors OriginalColors { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearCustomProperties() {
			if(customPropertiesHash != null) customPropertiesHash.Clear();
		}
	}
	public class SkinRestrictedColors : SkinCustomProperties {
		public SkinRestrictedColors() {
			SkinCounters.SkinRestrictedColorsCounter ++;
		}
		public override void Clone(SkinCustomProperties source) {
			base.Clone(source);
			SkinCounters.SkinRestrictedColorsCloneCounter ++;			
		}
		protected internal override void SetProperty(object name, object val) {
			CustomProperties[name] = val;
			SkinCounters.SkinCustomPropertiesSetPropertyCounter ++;
		}
	}
}
