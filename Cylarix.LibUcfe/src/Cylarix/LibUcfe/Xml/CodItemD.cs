namespace Cylarix.LibUcfe.Xml
{

	#region CodItemD

	public  class CodItemD : XmlCommonBase
	{
		#region Public Constructors

		public CodItemD()
		{
			_elementName = "CodItemD";
			Init();
		}
		
		/// <summary>
		/// The given name replaces the default "CodItemD"; Clone passes the current name through
		/// this constructor so a copy keeps it.
		/// </summary>
		public CodItemD(string elementName)
		{
			_elementName = elementName;
			Init();
		}

		#endregion //Public Constructors

		#region Public Methods

		protected override void Init()
		{
			m_TpoCod = "";
			m_Cod = "";
		}

		/// <summary>
		/// Both fields are strings, which are immutable, so copying the references gives a copy
		/// that is independent of the original.
		/// </summary>
		public override object Clone()
		{
			CodItemD obj = new CodItemD( this._elementName);
			obj.m_TpoCod = this.m_TpoCod;
			obj.m_Cod = this.m_Cod;

			return obj;
		}

		#endregion //Public Methods

		#region Protected Members

		protected string m_TpoCod;
		protected string m_Cod;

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

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("TpoCod", "http://cfe.dgi.gub.uy", (string)null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_string, (string)null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, (string)"", "-1", "10", (string)"", (string)"", (string)"", (string)"", "-1")]
		public string ItemTypeCode
		{
			get
			{
				return m_TpoCod;
			}

			set
			{
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value);
				// Index 0 matches TpoCod's position in the element sequence, and ItemCode uses 1.
				// The check runs after whitespace handling, so it sees the exact value that will
				// be stored.
				CheckElementRestriction(0, value);
				m_TpoCod = value;
			}
		}

		[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("Cod", "http://cfe.dgi.gub.uy", (string)null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_string, (string)null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, (string)"", "-1", "35", (string)"", (string)"", (string)"", (string)"", "-1")]
		public string ItemCode
		{
			get
			{
				return m_Cod;
			}

			set
			{
				value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value);
				CheckElementRestriction(1, value);
				m_Cod = value;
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

	#endregion //CodItemD
	
}
