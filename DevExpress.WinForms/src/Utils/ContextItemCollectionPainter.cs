/*
 * Paints a context item collection in two layers, the coloured panels first and then the items on
 * top of them. Before painting, the view info is calculated if it is not ready, and nothing is
 * drawn when it holds no items.
 */
using System.Drawing;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
namespace DevExpress.Utils {
	public class ContextItemCollectionPainter {
		public ContextItemCollectionPainter() {
		}
		/// <summary>
		/// Panels are filled in this fixed order, so where bounds overlap, a later panel covers an
		/// earlier one.
		/// </summary>
		public virtual void DrawPanels(ContextItemCollectionInfoArgs info) {
			ContextItemCollectionViewInfo vi = info.ViewInfo;
			DrawPanel(info, vi.TopPanelBounds, vi.GetPanelColor(ContextItemPanel.Top));
			DrawPanel(info, vi.BottomPanelBounds, vi.GetPanelColor(ContextItemPanel.Bottom));
			DrawPanel(info, vi.CenterPanelBounds, vi.GetPanelColor(ContextItemPanel.Center));
			DrawPanel(info, vi.NearPanelBounds, vi.GetPanelColor(ContextItemPanel.Left));
			DrawPanel(info, vi.FarPanelBounds, vi.GetPanelColor(ContextItemPanel.Right));
		}
		protected virtual bool ShouldDrawPanel(Color color) {
			// A colour with alpha 0 is fully transparent, so its fill is skipped.
			return color.A != 0;
		}
		protected void DrawPanel(ContextItemCollectionInfoArgs info, Rectangle rectangle, Color color) {
			if(!ShouldDrawPanel(color)) return;
			DrawPanelCore(info, rectangle, color);
		}
		protected virtual void DrawPanelCore(ContextItemCollectionInfoArgs info, Rectangle rectangle, Color color) {
			info.Cache.FillRectangle(info.Cache.GetSolidBrush(color), rectangle);
		}
		public virtual void Draw(ContextItemCollectionInfoArgs info) {
			CheckViewInfo(info);
			if(info.ViewInfo.Items.Count == 0) {
				return;
			}
			DrawPanels(info);
			DrawContextItems(info);
		}
		private void CheckViewInfo(ContextItemCollectionInfoArgs info) {
			if(!info.ViewInfo.IsReady) {
				info.ViewInfo.CalcItems();
			}
		}
		protected virtual void DrawContextItems(ContextItemCollectionInfoArgs info) {
			List<ContextItemViewInfo> items;
			// With no animation and no auto items, or once the animation is stopped, only items
			// with Visible visibility are taken; otherwise every item is taken and filtered below.
			if(info.ViewInfo.Options.GetAnimationType() == ContextAnimationType.None && !info.ViewInfo.ShouldShowAutoItems 
				|| info.ViewInfo.StopAnimation)
				items = info.ViewInfo.GetViewInfosByVisibility(ContextItemVisibility.Visible);
			else 
				items = info.ViewInfo.Items;
			for(int i = 0; i < items.Count; i++) {
				if(items[i].GetActualVisibility() == ContextItemVisibility.Hidden) continue;
				// Auto items are left out when the caller asks to suppress them, for example so
				// they do not appear before their animation.
				if(items[i].GetActualVisibility() == ContextItemVisibility.Auto && info.SuppressDrawAutoItems) continue;
				items[i].Painter.DrawItem(info);
			}
		}
	}
}
