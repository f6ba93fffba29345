/*
 * Appearance objects that hold a fixed snapshot of settings and never notify anyone. Constructors
 * fill the object inside BeginUpdate/CancelUpdate. The overridden notification methods, events and
 * options keep later changes silent too. FrozenAppearancesPool preallocates a fixed number of
 * these objects and marks each slot with a byte flag. Disposing a pooled item resets it and frees
 * its slot instead of releasing it. When every slot is taken, Get returns a new, unpooled
 * FrozenAppearance.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils.Controls;
namespace DevExpress.Utils {
	[Browsable(false)]
	public class FrozenAppearance : AppearanceObject {
		public FrozenAppearance() : base(null, null, string.Empty, false) { }
		public FrozenAppearance(AppearanceObject appearance) : base(null, null, string.Empty, false) {
			BeginUpdate();
			Assign(appearance);
			CancelUpdate();
		}
		public FrozenAppearance(AppearanceDefault defaultAppearance) : base(null, null, string.Empty, false) {
			BeginUpdate();
			Assign(defaultAppearance);
			CancelUpdate();
		}
		public FrozenAppearance(AppearanceObject appearance, AppearanceDefault defaultAppearance) : base(null, null, string.Empty, false) {
			BeginUpdate();
			AppearanceHelper.Combine(this, appearance, defaultAppearance);
			CancelUpdate();
		}
		protected internal sealed override void OnPaintChanged() { }
		protected internal sealed override void OnChanged() { }
		protected internal sealed override void OnSizeChanged() { }
		protected override AppearanceOptions CreateOptions() { return new FrozenOptions(); }
		/// <summary>
		/// Subscriptions are discarded, so no handler is ever stored or called.
		/// </summary>
		public sealed override event EventHandler Changed { add { } remove { } }
		public sealed override event EventHandler PaintChanged { add { } remove { } }
		public sealed override event EventHandler SizeChanged { add { } remove { } }
		private sealed class FrozenOptions : AppearanceOptions {
			protected sealed override void RaiseOnChanged(BaseOptionChangedEventArgs e) { }
			protected sealed override void RaisePropertyChanged(string propertyName) { }
			protected internal sealed override void AddChangedCoreHandler(BaseOptionChangedEventHandler handler){}
			protected internal sealed override void RemoveChangedCoreHandler(BaseOptionChangedEventHandler handler){}
		}
	}
	[Browsable(false)]
	public sealed class FrozenAppearancesPool : IDisposable {
		private readonly FrozenAppearance[] items;
		/// <summary>
		/// One byte per slot: 0 means free, 1 means handed out by Get.
		/// </summary>
		private readonly byte[] flags;
		/// <summary>
		/// Where the next Get starts scanning; it is kept between calls.
		/// </summary>
		private int index;
		public FrozenAppearancesPool(Int32 capacity) {
			this.items = new FrozenAppearance[capacity];
			this.flags = new byte[capacity];
			for(int index = 0; index < items.Length; index++)
				items[index] = new FrozenAppearancePooled(this, index);
		}
		/// <summary>
		/// Each pooled item's Dispose only resets it and clears its flag.
		/// </summary>
		void IDisposable.Dispose() {
			for(int index = 0; index < items.Length; index++)
				items[index].Dispose();
			GC.SuppressFinalize(this);
		}
		public FrozenAppearance Get() {
			// Counts wraps to slot 0; the second wrap means a full pass found no free slot.
			// Example with capacity 3, starting at 1, all busy: 1, 2, wrap (count 0 to 1), 0, 1,
			// 2, wrap again, so a new object is returned.
			int swirlCount = 0;
			while(!IsFree(index)) {
				index++;
				if(index >= flags.Length) {
					index = 0;
					if(swirlCount++ == 1)
						return new FrozenAppearance();
				}
			}
			// The index is not advanced, so the next Get first checks this now busy slot and then
			// moves on.
			return Pop(index);
		}
		bool IsFree(int index) {
			return flags[index] == 0;
		}
		FrozenAppearance Pop(int current) {
			flags[current] = 1;
			return items[current];
		}
		private sealed class FrozenAppearancePooled : FrozenAppearance {
			private readonly FrozenAppearancesPool pool;
			private readonly int index;
			internal FrozenAppearancePooled(FrozenAppearancesPool pool, int index) {
				this.pool = pool;
				this.index = index;
			}
			/// <summary>
			/// Returns the item to the pool: settings are reset without notification, and the slot
			/// is marked free for Get.
			/// </summary>
			public sealed override void Dispose() {
				BeginUpdate();
				Reset();
				CancelUpdate();
				this.pool.flags[index] = 0;
			}
			protected sealed override AppearanceOptions CreateOptions() { return new FrozenOptions(); }
			private sealed class FrozenOptions : AppearanceOptions {
				protected override void RaiseOnChanged(BaseOptionChangedEventArgs e) { }
				protected override void RaisePropertyChanged(string propertyName) { }
				protected internal override void AddChangedCoreHandler(BaseOptionChangedEventHandler handler){}
				protected internal override void RemoveChangedCoreHandler(BaseOptionChangedEventHandler handler){}
			}
		}
	}
}
