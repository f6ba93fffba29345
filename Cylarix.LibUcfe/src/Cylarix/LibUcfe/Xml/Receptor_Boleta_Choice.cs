/*
 * Holds the choice between DocRecep and DocRecepExt inside Receptor_Boleta and keeps at most one
 * of them present. Each setter checks the restriction and normalises whitespace. It then calls
 * ClearChoice, which empties both alternatives and records the chosen name in _validElement. Only
 * after that does the setter store its own value and flag. ChoiceSelectedElement exposes the
 * recorded name, which is empty until an alternative is set.
 */
namespace Cylarix.LibUcfe.Xml
{
	using LiquidTechnologies.Runtime.Net40;
	using static LiquidTechnologies.Runtime.Net40.WhitespaceUtils;
	using static LiquidTechnologies.Runtime.Net40.Conversions;
	using System;

	// class Receptor_Boleta_Choice

	[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Choice,XmlObjectBase.XmlElementType.Single,
		"Receptor_Boleta_Choice","http://cfe.dgi.gub.uy", false, false, ConversionType.Automatic, null, false)]
	public class Receptor_Boleta_Choice: XmlCommonBase
	{
		public Receptor_Boleta_Choice()
		{
			// The default element name is Choice. Init leaves both alternatives absent and the
			// selection empty.
			_elementName=@"Choice";
			Init();
		}
	
		public Receptor_Boleta_Choice(string elementName)
		{
			_elementName=elementName;
			Init();
		}
				   
		protected override void Init()
		{
			m_DocRecep = "";
			m_IsValidDocRecep = false;
			m_DocRecepExt = "";
			m_IsValidDocRecepExt = false;
			_validElement="";
		}

		/// <summary>
		/// Wipes both alternatives and records the name of the one about to be set. Callers write
		/// their own value and flag only after this call, since it would otherwise erase them.
		/// </summary>
		protected void ClearChoice(string selectedElement)
		{
			m_DocRecep = "";
			m_IsValidDocRecep = false;
			m_DocRecepExt = "";
			m_IsValidDocRecepExt = false;
			_validElement=selectedElement;
		}

		public override Object Clone()
		{
			Receptor_Boleta_Choice tempObject=new Receptor_Boleta_Choice(_elementName);
			tempObject.m_DocRecep=m_DocRecep;
			tempObject.m_IsValidDocRecep=m_IsValidDocRecep;
			tempObject.m_DocRecepExt=m_DocRecepExt;
			tempObject.m_IsValidDocRecepExt=m_IsValidDocRecepExt;
			// The selection name is copied too, so the copy reports the same
			// ChoiceSelectedElement.
			tempObject._validElement=_validElement;
			return tempObject;
		}

		protected override string TargetNamespace
		{
			get
			{
				return @"http://cfe.dgi.gub.uy";
			}
		}
		//
		// property string DocRecep
		//

		// define the local variables to hold the value
		protected string m_DocRecep;

		protected bool m_IsValidDocRecep;
		
		[ElementInfoChoicePrimOpt(@"DocRecep",
			"http://cfe.dgi.gub.uy","IsValidDocRecep",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","12","","","","","-1" })]
		public string DocRecep
		{
			get
			{
				if( !m_IsValidDocRecep )
					throw new LtInvalidStateException(@"DocRecep");
						
				return m_DocRecep;
			}
			set
			{
				base.CheckElementRestriction(0,value);
				value=WhitespaceUtils.Preserve(value);

				// Runs after the check and the whitespace step, so if the check throws, the
				// alternative already chosen stays in place.
				ClearChoice("DocRecep");

				m_IsValidDocRecep=true;
				m_DocRecep=value;
			}
		}

		public bool IsValidDocRecep
		{
			get
			{
				return m_IsValidDocRecep;
			}
			set
			{
				// Going through the DocRecep setter means that changing this flag either way also
				// clears DocRecepExt. Example: with DocRecepExt set, setting IsValidDocRecep to
				// true leaves DocRecep as "" and DocRecepExt absent.
				if (value != m_IsValidDocRecep)
				{
					@DocRecep = "";
					m_IsValidDocRecep = value;
				}
			}
        }
		//
		// property string DocRecepExt
		//

		// define the local variables to hold the value
		protected string m_DocRecepExt;

		protected bool m_IsValidDocRecepExt;
		
		[ElementInfoChoicePrimOpt(@"DocRecepExt",
			"http://cfe.dgi.gub.uy","IsValidDocRecepExt",null,
			ConversionType.CsString,null,
			WhitespaceRule.Collapse,new string[] { "","-1","20","","","","","-1" })]
		public string DocRecepExt
		{
			get
			{
				if( !m_IsValidDocRecepExt )
					throw new LtInvalidStateException(@"DocRecepExt");
						
				return m_DocRecepExt;
			}
			set
			{
				base.CheckElementRestriction(1,value);
				// Unlike DocRecep, this value is collapsed, matching the Collapse rule in its
				// attribute.
				value=WhitespaceUtils.Collapse(value);

				ClearChoice("DocRecepExt");

				m_IsValidDocRecepExt=true;
				m_DocRecepExt=value;
			}
		}

		public bool IsValidDocRecepExt
		{
			get
			{
				return m_IsValidDocRecepExt;
			}
			set
			{
				if (value != m_IsValidDocRecepExt)
				{
					@DocRecepExt = "";
					m_IsValidDocRecepExt = value;
				}
			}
        }

		protected string _validElement;

		/// <summary>
		/// Returns "DocRecep" or "DocRecepExt" once a setter or flag change has run, or "" after
		/// Init.
		/// </summary>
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
				return @"http://cfe.dgi.gub.uy";
			}
		}

		public override XmlObjectBase GetBase()
		{
			return this;
        }
        } // end of root element class
}
