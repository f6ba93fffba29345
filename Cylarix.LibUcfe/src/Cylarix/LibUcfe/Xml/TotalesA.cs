using System;
using Cylarix.LibUcfe.Xml;
using LiquidTechnologies.Runtime.Net40;
using Cylarix.LibUcfe.Xml;
using System.Xml;
using System.Xml.Schema;
using CaeRanges;

namespace Cylarix.LibUcfe.Xml
{
	/// <summary>
	/// Holds a single mandatory child, CantLinDet. Unlike the three classes below it has no
	/// XmlObjectInfo attribute, and its default constructor names the element "Totales" rather than
	/// after the class.
	/// </summary>
	public class TotalesA : XmlCommonBase
	{
		/// <summary>
		/// The line count is kept in the runtime's BigInteger type. Init writes this field
		/// directly, so the 0 it stores never passes through the 1 to 200 bounds that the setter
		/// checks.
		/// </summary>
		protected LiquidTechnologies.Runtime.Net40.BigInteger m_CantLinDet;


		#region Constructors 

		//---------------------------------------------------------------------
		public TotalesA()
		//---------------------------------------------------------------------
		{
			// The second constructor accepts any element name, and Clone calls it so that a copy
			// keeps the name of its source.
			_elementName = "Totales";
			Init();
		}

		//---------------------------------------------------------------------
		public TotalesA(string elementName)
		//---------------------------------------------------------------------
		{ 
			_elementName = elementName;
			Init();
		}

		//---------------------------------------------------------------------
		protected override void Init()
		//---------------------------------------------------------------------
		{ 
			// The inherited parse counter is zeroed together with the field, so both constructors
			// start from the same state.
			ParseState.ElementCounter = 0;
			m_CantLinDet =  (LiquidTechnologies.Runtime.Net40.BigInteger) 0;
		}

        //---------------------------------------------------------------------
		public override object Clone()
		//---------------------------------------------------------------------
        {
			// The named constructor runs Init on the copy first. The copied count then overwrites
			// Init's 0.
			TotalesA res = new TotalesA(_elementName);
			res.m_CantLinDet =  m_CantLinDet;
            return res;
		}
		#endregion		//Constructors

