using System;
using LiquidTechnologies.Runtime.Net40;
using System.Reflection.Emit;
using CaeRanges;
//
// The code below is generated. Modifying it is not recommended.
// 
// Source namespace        : http://cfe.dgi.gub.uy
// Output file             : Cfe_Rem_Exp_Comp.cs
// Output namespace        : Cylarix.LibUcfe.Xml
// 
namespace Cylarix.LibUcfe.Xml
{
	// 
	// Class name                    : Item_Rem_Exp
	// Target element                : Item_Rem_Exp
	// Target namespace              : http://cfe.dgi.gub.uy
	// 
	[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.getSequence, XmlObjectBase.XmlElementType.Class, "Item_Rem_Exp", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
	public class Item_Rem_Exp : XmlCommonBase
	{
		/// <summary>
		/// Item_Rem_Exp maps one detail line: a line number, up to five CodItem children, optional
		/// IndFact, NCM and DscItem, and mandatory name, quantity, unit, unit price and amount.
		/// This constructor uses the default element name; the one below lets a parent use the type
		/// under another element name.
		/// </summary>
		public Item_Rem_Exp()
		{
			_elementName = "Item_Rem_Exp";
			Init();
		}
		 
		public Item_Rem_Exp(string elementName)
		{
			_elementName = elementName;
			Init();
		}
		protected override void Init()
		{
			// Both constructors get the same start state by resetting the parse counter and every
			// field here. Clone depends on this, because it fills the empty m_CodItem collection
			// that Init creates on the new instance.
			ParseState.ElementCounter = 0;
			m_NroLinDet = 0;
			// The collection is built with bounds 0 and 5 and is created only here, so the CodItem
			// property always hands out this same instance.
			m_CodItem = new XmlObjectCollection<CodItem>("CodItem", "http://cfe.dgi.gub.uy", 0, 5, false);
			// The enum value is only a placeholder. With m_IsValidIndFact false, IndFact counts as
			// absent and its getter throws until a value is assigned.
			m_IndFact = Enumerations.Item_Rem_Exp_IndFact.n5;
			m_IsValidIndFact = false;
			m_NomItem = "";
			m_NCM = "";
			m_IsValidNCM = false;
			m_DscItem = "";
			m_IsValidDscItem = false;
			m_Cantidad = 0M;
			m_UniMed = "";
			m_PrecioUnitario = 0M;
			m_MontoItem = 0M;
		}
		
		/// <summary>
		/// Fields are copied directly rather than through the setters, so no restriction check runs
		/// and the IsValid flags carry over unchanged. Each CodItem is cloned, so the copy shares
		/// no child objects with the source. Strings and decimals are immutable and can be shared.
		/// </summary>
		public override object Clone()
		{
			// Passing _elementName means an instance created under another element name keeps that
			// name in the copy.
			Item_Rem_Exp newVal = new Item_Rem_Exp(_elementName);
			newVal.m_NroLinDet = m_NroLinDet;
			foreach(CodItem oldArrayVal in m_CodItem)
				newVal.m_CodItem.Add((CodItem) oldArrayVal.Clone());
			newVal.m_IndFact = m_IndFact;
			newVal.m_IsValidIndFact = m_IsValidIndFact;
			newVal.m_NomItem = m_NomItem;
			newVal.m_NCM = m_NCM;
			newVal.m_IsValidNCM = m_IsValidNCM;
			newVal.m_DscItem = m_DscItem;
			newVal.m_IsValidDscItem = m_IsValidDscItem;
			newVal.m_Cantidad = m_Cantidad;
			newVal.m_UniMed = m_UniMed;
			newVal.m_PrecioUnitario = m_PrecioUnitario;
			newVal.m_MontoItem = m_MontoItem;
			return newVal;
		}
		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		//	
		//	Start of schema defined class members
		//	
		[ElementInfoSeqPrimMnd("NroLinDet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.PosInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "700", "", "", "-1")]
		public BigInteger NroLinDet
		{
			get
			{
				return m_NroLinDet;
			}
			set
			{
				// The index is the member's position in the element sequence: NroLinDet 0, CodItem
				// 1, IndFact 2, NomItem 3, and so on up to MontoItem 9. The value is checked
				// before it reaches the field. The attribute lists 1 and 700 for this member.
				CheckElementRestriction(0, value);
				m_NroLinDet = value;
			}
		}
		
		[ElementInfoSeqClsCol("CodItem", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Class)]
		public XmlObjectCollection<CodItem> CodItem
		{
			// The property is get-only, so callers add or remove CodItem children on the returned
			// collection, which is always the one Init created.
			get
			{
				return m_CodItem;
			}
		}
		
		[ElementInfoSeqEnumOpt("IndFact", "http://cfe.dgi.gub.uy", "IsValidIndFact", null, typeof(Enumerations), "Item_Rem_Exp_IndFactFromString", "Item_Rem_Exp_IndFactToString")]
		public Enumerations.Item_Rem_Exp_IndFact IndFact
		{
			get
			{
				// Reading an absent optional element throws LtInvalidStateException instead of
				// returning the placeholder, so test IsValidIndFact first.
				if (!m_IsValidIndFact)
					throw new LtInvalidStateException("IndFact");
				return m_IndFact;
			}
			set
			{
				// Assigning any value, including the placeholder n5, marks the element present.
				m_IndFact = value;
				m_IsValidIndFact = true;
			}
		}
		
		public bool IsValidIndFact
		{
		set
		{
				// Only a change of flag does anything. Example: from false, setting true runs
				// IndFact = n5, which stores n5 and sets the flag, and then stores true, so
				// IndFact reads n5. Setting false afterwards stores n5 and clears the flag, so the
				// getter throws. Either way, the previous value is replaced by the placeholder.
				if (value != m_IsValidIndFact)
				{
					IndFact = Enumerations.Item_Rem_Exp_IndFact.n5;
					m_IsValidIndFact = value;
				}
			}
			get
			{
				return m_IsValidIndFact;
			}
		}
		
		[ElementInfoSeqPrimMnd("NomItem", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.NoCollapse, "", "-1", "80", "", "", "", "", "-1")]
		public string NomItem
		{
			get
			{
				return m_NomItem;
			}
			set
			{
				// WhitespaceUtils.Preserve runs before the check, so the string that is checked is
				// the one stored. The attribute lists 80 for this member.
				value = WhitespaceUtils.Preserve(value);
				CheckElementRestriction(3, value);
				m_NomItem = value;
			}
		}
		
		[ElementInfoSeqPrimOpt("NCM", "http://cfe.dgi.gub.uy", "IsValidNCM", null, Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.NoCollapse, "", "-1", "20", "", "", "", "", "-1")]
		public string NCM
		{
			get
			{
				if (!m_IsValidNCM)
					throw new LtInvalidStateException("NCM");
				return m_NCM;
			}
			set
			{
				// Here the check receives the incoming string and Preserve runs after it, the
				// reverse of NomItem. Assigning any string, including an empty one, marks NCM
				// present.
				CheckElementRestriction(4, value);
				value = WhitespaceUtils.Preserve(value);
				m_IsValidNCM = true;
				m_NCM = value;
			}
		}
		
		public bool IsValidNCM
		{
		set
		{
				if (value != m_IsValidNCM)
				{
					// This goes through the NCM setter, so the empty string also passes
					// CheckElementRestriction at index 4 and sets the flag. The next line then
					// overwrites the flag with the requested value.
					NCM = "";
					m_IsValidNCM = value;
				}
			}
			get
			{
				return m_IsValidNCM;
			}
		}
		
		[ElementInfoSeqPrimOpt("DscItem", "http://cfe.dgi.gub.uy", "IsValidDscItem", null, Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.NoCollapse, "", "-1", "1000", "", "", "", "", "-1")]
		public string DscItem
		{
			get
			{
				if (!m_IsValidDscItem)
					throw new LtInvalidStateException("DscItem");
				return m_DscItem;
			}
			set
			{
				CheckElementRestriction(5, value);
				value = WhitespaceUtils.Preserve(value);
				m_IsValidDscItem = true;
				m_DscItem = value;
			}
		}
		
		public bool IsValidDscItem
		{
		set
		{
				if (value != m_IsValidDscItem)
				{
					// This follows the same pattern as IsValidNCM: the old description becomes an
					// empty string whether the element is being added or removed.
					DscItem = "";
					m_IsValidDscItem = value;
				}
			}
			get
			{
				return m_IsValidDscItem;
			}
		}
		
		[ElementInfoSeqPrimMnd("Cantidad", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.Decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "", "", "", "", "-1")]
		public decimal Cantidad
		{
			get
			{
				return m_Cantidad;
			}
			set
			{
				// The attribute for Cantidad has empty strings where PrecioUnitario and MontoItem
				// carry their bounds; only the index-6 restriction applies.
				CheckElementRestriction(6, value);
				m_Cantidad = value;
			}
		}
		
		[ElementInfoSeqPrimMnd("UniMed", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.NoCollapse, "", "-1", "4", "", "", "", "", "-1")]
		public string UniMed
		{
			get
			{
				return m_UniMed;
			}
			set
			{
				value = WhitespaceUtils.Preserve(value);
				CheckElementRestriction(7, value);
				m_UniMed = value;
			}
		}
		
		[ElementInfoSeqPrimMnd("PrecioUnitario", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.Decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.000000", "99999999999.999999", "", "", "-1")]
		public decimal PrecioUnitario
		{
			get
			{
				return m_PrecioUnitario;
			}
			set
			{
				// The attribute lists 0.000000 and 99999999999.999999 as this member's limits, and
				// the setter checks them through index 8.
				CheckElementRestriction(8, value);
				m_PrecioUnitario = value;
			}
		}
		
		[ElementInfoSeqPrimMnd("MontoItem", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.Decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
		public decimal MontoItem
		{
			get
			{
				return m_MontoItem;
			}
			set
			{
				// Unlike PrecioUnitario, the listed limits run from -999999999999999.99 to
				// 999999999999999.99, so negative amounts fall inside them.
				CheckElementRestriction(9, value);
				m_MontoItem = value;
			}
		}
		//	
		//	End of schema defined class members
		//	
		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		/// <summary>
		/// The object is its own XmlObjectBase, so no wrapper instance is involved.
		/// </summary>
		public override XmlObjectBase GetBase()
		{
			return this;
		}
		//	
		//	Start of schema defined class data members
		//	
		protected BigInteger m_NroLinDet;
		protected XmlObjectCollection<CodItem> m_CodItem;
		protected Enumerations.Item_Rem_Exp_IndFact m_IndFact;
		/// <summary>
		/// Each m_IsValid flag records whether the paired optional element is present. The paired
		/// value stays at its placeholder while the flag is false.
		/// </summary>
		protected bool m_IsValidIndFact;
		protected string m_NomItem;
		protected bool m_IsValidNCM;
		protected string m_NCM;
		protected bool m_IsValidDscItem;
		protected string m_DscItem;
		protected decimal m_Cantidad;
		protected string m_UniMed;
		protected decimal m_PrecioUnitario;
		protected decimal m_MontoItem;
		//	
		//	End of schema defined class data members
		//	
	}
	// 
	// Class name                    : Item_Resg
	// Target element                : Item_Resg
	// Target namespace              : http://cfe.dgi.gub.uy
	// 
	[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.getSequence, XmlObjectBase.XmlElementType.Class, "Item_Resg", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
	public class Item_Resg : XmlCommonBase
	{
		/// <summary>
		/// Item_Resg maps a line with a number, an optional IndFact and up to five RetencPercep
		/// children of type RetPerc_Resg.
		/// </summary>
		public Item_Resg()
		{
			_elementName = "Item_Resg";
			Init();
		}
		 
		public Item_Resg(string elementName)
		{
			_elementName = elementName;
			Init();
		}
		protected override void Init()
		{
			ParseState.ElementCounter = 0;
			m_NroLinDet = 0;
			// n9 is this type's placeholder for an absent IndFact. Presence is decided by the
			// flag, not by the value.
			m_IndFact = Enumerations.Item_Resg_IndFact.n9;
			m_IsValidIndFact = false;
			m_RetencPercep = new XmlObjectCollection<RetPerc_Resg>("RetencPercep", "http://cfe.dgi.gub.uy", 0, 5, false);
		}
		
		public override object Clone()
		{
			// This is the same deep copy as in Item_Rem_Exp. Scalars and the flag are copied, and
			// each RetPerc_Resg child is cloned into the collection Init created for the new
			// instance.
			Item_Resg newVal = new Item_Resg(_elementName);
			newVal.m_NroLinDet = m_NroLinDet;
			newVal.m_IndFact = m_IndFact;
			newVal.m_IsValidIndFact = m_IsValidIndFact;
			foreach(RetPerc_Resg oldArrayVal in m_RetencPercep)
				newVal.m_RetencPercep.Add((RetPerc_Resg) oldArrayVal.Clone());
			return newVal;
		}
		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		//	
		//	Start of schema defined class members
		//	
		[ElementInfoSeqPrimMnd("NroLinDet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.PosInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "700", "", "", "-1")]
		public BigInteger NroLinDet
		{
			get
			{
				return m_NroLinDet;
			}
			set
			{
				// NroLinDet is position 0 in this sequence. IndFact and RetencPercep have no
				// setter check, so only this member calls CheckElementRestriction.
				CheckElementRestriction(0, value);
				m_NroLinDet = value;
			}
		}
		
		[ElementInfoSeqEnumOpt("IndFact", "http://cfe.dgi.gub.uy", "IsValidIndFact", null, typeof(Enumerations), "Item_Resg_IndFactFromString", "Item_Resg_IndFactToString")]
		public Enumerations.Item_Resg_IndFact IndFact
		{
			get
			{
				if (!m_IsValidIndFact)
					throw new LtInvalidStateException("IndFact");
				return m_IndFact;
			}
			set
			{
				m_IndFact = value;
				m_IsValidIndFact = true;
			}
		}
		
		public bool IsValidIndFact
		{
		set
		{
				if (value != m_IsValidIndFact)
				{
					// Switching the flag either way first stores n9 through the IndFact setter and
					// then overwrites the flag, as in Item_Rem_Exp.IsValidIndFact.
					IndFact = Enumerations.Item_Resg_IndFact.n9;
					m_IsValidIndFact = value;
				}
			}
			get
			{
				return m_IsValidIndFact;
			}
		}
		
		[ElementInfoSeqClsCol("RetencPercep", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Class)]
		public XmlObjectCollection<RetPerc_Resg> RetencPercep
		{
			get
			{
				return m_RetencPercep;
			}
		}
		//	
		//	End of schema defined class members
		//	
		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		public override XmlObjectBase GetBase()
		{
			return this;
		}
		//	
		//	Start of schema defined class data members
		//	
		protected BigInteger m_NroLinDet;
		protected Enumerations.Item_Resg_IndFact m_IndFact;
		protected bool m_IsValidIndFact;
		protected XmlObjectCollection<RetPerc_Resg> m_RetencPercep;
		//	
		//	End of schema defined class data members
		//	
	}
	// 
	// Class name                    : MedioPago
	// Target element                : MedioPago
	// Target namespace              : http://cfe.dgi.gub.uy
	// 
	[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.getSequence, XmlObjectBase.XmlElementType.Class, "MedioPago", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
	public class MedioPago : XmlCommonBase
	{
		/// <summary>
		/// MedioPago maps one payment line with mandatory NroLinMP, GlosaMP and ValorPago and
		/// optional CodMP and OrdenMP.
		/// </summary>
		public MedioPago()
		{
			_elementName = "MedioPago";
			Init();
		}
		 
		public MedioPago(string elementName)
		{
			_elementName = elementName;
			Init();
		}
		protected override void Init()
		{
			ParseState.ElementCounter = 0;
			m_NroLinMP = 0;
			m_CodMP = 0;
			m_IsValidCodMP = false;
			m_GlosaMP = "";
			m_OrdenMP = 0;
			m_IsValidOrdenMP = false;
			m_ValorPago = 0M;
		}
		
		public override object Clone()
		{
			MedioPago newVal = new MedioPago(_elementName);
			newVal.m_NroLinMP = m_NroLinMP;
			newVal.m_CodMP = m_CodMP;
			newVal.m_IsValidCodMP = m_IsValidCodMP;
			newVal.m_GlosaMP = m_GlosaMP;
			newVal.m_OrdenMP = m_OrdenMP;
			newVal.m_IsValidOrdenMP = m_IsValidOrdenMP;
			newVal.m_ValorPago = m_ValorPago;
			return newVal;
		}
		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		//	
		//	Start of schema defined class members
		//	
		[ElementInfoSeqPrimMnd("NroLinMP", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.PosInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "40", "", "", "-1")]
		public BigInteger NroLinMP
		{
			get
			{
				return m_NroLinMP;
			}
			set
			{
				// The attribute lists 1 and 40 here, the same upper figure MediosPago uses as the
				// bound of its collection.
				CheckElementRestriction(0, value);
				m_NroLinMP = value;
			}
		}
		
		[ElementInfoSeqPrimOpt("CodMP", "http://cfe.dgi.gub.uy", "IsValidCodMP", null, Conversions.ConversionType.PosInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "", "", "", "", "-1")]
		public BigInteger CodMP
		{
			get
			{
				if (!m_IsValidCodMP)
					throw new LtInvalidStateException("CodMP");
				return m_CodMP;
			}
			set
			{
				// The index-1 check runs before the flag is set, so a value only becomes present
				// after it has gone through the check.
				CheckElementRestriction(1, value);
				m_IsValidCodMP = true;
				m_CodMP = value;
			}
		}
		
		public bool IsValidCodMP
		{
		set
		{
				if (value != m_IsValidCodMP)
				{
					// Assigning 0 goes through the CodMP setter and its index-1 check before the
					// flag is overwritten. For example, switching true and then false leaves CodMP
					// stored as 0 and marked absent.
					CodMP = 0;
					m_IsValidCodMP = value;
				}
			}
			get
			{
				return m_IsValidCodMP;
			}
		}
		
		[ElementInfoSeqPrimMnd("GlosaMP", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.NoCollapse, "", "-1", "100", "", "", "", "", "-1")]
		public string GlosaMP
		{
			get
			{
				return m_GlosaMP;
			}
			set
			{
				// As with NomItem, whitespace handling precedes the index-2 check. The attribute
				// lists 100 for this member.
				value = WhitespaceUtils.Preserve(value);
				CheckElementRestriction(2, value);
				m_GlosaMP = value;
			}
		}
		
		[ElementInfoSeqPrimOpt("OrdenMP", "http://cfe.dgi.gub.uy", "IsValidOrdenMP", null, Conversions.ConversionType.PosInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "", "", "", "", "-1")]
		public BigInteger OrdenMP
		{
			get
			{
				if (!m_IsValidOrdenMP)
					throw new LtInvalidStateException("OrdenMP");
				return m_OrdenMP;
			}
			set
			{
				// OrdenMP is position 3; it follows the same optional pattern as CodMP, and its
				// placeholder is 0.
				CheckElementRestriction(3, value);
				m_IsValidOrdenMP = true;
				m_OrdenMP = value;
			}
		}
		
		public bool IsValidOrdenMP
		{
		set
		{
				if (value != m_IsValidOrdenMP)
				{
					OrdenMP = 0;
					m_IsValidOrdenMP = value;
				}
			}
			get
			{
				return m_IsValidOrdenMP;
			}
		}
		
		[ElementInfoSeqPrimMnd("ValorPago", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.Decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
		public decimal ValorPago
		{
			get
			{
				return m_ValorPago;
			}
			set
			{
				// ValorPago uses the same listed limits as MontoItem, so negative payment values
				// fall inside them.
				CheckElementRestriction(4, value);
				m_ValorPago = value;
			}
		}
		//	
		//	End of schema defined class members
		//	
		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		public override XmlObjectBase GetBase()
		{
			return this;
		}
		//	
		//	Start of schema defined class data members
		//	
		protected BigInteger m_NroLinMP;
		protected BigInteger m_CodMP;
		protected bool m_IsValidCodMP;
		protected string m_GlosaMP;
		protected BigInteger m_OrdenMP;
		protected bool m_IsValidOrdenMP;
		protected decimal m_ValorPago;
		//	
		//	End of schema defined class data members
		//	
	}
	// 
	// Class name                    : MediosPago
	// Target element                : MediosPago
	// Target namespace              : http://cfe.dgi.gub.uy
	// 
	[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.getSequence, XmlObjectBase.XmlElementType.Class, "MediosPago", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
	public class MediosPago : XmlCommonBase
	{
		/// <summary>
		/// MediosPago holds only a list of MedioPago children.
		/// </summary>
		public MediosPago()
		{
			_elementName = "MediosPago";
			Init();
		}
		 
		public MediosPago(string elementName)
		{
			_elementName = elementName;
			Init();
		}
		protected override void Init()
		{
			ParseState.ElementCounter = 0;
			// The collection is built with bounds 0 and 40 and is created only here.
			m_MedioPago = new XmlObjectCollection<MedioPago>("MedioPago", "http://cfe.dgi.gub.uy", 0, 40, false);
		}
		
		public override object Clone()
		{
			// Each MedioPago is cloned individually, so edits to the copy's payment lines do not
			// reach the source object.
			MediosPago newVal = new MediosPago(_elementName);
			foreach(MedioPago oldArrayVal in m_MedioPago)
				newVal.m_MedioPago.Add((MedioPago) oldArrayVal.Clone());
			return newVal;
		}
		protected override string TargetNamespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		//	
		//	Start of schema defined class members
		//	
		[ElementInfoSeqClsCol("MedioPago", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Class)]
		public XmlObjectCollection<MedioPago> MedioPago
		{
			// The property is get-only, so payment lines are added to or removed from this
			// collection rather than replaced.
			get
			{
				return m_MedioPago;
			}
		}
		//	
		//	End of schema defined class members
		//	
		public override string Namespace
		{
			get
			{
				return "http://cfe.dgi.gub.uy";
			}
		}
		public override XmlObjectBase GetBase()
		{
			return this;
		}
		//	
		//	Start of schema defined class data members
		//	
		protected XmlObjectCollection<MedioPago> m_MedioPago;
		//	
		//	End of schema defined class data members
		//	
	}
}
//
// End of generated code
//
