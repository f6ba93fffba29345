/*
 * Models a choice between two children. Compl_FiscalType holds either a Compl_Fiscal_DataType or
 * an untyped EncryptedData element, and ChoiceSelectedElement reports which one is set. Both
 * setters clear both slots through ClearChoice, so assigning one member drops the other, and
 * assigning null leaves nothing selected. Compl_Fiscal_DataType is a sequence of five values:
 * three strings checked against element restrictions and two enumerations stored as given. Clone
 * on the choice deep-copies whichever child is set by calling that child's own Clone.
 */
namespace Cylarix.LibUcfe.Xml
{

	#region Compl_FiscalType

	[LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Choice, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "Compl_FiscalType", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_none, null, false)]
	public  class Compl_FiscalType : XmlCommonBase
	{
		#region Public Constructors

		public Compl_FiscalType()
		{
			_elementName = "Compl_FiscalType";
			Init();
		}
		
		public Compl_FiscalType(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			m_Compl_Fiscal_Data = null;
			m_EncryptedData = null;
			_validElement = "";
		}

		/// <summary>
		/// Nulls both members and sets _validElement to the chosen element name, or to "" when a
		/// setter received null. Because both setters go through here, at most one member is set
		/// through them at any time.
		/// </summary>
		protected void ClearChoice(string selectedElement)
		{
			m_Compl_Fiscal_Data = null;
			m_EncryptedData = null;
			_validElement = selectedElement;

		}

		/// <summary>
		/// A child's Clone is called only when that child is set, so a null member stays null.
		/// Example: after EncryptedData is assigned, the copy has Compl_Fiscal_Data null, a cloned
		/// EncryptedData and ChoiceSelectedElement "EncryptedData".
		/// </summary>
		public override object Clone()
		{
			Compl_FiscalType obj = new Compl_FiscalType( this._elementName);
			obj.m_Compl_Fiscal_Data = null;
			if(this.m_Compl_Fiscal_Data != null) obj.m_Compl_Fiscal_Data = (Compl_Fiscal_DataType)this.m_Compl_Fiscal_Data.Clone();
			obj.m_EncryptedData = null;
			if(this.m_EncryptedData != null) obj.m_EncryptedData = (LiquidTechnologies.Runtime.Net40.Element)this.m_EncryptedData.Clone();
			obj._validElement = this._validElement;

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected Compl_Fiscal_DataType m_Compl_Fiscal_Data;
		protected LiquidTechnologies.Runtime.Net40.Element m_EncryptedData;

		/// <summary>
		/// Holds the element name of the selected member, or "" when neither member is set; callers
		/// read it through ChoiceSelectedElement.
		/// </summary>
		protected string _validElement;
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

		[LiquidTechnologies.Runtime.Net40.ElementInfoChoiceClsOptAttribute("Compl_Fiscal_Data", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof( Compl_Fiscal_DataType))]
		public Compl_Fiscal_DataType Compl_Fiscal_Data
		{
			get
			{
				return m_Compl_Fiscal_Data;
			}

			set
			{
				ClearChoice( (value != null) ? "Compl_Fiscal_Data" : "");
				if (value == null) m_Compl_Fiscal_Data = null;
				else
				{
					
					// SetElementName is passed this slot's element name before the child is
					// stored, whatever name the child was constructed with (its default is
					// "Compl_Fiscal_DataType").
					SetElementName(value, "Compl_Fiscal_Data");
					m_Compl_Fiscal_Data = value;
				}
			}
		}

		[LiquidTechnologies.Runtime.Net40.ElementInfoChoiceUntpdOptAttribute("EncryptedData", "http://cfe.dgi.gub.uy", "##any", "http://cfe.dgi.gub.uy")]
		public LiquidTechnologies.Runtime.Net40.Element EncryptedData
		{
			get
			{
				return m_EncryptedData;
			}

			set
			{
				// The namespace is tested before ClearChoice; "##any" accepts a value in any namespace.
				if (value != null) TestNamespace(value.Namespace, "##any", "http://cfe.dgi.gub.uy");
				ClearChoice( (value != null) ?  "EncryptedData" : "");
				// Unlike Compl_Fiscal_Data, this element is stored without a SetElementName call.
				m_EncryptedData = value;
			}
		}

		public string ChoiceSelectedElement
		{
			get
			{
				return _validElement;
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

		public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }

	}

	#endregion //Compl_FiscalType

	#region Compl_Fiscal_DataType

	[LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "Compl_Fiscal_DataType", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_none, null, false)]
	public  class Compl_Fiscal_DataType : XmlCommonBase
	{
		#region Public Constructors

		public Compl_Fiscal_DataType()
		{
			_elementName = "Compl_Fiscal_DataType";
			Init();
		}
		
		public Compl_Fiscal_DataType(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		/// <summary>
		/// The defaults are written straight to the fields, bypassing the setters. So the empty
		/// RUCEmisor is never checked against its twelve-digit pattern, and the enumerations start
		/// at DocTypemasNIE.n1 and CodPaisType.AD.
		/// </summary>
		protected override void Init()
		{
			m_RUCEmisor = "";
			m_TipoDocMdte = Enumerations.DocTypemasNIE.n1;
			m_Pais = Enumerations.CodPaisType.AD;
			m_DocMdte = "";
			m_NombreMdte = "";
		}

		/// <summary>
		/// Every field is a string or an enumeration value, so plain assignment gives a copy that
		/// shares no mutable state with the original.
		/// </summary>
		public override object Clone()
		{
			Compl_Fiscal_DataType obj = new Compl_Fiscal_DataType( this._elementName);
			obj.m_RUCEmisor = this.m_RUCEmisor;
			obj.m_TipoDocMdte = this.m_TipoDocMdte;
			obj.m_Pais = this.m_Pais;
			obj.m_DocMdte = this.m_DocMdte;
			obj.m_NombreMdte = this.m_NombreMdte;

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected string m_RUCEmisor;
		protected Enumerations.DocTypemasNIE m_TipoDocMdte;
		protected Enumerations.CodPaisType m_Pais;
		protected string m_DocMdte;
		protected string m_NombreMdte;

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
		/// The pattern here is twelve digits: "123456789012" fits it, while an eleven-digit value
		/// or one containing a letter does not.
		/// </summary>
		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("RUCEmisor", "http://cfe.dgi.gub.uy", (string)null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_string, (string)null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, (string)"[0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9]", "12", "12", (string)"", (string)"", (string)"", (string)"", "-1")]
		public string RUCEmisor
		{
			get
			{
				return m_RUCEmisor;
			}

			set
			{
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value);
				// Restriction indexes follow positions in the sequence: RUCEmisor is 0, DocMdte 3
				// and NombreMdte 4. Positions 1 and 2 belong to TipoDocMdte and Pais, which have
				// no check.
				CheckElementRestriction(0, value);
				m_RUCEmisor = value;
			}
		}

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMndAttribute("TipoDocMdte", "http://cfe.dgi.gub.uy", (string)null, typeof(global::Cylarix.LibUcfe.Xml.Enumerations), "DocTypemasNIEFromString", "DocTypemasNIEToString")]
		public Enumerations.DocTypemasNIE TipoDocMdte
		{
			get
			{
				return m_TipoDocMdte;
			}

			// Enumeration setters store any value unchecked; conversion to and from text goes
			// through the FromString and ToString methods on Enumerations named in the attribute.
			set
			{
				m_TipoDocMdte = value;
			}
		}

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMndAttribute("Pais", "http://cfe.dgi.gub.uy", (string)null, typeof(global::Cylarix.LibUcfe.Xml.Enumerations), "CodPaisTypeFromString", "CodPaisTypeToString")]
		public Enumerations.CodPaisType Pais
		{
			get
			{
				return m_Pais;
			}

			set
			{
				m_Pais = value;
			}
		}

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("DocMdte", "http://cfe.dgi.gub.uy", (string)null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_string, (string)null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, (string)"", "-1", "20", (string)"", (string)"", (string)"", (string)"", "-1")]
		public string DocMdte
		{
			get
			{
				return m_DocMdte;
			}

			set
			{
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value);
				// DocMdte's attribute lists 20 where NombreMdte's lists 150 and begins its pair
				// with "0" rather than "-1"; the restriction check uses those entries for indexes
				// 3 and 4.
				CheckElementRestriction(3, value);
				m_DocMdte = value;
			}
		}

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("NombreMdte", "http://cfe.dgi.gub.uy", (string)null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_string, (string)null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, (string)"", "0", "150", (string)"", (string)"", (string)"", (string)"", "-1")]
		public string NombreMdte
		{
			get
			{
				return m_NombreMdte;
			}

			set
			{
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value);
				CheckElementRestriction(4, value);
				m_NombreMdte = value;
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

	#endregion //Compl_Fiscal_DataType
	
}
