namespace Cylarix.LibUcfe.Xml
{

	#region Detalle

	public  class Detalle : XmlCommonBase
	{
		#region Public Constructors

		public Detalle()
		{
			_elementName = "Detalle";
			Init();
		}
		
		public Detalle(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			// Both constructors call Init, so the collection exists before any caller reads Item.
			// Detalle alone passes 700 here; the other six pass 200.
			m_Item = new XmlObjectCollection<Item_Det_Fact>("Item", "http://cfe.dgi.gub.uy", 1, 700, false);
		}

		public override object Clone()
		{
			Detalle obj = new Detalle( this._elementName);
			// Clone goes through the constructor, whose Init gives the copy an empty collection
			// built with the same arguments. Each item is then cloned and added, so the copy
			// shares no item objects with the original, and an empty source gives an empty copy.
			foreach(Item_Det_Fact item in this.m_Item) obj.m_Item.Add((Item_Det_Fact)item.Clone());

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected XmlObjectCollection<Item_Det_Fact> m_Item;

		#endregion //Protected Members

		#region Private Members

		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Private Members

		#region Public Properties

		/// <summary>
		/// Item has no setter, so the collection created in Init stays for the object's lifetime;
		/// callers change its contents by adding or removing items.
		/// </summary>
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("Item", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
		public XmlObjectCollection<Item_Det_Fact> Item
		{
			get
			{
				return m_Item ;
			}

		}

		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Public Properties

		/// <summary>
		/// GetBase returns this same instance typed as the runtime's XmlObjectBase.
		/// </summary>
		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }	}

	#endregion //Detalle

	#region DetalleA

	public  class DetalleA : XmlCommonBase
	{
		#region Public Constructors

		public DetalleA()
		{
			// The default name is "Detalle", not "DetalleA", so unless another name is passed this
			// class uses the same element name as Detalle.
			_elementName = "Detalle";
			Init();
		}
		
		public DetalleA(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			// Same item class as Detalle, Item_Det_Fact, but the collection is created with 200
			// instead of 700.
			m_Item = new XmlObjectCollection<Item_Det_Fact>("Item", "http://cfe.dgi.gub.uy", 1, 200, false);
		}

		public override object Clone()
		{
			DetalleA obj = new DetalleA( this._elementName);
			// Each item is cloned before it is added, so changing an item in the copy leaves the
			// original untouched.
			foreach(Item_Det_Fact item in this.m_Item) obj.m_Item.Add((Item_Det_Fact)item.Clone());

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected XmlObjectCollection<Item_Det_Fact> m_Item;

		#endregion //Protected Members

		#region Private Members

		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Private Members

		#region Public Properties

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("Item", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
		public XmlObjectCollection<Item_Det_Fact> Item
		{
			get
			{
				return m_Item ;
			}

		}

		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Public Properties

		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }	}

	#endregion //DetalleA

	#region DetalleB

	public  class DetalleB : XmlCommonBase
	{
		#region Public Constructors

		public DetalleB()
		{
			// The shared default "Detalle" again; DetalleB differs from the others only in holding
			// Item_Det_Fact_Exp items.
			_elementName = "Detalle";
			Init();
		}
		
		public DetalleB(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			m_Item = new XmlObjectCollection<Item_Det_Fact_Exp>("Item", "http://cfe.dgi.gub.uy", 1, 200, false);
		}

		public override object Clone()
		{
			DetalleB obj = new DetalleB( this._elementName);
			// The loop variable and cast use Item_Det_Fact_Exp, matching the collection's item
			// type, so the clones go into the copy's collection unchanged in type.
			foreach(Item_Det_Fact_Exp item in this.m_Item) obj.m_Item.Add((Item_Det_Fact_Exp)item.Clone());

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected XmlObjectCollection<Item_Det_Fact_Exp> m_Item;

		#endregion //Protected Members

		#region Private Members

		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Private Members

		#region Public Properties

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("Item", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
		public XmlObjectCollection<Item_Det_Fact_Exp> Item
		{
			get
			{
				return m_Item ;
			}

		}

		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Public Properties

		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }	}

	#endregion //DetalleB

	#region DetalleC

	public  class DetalleC : XmlCommonBase
	{
		#region Public Constructors