		#region Members 
		//---------------------------------------------------------------------
		protected override string TargetNamespace
		//---------------------------------------------------------------------
		{ 
			// This URI matches the one in the property attributes and the one returned by
			// Namespace below, so a change of namespace has to be made in all of these places.
			get { return "http://cfe.dgi.gub.uy"; }
		}

		
		//---------------------------------------------------------------------
		[ElementInfoSeqPrimMnd("CantLinDet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_integer, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"1", @"200", @"", @"", @"-1")]
		public LiquidTechnologies.Runtime.Net40.BigInteger CantLinDet
		//---------------------------------------------------------------------
		{
			get	
			{
				return m_CantLinDet;
			}
			set	
			{
				// Position 0 is CantLinDet's place in this class's sequence. The check runs before
				// the store, so if it throws, the previous count is kept.
				this.CheckElementRestriction(0, value);
				m_CantLinDet =  value;
			}
		}

		//---------------------------------------------------------------------
		public override string Namespace
		//---------------------------------------------------------------------
		{
			get { return "http://cfe.dgi.gub.uy"; }
		}
		//------------------------------------------------------------------
		public override XmlObjectBase GetBase()
		{
			// The object serves as its own base XML object.
			return this;
		}
		#endregion	//Members

	
	} // class TotalesA


	//---------------------------------------------------------------------
	[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence, XmlObjectBase.XmlElementType.Element, "Totales_Boleta", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
	public class Totales_Boleta : XmlCommonBase
	//---------------------------------------------------------------------
	{
		/// <summary>
		/// TpoMoneda is mandatory and has no flag. Init gives it AED, and its setter performs no
		/// restriction check.
		/// </summary>
		protected Enumerations.TipMonType m_TpoMoneda;
		/// <summary>
		/// Each m_IsValid flag records whether the optional element declared next to it is present.
		/// The paired value can only be read through its property while the flag is true.
		/// </summary>
		protected bool m_IsValidTpoCambio;
		protected decimal m_TpoCambio;
		protected bool m_IsValidMntNoGrv;
		protected decimal m_MntNoGrv;
		protected bool m_IsValidMntIVaenSusp;
		protected decimal m_MntIVaenSusp;
		/// <summary>
		/// MntTotal, CantLinDet and MntPagar are mandatory and have no flag, so their getters
		/// return whatever is stored, including Init's zeros.
		/// </summary>
		protected decimal m_MntTotal;
		protected bool m_IsValidMntTotRetenido;
		protected decimal m_MntTotRetenido;
		protected LiquidTechnologies.Runtime.Net40.BigInteger m_CantLinDet;
		/// <summary>
		/// This collection is created once in Init and exposed only through a getter. Callers add
		/// items to that instance rather than replacing it.
		/// </summary>
		protected XmlObjectCollection<RetencPercepA> m_RetencPercep;
		protected bool m_IsValidMontoNF;
		protected decimal m_MontoNF;
		protected decimal m_MntPagar;


#region Constructors 

	//---------------------------------------------------------------------
	public Totales_Boleta()
	//---------------------------------------------------------------------
	{
		_elementName = "Totales_Boleta";
		this.Init();
	}

	//---------------------------------------------------------------------
	public Totales_Boleta(string elementName)
	//---------------------------------------------------------------------
	{ 
		_elementName = elementName;
		this.Init();
	}

	//---------------------------------------------------------------------
	protected override void Init()
	//---------------------------------------------------------------------
	{ 
		ParseState.ElementCounter = 0;
		// Init writes fields directly and skips every restriction check. Each optional flag starts
		// false, so the optional getters throw until a value is assigned or a flag is raised.
		m_TpoMoneda =  Enumerations.TipMonType.AED;
		m_TpoCambio =  Decimal.Zero;
		m_IsValidTpoCambio = false;
		m_MntNoGrv =  Decimal.Zero;
		m_IsValidMntNoGrv = false;
		m_MntIVaenSusp =  Decimal.Zero;
		m_IsValidMntIVaenSusp = false;
		m_MntTotal =  Decimal.Zero;
		m_MntTotRetenido =  Decimal.Zero;
		m_IsValidMntTotRetenido = false;
		m_CantLinDet =  (LiquidTechnologies.Runtime.Net40.BigInteger) 0;
		// The collection is built with its element name, namespace, 0 and 20. Clone depends on
		// this line, because the new instance's Init must create an empty collection before the
		// copies are added.
		m_RetencPercep = new XmlObjectCollection<RetencPercepA>("RetencPercep", "http://cfe.dgi.gub.uy", 0, 20, false);
		m_MontoNF =  Decimal.Zero;
		m_IsValidMontoNF = false;
		m_MntPagar =  Decimal.Zero;
	}

	//---------------------------------------------------------------------
	public override Object Clone()
	//---------------------------------------------------------------------
	{
		// The named constructor runs Init, so the copy already has its own empty RetencPercep
		// collection when the loop below fills it.
		Totales_Boleta res = new Totales_Boleta(_elementName);
		res.m_TpoMoneda =  m_TpoMoneda;
		res.m_TpoCambio =  m_TpoCambio;
		res.m_IsValidTpoCambio =  m_IsValidTpoCambio;
		res.m_MntNoGrv =  m_MntNoGrv;
		res.m_IsValidMntNoGrv =  m_IsValidMntNoGrv;
		res.m_MntIVaenSusp =  m_MntIVaenSusp;
		res.m_IsValidMntIVaenSusp =  m_IsValidMntIVaenSusp;
		res.m_MntTotal =  m_MntTotal;
		res.m_MntTotRetenido =  m_MntTotRetenido;
		res.m_IsValidMntTotRetenido =  m_IsValidMntTotRetenido;
		res.m_CantLinDet =  m_CantLinDet;
		// Each RetencPercepA is cloned rather than shared. Editing an entry in the copy therefore
		// does not affect the source's entry.
		foreach (RetencPercepA xmlObject in m_RetencPercep) 
		{ 
			res.m_RetencPercep.Add((RetencPercepA) xmlObject.Clone()); 
		} 
		res.m_MontoNF =  m_MontoNF;
		res.m_IsValidMontoNF =  m_IsValidMontoNF;
		res.m_MntPagar =  m_MntPagar;
		return res;
	}
#endregion		//Constructors

#region Members 
	//---------------------------------------------------------------------
	protected override string TargetNamespace
	//---------------------------------------------------------------------
	{ 
		get { return "http://cfe.dgi.gub.uy"; }
	}


	//---------------------------------------------------------------------
	[ElementInfoSeqEnumMnd("TpoMoneda", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "TipMonTypeFromString", "TipMonTypeToString")]
	public Enumerations.TipMonType TpoMoneda
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_TpoMoneda;
		}
		set	
		{
			// The value is stored without a CheckElementRestriction call. Conversion to and from
			// text goes through the TipMonTypeFromString and TipMonTypeToString methods named in
			// the attribute.
			m_TpoMoneda =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("TpoCambio", "http://cfe.dgi.gub.uy", "IsValidTpoCambio", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"0.001", @"9999.999", @"", @"", @"-1")]
	public decimal TpoCambio
	//---------------------------------------------------------------------
	{
		get	
		{
			// Callers should test IsValidTpoCambio before reading. For example, on a fresh
			// instance the flag is false, so this getter throws instead of returning the 0 that
			// Init stored.
			if (!m_IsValidTpoCambio)
			    throw new LtInvalidStateException("The element with name \"TpoCambio\" is marked as \"optional\" with presence known by \"IsValidTpoCambio\" and that property is set to \"false\"."); 
			return m_TpoCambio;
		}
		set	
		{
			// The order is check, then flag, then value. If a value outside 0.001 to 9999.999
			// makes the check throw, the element is not marked present and the old rate is kept.
			this.CheckElementRestriction(1, value);
			m_IsValidTpoCambio = true;
			m_TpoCambio =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidTpoCambio
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidTpoCambio;
		}
		set
		{
			// The setter acts only when the flag actually changes. Assigning the current state
			// again leaves the stored rate untouched.
			if (value != m_IsValidTpoCambio)
			{
				// The value is reset directly, since zero is outside its range, and the flag then
				// takes the requested value.
				m_TpoCambio = Decimal.Zero;
				m_IsValidTpoCambio = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("MntNoGrv", "http://cfe.dgi.gub.uy", "IsValidMntNoGrv", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"0.00", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntNoGrv
	//---------------------------------------------------------------------
	{
		get	
		{
			if (!m_IsValidMntNoGrv)
			    throw new LtInvalidStateException("The element with name \"MntNoGrv\" is marked as \"optional\" with presence known by \"IsValidMntNoGrv\" and that property is set to \"false\"."); 
			return m_MntNoGrv;
		}
		set	
		{
			// MntNoGrv is at position 2 in the sequence, and its attribute bounds are 0.00 to
			// 999999999999999.99.
			this.CheckElementRestriction(2, value);
			m_IsValidMntNoGrv = true;
			m_MntNoGrv =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidMntNoGrv
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidMntNoGrv;
		}
		set
		{
			if (value != m_IsValidMntNoGrv)
			{
				// The zero goes through the MntNoGrv setter, where it passes the 0.00 lower bound,
				// and that setter also raises the flag. The next line therefore has to come
				// second. Example: clearing a true flag first sets it true with value 0, then sets
				// it false, after which the getter throws. Setting a false flag to true leaves the
				// value at 0.
				this.MntNoGrv = Decimal.Zero;
				m_IsValidMntNoGrv = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("MntIVaenSusp", "http://cfe.dgi.gub.uy", "IsValidMntIVaenSusp", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"0.00", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntIVaenSusp
	//---------------------------------------------------------------------
	{
		get	
		{
			if (!m_IsValidMntIVaenSusp)
			    throw new LtInvalidStateException("The element with name \"MntIVaenSusp\" is marked as \"optional\" with presence known by \"IsValidMntIVaenSusp\" and that property is set to \"false\"."); 
			return m_MntIVaenSusp;
		}
		set	
		{
			// MntIVaenSusp is at position 3 and uses the same non-negative bounds as MntNoGrv.
			this.CheckElementRestriction(3, value);
			m_IsValidMntIVaenSusp = true;
			m_MntIVaenSusp =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidMntIVaenSusp
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidMntIVaenSusp;
		}
		set
		{
			if (value != m_IsValidMntIVaenSusp)
			{
				// This follows the same pattern as IsValidMntNoGrv. The setter's side effect of
				// raising the flag is overwritten by the next line, which leaves the requested
				// state.
				this.MntIVaenSusp = Decimal.Zero;
				m_IsValidMntIVaenSusp = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("MntTotal", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"0.00", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntTotal
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_MntTotal;
		}
		set	
		{
			// MntTotal is at position 4. Its lower bound is 0.00, so negative totals go to the
			// check.
			this.CheckElementRestriction(4, value);
			m_MntTotal =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("MntTotRetenido", "http://cfe.dgi.gub.uy", "IsValidMntTotRetenido", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntTotRetenido
	//---------------------------------------------------------------------
	{
		get	
		{
			if (!m_IsValidMntTotRetenido)
			    throw new LtInvalidStateException("The element with name \"MntTotRetenido\" is marked as \"optional\" with presence known by \"IsValidMntTotRetenido\" and that property is set to \"false\"."); 
			return m_MntTotRetenido;
		}
		set	
		{
			// MntTotRetenido is at position 5. Its bounds run from -999999999999999.99 to
			// 999999999999999.99, so negative withheld amounts pass.
			this.CheckElementRestriction(5, value);
			m_IsValidMntTotRetenido = true;
			m_MntTotRetenido =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidMntTotRetenido
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidMntTotRetenido;
		}
		set
		{
			if (value != m_IsValidMntTotRetenido)
			{
				// Zero lies inside the symmetric range, so resetting through the setter passes the
				// check. The flag is then set to the requested value after the setter has raised
				// it.
				this.MntTotRetenido = Decimal.Zero;
				m_IsValidMntTotRetenido = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("CantLinDet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_integer, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"1", @"700", @"", @"", @"-1")]
	public LiquidTechnologies.Runtime.Net40.BigInteger CantLinDet
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_CantLinDet;
		}
		set	
		{
			// CantLinDet is at position 6 here, with bounds 1 to 700, compared with 1 to 200 in
			// TotalesA.
			this.CheckElementRestriction(6, value);
			m_CantLinDet =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqClsCol("RetencPercep", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element)]
	//---------------------------------------------------------------------
	public XmlObjectCollection<RetencPercepA> RetencPercep
	//---------------------------------------------------------------------
	{
		// RetencPercep takes position 7 but has no setter and no check, which is why the indices
		// jump from 6 to 8.
		get
		{
			return m_RetencPercep;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("MontoNF", "http://cfe.dgi.gub.uy", "IsValidMontoNF", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MontoNF
	//---------------------------------------------------------------------
	{
		get	
		{
			if (!m_IsValidMontoNF)
			    throw new LtInvalidStateException("The element with name \"MontoNF\" is marked as \"optional\" with presence known by \"IsValidMontoNF\" and that property is set to \"false\"."); 
			return m_MontoNF;
		}
		set	
		{
			// MontoNF is at position 8 and accepts negative values within the symmetric bounds.
			this.CheckElementRestriction(8, value);
			m_IsValidMontoNF = true;
			m_MontoNF =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidMontoNF
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidMontoNF;
		}
		set
		{
			if (value != m_IsValidMontoNF)
			{
				// This is the same reset-then-assign order as the other optional amounts. Zero
				// passes the check, and the flag ends up with the requested value.
				this.MontoNF = Decimal.Zero;
				m_IsValidMontoNF = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("MntPagar", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntPagar
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_MntPagar;
		}
		set	
		{
			// MntPagar is the last element, at position 9. It is mandatory and may be negative.
			this.CheckElementRestriction(9, value);
			m_MntPagar =  value;
		}
	}

	//---------------------------------------------------------------------
	public override string Namespace
	//---------------------------------------------------------------------
	{
		// This returns the same URI as TargetNamespace and the property attributes.
		get { return "http://cfe.dgi.gub.uy"; }
	}
	//------------------------------------------------------------------
	public override XmlObjectBase GetBase()
	{
		// The object serves as its own base XML object.
		return this;
	}
#endregion	//Members
	
} // class Totales_Boleta 


//---------------------------------------------------------------------
[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence, XmlObjectBase.XmlElementType.Element, "Totales_Fact_Exp", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
public class Totales_Fact_Exp : XmlCommonBase
//---------------------------------------------------------------------
{
	/// <summary>
	/// This class has a smaller set of fields than Totales_Boleta: there is no retention collection
	/// and no untaxed or suspended amounts, and MntExpoyAsim is a mandatory amount.
	/// </summary>
	protected Enumerations.TipMonType m_TpoMoneda;
	protected bool m_IsValidTpoCambio;
	protected decimal m_TpoCambio;
	protected decimal m_MntExpoyAsim;
	protected decimal m_MntTotal;
	protected LiquidTechnologies.Runtime.Net40.BigInteger m_CantLinDet;
	protected bool m_IsValidMontoNF;
	protected decimal m_MontoNF;
	protected decimal m_MntPagar;


#region Constructors 

	//---------------------------------------------------------------------
	public Totales_Fact_Exp()
	//---------------------------------------------------------------------
	{
		_elementName = "Totales_Fact_Exp";
		this.Init();
	}

	//---------------------------------------------------------------------
	public Totales_Fact_Exp(string elementName)
	//---------------------------------------------------------------------
	{ 
		_elementName = elementName;
		this.Init();
	}

	//---------------------------------------------------------------------
	protected override void Init()
	//---------------------------------------------------------------------
	{ 
		// Init assigns fields without any checks. TpoCambio and MontoNF start with their flags
		// false, so their getters throw until they are set.
		ParseState.ElementCounter = 0;
		m_TpoMoneda =  Enumerations.TipMonType.AED;
		m_TpoCambio =  Decimal.Zero;
		m_IsValidTpoCambio = false;
		m_MntExpoyAsim =  Decimal.Zero;
		m_MntTotal =  Decimal.Zero;
		m_CantLinDet =  (LiquidTechnologies.Runtime.Net40.BigInteger) 0;
		m_MontoNF =  Decimal.Zero;
		m_IsValidMontoNF = false;
		m_MntPagar =  Decimal.Zero;
	}

	//---------------------------------------------------------------------
	public override Object Clone()
	//---------------------------------------------------------------------
	{
		// The named constructor keeps the source's element name. Every field, including both
		// flags, is copied by assignment.
		Totales_Fact_Exp res = new Totales_Fact_Exp(_elementName);
		res.m_TpoMoneda =  m_TpoMoneda;
		res.m_TpoCambio =  m_TpoCambio;
		res.m_IsValidTpoCambio =  m_IsValidTpoCambio;
		res.m_MntExpoyAsim =  m_MntExpoyAsim;
		res.m_MntTotal =  m_MntTotal;
		res.m_CantLinDet =  m_CantLinDet;
		res.m_MontoNF =  m_MontoNF;
		res.m_IsValidMontoNF =  m_IsValidMontoNF;
		res.m_MntPagar =  m_MntPagar;
		return res;
	}
#endregion		//Constructors

#region Members 
	//---------------------------------------------------------------------
	protected override string TargetNamespace
	//---------------------------------------------------------------------
	{ 
		get { return "http://cfe.dgi.gub.uy"; }
	}


	//---------------------------------------------------------------------
	[ElementInfoSeqEnumMnd("TpoMoneda", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "TipMonTypeFromString", "TipMonTypeToString")]
	public Enumerations.TipMonType TpoMoneda
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_TpoMoneda;
		}
		set	
		{
			// As in Totales_Boleta, the currency is stored without a restriction check.
			m_TpoMoneda =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("TpoCambio", "http://cfe.dgi.gub.uy", "IsValidTpoCambio", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"0.001", @"9999.999", @"", @"", @"-1")]
	public decimal TpoCambio
	//---------------------------------------------------------------------
	{
		get	
		{
			if (!m_IsValidTpoCambio)
			    throw new LtInvalidStateException("The element with name \"TpoCambio\" is marked as \"optional\" with presence known by \"IsValidTpoCambio\" and that property is set to \"false\"."); 
			return m_TpoCambio;
		}
		set	
		{
			// TpoCambio is at position 1, with bounds 0.001 to 9999.999. The check runs before the
			// flag is raised.
			this.CheckElementRestriction(1, value);
			m_IsValidTpoCambio = true;
			m_TpoCambio =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidTpoCambio
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidTpoCambio;
		}
		set
		{
			// The setter acts only when the flag changes, so reassigning the current state leaves
			// the stored rate as it is.
			if (value != m_IsValidTpoCambio)
			{
				// Reset the value directly, then set the flag. Zero is outside the setter's
				// range.
				m_TpoCambio = Decimal.Zero;
				m_IsValidTpoCambio = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("MntExpoyAsim", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntExpoyAsim
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_MntExpoyAsim;
		}
		set	
		{
			// MntExpoyAsim is at position 2. It is mandatory and may be negative.
			this.CheckElementRestriction(2, value);
			m_MntExpoyAsim =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("MntTotal", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"0.00", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntTotal
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_MntTotal;
		}
		set	
		{
			// MntTotal is at position 3. Its lower bound of 0.00 differs from the symmetric range
			// used for the same element in Totales_Rem_Exp.
			this.CheckElementRestriction(3, value);
			m_MntTotal =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("CantLinDet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_integer, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"1", @"700", @"", @"", @"-1")]
	public LiquidTechnologies.Runtime.Net40.BigInteger CantLinDet
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_CantLinDet;
		}
		set	
		{
			// CantLinDet is at position 4, with bounds 1 to 700.
			this.CheckElementRestriction(4, value);
			m_CantLinDet =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("MontoNF", "http://cfe.dgi.gub.uy", "IsValidMontoNF", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MontoNF
	//---------------------------------------------------------------------
	{
		get	
		{
			if (!m_IsValidMontoNF)
			    throw new LtInvalidStateException("The element with name \"MontoNF\" is marked as \"optional\" with presence known by \"IsValidMontoNF\" and that property is set to \"false\"."); 
			return m_MontoNF;
		}
		set	
		{
			// MontoNF is at position 5 in this class, not 8 as in Totales_Boleta, because the
			// positions count only this class's elements.
			this.CheckElementRestriction(5, value);
			m_IsValidMontoNF = true;
			m_MontoNF =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidMontoNF
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidMontoNF;
		}
		set
		{
			if (value != m_IsValidMontoNF)
			{
				// Zero passes MontoNF's check, and the setter raises the flag. This line then
				// applies the requested state, so clearing leaves the getter throwing again.
				this.MontoNF = Decimal.Zero;
				m_IsValidMontoNF = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("MntPagar", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntPagar
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_MntPagar;
		}
		set	
		{
			// MntPagar is the last element, at position 6.
			this.CheckElementRestriction(6, value);
			m_MntPagar =  value;
		}
	}

	//---------------------------------------------------------------------
	public override string Namespace
	//---------------------------------------------------------------------
	{
		// This returns the same URI as TargetNamespace and the property attributes.
		get { return "http://cfe.dgi.gub.uy"; }
	}
	//------------------------------------------------------------------
	public override XmlObjectBase GetBase()
	{
		// The object serves as its own base XML object.
		return this;
	}
#endregion	//Members
	
} // class Totales_Fact_Exp


//---------------------------------------------------------------------
[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence, XmlObjectBase.XmlElementType.Element, "Totales_Rem_Exp", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
public class Totales_Rem_Exp : XmlCommonBase
//---------------------------------------------------------------------
{
	/// <summary>
	/// This is the smallest of the three typed totals classes, with no MontoNF or MntPagar. Its
	/// only optional element is TpoCambio.
	/// </summary>
	protected Enumerations.TipMonType m_TpoMoneda;
	protected bool m_IsValidTpoCambio;
	protected decimal m_TpoCambio;
	protected decimal m_MntExpoyAsim;
	protected decimal m_MntTotal;
	protected LiquidTechnologies.Runtime.Net40.BigInteger m_CantLinDet;


#region Constructors 

	//---------------------------------------------------------------------
	public Totales_Rem_Exp()
	//---------------------------------------------------------------------
	{
		_elementName = "Totales_Rem_Exp";
		this.Init();
	}

	//---------------------------------------------------------------------
	public Totales_Rem_Exp(string elementName)
	//---------------------------------------------------------------------
	{ 
		_elementName = elementName;
		this.Init();
	}

	//---------------------------------------------------------------------
	protected override void Init()
	//---------------------------------------------------------------------
	{ 
		// The fields are assigned directly, so the exchange rate starts absent and CantLinDet
		// starts at 0, which is not run through its 1 to 700 check.
		ParseState.ElementCounter = 0;
		m_TpoMoneda =  Enumerations.TipMonType.AED;
		m_TpoCambio =  Decimal.Zero;
		m_IsValidTpoCambio = false;
		m_MntExpoyAsim =  Decimal.Zero;
		m_MntTotal =  Decimal.Zero;
		m_CantLinDet =  (LiquidTechnologies.Runtime.Net40.BigInteger) 0;
	}

	//---------------------------------------------------------------------
	public override Object Clone()
	//---------------------------------------------------------------------
	{
		// Every one of the six fields is copied by assignment after the named constructor has run
		// Init on the copy.
		Totales_Rem_Exp res = new Totales_Rem_Exp(_elementName);
		res.m_TpoMoneda =  m_TpoMoneda;
		res.m_TpoCambio =  m_TpoCambio;
		res.m_IsValidTpoCambio =  m_IsValidTpoCambio;
		res.m_MntExpoyAsim =  m_MntExpoyAsim;
		res.m_MntTotal =  m_MntTotal;
		res.m_CantLinDet =  m_CantLinDet;
		return res;
	}
#endregion		//Constructors

#region Members 
	//---------------------------------------------------------------------
	protected override string TargetNamespace
	//---------------------------------------------------------------------
	{ 
		get { return "http://cfe.dgi.gub.uy"; }
	}


	//---------------------------------------------------------------------
	[ElementInfoSeqEnumMnd("TpoMoneda", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "TipMonTypeFromString", "TipMonTypeToString")]
	public Enumerations.TipMonType TpoMoneda
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_TpoMoneda;
		}
		set	
		{
			// The currency is stored without a restriction check, as in the other classes.
			m_TpoMoneda =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimOpt("TpoCambio", "http://cfe.dgi.gub.uy", "IsValidTpoCambio", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"0.001", @"9999.999", @"", @"", @"-1")]
	public decimal TpoCambio
	//---------------------------------------------------------------------
	{
		get	
		{
			if (!m_IsValidTpoCambio)
			    throw new LtInvalidStateException("The element with name \"TpoCambio\" is marked as \"optional\" with presence known by \"IsValidTpoCambio\" and that property is set to \"false\"."); 
			return m_TpoCambio;
		}
		set	
		{
			// TpoCambio is at position 1. The check runs first, so a rejected rate leaves both the
			// flag and the value unchanged.
			this.CheckElementRestriction(1, value);
			m_IsValidTpoCambio = true;
			m_TpoCambio =  value;
		}
	}

	//---------------------------------------------------------------------
	public bool IsValidTpoCambio
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_IsValidTpoCambio;
		}
		set
		{
			// The setter acts only when the flag changes. Assigning the current state again does
			// nothing.
			if (value != m_IsValidTpoCambio)
			{
				// Reset the value directly, then assign the flag. Zero is outside the setter's
				// range.
				m_TpoCambio = Decimal.Zero;
				m_IsValidTpoCambio = value;
			}
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("MntExpoyAsim", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntExpoyAsim
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_MntExpoyAsim;
		}
		set	
		{
			// MntExpoyAsim is at position 2. It is mandatory and may be negative.
			this.CheckElementRestriction(2, value);
			m_MntExpoyAsim =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("MntTotal", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"-999999999999999.99", @"999999999999999.99", @"", @"", @"-1")]
	public decimal MntTotal
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_MntTotal;
		}
		set	
		{
			// MntTotal is at position 3. Unlike the other two classes, its bounds here are
			// symmetric, so a negative total is accepted.
			this.CheckElementRestriction(3, value);
			m_MntTotal =  value;
		}
	}

	//---------------------------------------------------------------------
	[ElementInfoSeqPrimMnd("CantLinDet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_integer, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"1", @"700", @"", @"", @"-1")]
	public LiquidTechnologies.Runtime.Net40.BigInteger CantLinDet
	//---------------------------------------------------------------------
	{
		get	
		{
			return m_CantLinDet;
		}
		set	
		{
			// CantLinDet is at position 4 and is the last element of this sequence.
			this.CheckElementRestriction(4, value);
			m_CantLinDet =  value;
		}
	}

	//---------------------------------------------------------------------
	public override string Namespace
	//---------------------------------------------------------------------
	{
		// This returns the same URI as TargetNamespace and the property attributes.
		get { return "http://cfe.dgi.gub.uy"; }
	}
	//------------------------------------------------------------------
	public override XmlObjectBase GetBase()
	{
		// The object serves as its own base XML object.
		return this;
	}
#endregion	//Members
	
} // class Totales_Rem_Exp
}
