/*
 * Declares a single enum of week-numbering rules for the editors namespace.
 */
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing.Design;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Design;
using System.ComponentModel.Design;
using DevExpress.XtraEditors.ListControls;
using DevExpress.Accessibility;
using DevExpress.XtraEditors.Accessibility;
using DevExpress.Utils.Text;
namespace DevExpress.XtraEditors.Controls {
	/// <summary>
	/// Default is pinned to -1, so FirstDay, FirstFullWeek and FirstFourDayWeek take 0, 1 and 2,
	/// the same values as the like-named System.Globalization.CalendarWeekRule members.
	/// </summary>
	public enum WeekNumberRule { Default = -1, FirstDay, FirstFullWeek, FirstFourDayWeek };
}
