/*
 * Keeps the script text a report designer attaches to six events of a time cells control. Each
 * property is a plain get and set over its own private string field, and the attributes on it tell
 * the designer to show it in the property grid, open the script editor for it and include it in
 * layout serialization. The class holds no logic of its own; it only stores strings for other code
 * to read.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Native;
using DevExpress.Utils.Serializing;

namespace DevExpress.XtraScheduler.Reporting {
	/// <summary>
	/// Holds report script text for the events of a time cells control. Each property is linked to
	/// the event of the same name through EventScript.
	/// </summary>
	[DXDisplayName(typeof(global::DevExpress.XtraScheduler.Reporting.ResFinder), "DevExpress.XtraScheduler.Reporting.TimeCellsControlBaseScripts")]
	public class TimeCellsControlBaseScripts : XRControlScripts {
		/// <summary>
		/// Every script defaults to an empty string, matching DefaultValue(""), so unset scripts
		/// are not serialized.
		/// </summary>
		string customDrawTimeCell = String.Empty;
		string customDrawAppointment = String.Empty;
		string customDrawAppointmentBackground = String.Empty;
		string initAppointmentDisplayText = String.Empty;
		string initAppointmentImages = String.Empty;
		string appointmentViewInfoCustomizing = string.Empty;
		/// <summary>
		/// The control is passed to the XRControlScripts base as given; this constructor adds no
		/// check of its own.
		/// </summary>
		public TimeCellsControlBaseScripts(XRControl control) : base(control) { }
		/// <summary>
		/// The editor is named by an assembly-qualified type string, so that type is resolved only
		/// by name when the designer needs it and is not referenced at compile time.
		/// NotifyParentProperty(true) tells the property grid that a change here also changes the
		/// parent scripts object.
		/// </summary>
		[
		Description(""),
		DXDisplayName(typeof(global::DevExpress.XtraScheduler.Reporting.ResFinder), "DevExpress.XtraScheduler.Reporting.TimeCellsControlBaseScripts.OnCustomDrawTimeCell"),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		DefaultValue(""), Editor("DevExpress.XtraReports.Design.ScriptEditor,DevExpress.XtraReports.v22.2.Extensions", typeof(System.Drawing.Design.UITypeEditor)), NotifyParentProperty(true),
		EventScript(typeof(TimeCellsControlBase), "CustomDrawTimeCell"),
		XtraSerializableProperty
		]
		public string OnCustomDrawTimeCell {
			get { return customDrawTimeCell; }
			// The value is stored as given, so a null stays null and does not equal the
			// empty-string DefaultValue.
			set { customDrawTimeCell = value; }
		}
		/// <summary>
		/// The event name is passed as a string, so renaming CustomDrawAppointment on
		/// TimeCellsControlBase would not be caught by the compiler and this link would stop
		/// matching.
		/// </summary>
		[
		DXDisplayName(typeof(global::DevExpress.XtraScheduler.Reporting.ResFinder), "DevExpress.XtraScheduler.Reporting.TimeCellsControlBaseScripts.OnCustomDrawAppointment"),
		Description(""),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		DefaultValue(""), Editor("DevExpress.XtraReports.Design.ScriptEditor,DevExpress.XtraReports.v22.2.Extensions", typeof(System.Drawing.Design.UITypeEditor)), NotifyParentProperty(true),
		EventScript(typeof(TimeCellsControlBase), "CustomDrawAppointment"),
		XtraSerializableProperty
		]
		public string OnCustomDrawAppointment {
			get { return customDrawAppointment; }
			set { customDrawAppointment = value; }
		}
		[
		DXDisplayName(typeof(global::DevExpress.XtraScheduler.Reporting.ResFinder), "DevExpress.XtraScheduler.Reporting.TimeCellsControlBaseScripts.OnCustomDrawAppointmentBackground"),
		Description(""),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		DefaultValue(""), Editor("DevExpress.XtraReports.Design.ScriptEditor,DevExpress.XtraReports.v22.2.Extensions", typeof(System.Drawing.Design.UITypeEditor)), NotifyParentProperty(true),
		EventScript(typeof(TimeCellsControlBase), "CustomDrawAppointmentBackground"),
		XtraSerializableProperty
		]
		public string OnCustomDrawAppointmentBackground {
			get { return customDrawAppointmentBackground; }
			set { customDrawAppointmentBackground = value; }
		}
		/// <summary>
		/// As in the other blocks, the property name after "On" repeats the event name, and the
		/// DXDisplayName key ends with the property name.
		/// </summary>
		[
		DXDisplayName(typeof(global::DevExpress.XtraScheduler.Reporting.ResFinder), "DevExpress.XtraScheduler.Reporting.TimeCellsControlBaseScripts.OnInitAppointmentDisplayText"),
		Description(""),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		DefaultValue(""), Editor("DevExpress.XtraReports.Design.ScriptEditor,DevExpress.XtraReports.v22.2.Extensions", typeof(System.Drawing.Design.UITypeEditor)), NotifyParentProperty(true),
		EventScript(typeof(TimeCellsControlBase), "InitAppointmentDisplayText"),
		XtraSerializableProperty
		]
		public string OnInitAppointmentDisplayText {
			get { return initAppointmentDisplayText; }
			set { initAppointmentDisplayText = value; }
		}
		[
		DXDisplayName(typeof(global::DevExpress.XtraScheduler.Reporting.ResFinder), "DevExpress.XtraScheduler.Reporting.TimeCellsControlBaseScripts.OnInitAppointmentImages"),
		Description(""),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		DefaultValue(""), Editor("DevExpress.XtraReports.Design.ScriptEditor,DevExpress.XtraReports.v22.2.Extensions", typeof(System.Drawing.Design.UITypeEditor)), NotifyParentProperty(true),
		EventScript(typeof(TimeCellsControlBase), "InitAppointmentImages"),
		XtraSerializableProperty
		]
		public string OnInitAppointmentImages {
			get { return initAppointmentImages; }
			set { initAppointmentImages = value; }
		}
		/// <summary>
		/// This last block follows the same pattern; another event script would need its own field,
		/// property and attribute block with its own EventScript name.
		/// </summary>
		[
		DXDisplayName(typeof(global::DevExpress.XtraScheduler.Reporting.ResFinder), "DevExpress.XtraScheduler.Reporting.TimeCellsControlBaseScripts.OnAppointmentViewInfoCustomizing"),
		Description(""),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		DefaultValue(""), Editor("DevExpress.XtraReports.Design.ScriptEditor,DevExpress.XtraReports.v22.2.Extensions", typeof(System.Drawing.Design.UITypeEditor)), NotifyParentProperty(true),
		EventScript(typeof(TimeCellsControlBase), "AppointmentViewInfoCustomizing"),
		XtraSerializableProperty
		]
		public string OnAppointmentViewInfoCustomizing {
			get { return appointmentViewInfoCustomizing; }
			// Like the other setters, this raises no change notification itself;
			// NotifyParentProperty only marks the property for the designer.
			set { appointmentViewInfoCustomizing = value; }
		}
	}
}
