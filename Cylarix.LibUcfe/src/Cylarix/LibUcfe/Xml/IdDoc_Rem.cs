using System;
using System.Xml;
using System.Xml.XPath;
using System.Data.SqlTypes;
using LiquidTechnologies.Runtime.Net40;

namespace Cylarix.LibUcfe.Xml
{
	[XmlObjectInfo(XmlElementGroupType.Sequence, XmlElementType.Element, "IdDoc_Rem", "http://cfe.dgi.gub.uy", false,	false, Conversions.ConversionType.NoConversion, null, false)] 
	public class IdDoc_Rem : XmlCommonBase
	{
		/// <summary>
		/// Mandatory enum with no flag, so it always has a value, and TipoCFE's getter never
		/// throws.
		/// </summary>
		protected Enumerations.IdDoc_Rem_TipoCFE m_TipoCFE;
		protected bool m_IsValidSerie;
		protected string m_Serie;
		protected bool m_IsValidNro;
		protected BigInteger m_Nro;
		protected bool m_IsValidNroInterno;
		protected string m_NroInterno;
		protected XmlDateTime m_FchEmis;
		protected Enumerations.TipoTrasladoType m_TipoTraslado;
		protected Enumerations.IndPropiedadType m_IndPropiedad;
		protected bool m_IsValidIndPropiedad;
		protected Enumerations.DocType m_TipoDocProp;
		protected bool m_IsValidTipoDocProp;
		protected Enumerations.CodPaisType m_CodPaisProp;
		protected bool m_IsValidCodPaisProp;
		/// <summary>
		/// Null means the choice group is absent. There is no separate flag for it.
		/// </summary>
		protected IdDoc_Rem_Choice m_IdDoc_Rem_Choice;
		protected bool m_IsValidRznSocProp;
		protected string m_RznSocProp;
		protected bool m_IsValidInfoAdicionalDoc;
		protected string m_InfoAdicionalDoc;
		protected Enumerations.SecProfType m_SecProf;
		protected bool m_IsValidSecProf;
		
		public IdDoc_Rem()
		{
			_elementName = "IdDoc_Rem";
			// Init runs in both constructors, so every field starts at its default before any
			// property is set.
			Init();
		}
		
		public IdDoc_Rem(string elementName)
		{
			_elementName = elementName;
			Init();
		}
		
		protected override void Init()
		{
			// Mandatory values start at a fixed enum member and optional ones start with their
			// flag false, so a new object reads as if only the mandatory elements were given.
			this.m_TipoCFE = Enumerations.IdDoc_Rem_TipoCFE.n181;
			this.m_Serie = "";
			this.m_IsValidSerie = false;
			this.m_Nro = 0;
			this.m_IsValidNro = false;
			this.m_NroInterno = "";
			this.m_IsValidNroInterno = false;
			// The date starts empty with type XsdDate, and the FchEmis setter keeps that type for
			// later assignments.
			this.m_FchEmis = new XmlDateTime(XmlDateTime.DateType.XsdDate);
			this.m_TipoTraslado = Enumerations.TipoTrasladoType.n1;
			this.m_IndPropiedad = Enumerations.IndPropiedadType.n1;
			this.m_IsValidIndPropiedad = false;
			this.m_TipoDocProp = Enumerations.DocType.n1;
			this.m_IsValidTipoDocProp = false;
			this.m_CodPaisProp = Enumerations.CodPaisType.AD;
			this.m_IsValidCodPaisProp = false;
			this.m_IdDoc_Rem_Choice = null;
			this.m_RznSocProp = "";
			this.m_IsValidRznSocProp = false;
			this.m_InfoAdicionalDoc = "";
			this.m_IsValidInfoAdicionalDoc = false;
			this.m_SecProf = Enumerations.SecProfType.n1;
			this.m_IsValidSecProf = false;
		}
		
