/*
 * Acts as the strip that contains resource tab headers, painted with the tab area skin element and
 * never raising custom draw. Hit testing gives the tabs priority inside the area's own hit bounds,
 * then reports the area itself. Disposing also disposes and releases every tab in HeaderTabs.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing.Headers.Native;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraScheduler.Drawing {
	public class TabArea : SchedulerHeader {
		/// <summary>
		/// A clone made by CreateCloneInstance starts with a new, empty list.
		/// </summary>
		public List<SchedulerHeaderTab> HeaderTabs { get; set; } = new List<SchedulerHeaderTab>();
		public TabArea(BaseHeaderAppearance appearance) : base(appearance) {}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.TabArea; } }
		public override SchedulerHeaderPreliminaryLayoutResult CalculateHeaderPreliminaryLayout(GraphicsCache cache, SchedulerHeaderPainter painter) {
			return base.CalculateHeaderPreliminaryLayout(cache, painter);
		}
		/// <summary>
		/// Tabs are tested in list order and the first non-None hit wins. A point inside the area
		/// but on no tab returns an area hit chained to nextHitInfo, and a point outside returns
		/// nextHitInfo unchanged.
		/// </summary>
		public override SchedulerHitInfo CalculateHitInfo(Point pt, SchedulerHitInfo nextHitInfo) {
			if (HitTestBounds.Contains(pt)) {
				foreach (SchedulerHeaderTab item in HeaderTabs) {
					SchedulerHitInfo info = item.CalculateHitInfo(pt, SchedulerHitInfo.None);
					if (info.HitTest != SchedulerHitTest.None)
						return info;
				}
				return new SchedulerHitInfo(this, HitTestType, nextHitInfo);
			}
			return nextHitInfo;
		}
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return SchedulerSkins.SkinTabArea;
		}
		protected internal override SchedulerHeaderPreliminaryLayoutResult CreatePreliminaryLayoutResultObject() {
			return new TabAreaPreliminaryLayoutResult();
		}
		protected internal override SchedulerHeaderContentLayoutCalculator CreateContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			// The cast relies on CreatePreliminaryLayoutResultObject having produced a
			// TabAreaPreliminaryLayoutResult.
			return new TabAreaContentLayoutCalculator(this, (TabAreaPreliminaryLayoutResult)preliminaryResult);
		}
		/// <summary>
		/// Always returns false without raising the event, so default drawing is used.
		/// </summary>
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			return false;
		}
		protected override void CalculateHeaderAppearances(SchedulerHeaderPainter painter) {
			SetAppearanceParameters(painter, Appearance.HeaderCaption, SchedulerSkins.SkinTabArea);
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new TabArea(Appearance);
		}
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			// Nulling the list after clearing it lets the null check skip this block on a repeated
			// Dispose.
			if (HeaderTabs != null) {
				HeaderTabs.ForEach(x => {
					x.Dispose();
				});
				HeaderTabs.Clear();
				HeaderTabs = null;
			}
		}
	}

}
