/*
 * Event data for skin hit tests; HitElements starts as null.
 */
using System;
using System.Collections.Generic;
namespace DevExpress.Skins {
	[Serializable]
	public class SkinHitTestEventArgs : EventArgs {
		public List<SkinHitTestInfo> HitElements { get; set; }
	}
}