		public override object Clone()
		{
			// The constructor's Init runs first, and every field is then overwritten from this
			// instance.
			IdDoc_Rem c = new IdDoc_Rem(_elementName);
			
			c.m_TipoCFE = this.m_TipoCFE;
			c.m_Serie = this.m_Serie;
			c.m_IsValidSerie = this.m_IsValidSerie;
			c.m_Nro = this.m_Nro;
			c.m_IsValidNro = this.m_IsValidNro;
			c.m_NroInterno = this.m_NroInterno;
			c.m_IsValidNroInterno = this.m_IsValidNroInterno;
			// Deep copy, because FchEmis is changed in place through SetDateTime, so a shared
			// instance would tie the clone's date to this one.
			c.m_FchEmis = (XmlDateTime)this.m_FchEmis.Clone();
			c.m_TipoTraslado = this.m_TipoTraslado;
			c.m_IndPropiedad = this.m_IndPropiedad;
			c.m_IsValidIndPropiedad = this.m_IsValidIndPropiedad;
			c.m_TipoDocProp = this.m_TipoDocProp;
			c.m_IsValidTipoDocProp = this.m_IsValidTipoDocProp;
			c.m_CodPaisProp = this.m_CodPaisProp;
			c.m_IsValidCodPaisProp = this.m_IsValidCodPaisProp;
			c.m_IdDoc_Rem_Choice = null;
			// A null choice stays null in the clone. Otherwise the choice is cloned so the copies
			// do not share it.
			if (this.m_IdDoc_Rem_Choice!= null) c.m_IdDoc_Rem_Choice = (IdDoc_Rem_Choice)this.m_IdDoc_Rem_Choice.Clone();
			c.m_RznSocProp = this.m_RznSocProp;
			c.m_IsValidRznSocProp = this.m_IsValidRznSocProp;
			c.m_InfoAdicionalDoc = this.m_InfoAdicionalDoc;
			c.m_IsValidInfoAdicionalDoc = this.m_IsValidInfoAdicionalDoc;
			c.m_SecProf = this.m_SecProf;
			c.m_IsValidSecProf = this.m_IsValidSecProf;
			
			return c;
		}

		protected override string TargetNamespace
		{
			get{ return "http://cfe.dgi.gub.uy";}
		}

		[ElementInfoSeqEnumMnd("TipoCFE", "http://cfe.dgi.gub.uy", null, typeof (Enumerations), "IdDoc_Rem_TipoCFEFromString", "IdDoc_Rem_TipoCFEToString")]
		public Enumerations.IdDoc_Rem_TipoCFE TipoCFE
		{
			get{return this.m_TipoCFE;}
			set{this.m_TipoCFE = value;}
		}

		/// <summary>
		/// The pattern accepts values such as "A", "AB" or "1A".
		/// </summary>
		[ElementInfoSeqPrimOpt("Serie", "http://cfe.dgi.gub.uy", "IsValidSerie", null, Conversions.ConversionType.XsdStandardString, null, WhitespaceUtils.WhitespaceRule.ReplaceOnly, "[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", "1","2", "", "", "", "", "-1")]
		public string Serie
		{
		
			get
			{
				// Callers must check IsValidSerie before reading, since an absent Serie throws
				// rather than returning "".
				if (!this.m_IsValidSerie) throw new LtInvalidStateException("Serie");
				return this.m_Serie;
			}
			set
			{
				// The check runs before the flag and field change, so if it throws, the previous
				// value and flag stay as they were.
				CheckElementRestriction(1, value);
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
				// Toggling only on a real change: the stored text is reset to "" directly, and the
				// next line then sets the flag to the requested state. Setting false therefore
				// clears the stored text to "" and marks the element absent.
				if (value!= this.m_IsValidSerie)
				{
					// The empty string is stored on the field, bypassing CheckElementRestriction,
					// since Serie's pattern and length of 1 to 2 would reject it.
					this.m_Serie = "";
					this.m_IsValidSerie = value;
				}
			}
		}
		
