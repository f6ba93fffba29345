/*
 * Keeps a capped list of animation records together with a per-object index, in which each
 * animated object maps either straight to its one record or to a nested table of records keyed by
 * animation id. Adding past the cap evicts the oldest record. The insert and remove hooks keep the
 * index in step with the list, and records removed one at a time are disposed.
 */
using System;
using System.Collections;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Utils.Drawing.Animation {
	public class AnimationInfoCollection : CollectionBase {
		Hashtable hash = new Hashtable();
		public int Add(BaseAnimationInfo animInfo) {
			// At the cap the record at index 0, the oldest, is dropped; if it has not finished,
			// its final frame is forced and its end event is raised so listeners still see it
			// complete.
			if(List.Count >= XtraAnimator.MaxAnimationCount) {
				BaseAnimationInfo baseInfo = this[0];
				if(!baseInfo.IsFinalFrameDrawn) {
					baseInfo.ForceLastFrameStep();
					baseInfo.RaiseOnEndAnimation();
				}
				RemoveAt(0);
			}
			return List.Add(animInfo);
		}
		public int GetAnimationsCountByObject(ISupportXtraAnimation animObj) {
			object o = hash[animObj];
			if(o is BaseAnimationInfo) return 1;
			if(o is HashInfo) return ((HashInfo)o).Hash.Count;
			return 0;
		}
		public BaseAnimationInfo this[int index] { get { return List[index] as BaseAnimationInfo; }	}
		public void Remove(BaseAnimationInfo animInfo) {
			if(List.Contains(animInfo)) List.Remove(animInfo);
		}
		public void Remove(ISupportXtraAnimation animObj, object animId) {
			BaseAnimationInfo info = this[animObj, animId];
			if(info != null) Remove(info);
		}
		/// <summary>
		/// Clearing the index first means each RemoveAt below finds no entry and only disposes the
		/// record.
		/// </summary>
		public void Remove(ISupportXtraAnimation animObj) {
			hash.Remove(animObj);
			for(int i = Count - 1; i >= 0; i--) {
				if(this[i].AnimatedObject == animObj) RemoveAt(i);
			}
		}
		public BaseAnimationInfo this[ISupportXtraAnimation animObj, object animId] { 
			get {
				if(animObj == null) return null;
				object o = hash[animObj];
				if(o is BaseAnimationInfo) {
					BaseAnimationInfo info = o as BaseAnimationInfo;
					// A single indexed record matches only when its id equals animId;
					// object.Equals also lets two null ids match.
					return object.Equals(info.AnimationId, animId) ? info : null;
				}
				HashInfo super = o as HashInfo;
				if(super != null) return super[animId];
				return null;
			}
		}
		public int Find(ISupportXtraAnimation animObj, object animId) {
			if(animObj == null) return -1;
			// Scanning from the end returns the most recently added match.
			for(int i = List.Count - 1; i >= 0; i--) {
				BaseAnimationInfo info = this[i];
				if(info.AnimatedObject == animObj && info.AnimationId == animId) return i;
			}
			return -1;
		}
		protected override void OnInsertComplete(int index, object value) {
			base.OnInsertComplete (index, value);
			BaseAnimationInfo info = (BaseAnimationInfo) value;
			object o = hash[info.AnimatedObject];
			if(o == null) {
				hash[info.AnimatedObject] = info;
			}
			else {
				if(o is BaseAnimationInfo) {
					BaseAnimationInfo prevInfo = o as BaseAnimationInfo;
					// A null id on either side means one animation per object, so the new record
					// replaces the old. The old one is removed before the index is set, because
					// its removal hook deletes whatever entry the object has.
					if(info.AnimationId == null || prevInfo.AnimationId == null) {
						Remove(prevInfo);
						hash[info.AnimatedObject] = info;
					}else {
						hash[info.AnimatedObject] = new HashInfo(prevInfo, info);
					}
				}
				else {
					HashInfo h = o as HashInfo;
					// With a table already present, a record with a null id is listed but not
					// indexed.
					if(info.AnimationId != null) h.Hash[info.AnimationId] = info;
				}
			}
		}
		protected override void OnRemoveComplete(int index, object value) {
			base.OnRemoveComplete (index, value);
			BaseAnimationInfo info = (BaseAnimationInfo)value;
			object o = hash[info.AnimatedObject];
			// No index entry, for example after Remove(animObj) cleared it, so there is only
			// disposal left to do.
			if(o == null) {
				info.Dispose();
				return;
			}
			if(o is BaseAnimationInfo) hash.Remove(info.AnimatedObject);
			else {
				HashInfo h = o as HashInfo;
				// Remove returns the last remaining record when one is left, so the entry
				// collapses back to the single form; with ids A and B, removing A leaves B as the
				// direct entry.
				hash[info.AnimatedObject] = h.Remove(info.AnimationId);
			}
			info.Dispose();
		}
		sealed class HashInfo {
			Hashtable hash = new Hashtable();
			/// <summary>
			/// Built only when both ids are non-null.
			/// </summary>
			public HashInfo(BaseAnimationInfo info1, BaseAnimationInfo info2) {
				hash[info1.AnimationId] = info1;
				hash[info2.AnimationId] = info2;
			}
			public Hashtable Hash { get { return hash; }}
			public BaseAnimationInfo this[object animationId] {
				get {
					return Hash[animationId] as BaseAnimationInfo;
				}
			}
			public object Remove(object animationId) {
				Hash.Remove(animationId);
				if(Hash.Count < 2 && Hash.Count > 0) {
					IEnumerator en = Hash.Values.GetEnumerator();
					en.MoveNext();
					return en.Current;
				}
				return this;
			}
		}
		internal void CleanUpForNonUIThread() {
			object[] objs = new object[hash.Count];
			hash.CopyTo(objs, 0);
			// CollectionBase.Clear does not call OnRemoveComplete, so the records are not disposed
			// here.
			Clear();
			hash.Clear();
			for(int i = 0; i < objs.Length; i++) {
				HashInfo info = objs[i] as HashInfo;
				if(info != null) {
					info.Hash.Clear();
				}
			}
		}
	}
}