		public DetalleC()
		{
			// DetalleC uses the default name "Detalle" as well and holds Item_Rem items.
			_elementName = "Detalle";
			Init();
		}
		
		public DetalleC(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			// Created with the same 1 and 200 as DetalleA, but for Item_Rem items.
			m_Item = new XmlObjectCollection<Item_Rem>("Item", "http://cfe.dgi.gub.uy", 1, 200, false);
		}

		public override object Clone()
		{
			DetalleC obj = new DetalleC( this._elementName);
			foreach(Item_Rem item in this.m_Item) obj.m_Item.Add((Item_Rem)item.Clone());

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected XmlObjectCollection<Item_Rem> m_Item;

		#endregion //Protected Members

		#region Private Members

		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Private Members

		#region Public Properties

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("Item", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
		public XmlObjectCollection<Item_Rem> Item
		{
			get
			{
				return m_Item ;
			}

		}

		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Public Properties

		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }	}

	#endregion //DetalleC

	#region DetalleD

	public  class DetalleD : XmlCommonBase
	{
		#region Public Constructors

		public DetalleD()
		{
			_elementName = "Detalle";
			Init();
		}
		
		public DetalleD(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			// DetalleD holds Item_Rem_Exp items, with the same arguments as the other lettered
			// variants.
			m_Item = new XmlObjectCollection<Item_Rem_Exp>("Item", "http://cfe.dgi.gub.uy", 1, 200, false);
		}

		public override object Clone()
		{
			DetalleD obj = new DetalleD( this._elementName);
			// The copy is built through the constructor with the current element name, so a custom
			// name survives cloning.
			foreach(Item_Rem_Exp item in this.m_Item) obj.m_Item.Add((Item_Rem_Exp)item.Clone());

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected XmlObjectCollection<Item_Rem_Exp> m_Item;

		#endregion //Protected Members

		#region Private Members

		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Private Members

		#region Public Properties

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("Item", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
		public XmlObjectCollection<Item_Rem_Exp> Item
		{
			get
			{
				return m_Item ;
			}

		}

		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Public Properties

		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }	}

	#endregion //DetalleD

	#region DetalleE

	public  class DetalleE : XmlCommonBase
	{
		#region Public Constructors

		public DetalleE()
		{
			_elementName = "Detalle";
			Init();
		}
		
		public DetalleE(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			// DetalleE holds Item_Resg items, again with 1 and 200.
			m_Item = new XmlObjectCollection<Item_Resg>("Item", "http://cfe.dgi.gub.uy", 1, 200, false);
		}

		public override object Clone()
		{
			DetalleE obj = new DetalleE( this._elementName);
			foreach(Item_Resg item in this.m_Item) obj.m_Item.Add((Item_Resg)item.Clone());

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected XmlObjectCollection<Item_Resg> m_Item;

		#endregion //Protected Members

		#region Private Members

		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Private Members

		#region Public Properties

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("Item", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
		public XmlObjectCollection<Item_Resg> Item
		{
			get
			{
				return m_Item ;
			}

		}

		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Public Properties

		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }	}

	#endregion //DetalleE

	#region DetalleF

	public  class DetalleF : XmlCommonBase
	{
		#region Public Constructors

		public DetalleF()
		{
			_elementName = "Detalle";
			Init();
		}
		
		public DetalleF(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			// DetalleF holds Item_Det_Boleta items, with the same 1 and 200 as the other lettered
			// variants.
			m_Item = new XmlObjectCollection<Item_Det_Boleta>("Item", "http://cfe.dgi.gub.uy", 1, 200, false);
		}

		public override object Clone()
		{
			DetalleF obj = new DetalleF( this._elementName);
			// The same clone-then-add loop as the other variants, typed to Item_Det_Boleta.
			foreach(Item_Det_Boleta item in this.m_Item) obj.m_Item.Add((Item_Det_Boleta)item.Clone());

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected XmlObjectCollection<Item_Det_Boleta> m_Item;

		#endregion //Protected Members

		#region Private Members

		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Private Members

		#region Public Properties

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("Item", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
		public XmlObjectCollection<Item_Det_Boleta> Item
		{
			get
			{
				return m_Item ;
			}

		}

		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}

		#endregion //Public Properties

		/// <summary>
		/// GetBase returns this same instance, as in every other container in this file.
		/// </summary>
		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }	}

	#endregion //DetalleF
	
}
