/*
 * Extends the header appearances with seven more appearance objects for view tabs, appointments,
 * navigation buttons and resource header captions. CreateAppearances builds all seven after the
 * inherited ones, and the private setters keep any other code from replacing them. Each property
 * is paired with a ShouldSerialize and a Reset method that the component model finds by name, so
 * designers write only changed appearances and can reset each one alone. Dispose also raises an
 * internal Disposed event, and TimelineViewAppearance is the same set under its own type name.
 */
using System;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler {
    using System.ComponentModel;
    using DevExpress.Utils.Serializing;
    using DevExpress.XtraScheduler.Native;
    public class BaseViewAppearance : BaseHeaderAppearance {
        /// <summary>
        /// TabArea and TabHeader also carry an XtraSerializableProperty attribute, which the other
        /// five appearances lack.
        /// </summary>
        [
        SchedulerLocalizableDescription("BaseViewAppearanceTabArea"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        XtraSerializableProperty(XtraSerializationVisibility.SimpleCollection)
        ]
        public AppearanceObject TabArea { get; private set; }

        [
        SchedulerLocalizableDescription("BaseViewAppearanceTabHeader"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        XtraSerializableProperty(XtraSerializationVisibility.SimpleCollection)
        ]
        public AppearanceObject TabHeader { get; private set; }

        [
        SchedulerLocalizableDescription("BaseViewAppearanceTabAppointment"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public AppearanceObject Appointment { get; private set; }
        [
        SchedulerLocalizableDescription("BaseViewAppearanceNavigationButton"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public AppearanceObject NavigationButton { get; private set; }
        [
        SchedulerLocalizableDescription("BaseViewAppearanceNavigationButtonDisabled"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public AppearanceObject NavigationButtonDisabled { get; private set; }
        [
        SchedulerLocalizableDescription("BaseViewAppearanceResourceHeaderCaption"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public AppearanceObject ResourceHeaderCaption { get; private set; }
        [
        SchedulerLocalizableDescription("BaseViewAppearanceResourceHeaderCaptionLine"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public AppearanceObject ResourceHeaderCaptionLine { get; private set; }

        /// <summary>
        /// Internal notification that fires after the base class has disposed, so handlers receive
        /// an object that is already torn down.
        /// </summary>
        internal event EventHandler Disposed;

        public override void Dispose() {
            base.Dispose();

            // With no subscribers the event field is null, and calling it would throw.
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }

        /// <summary>
        /// The base call runs first so the inherited appearances exist before these seven are
        /// added, and each is created under the name of the property that holds it.
        /// </summary>
        protected override void CreateAppearances() {
            base.CreateAppearances();
            this.Appointment = CreateAppearance("Appointment");
            this.NavigationButton = CreateAppearance("NavigationButton");
            this.NavigationButtonDisabled = CreateAppearance("NavigationButtonDisabled");
            this.ResourceHeaderCaption = CreateAppearance("ResourceHeaderCaption");
            this.ResourceHeaderCaptionLine = CreateAppearance("ResourceHeaderCaptionLine");
            this.TabArea = CreateAppearance("TabArea");
            this.TabHeader = CreateAppearance("TabHeader");
        }

        #region TabArea
        /// <summary>
        /// The ShouldSerialize/Reset pairs follow the component model naming rule: returning false
        /// keeps the designer from writing the property, and the Reset method backs the property
        /// grid's Reset command. All seven pairs delegate to the appearance object itself.
        /// </summary>
        bool ShouldSerializeTabArea() { return TabArea.ShouldSerialize(); }
        void ResetTabArea() { TabArea.Reset(); }
        #endregion

        #region TabHeader
        bool ShouldSerializeTabHeader() { return TabHeader.ShouldSerialize(); }
        void ResetTabHeader() { TabHeader.Reset(); }
        #endregion

        #region Appointment
        bool ShouldSerializeAppointment() { return Appointment.ShouldSerialize(); }
        void ResetAppointment() { Appointment.Reset(); }
        #endregion

        #region NavigationButton
        bool ShouldSerializeNavigationButton() { return NavigationButton.ShouldSerialize(); }
        void ResetNavigationButton() { NavigationButton.Reset(); }
        #endregion
        #region NavigationButtonDisabled
        bool ShouldSerializeNavigationButtonDisabled() { return NavigationButtonDisabled.ShouldSerialize(); }
        void ResetNavigationButtonDisabled() { NavigationButtonDisabled.Reset(); }
        #endregion

        #region ResourceHeaderCaption
        bool ShouldSerializeResourceHeaderCaption() { return ResourceHeaderCaption.ShouldSerialize(); }
        void ResetResourceHeaderCaption() { ResourceHeaderCaption.Reset(); }
        #endregion
        #region ResourceHeaderCaptionLine
        bool ShouldSerializeResourceHeaderCaptionLine() { return ResourceHeaderCaptionLine.ShouldSerialize(); }
        void ResetResourceHeaderCaptionLine() { ResourceHeaderCaptionLine.Reset(); }
        #endregion
    }

    /// <summary>
    /// Adds no members; it gives the timeline view its own appearance type with the same seven
    /// entries.
    /// </summary>
    public class TimelineViewAppearance : BaseViewAppearance {

    }
}
