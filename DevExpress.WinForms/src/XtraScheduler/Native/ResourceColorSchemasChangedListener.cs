/*
 * Lets code that only knows ICollectionChangedListener watch a collection of SchedulerColorSchema
 * objects, because the interface's Changing and Changed events are implemented explicitly and
 * forward to the base listener's events.
 */
#region Using Directives

using System;
using System.ComponentModel;
using DevExpress.Utils;
#endregion

namespace DevExpress.XtraScheduler.Native {
	#region ResourceColorSchemasChangedListener
	public class ResourceColorSchemasChangedListener : NotificationCollectionChangedListener<SchedulerColorSchema>, ICollectionChangedListener, IDisposable {
		public ResourceColorSchemasChangedListener(NotificationCollection<SchedulerColorSchema> collection) : base(collection) {
		}
		/// <summary>
		/// Handlers added through the interface go onto the base event itself, so both routes share
		/// one subscription list.
		/// </summary>
		event CancelEventHandler ICollectionChangedListener.Changing {
			add { base.Changing += value; }
			remove { base.Changing -= value; }
		}
		event EventHandler ICollectionChangedListener.Changed {
			add { base.Changed += value; }
			remove { base.Changed -= value; }
		}
	}
	#endregion
}
