/*
 * Names three painting stages in order: Unpainted 0, Painting 1, Painted 2.
 */
namespace DevExpress.XtraScheduler.Drawing { 
	public enum AppointmentPaintingState {
		Unpainted,
		Painting,
		Painted
	}
} 