		[ElementInfoSeqPrimOpt("Nro", "http://cfe.dgi.gub.uy", "IsValidNro", null, Conversions.ConversionType.XsdIntegerString, null, WhitespaceUtils.WhitespaceRule.CollapseAlways, "", "-1", "-1", "1", "", "", "", "-1")]
		public BigInteger Nro
		{
		
			get
			{
				if (!this.m_IsValidNro) throw new LtInvalidStateException("Nro");
				return this.m_Nro;
			}
			set
			{
				// Nro is stored as a BigInteger rather than a fixed-size integer, so large values
				// do not overflow.
				CheckElementRestriction(2, value);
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
				// Same toggle rule as Serie: Nro is reset to 0 on the field, then the flag
				// is forced to the requested value.
				if (value!= this.m_IsValidNro)
				{
					this.m_Nro = 0;
					this.m_IsValidNro = value;
				}
			}
		}
		
		[ElementInfoSeqPrimOpt("NroInterno", "http://cfe.dgi.gub.uy", "IsValidNroInterno", null, Conversions.ConversionType.XsdStandardString, null, WhitespaceUtils.WhitespaceRule.ReplaceOnly, "", "-1","50", "", "", "", "", "-1")]
		public string NroInterno
		{
		
			get
			{
				if (!this.m_IsValidNroInterno) throw new LtInvalidStateException("NroInterno");
				return this.m_NroInterno;
			}
			set
			{
				// The restriction index grows with each element's position in the sequence.
				// Counting the properties from TipoCFE at 0, NroInterno is 3.
				CheckElementRestriction(3, value);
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
				if (value!= this.m_IsValidNroInterno)
				{
					// Unlike IsValidSerie, this goes through the NroInterno setter, which runs
					// CheckElementRestriction on "" and sets the flag true. The next line then
					// sets the flag to the requested value.
					NroInterno = "";
					this.m_IsValidNroInterno = value;
				}
			}
		}
		
