namespace Cylarix.LibUcfe.Xml
{
	using LiquidTechnologies.Runtime.Net40;
	using static LiquidTechnologies.Runtime.Net40.WhitespaceUtils;
	using static LiquidTechnologies.Runtime.Net40.Conversions;
	using System;

	// class Receptor_Boleta

	[XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,XmlObjectBase.XmlElementType.SingleOptional,
		"Receptor_Boleta","http://cfe.dgi.gub.uy", false, false, ConversionType.Automatic, null, false)]
	public class Receptor_Boleta: XmlCommonBase
	{
		/// <summary>
		/// Both constructors set only the element name and then call Init, so a new object starts
		/// with every child absent and the choice null.
		/// </summary>
		public Receptor_Boleta()
		{
			_elementName=@"Receptor_Boleta";
			Init();
		}
	
		/// <summary>
		/// Lets the caller give the element another tag name; Clone uses this to carry the current
		/// name over to the copy.
		/// </summary>
		public Receptor_Boleta(string elementName)
		{
			_elementName=elementName;
			Init();
		}
				   
		protected override void Init()
		{
			// The defaults are DocType.n1, CodPaisType.AD, empty strings and 0 for CP, each with
			// its flag false, so every getter throws until a value is set.
			m_TipoDocRecep = Enumerations.DocType.n1;
			m_IsValidTipoDocRecep = false;
			m_CodPaisRecep = Enumerations.CodPaisType.AD;
			m_IsValidCodPaisRecep = false;
			m_Receptor_Boleta_Choice = null;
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
			// These same defaults are written back by the IsValid setters, so a cleared element
			// always holds its Init value.
			m_CP = (BigInteger)0;
			m_IsValidCP = false;
			m_InfoAdicional = "";
			m_IsValidInfoAdicional = false;
			m_LugarDestEnt = "";
			m_IsValidLugarDestEnt = false;
			m_CompraID = "";
			m_IsValidCompraID = false;
		}

		/// <summary>
		/// Builds the copy with the same element name and copies each value and flag. Strings can
		/// be shared because they are immutable. The choice is cloned, so later edits to the copy's
		/// choice leave this object's choice untouched.
		/// </summary>
		public override Object Clone()
		{
			Receptor_Boleta tempObject=new Receptor_Boleta(_elementName);
			tempObject.m_TipoDocRecep=m_TipoDocRecep;
			tempObject.m_IsValidTipoDocRecep=m_IsValidTipoDocRecep;
			tempObject.m_CodPaisRecep=m_CodPaisRecep;
			tempObject.m_IsValidCodPaisRecep=m_IsValidCodPaisRecep;
			// A null choice stays null in the copy instead of being cloned.
			tempObject.m_Receptor_Boleta_Choice=null;
			if( !(m_Receptor_Boleta_Choice ==null) )
				tempObject.m_Receptor_Boleta_Choice=(Receptor_Boleta_Choice)(m_Receptor_Boleta_Choice).Clone();
			tempObject.m_RznSocRecep=m_RznSocRecep;
			tempObject.m_IsValidRznSocRecep=m_IsValidRznSocRecep;
			tempObject.m_DirRecep=m_DirRecep;
			tempObject.m_IsValidDirRecep=m_IsValidDirRecep;
			tempObject.m_CiudadRecep=m_CiudadRecep;
			tempObject.m_IsValidCiudadRecep=m_IsValidCiudadRecep;
			tempObject.m_DeptoRecep=m_DeptoRecep;
			tempObject.m_IsValidDeptoRecep=m_IsValidDeptoRecep;
			tempObject.m_PaisRecep=m_PaisRecep;
			tempObject.m_IsValidPaisRecep=m_IsValidPaisRecep;
			tempObject.m_CP=m_CP;
			tempObject.m_IsValidCP=m_IsValidCP;
			tempObject.m_InfoAdicional=m_InfoAdicional;
			tempObject.m_IsValidInfoAdicional=m_IsValidInfoAdicional;
			tempObject.m_LugarDestEnt=m_LugarDestEnt;
			tempObject.m_IsValidLugarDestEnt=m_IsValidLugarDestEnt;
			tempObject.m_CompraID=m_CompraID;
			tempObject.m_IsValidCompraID=m_IsValidCompraID;
			return tempObject;
		}

		/// <summary>
		/// Returns the same URI as the class attribute and the public Namespace property.
		/// </summary>
		protected override string TargetNamespace
		{
			get
			{
				return @"http://cfe.dgi.gub.uy";
			}
		}
		//
		// property Enumerations.DocType TipoDocRecep
		//

		// define the local variables to hold the value
		protected Enumerations.DocType m_TipoDocRecep;
		/// <summary>
		/// The attribute below names the IsValidTipoDocRecep property and the Enumerations
		/// conversion methods as strings, so renaming any of them means changing those strings as
		/// well.
		/// </summary>
		protected bool m_IsValidTipoDocRecep;
				
		[ElementInfoSeqEnumOpt(@"TipoDocRecep",
			"http://cfe.dgi.gub.uy","IsValidTipoDocRecep",null,
			typeof(Enumerations),"DocTypeFromString","DocTypeToString")]
		public Enumerations.DocType TipoDocRecep
		{
			get
			{
				// Reading before any set, or after IsValidTipoDocRecep was set false, throws
				// instead of returning the n1 default.
				if( !m_IsValidTipoDocRecep )
					throw new LtInvalidStateException(@"TipoDocRecep");

						
				return m_TipoDocRecep;
			}
			set
			{
							   						   
				// The enum setter has no restriction check: any DocType value is stored and marked
				// present.
				m_TipoDocRecep=value;
				m_IsValidTipoDocRecep=true;
			}
		}

		public bool IsValidTipoDocRecep
		{
			get
			{
				return m_IsValidTipoDocRecep;
			}
			set
			{
				// Only a real change acts. The default is written through the public setter, which
				// raises the flag, and then the flag is forced to the requested value. Example:
				// when the element is present, setting false stores n1 and leaves the flag false,
				// so the getter throws. When it is absent, setting true leaves TipoDocRecep
				// readable as n1.
				if (value != m_IsValidTipoDocRecep)
				{
					@TipoDocRecep = Enumerations.DocType.n1;
					m_IsValidTipoDocRecep = value;
				}
			}
        }
		
		//
		// property Enumerations.CodPaisType CodPaisRecep
		//

		// define the local variables to hold the value
		protected Enumerations.CodPaisType m_CodPaisRecep;
		protected bool m_IsValidCodPaisRecep;
				
		[ElementInfoSeqEnumOpt(@"CodPaisRecep",
			"http://cfe.dgi.gub.uy","IsValidCodPaisRecep",null,
			typeof(Enumerations),"CodPaisTypeFromString","CodPaisTypeToString")]
		public Enumerations.CodPaisType CodPaisRecep
		{
			get
			{
				if( !m_IsValidCodPaisRecep )
					throw new LtInvalidStateException(@"CodPaisRecep");

						
				return m_CodPaisRecep;
			}
			set
			{
							   						   
				m_CodPaisRecep=value;
				m_IsValidCodPaisRecep=true;
			}
		}

		public bool IsValidCodPaisRecep
		{
			get
			{
				return m_IsValidCodPaisRecep;
			}
			set
			{
				if (value != m_IsValidCodPaisRecep)
				{
					// This works as for TipoDocRecep: a change either way writes AD first, then
					// sets the flag as requested.
					@CodPaisRecep = Enumerations.CodPaisType.AD;
					m_IsValidCodPaisRecep = value;
				}
			}
        }
		
		//
		// property Receptor_Boleta_Choice Receptor_Boleta_Choice
		//

		// define the local variables to hold the value
		protected Receptor_Boleta_Choice m_Receptor_Boleta_Choice;
		// Attempt to set member for sequence choice group
		[ElementInfoSeqClsOpt(@"Receptor_Boleta_Choice","",
			XmlElementType.Single,typeof(Receptor_Boleta_Choice))]

		public Receptor_Boleta_Choice Receptor_Boleta_Choice
		{
			get
			{
				// There is no IsValid flag here. Null means the choice element is absent, and the
				// getter returns null instead of throwing.
				return m_Receptor_Boleta_Choice;
			}
			set
			{
				// Both branches just store the reference, without cloning. Changes the caller
				// later makes through its own reference therefore show up in this object.
				if(value==null)
					m_Receptor_Boleta_Choice=null;
				else
				{
					
					m_Receptor_Boleta_Choice=value;

				}
			}
		}
		
		//
		// property string RznSocRecep
		//

		// define the local variables to hold the value
		protected string m_RznSocRecep;

		protected bool m_IsValidRznSocRecep;
				
		[ElementInfoSeqPrimOpt(@"RznSocRecep",
			"http://cfe.dgi.gub.uy","IsValidRznSocRecep",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","0","150","","","","","-1" })]
		public string RznSocRecep
		{
			get
			{
				if( !m_IsValidRznSocRecep )
					throw new LtInvalidStateException(@"RznSocRecep");

						
				return m_RznSocRecep;
			}
			set
			{
				// The restriction check sees the raw value before any whitespace handling. If it
				// throws, neither the field nor the flag changes. The numbers 3 to 11 passed by
				// these setters follow the order in which the elements are declared.
				base.CheckElementRestriction(3,value);
				// This call matches the WhitespaceRule.Preserve given in this element's attribute.
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidRznSocRecep=true;
				m_RznSocRecep=value;
			}
		}

		public bool IsValidRznSocRecep
		{
			get
			{
				return m_IsValidRznSocRecep;
			}
			set
			{
				// This follows the same pattern as IsValidTipoDocRecep. Here the "" default goes
				// through the RznSocRecep setter, so it also passes the restriction check and the
				// Preserve call before the flag is set as requested.
				if (value != m_IsValidRznSocRecep)
				{
					@RznSocRecep = "";
					m_IsValidRznSocRecep = value;
				}
			}
        }
		
		//
		// property string DirRecep
		//

		// define the local variables to hold the value
		protected string m_DirRecep;

		protected bool m_IsValidDirRecep;
				
		[ElementInfoSeqPrimOpt(@"DirRecep",
			"http://cfe.dgi.gub.uy","IsValidDirRecep",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","70","","","","","-1" })]
		public string DirRecep
		{
			get
			{
				if( !m_IsValidDirRecep )
					throw new LtInvalidStateException(@"DirRecep");

						
				return m_DirRecep;
			}
			set
			{
				// DirRecep follows the same order as RznSocRecep: check, Preserve, raise the flag,
				// store.
				base.CheckElementRestriction(4,value);
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidDirRecep=true;
				m_DirRecep=value;
			}
		}

		public bool IsValidDirRecep
		{
			get
			{
				return m_IsValidDirRecep;
			}
			set
			{
				if (value != m_IsValidDirRecep)
				{
					@DirRecep = "";
					m_IsValidDirRecep = value;
				}
			}
        }
		
		//
		// property string CiudadRecep
		//

		// define the local variables to hold the value
		protected string m_CiudadRecep;

		protected bool m_IsValidCiudadRecep;
				
		[ElementInfoSeqPrimOpt(@"CiudadRecep",
			"http://cfe.dgi.gub.uy","IsValidCiudadRecep",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","30","","","","","-1" })]
		public string CiudadRecep
		{
			get
			{
				if( !m_IsValidCiudadRecep )
					throw new LtInvalidStateException(@"CiudadRecep");

						
				return m_CiudadRecep;
			}
			set
			{
				base.CheckElementRestriction(5,value);
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidCiudadRecep=true;
				m_CiudadRecep=value;
			}
		}

		public bool IsValidCiudadRecep
		{
			get
			{
				return m_IsValidCiudadRecep;
			}
			set
			{
				if (value != m_IsValidCiudadRecep)
				{
					@CiudadRecep = "";
					m_IsValidCiudadRecep = value;
				}
			}
        }
		
		//
		// property string DeptoRecep
		//

		// define the local variables to hold the value
		protected string m_DeptoRecep;

		protected bool m_IsValidDeptoRecep;
				
		[ElementInfoSeqPrimOpt(@"DeptoRecep",
			"http://cfe.dgi.gub.uy","IsValidDeptoRecep",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","30","","","","","-1" })]
		public string DeptoRecep
		{
			get
			{
				if( !m_IsValidDeptoRecep )
					throw new LtInvalidStateException(@"DeptoRecep");

						
				return m_DeptoRecep;
			}
			set
			{
				base.CheckElementRestriction(6,value);
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidDeptoRecep=true;
				m_DeptoRecep=value;
			}
		}

		public bool IsValidDeptoRecep
		{
			get
			{
				return m_IsValidDeptoRecep;
			}
			set
			{
				if (value != m_IsValidDeptoRecep)
				{
					@DeptoRecep = "";
					m_IsValidDeptoRecep = value;
				}
			}
        }
		
		//
		// property string PaisRecep
		//

		// define the local variables to hold the value
		protected string m_PaisRecep;

		protected bool m_IsValidPaisRecep;
				
		[ElementInfoSeqPrimOpt(@"PaisRecep",
			"http://cfe.dgi.gub.uy","IsValidPaisRecep",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","30","","","","","-1" })]
		public string PaisRecep
		{
			get
			{
				if( !m_IsValidPaisRecep )
					throw new LtInvalidStateException(@"PaisRecep");

						
				return m_PaisRecep;
			}
			set
			{
				base.CheckElementRestriction(7,value);
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidPaisRecep=true;
				m_PaisRecep=value;
			}
		}

		public bool IsValidPaisRecep
		{
			get
			{
				return m_IsValidPaisRecep;
			}
			set
			{
				if (value != m_IsValidPaisRecep)
				{
					@PaisRecep = "";
					m_IsValidPaisRecep = value;
				}
			}
        }
		
		//
		// property BigInteger CP
		//

		// define the local variables to hold the value
		protected BigInteger m_CP;

		protected bool m_IsValidCP;
				
		[ElementInfoSeqPrimOpt(@"CP",
			"http://cfe.dgi.gub.uy","IsValidCP",null,
			ConversionType.CsBigInteger,null,
			WhitespaceRule.Collapse,new string[] { "","-1","-1","0","99999","","","-1" })]
		public BigInteger CP
		{
			get
			{
				if( !m_IsValidCP )
					throw new LtInvalidStateException(@"CP");

						
				return m_CP;
			}
			set
			{
						   						// For CP the setter runs only the restriction check
						   						// with index 8, then raises the flag and stores the
						   						// number.
						   						base.CheckElementRestriction(8,value);
			
				m_IsValidCP=true;
				m_CP=value;
			}
		}

		public bool IsValidCP
		{
			get
			{
				return m_IsValidCP;
			}
			set
			{
				// Clearing or setting the flag writes 0 through the CP setter, so 0 also passes
				// the index 8 check.
				if (value != m_IsValidCP)
				{
					@CP = (BigInteger)0;
					m_IsValidCP = value;
				}
			}
        }
		
		//
		// property string InfoAdicional
		//

		// define the local variables to hold the value
		protected string m_InfoAdicional;

		protected bool m_IsValidInfoAdicional;
				
		[ElementInfoSeqPrimOpt(@"InfoAdicional",
			"http://cfe.dgi.gub.uy","IsValidInfoAdicional",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","150","","","","","-1" })]
		public string InfoAdicional
		{
			get
			{
				if( !m_IsValidInfoAdicional )
					throw new LtInvalidStateException(@"InfoAdicional");

						
				return m_InfoAdicional;
			}
			set
			{
				base.CheckElementRestriction(9,value);
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidInfoAdicional=true;
				m_InfoAdicional=value;
			}
		}

		public bool IsValidInfoAdicional
		{
			get
			{
				return m_IsValidInfoAdicional;
			}
			set
			{
				if (value != m_IsValidInfoAdicional)
				{
					@InfoAdicional = "";
					m_IsValidInfoAdicional = value;
				}
			}
        }
		
		//
		// property string LugarDestEnt
		//

		// define the local variables to hold the value
		protected string m_LugarDestEnt;

		protected bool m_IsValidLugarDestEnt;
				
		[ElementInfoSeqPrimOpt(@"LugarDestEnt",
			"http://cfe.dgi.gub.uy","IsValidLugarDestEnt",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","100","","","","","-1" })]
		public string LugarDestEnt
		{
			get
			{
				if( !m_IsValidLugarDestEnt )
					throw new LtInvalidStateException(@"LugarDestEnt");

						
				return m_LugarDestEnt;
			}
			set
			{
				// LugarDestEnt uses index 10 and, like the other strings, keeps the Preserve step.
				base.CheckElementRestriction(10,value);
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidLugarDestEnt=true;
				m_LugarDestEnt=value;
			}
		}

		public bool IsValidLugarDestEnt
		{
			get
			{
				return m_IsValidLugarDestEnt;
			}
			set
			{
				if (value != m_IsValidLugarDestEnt)
				{
					@LugarDestEnt = "";
					m_IsValidLugarDestEnt = value;
				}
			}
        }
		
		//
		// property string CompraID
		//

		// define the local variables to hold the value
		protected string m_CompraID;

		protected bool m_IsValidCompraID;
				
		[ElementInfoSeqPrimOpt(@"CompraID",
			"http://cfe.dgi.gub.uy","IsValidCompraID",null,
			ConversionType.CsString,null,
			WhitespaceRule.Preserve,new string[] { "","-1","50","","","","","-1" })]
		public string CompraID
		{
			get
			{
				if( !m_IsValidCompraID )
					throw new LtInvalidStateException(@"CompraID");

						
				return m_CompraID;
			}
			set
			{
				// CompraID uses index 11, the last of the indices used by these setters.
				base.CheckElementRestriction(11,value);
				value=WhitespaceUtils.Preserve(value);
			
				m_IsValidCompraID=true;
				m_CompraID=value;
			}
		}

		public bool IsValidCompraID
		{
			get
			{
				return m_IsValidCompraID;
			}
			set
			{
				if (value != m_IsValidCompraID)
				{
					// Once the flag is cleared, CompraID holds "", the same value Init gives it.
					@CompraID = "";
					m_IsValidCompraID = value;
				}
			}
        }

		
		/// <summary>
		/// Returns the same URI as TargetNamespace.
		/// </summary>
		public override string Namespace
		{
			get
			{
				return @"http://cfe.dgi.gub.uy";
			}
		}

		/// <summary>
		/// The runtime gets this object itself as its XmlObjectBase.
		/// </summary>
		public override XmlObjectBase GetBase()
		{
			return this;
        }
        } // end of root element class
}
