/*
 * Holds the settings of MonthPopupEdit: the allowed DateTime range, drop-down count, popup width,
 * item padding and four item appearances. Its static constructor registers the editor name
 * together with the editor, settings, view info, painter and accessibility types. The MinValue and
 * MaxValue setters keep the range ordered by dragging the other bound along. Assign copies every
 * setting from another instance between BeginUpdate and EndUpdate.
 */
using System;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.Data.Design;
using DevExpress.Data.Controls;
using DevExpress.Utils;
using DevExpress.Utils.Zip;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Design.AdvRepositoryEditing;
using System.ComponentModel.Design;

namespace DevExpress.XtraEditors.Controls {
	internal class RepositoryItemMonthPopupEdit : RepositoryItemPopupBase {
		internal static string EditorClassNameCore { get { return "MonthPopupEdit"; } }
		static RepositoryItemMonthPopupEdit() {
			Register();
		}
		public RepositoryItemMonthPopupEdit() {
			DropDownCount = 7;
			// The strings name each appearance; all four are released in DestroyAppearances.
			appearanceItem = CreateAppearance("Normal");
			appearanceItemHighlight = CreateAppearance("Highlight");
			appearanceItemSelected = CreateAppearance("Selected");
			appearanceItemDisabled = CreateAppearance("Disabled");
		}
		[DefaultValue(0)]
		public int PopupWidth { get; set; }
		[DefaultValue(7)]
		public int DropDownCount { get; set; }
		/// <summary>
		/// Written to designer code only when it differs from the default bound, DateTime.MinValue;
		/// MaxValue below does the same for DateTime.MaxValue.
		/// </summary>
		bool ShouldSerializeMinValue() { return MinValue != DateTime.MinValue; }
		[Description(""), DXCategory(CategoryName.Behavior), RefreshProperties(RefreshProperties.All)]
		public DateTime MinValue {
			get { return minValue; }
			set {
				if(MinValue == value) return;
				minValue = value;
				// Keeps MinValue <= MaxValue: setting MinValue past MaxValue raises MaxValue to it
				// through its setter, which finds the two equal and stops, so OnPropertiesChanged
				// fires twice, once for each property.
				if(MaxValue < MinValue) MaxValue = MinValue;
				OnPropertiesChanged();
			}
		}
		bool ShouldSerializeMaxValue() { return MaxValue != DateTime.MaxValue; }
		[Description(""), DXCategory(CategoryName.Behavior), RefreshProperties(RefreshProperties.All)]
		public DateTime MaxValue {
			get { return maxValue; }
			set {
				if(MaxValue == value) return;
				maxValue = value;
				if(MaxValue < MinValue) MinValue = MaxValue;
				OnPropertiesChanged();
			}
		}
		void ResetItemPadding() { ItemPadding = Padding.Empty; }
		bool ShouldSerializeItemPadding() { return ItemPadding != Padding.Empty; }
		/// <summary>
		/// Unlike the range setters, this auto-property raises no OnPropertiesChanged;
		/// ResetItemPadding and ShouldSerializeItemPadding give the designer Padding.Empty as its
		/// default.
		/// </summary>
		public Padding ItemPadding { get; set; }
		bool ShouldSerializeAppearanceItem() { return AppearanceItem.ShouldSerialize(); }
		[Description(""), DXCategory(CategoryName.Appearance), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItem { get { return appearanceItem; } }
		bool ShouldSerializeAppearanceItemHighlight() { return AppearanceItemHighlight.ShouldSerialize(); }
		[Description(""), DXCategory(CategoryName.Appearance), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItemHighlight { get { return appearanceItemHighlight; } }
		bool ShouldSerializeAppearanceItemSelected() { return AppearanceItemSelected.ShouldSerialize(); }
		[Description(""), DXCategory(CategoryName.Appearance), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItemSelected { get { return appearanceItemSelected; } }
		bool ShouldSerializeAppearanceItemDisabled() { return AppearanceItemDisabled.ShouldSerialize(); }
		[Description(""), DXCategory(CategoryName.Appearance), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual AppearanceObject AppearanceItemDisabled { get { return appearanceItemDisabled; } }
		public override void Assign(RepositoryItem item) {
			base.Assign(item);
			RepositoryItemMonthPopupEdit source = item as RepositoryItemMonthPopupEdit;
			// Settings of a different item type copy only the base part.
			if(source == null) return;
			try {
				// EndUpdate sits in finally so that the batch opened by BeginUpdate is closed even
				// if a copy throws.
				BeginUpdate();
				AppearanceItem.Assign(source.AppearanceItem);
				AppearanceItemHighlight.Assign(source.AppearanceItemHighlight);
				AppearanceItemSelected.Assign(source.AppearanceItemSelected);
				AppearanceItemDisabled.Assign(source.AppearanceItemDisabled);
				DropDownCount = source.DropDownCount;
				PopupWidth = source.PopupWidth;
				// The backing fields are set directly, bypassing the setters, so the range is
				// copied as is, with no reordering and no separate change notifications.
				minValue = source.MinValue;
				maxValue = source.MaxValue;
				ItemPadding = source.ItemPadding;
			}
			finally {
				EndUpdate();
			}
		}
		protected override void DestroyAppearances() {
			base.DestroyAppearances();
			DestroyAppearance(AppearanceItem);
			DestroyAppearance(AppearanceItemHighlight);
			DestroyAppearance(AppearanceItemSelected);
			DestroyAppearance(AppearanceItemDisabled);
		}
		public override string EditorTypeName { get { return EditorClassNameCore; } }
		internal static void Register() {
			EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditorClassNameCore, typeof(MonthPopupEdit), typeof(RepositoryItemMonthPopupEdit),
				typeof(PopupBaseEditViewInfo), new ButtonEditPainter(), true, null, typeof(ButtonEditAccessible)));
		}
		AppearanceObject appearanceItem;
		AppearanceObject appearanceItemHighlight;
		AppearanceObject appearanceItemSelected;
		AppearanceObject appearanceItemDisabled;
		/// <summary>
		/// default(DateTime) equals DateTime.MinValue, so both bounds start at their extremes and
		/// are not serialized.
		/// </summary>
		DateTime minValue;
		DateTime maxValue = DateTime.MaxValue;
	}
}
