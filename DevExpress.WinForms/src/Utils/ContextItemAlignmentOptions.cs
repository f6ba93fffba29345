/*
 * Stores where a context item sits as two settings: a panel (Top, Bottom, Center, Left, Right) and
 * a position within it (Near, Center, Far). It converts them to and from a single
 * ContextItemAlignment value. Every change that alters a value goes through the property setters,
 * which tell the owning item the property name and the old and new values. The defaults are Top
 * and Near, which the serialization check and Reset both use, matching the DefaultValue
 * attributes.
 */
namespace DevExpress.Utils {
	using System;
	using System.ComponentModel;
	using DevExpress.Utils.Controls;
	using DevExpress.Utils.Serializing;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraEditors;
	using DevExpress.Utils.Design;
	using System.Drawing.Design;
	using System.Drawing.Imaging;

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ContextItemAlignmentOptions : BaseOptions {
		public ContextItemAlignmentOptions(ContextItem owner) : this(owner, ContextItemPanel.Top, ContextItemPosition.Near){
		}
		public ContextItemAlignmentOptions(ContextItem owner, ContextItemPanel panel, ContextItemPosition position) {
			this.owner = owner;
			this.panel = panel;
			this.position = position;
		}


		[DefaultValue(ContextItemPanel.Top), XtraSerializableProperty,
		DXCategory(CategoryName.Layout),
		Description(""), Editor("DevExpress.XtraEditors.Design.ContextButtonsAlignmentUITypeEditor, DevExpress.XtraEditors.v22.2.Design, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
		public ContextItemPanel Panel {
			get { return panel; }
			set {
				// Assigning the current value returns early, so the owner is notified only on a
				// real change.
				if(Panel == value) return;
				ContextItemPanel old = Panel;
				panel = value;
				Owner.OnItemChanged("Panel", old, Panel);
			}
		}
		[DefaultValue(ContextItemPosition.Near), XtraSerializableProperty,
		DXCategory(CategoryName.Layout),
		Description("")]
		public ContextItemPosition Position {
			get { return position; }
			set {
				if(Position == value) return;
				ContextItemPosition old = Position;
				position = value;
				Owner.OnItemChanged("Position", old, Position);
			}
		}


		/// <summary>
		/// Splits a combined alignment into its position and panel. Each setter notifies the owner
		/// separately, so changing both produces two notifications, Position first. Example:
		/// FarBottom gives Position Far and Panel Right.
		/// </summary>
		protected internal void CheckAlignment(ContextItemAlignment alignment) {
			Position = GetPositionByAlignment(alignment);
			Panel = GetPanelByAlignment(alignment);
		}


		/// <summary>
		/// Inverse of CheckAlignment. On the Left and Right panels Near means top and Far means
		/// bottom, so Left with Far gives NearBottom. Combinations that match nothing fall back to
		/// NearTop.
		/// </summary>
		protected internal ContextItemAlignment Alignment {
			get {
				switch(Panel) {
					case ContextItemPanel.Top:
						if(Position == ContextItemPosition.Near) {
							return ContextItemAlignment.TopNear;
						} else if(Position == ContextItemPosition.Center) {
							return ContextItemAlignment.MiddleTop;
						} else if(Position == ContextItemPosition.Far) {
							return ContextItemAlignment.TopFar;
						}
						break;
					case ContextItemPanel.Bottom:
						if(Position == ContextItemPosition.Near) {
							return ContextItemAlignment.BottomNear;
						} else if(Position == ContextItemPosition.Center) {
							return ContextItemAlignment.MiddleBottom;
						} else if(Position == ContextItemPosition.Far) {
							return ContextItemAlignment.BottomFar;
						}
						break;
					case ContextItemPanel.Center:
						if(Position == ContextItemPosition.Near) {
							return ContextItemAlignment.CenterNear;
						} else if(Position == ContextItemPosition.Center) {
							return ContextItemAlignment.Center;
						} else if(Position == ContextItemPosition.Far) {
							return ContextItemAlignment.CenterFar;
						}
						break;
					case ContextItemPanel.Left:
						if(Position == ContextItemPosition.Near) {
							return ContextItemAlignment.NearTop;
						} else if(Position == ContextItemPosition.Center) {
							return ContextItemAlignment.NearCenter;
						} else if(Position == ContextItemPosition.Far) {
							return ContextItemAlignment.NearBottom;
						}
						break;
					case ContextItemPanel.Right:
						if(Position == ContextItemPosition.Near) {
							return ContextItemAlignment.FarTop;
						} else if(Position == ContextItemPosition.Center) {
							return ContextItemAlignment.FarCenter;
						} else if(Position == ContextItemPosition.Far) {
							return ContextItemAlignment.FarBottom;
						}
						break;
				}
				return ContextItemAlignment.NearTop;
			}
		}
		/// <summary>
		/// Alignments not listed here, such as CenterNear, Center and CenterFar, map to the Center
		/// panel.
		/// </summary>
		ContextItemPanel GetPanelByAlignment(ContextItemAlignment alignment) {
			switch(alignment) {
				case ContextItemAlignment.TopNear:
				case ContextItemAlignment.TopFar:
				case ContextItemAlignment.MiddleTop:
					return ContextItemPanel.Top;
				case ContextItemAlignment.BottomNear:
				case ContextItemAlignment.BottomFar:
				case ContextItemAlignment.MiddleBottom:
					return ContextItemPanel.Bottom;
				case ContextItemAlignment.NearBottom:
				case ContextItemAlignment.NearTop:
				case ContextItemAlignment.NearCenter:
					return ContextItemPanel.Left;
				case ContextItemAlignment.FarBottom:
				case ContextItemAlignment.FarTop:
				case ContextItemAlignment.FarCenter:
					return ContextItemPanel.Right;
			}
			return ContextItemPanel.Center;
		}
		/// <summary>
		/// Alignments not listed here, such as MiddleTop, NearCenter or Center, map to the Center
		/// position.
		/// </summary>
		ContextItemPosition GetPositionByAlignment(ContextItemAlignment alignment) {
			switch(alignment) {
				case ContextItemAlignment.TopNear:
				case ContextItemAlignment.BottomNear:
				case ContextItemAlignment.NearTop:
				case ContextItemAlignment.FarTop:
				case ContextItemAlignment.CenterNear:
					return ContextItemPosition.Near;
				case ContextItemAlignment.TopFar:
				case ContextItemAlignment.BottomFar:
				case ContextItemAlignment.NearBottom:
				case ContextItemAlignment.FarBottom:
				case ContextItemAlignment.CenterFar:
					return ContextItemPosition.Far;
			}
			return ContextItemPosition.Center;
		}


		/// <summary>
		/// True when either value differs from Top/Near, so only a non-default alignment is
		/// written.
		/// </summary>
		protected internal bool ShouldSerialize() {
			if(Panel != ContextItemPanel.Top) return true;
			if(Position != ContextItemPosition.Near) return true;
			return false;
		}

		/// <summary>
		/// Goes through the setters, so the owner is notified of each value that actually changes.
		/// </summary>
		public override void Reset() {
			Panel = ContextItemPanel.Top;
			Position = ContextItemPosition.Near;
		}

		protected ContextItem Owner { get { return owner; } }

		ContextItemPanel panel;
		ContextItemPosition position;
		readonly ContextItem owner;
	}
}
