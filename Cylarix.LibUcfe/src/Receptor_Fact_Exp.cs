/*
 * Holds one receptor record for XML binding through the LiquidTechnologies runtime.
 * Receptor_Fact_Exp keeps a sequence of optional elements, each stored as a value field paired
 * with a flag that says whether the element is present. Receptor_Fact_Exp_Choice holds two
 * mutually exclusive alternatives, DocRecep and DocRecepExt. Reading an absent element throws
 * LtInvalidStateException, while setting one runs CheckElementRestriction, applies a whitespace
 * rule to strings and marks the element present. The IsValid properties toggle presence by routing
 * a default value through those same setters. Every constructor, including the one Clone uses,
 * runs Init, which zeroes CaeRanges.ParseState.ElementCounter before resetting the fields.
 */
using System; using System.Runtime.Serialization; using LiquidTechnologies.Runtime.Net40; namespace Cylarix.LibUcfe.Xml {
	/// <summary>
	/// Registers the class with the runtime under the element name "Receptor_Fact_Exp", in the same
	/// namespace string that TargetNamespace and Namespace return.
	/// </summary>
	[LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute((LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType)0, (LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType)0, "Receptor_Fact_Exp", "http://cfe.dgi.gub.uy", false, false, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)0, (string)null, false)]
	public class Receptor_Fact_Exp : XmlCommonBase {
		/// <summary>
		/// Each element pairs a value field with an m_IsValid flag. While the flag is false the
		/// value field keeps a default, and the public getter refuses to return it.
		/// </summary>
		protected Enumerations.DocType m_TipoDocRecep;
		protected bool m_IsValidTipoDocRecep;
		protected Enumerations.CodPaisType m_CodPaisRecep;
		protected bool m_IsValidCodPaisRecep;
		/// <summary>
		/// The choice has no flag of its own: null means absent, so its getter returns null instead
		/// of throwing.
		/// </summary>
		protected Receptor_Fact_Exp_Choice m_Receptor_Fact_Exp_Choice;
		protected bool m_IsValidRznSocRecep;
		protected string m_RznSocRecep;
		protected bool m_IsValidDirRecep;
		protected string m_DirRecep;
		protected bool m_IsValidCiudadRecep;
		protected string m_CiudadRecep;
		protected bool m_IsValidDeptoRecep;
		protected string m_DeptoRecep;
		protected bool m_IsValidPaisRecep;
		protected string m_PaisRecep;
		protected bool m_IsValidCP;
		/// <summary>
		/// CP is kept as the runtime library's BigInteger. Init and IsValidCP assign it from an
		/// Int32 zero.
		/// </summary>
		protected LiquidTechnologies.Runtime.Net40.BigInteger m_CP;
		protected bool m_IsValidInfoAdicional;
		protected string m_InfoAdicional;
		protected bool m_IsValidLugarDestEnt;
		protected string m_LugarDestEnt;
		protected bool m_IsValidCompraID;
		protected string m_CompraID;
		/// <summary>
		/// Uses the class name as the element name; the other constructor lets a caller supply its
		/// own, which Clone relies on to keep a renamed element's name.
		/// </summary>
		public Receptor_Fact_Exp() : base() {
			_elementName = "Receptor_Fact_Exp";
			Init();
		}
		public Receptor_Fact_Exp(string elementName) : base() {
			_elementName = elementName;
			Init();
		}
		/// <summary>
		/// These defaults are the same values the IsValid setters write when toggling presence. So
		/// a fresh object and one whose flags were switched off hold the same data.
		/// </summary>
		protected override void Init() {
			// ElementCounter belongs to CaeRanges.ParseState, not to this object. Constructing or
			// cloning either class sets it back to 0, even while that counter is in use elsewhere.
			CaeRanges.ParseState.ElementCounter = 0;
			m_TipoDocRecep = Enumerations.DocType.n1;
			m_IsValidTipoDocRecep = false;
			m_CodPaisRecep = Enumerations.CodPaisType.AD;
			m_IsValidCodPaisRecep = false;
			m_Receptor_Fact_Exp_Choice = null;
			m_RznSocRecep = "";
			m_IsValidRznSocRecep = false;
			m_DirRecep = "";
			m_IsValidDirRecep = false;
			m_CiudadRecep = "";
			m_IsValidCiudadRecep = false;
			m_DeptoRecep = "";
			m_IsValidDeptoRecep = false;
			m_PaisRecep = "";
			m_IsValidPaisRecep = false;
			m_CP = (BigInteger) ((System.Int32)0);
			m_IsValidCP = false;
			m_InfoAdicional = "";
			m_IsValidInfoAdicional = false;
			m_LugarDestEnt = "";
			m_IsValidLugarDestEnt = false;
			m_CompraID = "";
			m_IsValidCompraID = false;
		}
		/// <summary>
		/// Builds the copy through the element-name constructor, so Init runs first and zeroes the
		/// counter again. Every field is then overwritten from this object.
		/// </summary>
		public override object Clone() {
			Receptor_Fact_Exp _sc_clone = new Receptor_Fact_Exp(_elementName);
			_sc_clone.m_TipoDocRecep = m_TipoDocRecep;
			_sc_clone.m_IsValidTipoDocRecep = m_IsValidTipoDocRecep;
			_sc_clone.m_CodPaisRecep = m_CodPaisRecep;
			_sc_clone.m_IsValidCodPaisRecep = m_IsValidCodPaisRecep;
			// The choice is cloned rather than shared, so assigning DocRecep or DocRecepExt on the
			// copy leaves this object's choice unchanged. A null choice stays null.
			_sc_clone.m_Receptor_Fact_Exp_Choice = null;
			if ((object) m_Receptor_Fact_Exp_Choice != null) _sc_clone.m_Receptor_Fact_Exp_Choice = (Receptor_Fact_Exp_Choice) ((LiquidTechnologies.Runtime.Net40.XmlObjectBase) m_Receptor_Fact_Exp_Choice).Clone();
			// Strings are immutable, so the copy can share them with this object.
			_sc_clone.m_RznSocRecep = m_RznSocRecep;
			_sc_clone.m_IsValidRznSocRecep = m_IsValidRznSocRecep;
			_sc_clone.m_DirRecep = m_DirRecep;
			_sc_clone.m_IsValidDirRecep = m_IsValidDirRecep;
			_sc_clone.m_CiudadRecep = m_CiudadRecep;
			_sc_clone.m_IsValidCiudadRecep = m_IsValidCiudadRecep;
			_sc_clone.m_DeptoRecep = m_DeptoRecep;
			_sc_clone.m_IsValidDeptoRecep = m_IsValidDeptoRecep;
			_sc_clone.m_PaisRecep = m_PaisRecep;
			_sc_clone.m_IsValidPaisRecep = m_IsValidPaisRecep;
			_sc_clone.m_CP = m_CP;
			_sc_clone.m_IsValidCP = m_IsValidCP;
			_sc_clone.m_InfoAdicional = m_InfoAdicional;
			_sc_clone.m_IsValidInfoAdicional = m_IsValidInfoAdicional;
			_sc_clone.m_LugarDestEnt = m_LugarDestEnt;
			_sc_clone.m_IsValidLugarDestEnt = m_IsValidLugarDestEnt;
			_sc_clone.m_CompraID = m_CompraID;
			_sc_clone.m_IsValidCompraID = m_IsValidCompraID;
			return _sc_clone;
		}
		/// <summary>
		/// Same namespace string as the class attribute and the public Namespace property.
		/// </summary>
		protected override string TargetNamespace {
			get {
				return "http://cfe.dgi.gub.uy";
			}
		}
		/// <summary>
		/// Unlike the string elements, this setter calls no CheckElementRestriction and applies no
		/// whitespace rule, so any enum value is stored and marked present. The attribute names
		/// DocTypeFromString and DocTypeToString on Enumerations for text conversion.
		/// </summary>
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOptAttribute("TipoDocRecep", "http://cfe.dgi.gub.uy", "IsValidTipoDocRecep", (string)null, typeof(Enumerations), "DocTypeFromString", "DocTypeToString")]
		public Enumerations.DocType TipoDocRecep {
			get {
				if (!m_IsValidTipoDocRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'TipoDocRecep\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_TipoDocRecep;
			}
			set {
				m_TipoDocRecep = value;
				m_IsValidTipoDocRecep = true;
			}
		}
		public bool IsValidTipoDocRecep {
			get {
				return m_IsValidTipoDocRecep;
			}
			// A change assigns n1 through the property setter, which sets the flag to true, and
			// then overwrites the flag with the requested value. Going from false to true leaves
			// TipoDocRecep readable as n1. Going from true to false leaves n1 stored but
			// unreadable. Setting the current value does nothing, so the existing value survives.
			set {
				if (value != m_IsValidTipoDocRecep) {
					TipoDocRecep = Enumerations.DocType.n1;
					m_IsValidTipoDocRecep = value;
				}
			}
		}
		/// <summary>
		/// Follows the same pattern as TipoDocRecep: no restriction check, CodPaisTypeFromString
		/// and CodPaisTypeToString for text, and AD as the default.
		/// </summary>
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOptAttribute("CodPaisRecep", "http://cfe.dgi.gub.uy", "IsValidCodPaisRecep", (string)null, typeof(Enumerations), "CodPaisTypeFromString", "CodPaisTypeToString")]
		public Enumerations.CodPaisType CodPaisRecep {
			get {
				if (!m_IsValidCodPaisRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'CodPaisRecep\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_CodPaisRecep;
			}
			set {
				m_CodPaisRecep = value;
				m_IsValidCodPaisRecep = true;
			}
		}
		public bool IsValidCodPaisRecep {
			get {
				return m_IsValidCodPaisRecep;
			}
			// Toggling stores AD through the setter before the flag takes the requested value,
			// exactly as IsValidTipoDocRecep does with n1.
			set {
				if (value != m_IsValidCodPaisRecep) {
					CodPaisRecep = Enumerations.CodPaisType.AD;
					m_IsValidCodPaisRecep = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("Receptor_Fact_Exp_Choice", "", (LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType) 1, typeof(Receptor_Fact_Exp_Choice))]
		public Receptor_Fact_Exp_Choice Receptor_Fact_Exp_Choice {
			get {
				return m_Receptor_Fact_Exp_Choice;
			}
			// Both branches store the value as given. Null removes the choice, and no check or
			// flag is involved.
			set {
				if ((object) value == null) m_Receptor_Fact_Exp_Choice = null;
				else {
					m_Receptor_Fact_Exp_Choice = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("RznSocRecep", "http://cfe.dgi.gub.uy", "IsValidRznSocRecep", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "0", "150", "", "", "", "", "-1")]
		public string RznSocRecep {
			get {
				if (!m_IsValidRznSocRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'RznSocRecep\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_RznSocRecep;
			}
			// The restriction check runs on the raw value before whitespace handling. The flag and
			// field are written only after it returns, so if it throws, the previous value and
			// flag stay in place. Index 3 is this element's position among the attributed
			// properties, counting TipoDocRecep as 0. The setters below continue with 4 through
			// 11, so the numbers must stay in step with the property order.
			set {
				base.CheckElementRestriction(3, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidRznSocRecep = true;
				m_RznSocRecep = value;
			}
		}
		public bool IsValidRznSocRecep {
			get {
				return m_IsValidRznSocRecep;
			}
			// Toggling passes an empty string through the RznSocRecep setter, so "" also goes
			// through CheckElementRestriction(3) before the flag takes the requested value.
			set {
				if (value != m_IsValidRznSocRecep) {
					RznSocRecep = "";
					m_IsValidRznSocRecep = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("DirRecep", "http://cfe.dgi.gub.uy", "IsValidDirRecep", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "70", "", "", "", "", "-1")]
		public string DirRecep {
			get {
				if (!m_IsValidDirRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'DirRecep\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_DirRecep;
			}
			// Same check-then-Preserve-then-store sequence as RznSocRecep, with index 4.
			set {
				base.CheckElementRestriction(4, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidDirRecep = true;
				m_DirRecep = value;
			}
		}
		public bool IsValidDirRecep {
			get {
				return m_IsValidDirRecep;
			}
			set {
				// Toggling writes "" through the setter, so the empty string is checked under
				// index 4.
				if (value != m_IsValidDirRecep) {
					DirRecep = "";
					m_IsValidDirRecep = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("CiudadRecep", "http://cfe.dgi.gub.uy", "IsValidCiudadRecep", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "30", "", "", "", "", "-1")]
		public string CiudadRecep {
			get {
				if (!m_IsValidCiudadRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'CiudadRecep\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_CiudadRecep;
			}
			set {
				// Index 5 in the restriction list; otherwise identical to DirRecep.
				base.CheckElementRestriction(5, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidCiudadRecep = true;
				m_CiudadRecep = value;
			}
		}
		public bool IsValidCiudadRecep {
			get {
				return m_IsValidCiudadRecep;
			}
			set {
				if (value != m_IsValidCiudadRecep) {
					CiudadRecep = "";
					m_IsValidCiudadRecep = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("DeptoRecep", "http://cfe.dgi.gub.uy", "IsValidDeptoRecep", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "30", "", "", "", "", "-1")]
		public string DeptoRecep {
			get {
				if (!m_IsValidDeptoRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'DeptoRecep\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_DeptoRecep;
			}
			set {
				// Index 6 in the restriction list; otherwise identical to DirRecep.
				base.CheckElementRestriction(6, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidDeptoRecep = true;
				m_DeptoRecep = value;
			}
		}
		public bool IsValidDeptoRecep {
			get {
				return m_IsValidDeptoRecep;
			}
			set {
				if (value != m_IsValidDeptoRecep) {
					DeptoRecep = "";
					m_IsValidDeptoRecep = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("PaisRecep", "http://cfe.dgi.gub.uy", "IsValidPaisRecep", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "30", "", "", "", "", "-1")]
		public string PaisRecep {
			get {
				if (!m_IsValidPaisRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'PaisRecep\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_PaisRecep;
			}
			set {
				// Index 7 in the restriction list; otherwise identical to DirRecep.
				base.CheckElementRestriction(7, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidPaisRecep = true;
				m_PaisRecep = value;
			}
		}
		public bool IsValidPaisRecep {
			get {
				return m_IsValidPaisRecep;
			}
			set {
				if (value != m_IsValidPaisRecep) {
					PaisRecep = "";
					m_IsValidPaisRecep = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("CP", "http://cfe.dgi.gub.uy", "IsValidCP", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)26, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)3, "", "-1", "-1", "0", "99999", "", "", "-1")]
		public LiquidTechnologies.Runtime.Net40.BigInteger CP {
			get {
				if (!m_IsValidCP) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'CP\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_CP;
			}
			set {
				// No whitespace call here because the value is numeric. CheckElementRestriction(8)
				// is the only step before it is stored.
				base.CheckElementRestriction(8, (object) value);
				m_IsValidCP = true;
				m_CP = value;
			}
		}
		public bool IsValidCP {
			get {
				return m_IsValidCP;
			}
			set {
				if (value != m_IsValidCP) {
					// Toggling routes a zero through the CP setter, so zero also passes through
					// CheckElementRestriction(8) before the flag is overwritten.
					CP = (BigInteger) ((System.Int32)0);
					m_IsValidCP = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("InfoAdicional", "http://cfe.dgi.gub.uy", "IsValidInfoAdicional", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "150", "", "", "", "", "-1")]
		public string InfoAdicional {
			get {
				if (!m_IsValidInfoAdicional) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'InfoAdicional\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_InfoAdicional;
			}
			set {
				// Index 9 in the restriction list.
				base.CheckElementRestriction(9, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidInfoAdicional = true;
				m_InfoAdicional = value;
			}
		}
		public bool IsValidInfoAdicional {
			get {
				return m_IsValidInfoAdicional;
			}
			set {
				if (value != m_IsValidInfoAdicional) {
					InfoAdicional = "";
					m_IsValidInfoAdicional = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("LugarDestEnt", "http://cfe.dgi.gub.uy", "IsValidLugarDestEnt", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "100", "", "", "", "", "-1")]
		public string LugarDestEnt {
			get {
				if (!m_IsValidLugarDestEnt) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'LugarDestEnt\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_LugarDestEnt;
			}
			set {
				// Index 10 in the restriction list.
				base.CheckElementRestriction(10, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidLugarDestEnt = true;
				m_LugarDestEnt = value;
			}
		}
		public bool IsValidLugarDestEnt {
			get {
				return m_IsValidLugarDestEnt;
			}
			set {
				if (value != m_IsValidLugarDestEnt) {
					LugarDestEnt = "";
					m_IsValidLugarDestEnt = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("CompraID", "http://cfe.dgi.gub.uy", "IsValidCompraID", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "50", "", "", "", "", "-1")]
		public string CompraID {
			get {
				if (!m_IsValidCompraID) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'CompraID\' within structure \'Receptor_Fact_Exp\' has no value");
				return m_CompraID;
			}
			set {
				// Index 11, the last element in the sequence.
				base.CheckElementRestriction(11, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				m_IsValidCompraID = true;
				m_CompraID = value;
			}
		}
		public bool IsValidCompraID {
			get {
				return m_IsValidCompraID;
			}
			set {
				if (value != m_IsValidCompraID) {
					CompraID = "";
					m_IsValidCompraID = value;
				}
			}
		}
		/// <summary>
		/// The public counterpart of TargetNamespace, returning the same string.
		/// </summary>
		public override string Namespace {
			get { return "http://cfe.dgi.gub.uy"; }
		}
		/// <summary>
		/// Returns this same instance typed as XmlObjectBase; no copy is made.
		/// </summary>
		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() {
			return (LiquidTechnologies.Runtime.Net40.XmlObjectBase) this;
		}
	}

	/// <summary>
	/// Receptor_Fact_Exp holds an instance of this class through its Receptor_Fact_Exp_Choice
	/// property and clones it in its own Clone.
	/// </summary>
	[LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute((LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType)1, (LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType)1, "Receptor_Fact_Exp_Choice", "http://cfe.dgi.gub.uy", false, false, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)0, (string)null, false)]
	public class Receptor_Fact_Exp_Choice : XmlCommonBase {
		protected bool m_IsValidDocRecep;
		protected string m_DocRecep;
		protected bool m_IsValidDocRecepExt;
		protected string m_DocRecepExt;
		/// <summary>
		/// Name of the alternative whose setter ran last, or "" after Init. ChoiceSelectedElement
		/// exposes it.
		/// </summary>
		protected string _validElement;
		public Receptor_Fact_Exp_Choice() : base() {
			_elementName = "Receptor_Fact_Exp_Choice";
			Init();
		}
		public Receptor_Fact_Exp_Choice(string elementName) : base() {
			_elementName = elementName;
			Init();
		}
		protected override void Init() {
			CaeRanges.ParseState.ElementCounter = 0;
			m_DocRecep = "";
			m_IsValidDocRecep = false;
			m_DocRecepExt = "";
			m_IsValidDocRecepExt = false;
			_validElement = "";
		}
		/// <summary>
		/// Wipes both alternatives and records selectedElement, so the setter that calls it leaves
		/// only its own alternative present. Setters call it after the restriction check and
		/// whitespace step, so a throwing check leaves the earlier alternative intact.
		/// </summary>
		protected void ClearChoice(string selectedElement) {
			m_DocRecep = "";
			m_IsValidDocRecep = false;
			m_DocRecepExt = "";
			m_IsValidDocRecepExt = false;
			_validElement = selectedElement;
		}
		public override object Clone() {
			Receptor_Fact_Exp_Choice _sc_clone = new Receptor_Fact_Exp_Choice(_elementName);
			_sc_clone.m_DocRecep = m_DocRecep;
			_sc_clone.m_IsValidDocRecep = m_IsValidDocRecep;
			_sc_clone.m_DocRecepExt = m_DocRecepExt;
			_sc_clone.m_IsValidDocRecepExt = m_IsValidDocRecepExt;
			_sc_clone._validElement = _validElement;
			return _sc_clone;
		}
		protected override string TargetNamespace {
			get {
				return "http://cfe.dgi.gub.uy";
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoChoicePrimOptAttribute("DocRecep", "http://cfe.dgi.gub.uy", "IsValidDocRecep", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)1, "", "-1", "12", "", "", "", "", "-1")]
		public string DocRecep {
			get {
				if (!m_IsValidDocRecep) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'DocRecep\' within structure \'Receptor_Fact_Exp_Choice\' has no value");
				return m_DocRecep;
			}
			set {
				// Index 0 here and 1 in DocRecepExt follow this class's own property order,
				// separate from the indices used in Receptor_Fact_Exp.
				base.CheckElementRestriction(0, (object) value);
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
				// Setting DocRecep discards any DocRecepExt. For example, DocRecepExt = "X"
				// followed by DocRecep = "Y" leaves IsValidDocRecepExt false and
				// ChoiceSelectedElement equal to "DocRecep".
				ClearChoice("DocRecep");
				m_IsValidDocRecep = true;
				m_DocRecep = value;
			}
		}
		public bool IsValidDocRecep {
			get {
				return m_IsValidDocRecep;
			}
			set {
				// Any change goes through DocRecep = "", which calls ClearChoice("DocRecep").
				// Switching to true therefore wipes DocRecepExt. Switching to false leaves
				// ChoiceSelectedElement as "DocRecep" even though no alternative is present.
				if (value != m_IsValidDocRecep) {
					DocRecep = "";
					m_IsValidDocRecep = value;
				}
			}
		}
		[LiquidTechnologies.Runtime.Net40.ElementInfoChoicePrimOptAttribute("DocRecepExt", "http://cfe.dgi.gub.uy", "IsValidDocRecepExt", (string)null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)23, (string)null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)3, "", "-1", "20", "", "", "", "", "-1")]
		public string DocRecepExt {
			get {
				if (!m_IsValidDocRecepExt) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Xml element \'DocRecepExt\' within structure \'Receptor_Fact_Exp_Choice\' has no value");
				return m_DocRecepExt;
			}
			set {
				base.CheckElementRestriction(1, (object) value);
				// Unlike DocRecep, which preserves whitespace, this value is collapsed in the XML
				// Schema sense before it is stored.
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(value);
				// Setting DocRecepExt discards any DocRecep, mirroring the DocRecep setter.
				ClearChoice("DocRecepExt");
				m_IsValidDocRecepExt = true;
				m_DocRecepExt = value;
			}
		}
		public bool IsValidDocRecepExt {
			get {
				return m_IsValidDocRecepExt;
			}
			set {
				// Routes "" through the DocRecepExt setter, so switching to true clears DocRecep,
				// and switching to false keeps "DocRecepExt" as the selected name.
				if (value != m_IsValidDocRecepExt) {
					DocRecepExt = "";
					m_IsValidDocRecepExt = value;
				}
			}
		}
		/// <summary>
		/// Reports the name of the last setter used, or "" if none has run since construction. It
		/// can name an alternative whose flag was later turned off.
		/// </summary>
		public string ChoiceSelectedElement {
			get {
				return _validElement;
			}
		}
		public override string Namespace {
			get { return "http://cfe.dgi.gub.uy"; }
		}
		/// <summary>
		/// Returns this instance as XmlObjectBase, as Receptor_Fact_Exp.GetBase does.
		/// </summary>
		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() {
			return (LiquidTechnologies.Runtime.Net40.XmlObjectBase) this;
		}
	}
}
