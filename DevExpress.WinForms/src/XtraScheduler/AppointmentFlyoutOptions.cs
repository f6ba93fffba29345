/*
 * Adds one setting to the notification options used for the appointment flyout: whether the
 * subject area grows in height to fit its text.
 */
namespace DevExpress.XtraScheduler {
    using System.ComponentModel;
    using DevExpress.Utils.Serializing;

    [
        TypeConverter(typeof(ExpandableObjectConverter)),
    ]
    public class AppointmentFlyoutOptions : SchedulerNotificationOptions {
        bool subjectAutoHeight;

        [
            DefaultValue(false),
            SchedulerLocalizableDescription("AppointmentFlyoutOptionsSubjectAutoHeight"),
        ]
        public bool SubjectAutoHeight { get { return subjectAutoHeight; } set { subjectAutoHeight = value; } }

        /// <summary>
        /// Puts the flag back to false, the value its DefaultValue attribute names.
        /// </summary>
        protected internal override void ResetCore() {
            SubjectAutoHeight = false;
        }
    }
}