		/// <summary>
		/// Mandatory date with no flag. The attribute lists 2011-10-01 and 2050-12-31 as its
		/// bounds.
		/// </summary>
		[ElementInfoSeqPrimMnd("FchEmis", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.XsdDate, null, WhitespaceUtils.WhitespaceRule.CollapseAlways, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1")]
		public XmlDateTime FchEmis
		{
			// Returns the stored instance itself, so changes made through the returned object
			// change this element's date.
			get{return this.m_FchEmis;}
			set
			{
				CheckElementRestriction(4, value);
				// Copies the value into the existing object instead of replacing it, keeping the
				// XsdDate type set in Init.
				this.m_FchEmis.SetDateTime(value, this.m_FchEmis.Type);
			}
		}

		/// <summary>
		/// Mandatory enum with no flag, like TipoCFE.
		/// </summary>
		[ElementInfoSeqEnumMnd("TipoTraslado", "http://cfe.dgi.gub.uy", null, typeof (Enumerations), "TipoTrasladoTypeFromString", "TipoTrasladoTypeToString")]
		public Enumerations.TipoTrasladoType TipoTraslado
		{
			get{return this.m_TipoTraslado;}
			set{this.m_TipoTraslado = value;}
		}

		[ElementInfoSeqEnumOpt("IndPropiedad", "http://cfe.dgi.gub.uy", "IsValidIndPropiedad", null, typeof (Enumerations), "IndPropiedadTypeFromString", "IndPropiedadTypeToString")]
		public Enumerations.IndPropiedadType IndPropiedad
		{
			// Optional enums follow the same flag rule as the strings, but their setter runs no
			// restriction check.
			get{if (!this.m_IsValidIndPropiedad) throw new LtInvalidStateException("IndPropiedad");return this.m_IndPropiedad;}
			set{this.m_IndPropiedad = value; this.m_IsValidIndPropiedad = true;}
		}
		
		public bool IsValidIndPropiedad
		{
			get
			{
				return this.m_IsValidIndPropiedad;
			}
			set
			{
				if (value!= this.m_IsValidIndPropiedad)
				{
					// Goes through the IndPropiedad setter, which raises the flag. The next line
					// then sets the flag to the requested value, so turning it off leaves the
					// value at n1.
					IndPropiedad = Enumerations.IndPropiedadType.n1;
					this.m_IsValidIndPropiedad = value;
				}
			}
		}

		[ElementInfoSeqEnumOpt("TipoDocProp", "http://cfe.dgi.gub.uy", "IsValidTipoDocProp", null, typeof (Enumerations), "DocTypeFromString", "DocTypeToString")]
		public Enumerations.DocType TipoDocProp
		{
			get{if (!this.m_IsValidTipoDocProp) throw new LtInvalidStateException("TipoDocProp");return this.m_TipoDocProp;}
			set{this.m_TipoDocProp = value; this.m_IsValidTipoDocProp = true;}
		}
		
		public bool IsValidTipoDocProp
		{
			get
			{
				return this.m_IsValidTipoDocProp;
			}
			set
			{
				if (value!= this.m_IsValidTipoDocProp)
				{
					// Same pattern: the value resets to DocType.n1, and then the flag takes the
					// requested value.
					TipoDocProp = Enumerations.DocType.n1;
					this.m_IsValidTipoDocProp = value;
				}
			}
		}

		[ElementInfoSeqEnumOpt("CodPaisProp", "http://cfe.dgi.gub.uy", "IsValidCodPaisProp", null, typeof (Enumerations), "CodPaisTypeFromString", "CodPaisTypeToString")]
		public Enumerations.CodPaisType CodPaisProp
		{
			get{if (!this.m_IsValidCodPaisProp) throw new LtInvalidStateException("CodPaisProp");return this.m_CodPaisProp;}
			set{this.m_CodPaisProp = value; this.m_IsValidCodPaisProp = true;}
		}
		
		public bool IsValidCodPaisProp
		{
			get
			{
				return this.m_IsValidCodPaisProp;
			}
			set
			{
				if (value!= this.m_IsValidCodPaisProp)
				{
					// Resets to CodPaisType.AD, the same default Init uses.
					CodPaisProp = Enumerations.CodPaisType.AD;
					this.m_IsValidCodPaisProp = value;
				}
			}
		}
		
		/// <summary>
		/// Pseudo-element: DocProp or DocPropExt appears directly inside IdDoc_Rem, not wrapped in
		/// an element of its own.
		/// </summary>
		[ElementInfoSeqClsOpt("IdDoc_Rem_Choice", "", XmlElementType.PseudoElement, typeof(Cylarix.LibUcfe.Xml.IdDoc_Rem_Choice))]
		public IdDoc_Rem_Choice IdDoc_Rem_Choice
		{
			get{return this.m_IdDoc_Rem_Choice;}
			set
			{
				// The instance is stored by reference, not cloned, so later changes to the
				// caller's object show up here. Null removes the choice.
				if(value == null) this.m_IdDoc_Rem_Choice = null; else
				{
				  this.m_IdDoc_Rem_Choice = (IdDoc_Rem_Choice)value;
				}
			}
		}

		[ElementInfoSeqPrimOpt("RznSocProp", "http://cfe.dgi.gub.uy", "IsValidRznSocProp", null, Conversions.ConversionType.XsdStandardString, null, WhitespaceUtils.WhitespaceRule.ReplaceOnly, "", "0","150", "", "", "", "", "-1")]
		public string RznSocProp
		{
		
			get
			{
				if (!this.m_IsValidRznSocProp) throw new LtInvalidStateException("RznSocProp");
				return this.m_RznSocProp;
			}
			set
			{
				// Index 10 skips the choice group at position 9, which has no setter check.
				CheckElementRestriction(10, value);
				value = WhitespaceUtils.Preserve(value);
				this.m_IsValidRznSocProp = true;
				this.m_RznSocProp = value;
			}
		}
				
		public bool IsValidRznSocProp
		{
			get
			{
				return this.m_IsValidRznSocProp;
			}
			set
			{
				if (value!= this.m_IsValidRznSocProp)
				{
					// RznSocProp's attribute gives a minimum length of 0, so "" fits its stated
					// restriction.
					RznSocProp = "";
					this.m_IsValidRznSocProp = value;
				}
			}
		}
		
		[ElementInfoSeqPrimOpt("InfoAdicionalDoc", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalDoc", null, Conversions.ConversionType.XsdStandardString, null, WhitespaceUtils.WhitespaceRule.ReplaceOnly, "", "0","150", "", "", "", "", "-1")]
		public string InfoAdicionalDoc
		{
		
			get
			{
				if (!this.m_IsValidInfoAdicionalDoc) throw new LtInvalidStateException("InfoAdicionalDoc");
				return this.m_InfoAdicionalDoc;
			}
			set
			{
				CheckElementRestriction(11, value);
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
				if (value!= this.m_IsValidInfoAdicionalDoc)
				{
					// Same reset-then-flag order as RznSocProp, with the same 0 to 150 length in
					// the attribute.
					InfoAdicionalDoc = "";
					this.m_IsValidInfoAdicionalDoc = value;
				}
			}
		}

		[ElementInfoSeqEnumOpt("SecProf", "http://cfe.dgi.gub.uy", "IsValidSecProf", null, typeof (Enumerations), "SecProfTypeFromString", "SecProfTypeToString")]
		public Enumerations.SecProfType SecProf
		{
			get{if (!this.m_IsValidSecProf) throw new LtInvalidStateException("SecProf");return this.m_SecProf;}
			set{this.m_SecProf = value; this.m_IsValidSecProf = true;}
		}
		
		public bool IsValidSecProf
		{
			get
			{
				return this.m_IsValidSecProf;
			}
			set
			{
				if (value!= this.m_IsValidSecProf)
				{
					// Resets to SecProfType.n1, the Init default, before the flag takes the
					// requested value.
					SecProf = Enumerations.SecProfType.n1;
					this.m_IsValidSecProf = value;
				}
			}
		}


		/// <summary>
		/// Same namespace as TargetNamespace, returned through the public member.
		/// </summary>
		public override String Namespace {get {return "http://cfe.dgi.gub.uy";}}
		public override XmlObjectBase GetBase()
		{
			return (XmlObjectBase) this;
		}
	}



	/// <summary>
	/// Choice group: at most one of DocProp and DocPropExt is valid at a time, enforced by
	/// ClearChoice in each setter.
	/// </summary>
	[XmlObjectInfo(XmlElementGroupType.Choice, XmlElementType.PseudoElement, "IdDoc_Rem_Choice", "http://cfe.dgi.gub.uy", false,	false, Conversions.ConversionType.NoConversion, null, false)] 
	public class IdDoc_Rem_Choice : XmlCommonBase
	{
		protected bool m_IsValidDocProp;
		protected string m_DocProp;
		protected bool m_IsValidDocPropExt;
		protected string m_DocPropExt;
		/// <summary>
		/// Name of the element picked by the last setter call. It is "" after Init and copied by
		/// Clone.
		/// </summary>
		protected string _validElement;
		
		
		public IdDoc_Rem_Choice()
		{
			_elementName = "IdDoc_Rem_Choice";
			Init();
		}
		
		public IdDoc_Rem_Choice(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		protected override void Init()
		{
			this.m_DocProp = "";
			this.m_IsValidDocProp = false;
			this.m_DocPropExt = "";
			this.m_IsValidDocPropExt = false;
			this._validElement = "";
		}
		
		/// <summary>
		/// Clears both alternatives and records which one is being set. The caller then fills in
		/// only that one.
		/// </summary>
		protected void ClearChoice(string selectedElement)
		{
			this.m_DocProp = "";
			this.m_IsValidDocProp = false;
			this.m_DocPropExt = "";
			this.m_IsValidDocPropExt = false;
			this._validElement = selectedElement;
		}
		
		public override object Clone()
		{
			IdDoc_Rem_Choice c = new IdDoc_Rem_Choice(_elementName);
			
			c.m_DocProp = this.m_DocProp;
			c.m_IsValidDocProp = this.m_IsValidDocProp;
			c.m_DocPropExt = this.m_DocPropExt;
			c.m_IsValidDocPropExt = this.m_IsValidDocPropExt;
			c._validElement = this._validElement;
			
			return c;
		}

		protected override string TargetNamespace
		{
			get{ return "http://cfe.dgi.gub.uy";}
		}

		[ElementInfoChoicePrimOpt("DocProp", "http://cfe.dgi.gub.uy", "IsValidDocProp", null, Conversions.ConversionType.XsdStandardString, null, WhitespaceUtils.WhitespaceRule.ReplaceOnly, "", "-1", "12", "", "", "", "", "-1")]
		public string DocProp
		{
		
			get
			{
				if (!this.m_IsValidDocProp) throw new LtInvalidStateException("DocProp");
				return this.m_DocProp;
			}
			set
			{
				// Index 0 and index 1 below follow the order of the two alternatives in this
				// class, not their positions in IdDoc_Rem.
				CheckElementRestriction(0, value);
				value = WhitespaceUtils.Preserve(value);
				// Runs after the check and the whitespace step, so a rejected value does not wipe
				// an existing DocPropExt. Once it runs, DocPropExt is cleared.
				ClearChoice("DocProp");
				this.m_IsValidDocProp = true;
				this.m_DocProp = value;
			}
		}
				
		public bool IsValidDocProp
		{
			get
			{
				return this.m_IsValidDocProp;
			}
			set
			{
				if (value!= this.m_IsValidDocProp)
				{
					// The DocProp setter calls ClearChoice, which drops any DocPropExt and sets
					// ChoiceSelectedElement to "DocProp". This happens whether the flag then ends
					// up true or false.
					DocProp = "";
					this.m_IsValidDocProp = value;
				}
			}
		}
		
		[ElementInfoChoicePrimOpt("DocPropExt", "http://cfe.dgi.gub.uy", "IsValidDocPropExt", null, Conversions.ConversionType.XsdStandardString, null, WhitespaceUtils.WhitespaceRule.CollapseAlways, "", "-1", "20", "", "", "", "", "-1")]
		public string DocPropExt
		{
		
			get
			{
				if (!this.m_IsValidDocPropExt) throw new LtInvalidStateException("DocPropExt");
				return this.m_DocPropExt;
			}
			set
			{
				CheckElementRestriction(1, value);
				// Unlike DocProp, this value is collapsed. For example, "  AB   12 " is stored as
				// "AB 12".
				value = WhitespaceUtils.Collapse(value);
				ClearChoice("DocPropExt");
				this.m_IsValidDocPropExt = true;
				this.m_DocPropExt = value;
			}
		}
				
		public bool IsValidDocPropExt
		{
			get
			{
				return this.m_IsValidDocPropExt;
			}
			set
			{
				if (value!= this.m_IsValidDocPropExt)
				{
					// Mirrors IsValidDocProp. Turning the flag on also clears DocProp, and
					// ChoiceSelectedElement becomes "DocPropExt".
					DocPropExt = "";
					this.m_IsValidDocPropExt = value;
				}
			}
		}
		
		/// <summary>
		/// Read-only, and changed only by ClearChoice, Init and Clone. Because turning a flag off
		/// also goes through ClearChoice, this can name an alternative whose flag is false.
		/// </summary>
		public string ChoiceSelectedElement
		{
			get{ return _validElement;  }
		}

		public override String Namespace {get {return "http://cfe.dgi.gub.uy";}}
		/// <summary>
		/// Returns this same instance, typed as its runtime base.
		/// </summary>
		public override XmlObjectBase GetBase()
		{
			return (XmlObjectBase) this;
		}
	}



}
