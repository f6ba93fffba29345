/*
 * Keeps skin containers in a list plus a hash keyed by skin name, which the insert and remove
 * hooks keep in step with the list. Add skips a container whose name is already present, and name
 * lookups go through the hash. Removing by container object leaves embedded containers in place,
 * while removing by name does not check that.
 */
namespace DevExpress.Skins {
	using System.Collections;

	public class SkinContainerCollection : CollectionBase {
		Hashtable nameHash;
		protected Hashtable NameHash {
			get {
				if(nameHash == null) {
					nameHash = new Hashtable();
				}
				return nameHash;
			}
		}
		protected internal void Add(SkinContainer skinContainer) {
			// An existing name makes Add a silent no-op, so the first container registered under a
			// name is kept.
			if(this[skinContainer.SkinName] != null) return;
			this.List.Add(skinContainer);
		}
		protected internal void Remove(string skinName) {
			SkinContainer ctn = this[skinName];
			if(ctn != null) this.List.Remove(ctn);
		}
		public void Remove(SkinContainer container) {
			if(container == null || container.IsEmbedded) return;
			this.List.Remove(container);
		}
		public SkinContainer this[int index] {
			get {
				return (SkinContainer)List[index];
			}
		}
		public SkinContainer this[string name] {
			get {
				if(Count == 0) return null;
				return (SkinContainer)NameHash[name];
			}
		}
		protected override void OnInsertComplete(int position, object item) {
			SkinContainer ctn = (SkinContainer)item;
			NameHash[ctn.SkinName] = ctn;
		}
		protected override void OnRemoveComplete(int position, object item) {
			SkinContainer ctn = (SkinContainer)item;
			// The key is set to null rather than deleted, so a later name lookup returns null.
			NameHash[ctn.SkinName] = null;
		}
		protected override void OnClear() {
			NameHash.Clear();
			InnerList.Clear();
		}
	}
}
