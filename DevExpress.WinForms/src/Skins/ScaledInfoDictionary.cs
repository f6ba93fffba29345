/*
 * Caches skin element info per DPI scale factor and builds missing entries on demand. Get returns
 * the cached entry or builds one under syncObj. GenerateInfo first makes sure the rounded factor
 * has an entry, then scales from the nearest cached entry chosen by FindOptimalInfo, or from the
 * element's own Info when none fits. Refresh rebuilds an entry that holds images, and Copy fills
 * the dictionary with deep copies tied to another element.
 */
using System;
using DevExpress.Utils;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Skins.Info;
namespace DevExpress.Skins {
	public class ScaledInfoDictionary : Dictionary<float, SkinBuilderElementInfo> {
		readonly object syncObj = new object();
		public ScaledInfoDictionary() : base() {
			SkinCounters.ScaledInfoDictionaryCounter++;
		}
		/// <summary>
		/// One call can add two keys, because GenerateInfo may first insert the rounded factor's
		/// entry. Building inside the lock means concurrent callers asking for one factor build it
		/// once.
		/// </summary>
		public SkinBuilderElementInfo Get(float factor, SkinElement element) {
			lock(syncObj) {
				if(!this.TryGetValue(factor, out SkinBuilderElementInfo info)) {
					info = GenerateInfo(factor, element);
					Add(factor, info);
				}
				return this[factor];
			}
		}
		internal void Refresh(float scaleFactor, SkinElement element, bool useDefaultDPIToGenerate = false) {
			lock(syncObj) {
				SkinBuilderElementInfo info = Values.FirstOrDefault(i => i.ScaleFactor == scaleFactor);
				if(info == null) return;
				if((info.ImageCore != null && info.ImageCore.Image != null) ||
					(info.GlyphCore != null && info.GlyphCore.Image != null)) {
					Remove(info.ScaleFactor);
					element.ForceAllowScaleImages = true;
					Add(scaleFactor, GenerateInfo(scaleFactor, element, useDefaultDPIToGenerate));
					element.ForceAllowScaleImages = null;
				}
			}
		}
		/// <summary>
		/// Whole-number factors get null, so GenerateInfo falls back to the element's base Info.
		/// Otherwise the cached entry with the largest factor not above the request wins. At or
		/// above 1.5 plus ScaleUtils.RoundingConstant, an entry closer by absolute distance may be
		/// picked instead, even one above the request.
		/// </summary>
		SkinBuilderElementInfo FindOptimalInfo(float scaleFactor) {
			SkinBuilderElementInfo optimal = null;
			int rounded = ScaleUtils.Round(scaleFactor);
			if(scaleFactor == rounded) return null;
			float minValue = 100;
			lock(syncObj) {
				foreach(SkinBuilderElementInfo info in Values) {
					float s = Math.Abs(info.ScaleFactor - scaleFactor);
					if(scaleFactor >= 1.5f + ScaleUtils.RoundingConstant && s < minValue) {
						optimal = info;
						minValue = s;
					}
					if(info.ScaleFactor <= scaleFactor) {
						if(optimal == null || info.ScaleFactor > optimal.ScaleFactor) {
							optimal = info;
							minValue = s;
						}
					}
				}
			}
			return optimal;
		}
		internal SkinBuilderElementInfo GenerateInfo(float scaleFactor, SkinElement element, bool useDefaultDPIToGenerate = false) {
			if(!useDefaultDPIToGenerate)
				GenerateOptimalScaledInfoIfNeed(scaleFactor, element);
			SkinBuilderElementInfo optimalInfo = useDefaultDPIToGenerate ? null : FindOptimalInfo(scaleFactor);
			if(optimalInfo == null || useDefaultDPIToGenerate)
				optimalInfo = element.Info;
			var result = GenerateScaledInfoCore(scaleFactor, element, optimalInfo, scaleFactor == (int)scaleFactor);
			return result;
		}
		/// <summary>
		/// Skipped when the rounded factor already has an entry, when it is 1, or when the request
		/// is itself whole. The Add takes no lock of its own; Get and Refresh reach this through
		/// GenerateInfo while holding syncObj.
		/// </summary>
		void GenerateOptimalScaledInfoIfNeed(float scaleFactor, SkinElement element) {
			float roundedScaleFactor = ScaleUtils.Round(scaleFactor);
			if(!ContainsKey(roundedScaleFactor) && roundedScaleFactor != 1 && scaleFactor != (int)scaleFactor)
				Add(roundedScaleFactor, GenerateScaledInfoCore(roundedScaleFactor, element, element.Info, true));
		}
		static SkinBuilderElementInfo GenerateScaledInfoCore(float scaleFactor, SkinElement element, SkinBuilderElementInfo optimal, bool forceScaleImages) {
			SkinBuilderElementInfo scaledInfo;
			using(SafeForcedSkinElementDpiChange.Create(element, optimal.ScaleFactor, true)) {
				if(forceScaleImages)
					element.ForceAllowScaleImages = true;
				scaledInfo = optimal.GenerateInfo(scaleFactor, element.AllowScaleImages, true);
				if(forceScaleImages)
					element.ForceAllowScaleImages = null;
			}
			scaledInfo.Owner = element.Owner;
			scaledInfo.OwnerElement = element;
			return scaledInfo;
		}
		/// <summary>
		/// Dictionary.Add throws on a key that is already present, so the target must not hold any
		/// of the source's factors. Each copy points OriginalInfo at the new element's Info.
		/// </summary>
		internal void Copy(Dictionary<float, SkinBuilderElementInfo> source, SkinElement element) {
			lock(syncObj) {
				SkinCounters.ScaledInfoDictionaryCopyCounter++;
				foreach(var info in source.Values) {
					SkinBuilderElementInfo copy = info.DeepCopy();
					copy.OriginalInfo = element.Info;
					copy.OwnerElement = element;
					Add(info.ScaleFactor, copy);
				}
			}
		}
	}
}
