/*
 * Merges the appointment view infos of every layer into a new collection in layer order; with no
 * layers, the collection is empty.
 */
using DevExpress.Utils;

namespace DevExpress.XtraScheduler.Drawing {
	#region CellsLayerInfos
	public class CellsLayerInfos : DXCollection<CellsLayerInfoBase> {
		public AppointmentIntermediateViewInfoCollection GetAppointmentViewInfos() {
			AppointmentIntermediateViewInfoCollection result = new AppointmentIntermediateViewInfoCollection();
			int count = Count;
			for (int i = 0; i < count; i++)
				result.AddRange(this[i].AppointmentViewInfos);
			return result;
		}
	}
	#endregion
}
