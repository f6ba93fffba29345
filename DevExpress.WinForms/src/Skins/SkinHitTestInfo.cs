/*
 * Serializable pair of a skin element name and product id, shown by ToString as the name.
 */
using System;

namespace DevExpress.Skins {
	[Serializable]
	public class SkinHitTestInfo {
		public SkinHitTestInfo() { }
		public string ElementName { get; set; }
		public SkinProductId ProductId { get; set; }
		public override string ToString() {
			return ElementName;
		}
	}
}
