namespace DevExpress.XtraScheduler.Reporting {
	/// <summary>
	/// Has no members; only the type itself locates the scheduler reporting's embedded resources.
	/// </summary>
	public class ResFinder {
	}
}
