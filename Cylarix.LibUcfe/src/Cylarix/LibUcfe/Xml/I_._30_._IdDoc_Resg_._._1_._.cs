/*
 * Models one XML element that has a mandatory document type and issue date, plus six optional
 * fields. Each optional field is paired with a validity flag, and its getter checks that flag
 * before returning the value. Setters first run a base-class restriction check keyed by a
 * per-field index; string setters then apply whitespace preservation before storing. Both
 * constructors, and so Clone as well, go through Init, which restores every default and zeroes a
 * parse counter held on CaeRanges.ParseState. Changing an optional field's IsValid flag first
 * writes a default value and only then stores the requested flag.
 */
namespace Cylarix.LibUcfe.Xml
{
	using System;
	using System.Text;
	using System.Xml;
	using LiquidTechnologies.Runtime.Net40;

	[XmlObjectInfoAttribute(XmlObjectBase.XmlElementGroupType.Single, XmlObjectBase.XmlElementType.LocalElement, "IdDoc_Resg", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
	public class IdDoc_Resg : XmlCommonBase
	{
		//
		// attributes
		//

		#region attributes

		protected Enumerations.IdDoc_Resg_TipoCFE m_TipoCFE;

		/// <summary>
		/// Each optional field has an m_IsValid flag beside it. While that flag is false the public
		/// getter throws LtInvalidStateException, so callers test the matching IsValid property
		/// before reading.
		/// </summary>
		protected bool m_IsValidSerie;
		protected string m_Serie;

		protected bool m_IsValidNro;
		protected LiquidTechnologies.Runtime.Net40.BigInteger m_Nro;

		protected bool m_IsValidNroInterno;
		protected string m_NroInterno;

		/// <summary>
		/// The mandatory issue date has no validity flag. The instance created in Init is kept, and
		/// the setter updates it in place rather than replacing the reference.
		/// </summary>
		protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_FchEmis;

		protected bool m_IsValidFchValor;
		protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_FchValor;

		protected bool m_IsValidInfoAdicionalDoc;
		protected string m_InfoAdicionalDoc;

		protected Enumerations.SecProfType m_SecProf;

		protected bool m_IsValidSecProf;

		#endregion

		//
		// constructor
		//

		#region constructors

		public IdDoc_Resg()
		{
			// The default element name is looked up in the string table. The other constructor
			// takes a name from the caller, which Clone uses to carry the source object's name
			// over.
			_elementName = CaeRanges.StringTable.GetString(830);
			Init();
		}

		public IdDoc_Resg(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		protected override void Init()
		{
			// Both constructors call Init, and Clone calls a constructor, so every new instance,
			// including a clone, sets this counter to zero.
			CaeRanges.ParseState.ElementCounter = 0;

			// All validity flags start false, so on a fresh object only TipoCFE and FchEmis can be
			// read without throwing.
			m_TipoCFE = Enumerations.IdDoc_Resg_TipoCFE.n182;

			m_Serie = "";
			m_IsValidSerie = false;

			m_Nro = 0;
			m_IsValidNro = false;

			m_NroInterno = "";
			m_IsValidNroInterno = false;

			// Both dates start as date-only values. Their setters pass the stored Type back to
			// SetDateTime, so they keep this type.
			m_FchEmis = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);

			m_FchValor = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
			m_IsValidFchValor = false;

			m_InfoAdicionalDoc = "";
			m_IsValidInfoAdicionalDoc = false;

			m_SecProf = Enumerations.SecProfType.n1;

			m_IsValidSecProf = false;
		}

		#endregion

		//
		// cloning methods
		//

		#region cloning methods

		public override Object Clone ()
		{
			IdDoc_Resg retObject;

			// The new object runs Init first, and then every field is overwritten. The two date
			// objects are cloned because the setters mutate them in place; sharing them would let
			// a change made through one object show up in the other.
			retObject = new IdDoc_Resg (_elementName);
			retObject.m_TipoCFE = m_TipoCFE;
			retObject.m_Serie = m_Serie;
			retObject.m_IsValidSerie = m_IsValidSerie;
			retObject.m_Nro = m_Nro;
			retObject.m_IsValidNro = m_IsValidNro;
			retObject.m_NroInterno = m_NroInterno;
			retObject.m_IsValidNroInterno = m_IsValidNroInterno;
			retObject.m_FchEmis = (LiquidTechnologies.Runtime.Net40.XmlDateTime)m_FchEmis.Clone ();
			retObject.m_FchValor = (LiquidTechnologies.Runtime.Net40.XmlDateTime)m_FchValor.Clone ();
			retObject.m_IsValidFchValor = m_IsValidFchValor;
			retObject.m_InfoAdicionalDoc = m_InfoAdicionalDoc;
			retObject.m_IsValidInfoAdicionalDoc = m_IsValidInfoAdicionalDoc;
			retObject.m_SecProf = m_SecProf;
			retObject.m_IsValidSecProf = m_IsValidSecProf;

			return retObject;
		}

		#endregion

		//
		// properties
		//

		#region properties

		protected override string TargetNamespace
		{
			get
			{
				// This reads the same string-table entry as Namespace, so both properties report
				// the same namespace.
				return CaeRanges.StringTable.GetString(1830);
			}
		}

		#region TipoCFE

		[ElementInfoSeqEnumMndAttribute("TipoCFE","http://cfe.dgi.gub.uy",null, typeof(Enumerations), "IdDoc_Resg_TipoCFEFromString", "IdDoc_Resg_TipoCFEToString")]
		public Enumerations.IdDoc_Resg_TipoCFE TipoCFE
		{
			get {return m_TipoCFE;}
			set
			{
				m_TipoCFE = value;
			}
		}

		#endregion

		#region Serie

		/// <summary>
		/// The pattern accepts one or two capital letters, or a digit from 1 to 9 followed by a
		/// capital. For example, A, AB and 7C match, while 0C and 7 do not.
		/// </summary>
		[ElementInfoSeqPrimOptAttribute("Serie","http://cfe.dgi.gub.uy","IsValidSerie",null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", "1", "2", "", "", "", "", "-1")]
		public System.String Serie
		{
			get
			{
				if (this.m_IsValidSerie == false) throw new LtInvalidStateException(CaeRanges.StringTable.GetString(189819));
				return this.m_Serie;
			}
			set
			{
				// The restriction check runs on the raw value before anything is stored. If it
				// throws, the old value and its flag are left as they were.
				base.CheckElementRestriction(1, value);
				value = WhitespaceUtils.Preserve(value);
				this.m_IsValidSerie = true;
				this.m_Serie = value;
			}
		}

		public bool IsValidSerie
		{
			get
			{
				return this.m_IsValidSerie;
			}
			set
			{
				if (value != m_IsValidSerie)
				{
					// The stored value is reset to an empty string and the flag is set after
					// that, so setting it to false leaves an empty, invalid Serie.
					this.m_Serie = "";
					this.m_IsValidSerie = value;
				}
			}
		}

		#endregion

		#region Nro

		[ElementInfoSeqPrimOptAttribute("Nro","http://cfe.dgi.gub.uy","IsValidNro",null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.BigInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "", "", "", "-1")]
		public LiquidTechnologies.Runtime.Net40.BigInteger Nro
		{
			get
			{
				if (this.m_IsValidNro == false) throw new LtInvalidStateException(CaeRanges.StringTable.GetString(189928));
				return this.m_Nro;
			}
			set
			{
				// Numeric values skip the whitespace step. The restriction check still runs before
				// the flag and the value change.
				base.CheckElementRestriction(2, value);
				this.m_IsValidNro = true;
				this.m_Nro = value;
			}
		}

		public bool IsValidNro
		{
			get
			{
				return this.m_IsValidNro;
			}
			set
			{
				if (value != m_IsValidNro)
				{
					// Resetting stores zero directly, then the flag is overwritten. Setting the
					// flag to true without a value leaves Nro at zero and marks it valid.
					this.m_Nro = 0;
					this.m_IsValidNro = value;
				}
			}
		}

		#endregion

		#region NroInterno

		[ElementInfoSeqPrimOptAttribute("NroInterno","http://cfe.dgi.gub.uy","IsValidNroInterno",null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "50", "", "", "", "", "-1")]
		public System.String NroInterno
		{
			get
			{
				if (this.m_IsValidNroInterno == false) throw new LtInvalidStateException(CaeRanges.StringTable.GetString(190029));
				return this.m_NroInterno;
			}
			set
			{
				base.CheckElementRestriction(3, value);
				value = WhitespaceUtils.Preserve(value);
				this.m_IsValidNroInterno = true;
				this.m_NroInterno = value;
			}
		}

		public bool IsValidNroInterno
		{
			get
			{
				return this.m_IsValidNroInterno;
			}
			set
			{
				if (value != m_IsValidNroInterno)
				{
					// Unlike Serie and Nro, this reset goes through the public setter. The empty
					// string therefore runs through CheckElementRestriction(3), and the setter
					// sets the flag to true; the next line then overwrites the flag with the
					// requested value.
					this.NroInterno = "";
					this.m_IsValidNroInterno = value;
				}
			}
		}

		#endregion

		#region FchEmis

		[ElementInfoSeqPrimMndAttribute("FchEmis","http://cfe.dgi.gub.uy",null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.XmlDateTime, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1")]
		public LiquidTechnologies.Runtime.Net40.XmlDateTime FchEmis
		{
			get {return m_FchEmis;}
			set
			{
				base.CheckElementRestriction(4, value);
				// Passing m_FchEmis.Type keeps the date-only type that Init chose, whatever type
				// the argument carries.
				m_FchEmis.SetDateTime(value, m_FchEmis.Type);
			}
		}
		#endregion

		#region FchValor

		[ElementInfoSeqPrimOptAttribute("FchValor","http://cfe.dgi.gub.uy","IsValidFchValor",null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.XmlDateTime, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1")]
		public LiquidTechnologies.Runtime.Net40.XmlDateTime FchValor
		{
			get
			{
				if (this.m_IsValidFchValor == false) throw new LtInvalidStateException(CaeRanges.StringTable.GetString(192572));
				return this.m_FchValor;
			}
			set
			{
				base.CheckElementRestriction(5, value);
				this.m_IsValidFchValor = true;
				m_FchValor.SetDateTime(value, m_FchValor.Type);
			}
		}
		
		public bool IsValidFchValor
		{
			get
			{
				return this.m_IsValidFchValor;
			}
			set
			{
				if (value != m_IsValidFchValor)
				{
					// The reset assigns a fresh date-only value through the FchValor setter, which
					// runs CheckElementRestriction(5) and marks the field valid. The following
					// line then stores the requested flag, so false leaves a default date that
					// reads as invalid.
					this.FchValor = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
					this.m_IsValidFchValor = value;
				}
			}
		}

		#endregion

		#region InfoAdicionalDoc

		[ElementInfoSeqPrimOptAttribute("InfoAdicionalDoc","http://cfe.dgi.gub.uy","IsValidInfoAdicionalDoc",null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1")]
		public System.String InfoAdicionalDoc
		{
			get
			{
				if (this.m_IsValidInfoAdicionalDoc == false) throw new LtInvalidStateException(CaeRanges.StringTable.GetString(190673));
				return this.m_InfoAdicionalDoc;
			}
			set
			{
				base.CheckElementRestriction(6, value);
				value = WhitespaceUtils.Preserve(value);
				this.m_IsValidInfoAdicionalDoc = true;
				this.m_InfoAdicionalDoc = value;
			}
		}

		public bool IsValidInfoAdicionalDoc
		{
			get
			{
				return this.m_IsValidInfoAdicionalDoc;
			}
			set
			{
				if (value != m_IsValidInfoAdicionalDoc)
				{
					// As with NroInterno, the empty string passes through the setter and its
					// restriction check before the flag is overwritten.
					this.InfoAdicionalDoc = "";
					this.m_IsValidInfoAdicionalDoc = value;
				}
			}
		}

		#endregion

		#region SecProf

		[ElementInfoSeqEnumOptAttribute("SecProf","http://cfe.dgi.gub.uy","IsValidSecProf",null, typeof(Enumerations), "SecProfTypeFromString", "SecProfTypeToString")]
		public Enumerations.SecProfType SecProf
		{
			get
			{
				if(this.m_IsValidSecProf == false) throw new LtInvalidStateException(CaeRanges.StringTable.GetString(190827));
				return m_SecProf;
			}
			set 
			{
				// The enum setter has no restriction check, so any SecProfType value is stored
				// directly and marks the field valid.
				this.m_SecProf = value;
				this.m_IsValidSecProf = true;
			}
		}

		public bool IsValidSecProf
		{
			get {return m_IsValidSecProf;}
			set
			{
				if(value != m_IsValidSecProf)
				{
					// Resetting goes through the setter, which sets the flag to true. The
					// requested flag has to be written afterwards, or clearing the field would
					// have no effect.
					this.SecProf = Enumerations.SecProfType.n1;
					this.m_IsValidSecProf = value;
				}
			}
		}

		#endregion
		#endregion

		#region helper elements/properties

		public override System.String Namespace
		{
			get
			{
				// This is the public counterpart of TargetNamespace and reads the same table
				// entry.
				return CaeRanges.StringTable.GetString(1830);
			}
		}

		public override XmlObjectBase GetBase()
		{
			// Callers working through XmlObjectBase get this same instance, not a copy, so changes
			// made through it reach these fields.
			return this;
		}

		#endregion
	}
}
