/*
 * Provides scheduler building blocks. An abstract date navigator creates its controller before
 * base initialization. A single empty appointment status answers fixed values and holds one brush.
 * Extension methods fetch a status brush and a resource's color or image. A resource category
 * keeps a valid selected resource and raises notifications as its resource list changes. A helper
 * maps each status type to a default color.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Utils.Controls.Interfaces;
using DevExpress.XtraScheduler.Services;
#pragma warning disable 1591
namespace DevExpress.XtraScheduler {
	#region DateNavigatorBase (abstract class)
	/// <summary>
	/// Derived navigators supply their controller through CreateController.
	/// </summary>
	public abstract class DateNavigatorBase : DateControl {
		#region Fields
		DateNavigatorControllerBase controller;
		#endregion
		protected DateNavigatorBase()
			: base() {
		}
		protected internal abstract DateNavigatorControllerBase CreateController();
		protected override void Init() {
			// The controller is assigned before base.Init, so Controller is already set while base
			// initialization runs.
			this.controller = CreateController();
			base.Init();
		}
		protected internal DateNavigatorControllerBase Controller { get { return controller; } }
	}
	#endregion
}
#pragma warning restore 1591
namespace DevExpress.XtraScheduler {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.ComponentModel;
	using DevExpress.XtraScheduler.Native;
	using DevExpress.Utils;
	using DevExpress.Utils.Drawing;
	using DevExpress.XtraScheduler.Internal;
	#region EmptyAppointmentStatus
	/// <summary>
	/// Null-object status: its type is Free, its color is Color.Empty, its Id is null and its names
	/// are empty, and every setter ignores its value.
	/// </summary>
	class EmptyAppointmentStatus : IAppointmentStatus, IUserInterfaceObject, IBrushProvider {
		private static EmptyAppointmentStatus empty = new EmptyAppointmentStatus();
		public static EmptyAppointmentStatus Empty { get { return empty; } }
		protected internal EmptyAppointmentStatus() {
			// The brush is built once from Color.Empty and shared through the singleton; Dispose
			// is empty, so the brush lives as long as the singleton.
			Brush = new SolidBrush(Color);
		}
		[
		Browsable(false),
		DefaultValue(AppointmentStatusType.Free)
		]
		public AppointmentStatusType Type {
			get {
				return AppointmentStatusType.Free;
			}
			set {
			}
		}
		public Color Color {
			get { return Color.Empty; }
			set { }
		}
		public object Id {
			get { return null; }
		}
		public string DisplayName {
			get { return string.Empty; }
			set { }
		}
		public string MenuCaption {
			get {
				return string.Empty;
			}
			set {
			}
		}
		public void Dispose() {
		}
		private Brush Brush { get; set; }
		Brush IBrushProvider.GetBrush() {
			return Brush;
		}
	}
	#endregion
}
namespace DevExpress.XtraScheduler {
	using DevExpress.XtraScheduler.Internal;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using DevExpress.Utils.Text;
	#region AppointmentStatusExtension
	public static class AppointmentStatusExtension {
		/// <summary>
		/// Statuses that do not implement IBrushProvider give null.
		/// </summary>
		public static System.Drawing.Brush GetBrush(this IAppointmentStatus status) {
			IBrushProvider provider = status as IBrushProvider;
			if (provider != null)
				return provider.GetBrush();
			return null;
		}
	}
	#endregion
}
namespace DevExpress.XtraScheduler {
	using System;
	using DevExpress.XtraScheduler;
	using System.Drawing;
	using System.ComponentModel;
	using DevExpress.Utils;
	using DevExpress.XtraScheduler.Internal.Implementations;
	using System.Collections.Generic;
	using DevExpress.XtraScheduler.Native;
	using System.Linq;
	using DevExpress.XtraScheduler.Internal;
	/// <summary>
	/// Named group of resources with one selected member, raising PropertyChanged and ResourceAdded
	/// as its list changes.
	/// </summary>
	public class ResourceCategory : INotifyPropertyChanged, IResourceCategory {
		private Resource active;
		private string caption;
		/// <summary>
		/// Clone passes Id to the new category, so a copy keeps its source's Id.
		/// </summary>
		internal static IEqualityComparer<ResourceCategory> IdEqualityComparer { get; } = new ResourceCategoryEqualityComparerById();
		private SchedulerLocker UpdateLocker { get; } = new SchedulerLocker();
		public ResourceCategory() {
			var resources = new ResourceBaseCollection();
			// The collection is subscribed before it is assigned, so every later change runs
			// OnResourcesCollectionChanged.
			SubscribeResources(resources);
			Resources = resources;
			// Id defaults to the category instance itself; the internal constructor replaces it.
			Id = this;
		}
		/// <summary>
		/// Each Add raises CollectionChanged, so the first resource added becomes selected.
		/// </summary>
		public ResourceCategory(IEnumerable<Resource> resources) : this() {
			foreach(var resource in resources)
				Resources.Add(resource);
		}
		internal ResourceCategory(object id) : this() {
			Id = id;
		}
		public IList<Resource> Resources { get; private set; }
		public Resource SelectedResource {
			get { return active; }
			set {
				if (SelectedResource == value)
					return;
				// A value that is not in Resources is ignored, so the selection never points
				// outside the list through this setter.
				if (!Resources.Contains(value))
					return;
				active = value;
				RaisePropertyChanged("SelectedResource");
			}
		}
		public string Caption {
			get { return caption; }
			set {
				if (Caption == value)
					return;
				caption = value;
				RaisePropertyChanged("Caption");
			}
		}
		internal object Id { get; private set; }
		internal bool IsUpdating { get { return UpdateLocker.IsLocked; } }
		#region IResourceCategory
		object IResourceCategory.Id { get { return Id; } }
		bool IResourceCategory.Intersect(ResourceIdCollection ids) { return Intersect(ids); }
		Resource IResourceCategory.GetResourceById(object id) { return GetResourceById(id); }
		#endregion
		#region Events
		internal event EventHandler<ResourceAddedToCategoryEventArgs> ResourceAdded;
		internal event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region INotifyPropertyChanged
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
			add { PropertyChanged += value; }
			remove { PropertyChanged -= value; }
		}
		#endregion
		internal void RemoveIfExists(Resource resource) {
			var index = Resources.IndexOf(resource);
			if (index < 0)
				return;
			Resources.RemoveAt(index);
		}
		/// <summary>
		/// Matching uses id.Equals(r.Id), so equality is decided by the passed id's type; the first
		/// match wins.
		/// </summary>
		internal Resource GetResourceById(object id) { return Resources.FirstOrDefault(r => id.Equals(r.Id)); }
		internal bool Intersect(ResourceIdCollection ids) { return Resources.Any(r => ids.Contains(r.Id)); }
		/// <summary>
		/// Copies only resources that are also in availableResources. The selection is copied only
		/// if something was copied, and the setter ignores it if the selected resource was not. In
		/// that case the first copied resource stays selected through the collection handler.
		/// </summary>
		internal ResourceCategory Clone(ResourceBaseCollection availableResources) {
			var result = new ResourceCategory(Id);
			result.Caption = Caption;
			foreach (var resource in Resources)
				if (availableResources.Contains(resource))
					result.Resources.Add(resource);
			if (result.Resources.Count > 0)
				result.SelectedResource = SelectedResource;
			return result;
		}
		void RaisePropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		void SubscribeResources(ResourceBaseCollection resources) {
			resources.CollectionChanged += OnResourcesCollectionChanged;
		}
		void OnResourcesCollectionChanged(object sender, CollectionChangedEventArgs<Resource> e) {
			// While the lock is held IsUpdating is true. If the selection is null or was removed,
			// an empty list clears it with a notification; otherwise the first resource is
			// selected. Example: removing the selected B from [A, B] selects A.
			using (UpdateLocker.Lock()) {
				if (SelectedResource == null || !Resources.Contains(SelectedResource)) {
					if (Resources.Count == 0 && SelectedResource != null) {
						active = null;
						RaisePropertyChanged("SelectedResource");
					} else
						SelectedResource = Resources.FirstOrDefault();
				}
				// An Add raises ResourceAdded for the added element; a Clear raises it for each
				// resource still in the list.
				if (e.Action == CollectionChangedAction.Add)
					RaiseResourceAdded(e.Element);
				if (e.Action == CollectionChangedAction.Clear)
					foreach (var resource in Resources)
						RaiseResourceAdded(resource);
			}
			// "Resources" is announced only after the lock is released.
			RaisePropertyChanged("Resources");
		}
		void RaiseResourceAdded(Resource resource) {
			var handler = ResourceAdded;
			// ResourceAdded is raised only when handlers are attached.
			if (handler != null)
				ResourceAdded(this, new ResourceAddedToCategoryEventArgs(resource));
		}
	}
}
namespace DevExpress.XtraScheduler {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using DevExpress.XtraScheduler.Internal.Implementations;
	#region ResourceExtension
	public static class ResourceExtension {
		#region GetColor
		public static System.Drawing.Color GetColor(this Resource resource) {
			ResourceBase result = resource as ResourceBase;
			// Resources that are not ResourceBase give Color.Empty; GetImage gives null in the
			// same case.
			if (result == null)
				return Color.Empty;
			return result.Color;
		}
		#endregion
		#region GetImage
		public static System.Drawing.Image GetImage(this Resource resource) {
			ResourceBase result = resource as ResourceBase;
			if (result == null)
				return null;
			return result.Image;
		}
		#endregion
	}
	#endregion
}
namespace DevExpress.XtraScheduler {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Collections;
	using DevExpress.Utils.Serializing;
	using System.Drawing;
	using DevExpress.Utils;
	using DevExpress.XtraScheduler.Internal.Implementations;
	#region AppointmentStatusCollection
	class AppointmentStatusCollection {
		public static Color GetDefaultStatusColor(AppointmentStatusType type) {
			// Busy and Tentative share one color, and OutOfOffice comes from
			// SchedulerCompatibility. Free and any other type fall to the default and get White.
			switch (type) {
				case AppointmentStatusType.OutOfOffice: return SchedulerCompatibility.StatusOutOfOfficeColor;
				case AppointmentStatusType.Busy: return Color.FromArgb(74, 135, 226);
				case AppointmentStatusType.Tentative: return Color.FromArgb(74, 135, 226);
				case AppointmentStatusType.WorkingElsewhere: return Color.FromArgb(147, 123, 209);
				default: return Color.White;
			}
		}
	}
	#endregion
}
