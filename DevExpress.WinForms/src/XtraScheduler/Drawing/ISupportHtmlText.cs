/*
 * Declares a getter-only contract for HTML text options; it is internal, so only this assembly can
 * implement or use it.
 */
#region Using Directives

using System.Security.Permissions;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.Utils.Design;
using DevExpress.Utils;
#endregion

namespace DevExpress.XtraScheduler.Drawing {
	#region ISupportHtmlText
	internal interface ISupportHtmlText {
		object HtmlImages { get;}
		bool AllowHtmlText { get; }
		bool AllowPartiallyVisibleTextRows { get; }
	}
	#endregion
}
