/*
 * Stores a skin's elements by name in a Hashtable that is created on first use. When the skin's
 * own table has no entry for a name, the indexer falls back to the same-named element of a
 * template skin fetched through SkinManager.Default. GetElement, Values and enumeration see only
 * the skin's own table, and enumeration yields the Hashtable's DictionaryEntry items.
 */
using System.Collections;
using System.ComponentModel;
namespace DevExpress.Skins {
	public class SkinElements : IEnumerable {
		Hashtable elements;
		public SkinElements(Skin skin) {
			this.Skin = skin;
		}
		public Skin Skin { get; private set; }
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public Hashtable Elements {
			get {
				if (elements == null) elements = new Hashtable();
				return elements;
			}
		}
		public SkinElement this[string name] {
			get {
				SkinElement element = (SkinElement)Elements[name];
				if(element != null) return element;
				// There is no fallback without a container and a template. There is also none when
				// this skin is the template itself or is embedded, which stops the lookup from
				// resolving back to the same skin.
				if(Skin.Container == null || string.IsNullOrEmpty(Skin.Container.Template)) return null;
				if(Skin.Container.SkinName == TemplateName) return null;
				if(Skin.Container.IsEmbedded) return null;
				Skin templateSkin = SkinManager.Default.GetSkin(Skin.ProductId, GetSkinProvider(TemplateName));
				// The skin that is found is rejected if it is this skin or if its container is not
				// named as the template.
				if(templateSkin == null || templateSkin == this.Skin || templateSkin.Container.SkinName != TemplateName) return null;
				return templateSkin.Elements[name];
			}
			// The setter writes only to the own table and replaces any existing entry.
			set { Elements[name] = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public SkinElement GetElement(string elementName) {
			return (SkinElement)Elements[elementName];
		}
		protected string TemplateName {
			get {
				// Returns the container's template when it is set, and otherwise the manager's
				// default skin name.
				if(!string.IsNullOrEmpty(Skin.Container.Template)) return Skin.Container.Template;
				return SkinManager.DefaultSkinName;
			}
		}
		public ICollection Values {
			get { return Elements.Values; }
		}
		public void Add(object key, object value) {
			// Hashtable.Add throws on a duplicate key, whereas the indexer setter overwrites.
			Elements.Add(key, value);
		}
		public void Remove(object key) {
			Elements.Remove(key);
		}
		#region IEnumerable Members
		ISkinProvider GetSkinProvider(string name) {
			return SkinProviderHelper.GetSkinProvider(name);
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return new SkinElementsEnumerator(this);
		}
		class SkinElementsEnumerator : IEnumerator {
			public SkinElementsEnumerator(SkinElements elements) {
				Elements = elements;
				Enumerator = Elements.Elements.GetEnumerator();
			}
			SkinElements Elements { get; set; }
			IEnumerator Enumerator { get; set; }
			object IEnumerator.Current {
				get { return Enumerator.Current; }
			}
			bool IEnumerator.MoveNext() {
				return Enumerator.MoveNext();
			}
			void IEnumerator.Reset() {
				Enumerator.Reset();
			}
		}
		#endregion
	}
}
