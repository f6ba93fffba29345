/*
 * Declares an internal contract that supplies a tab painter and seven integer tab options,
 * covering row indents and the grow amounts for headers and selected headers.
 */
#region Using Directives

using DevExpress.XtraScheduler.Drawing;

#endregion

namespace DevExpress.XtraScheduler.Internal {
	#region ITabPainterContainer
	internal interface ITabPainterContainer {
		SchedulerHeaderPainter TabPainter { get; }
		int OptTabRowIndentNear { get; }
		int OptTabRowIndentFar { get; }
		int OptTabSelectedHeaderDownGrow { get; }
		int OptTabSelectedHeaderUpGrow { get; }
		int OptTabSelectedHeaderHGrow { get; }
		int OptTabHeaderDownGrow { get; }
		int OptTabHeaderHGrow { get; }
	}
	#endregion
}
