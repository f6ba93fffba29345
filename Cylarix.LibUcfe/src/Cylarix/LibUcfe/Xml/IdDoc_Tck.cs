/*
 * Holds one IdDoc_Tck element for XML serialization: three mandatory elements (TipoCFE, FchEmis,
 * FmaPago) and twelve optional ones, each optional one paired with an IsValid flag that records
 * whether it is present. Init gives every field its default and clears every flag, so a new object
 * starts with only the mandatory elements carrying values. Setters of the optional elements store
 * the value and raise the flag, while getters throw LtInvalidStateException while the flag is
 * down. Writing false to a flag clears the element and resets its value. Clone builds a new item
 * under the same element name and copies each field and flag.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using LiquidTechnologies.Runtime.Net40;

namespace Cylarix.LibUcfe.Xml
{
	//******************************************************************
	[XmlObjectInfo(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "IdDoc_Tck", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false )]
	//******************************************************************

	public class IdDoc_Tck : XmlCommonBase
	{

	#region Class

		// Public Methods
		//-----------------------------------------------------------------

		public IdDoc_Tck()
		{
			// The default element name; Clone uses the other constructor instead, passing its own
			// _elementName so the copy is written under the same name.
			_elementName = "IdDoc_Tck";

			// Init runs after the name is set and puts every field back to its default, with all
			// optional elements absent.
			Init();
		}
		 
		//-----------------------------------------------------------------

		public IdDoc_Tck(string elementName)
		{
			// Lets the same content type be written under a different element name; the fields
			// start exactly as with the default constructor.
			_elementName = elementName;

			Init();
		}
		 
		//-----------------------------------------------------------------

		protected override void Init()
		{
			// ElementCounter is set to 0 before any defaults are assigned.
			CaeRanges.ParseState.ElementCounter = 0;

			// The mandatory elements TipoCFE, FmaPago and FchEmis get no IsValid flag, so their
			// default values stand as real values from the start.
			m_TipoCFE = Enumerations.IdDoc_Tck_TipoCFE.n101;

			// Each optional element gets a placeholder value and a false flag; its getter throws
			// until a value is set or the flag is raised.
			m_Serie = "";
			m_IsValidSerie = false;

			m_Nro = 0;
			m_IsValidNro = false;

			m_NroInterno = "";
			m_IsValidNroInterno = false;

			// FchEmis starts as an empty XsdDate object, which its setter later fills in place.
			m_FchEmis = new XmlDateTime( XmlDateTime.DateType.XsdDate );

			m_PeriodoDesde = new XmlDateTime( XmlDateTime.DateType.XsdDate );
			m_IsValidPeriodoDesde = false;

			m_PeriodoHasta = new XmlDateTime( XmlDateTime.DateType.XsdDate );
			m_IsValidPeriodoHasta = false;

			m_MntBruto = Enumerations.IdDoc_Tck_MntBruto.n1;
			m_IsValidMntBruto = false;

			m_FmaPago = Enumerations.IdDoc_Tck_FmaPago.n1;

			m_FchVenc = new XmlDateTime( XmlDateTime.DateType.XsdDate );
			m_IsValidFchVenc = false;

			m_ModVenta = Enumerations.ModVentaType.n1;
			m_IsValidModVenta = false;

			m_InfoAdicionalDoc = "";
			m_IsValidInfoAdicionalDoc = false;

			m_IVAalDia = Enumerations.IndIVAalDiaType.n1;
			m_IsValidIVAalDia = false;

			m_SecProf = Enumerations.SecProfType.n1;
			m_IsValidSecProf = false;

			m_IndPagCta3ros = Enumerations.IndPagCta3rosType.n1;
			m_IsValidIndPagCta3ros = false;

			m_IndCobPropia = Enumerations.IndCobPropiaType.n1;
			m_IsValidIndCobPropia = false;

		}
		 
		//-----------------------------------------------------------------

		public override object Clone()
		{
			// Going through the named constructor runs Init on the copy first; every field it sets
			// is then overwritten below.
			IdDoc_Tck newItem = new IdDoc_Tck( _elementName );

			newItem.m_TipoCFE = this.m_TipoCFE;
			newItem.m_Serie = this.m_Serie;
			newItem.m_IsValidSerie = this.m_IsValidSerie;
			newItem.m_Nro = this.m_Nro;
			newItem.m_IsValidNro = this.m_IsValidNro;
			newItem.m_NroInterno = this.m_NroInterno;
			newItem.m_IsValidNroInterno = this.m_IsValidNroInterno;
			// The XmlDateTime fields are copied through their Clone method rather than assigned,
			// the only fields handled that way here.
			newItem.m_FchEmis = (XmlDateTime) this.m_FchEmis.Clone();
			newItem.m_PeriodoDesde = (XmlDateTime) this.m_PeriodoDesde.Clone();
			newItem.m_IsValidPeriodoDesde = this.m_IsValidPeriodoDesde;
			newItem.m_PeriodoHasta = (XmlDateTime) this.m_PeriodoHasta.Clone();
			newItem.m_IsValidPeriodoHasta = this.m_IsValidPeriodoHasta;
			newItem.m_MntBruto = this.m_MntBruto;
			newItem.m_IsValidMntBruto = this.m_IsValidMntBruto;
			newItem.m_FmaPago = this.m_FmaPago;
			newItem.m_FchVenc = (XmlDateTime) this.m_FchVenc.Clone();
			newItem.m_IsValidFchVenc = this.m_IsValidFchVenc;
			newItem.m_ModVenta = this.m_ModVenta;
			newItem.m_IsValidModVenta = this.m_IsValidModVenta;
			newItem.m_InfoAdicionalDoc = this.m_InfoAdicionalDoc;
			newItem.m_IsValidInfoAdicionalDoc = this.m_IsValidInfoAdicionalDoc;
			newItem.m_IVAalDia = this.m_IVAalDia;
			newItem.m_IsValidIVAalDia = this.m_IsValidIVAalDia;
			newItem.m_SecProf = this.m_SecProf;
			newItem.m_IsValidSecProf = this.m_IsValidSecProf;
			newItem.m_IndPagCta3ros = this.m_IndPagCta3ros;
			newItem.m_IsValidIndPagCta3ros = this.m_IsValidIndPagCta3ros;
			newItem.m_IndCobPropia = this.m_IndCobPropia;
			newItem.m_IsValidIndCobPropia = this.m_IsValidIndCobPropia;

			return newItem;
		}

		//-----------------------------------------------------------------

		protected override string TargetNamespace
		{
			get
			{
				// TargetNamespace and Namespace return the same string, so the element and its
				// children share one namespace.
				return "http://cfe.dgi.gub.uy";
			}
		}
		 
	#endregion

	#region Elements

				//--------------------------------------------------------------

				protected Enumerations.IdDoc_Tck_TipoCFE m_TipoCFE;
				/// <summary>
				/// Mandatory enum element: no flag, so the getter never throws and the setter
				/// stores any enum value without a restriction check.
				/// </summary>
				[ElementInfoSeqEnumMnd("TipoCFE", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "IdDoc_Tck_TipoCFEFromString", "IdDoc_Tck_TipoCFEToString")]
				public Enumerations.IdDoc_Tck_TipoCFE TipoCFE
				{
					get{ return m_TipoCFE; } 
					set{ m_TipoCFE = value; } 
				}
				//--------------------------------------------------------------

				protected bool m_IsValidSerie;
				protected string m_Serie;
				/// <summary>
				/// The pattern accepts one capital letter, two capital letters, or a digit 1 to 9
				/// followed by a capital letter. For example, A, AB and 1A fit it, while 0A and ABC
				/// do not.
				/// </summary>
				[ElementInfoSeqPrimOpt("Serie", "http://cfe.dgi.gub.uy", "IsValidSerie", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, "[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", "1", "2", "", "", "", "", "-1")]
				public string Serie
				{
					// Reading an absent optional element is an error rather than returning the
					// placeholder "", so callers test IsValidSerie first.
					get{ if (!m_IsValidSerie) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.Serie");  return m_Serie; }
								set
												{
																// The first argument equals the element's zero-based
																// position in the declared sequence (TipoCFE is 0,
																// Serie 1). The check runs before anything is
																// written, so if it throws, the old value and flag
																// stay as they were.
																CheckElementRestriction( 1, value );

																// Applies the Preserve rule that the attribute also
																// names, so the whitespace is kept as given.
																value = WhitespaceUtils.Preserve( value );
																// Any successful assignment makes the element
																// present, even when the value equals the
																// placeholder.
																m_IsValidSerie = true; m_Serie = value;
												} 
				}
				public bool IsValidSerie
				{
								get{ return m_IsValidSerie; }
								set
												{ 
																// The branch runs only when the flag actually
																// changes, so setting the current value leaves the
																// stored string alone. Otherwise "" is written to
																// the field directly, and the next line then sets
																// the flag the caller asked
																// for. Clearing with false therefore also resets the
																// value to "".
																if (value != m_IsValidSerie)
																{												
                        // The field is written directly, as "" does not pass the Serie rules.
                        m_Serie = "";
																				m_IsValidSerie = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected bool m_IsValidNro;
				protected LiquidTechnologies.Runtime.Net40.BigInteger m_Nro;
				/// <summary>
				/// A BigInteger with the Collapse whitespace rule; the attribute carries 1 in the
				/// slot where the date elements carry their lower bound.
				/// </summary>
				[ElementInfoSeqPrimOpt("Nro", "http://cfe.dgi.gub.uy", "IsValidNro", null, Conversions.ConversionType.type_integer, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "", "", "", "-1")]
				public LiquidTechnologies.Runtime.Net40.BigInteger Nro
				{
					get{ if (!m_IsValidNro) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.Nro");  return m_Nro; }
								set
												{
																CheckElementRestriction( 2, value );

																// Raising the flag here is the only way besides
																// IsValidNro for Nro to become present.
																m_IsValidNro = true; m_Nro = value;
												} 
				}
				public bool IsValidNro
				{
								get{ return m_IsValidNro; }
								set
												{ 
																if (value != m_IsValidNro)
																{												
																				// Clearing Nro writes 0 to the field directly, as
																				// 0 does not satisfy the Nro restriction.
																				m_Nro = 0;
																				m_IsValidNro = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected bool m_IsValidNroInterno;
				protected string m_NroInterno;
				/// <summary>
				/// A free string element whose attribute has no pattern and carries 50 in the slot
				/// where Serie carries 2.
				/// </summary>
				[ElementInfoSeqPrimOpt("NroInterno", "http://cfe.dgi.gub.uy", "IsValidNroInterno", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "50", "", "", "", "", "-1")]
				public string NroInterno
				{
					get{ if (!m_IsValidNroInterno) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.NroInterno");  return m_NroInterno; }
								set
												{
																CheckElementRestriction( 3, value );

																value = WhitespaceUtils.Preserve( value );
																m_IsValidNroInterno = true; m_NroInterno = value;
												} 
				}
				public bool IsValidNroInterno
				{
								get{ return m_IsValidNroInterno; }
								set
												{ 
																if (value != m_IsValidNroInterno)
																{												
                        // Unlike Serie and Nro, the reset goes through the NroInterno setter,
                        // which runs the check on "" and raises the flag. The flag assignment must
                        // therefore follow it, or clearing with false would leave the element
                        // marked present.
                        NroInterno = "";
																				m_IsValidNroInterno = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_FchEmis;
				/// <summary>
				/// Mandatory date with no flag. The getter never throws, and it hands back the
				/// stored XmlDateTime field itself.
				/// </summary>
				[ElementInfoSeqPrimMnd("FchEmis", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1")]
				public LiquidTechnologies.Runtime.Net40.XmlDateTime FchEmis
				{
					get{ return m_FchEmis; } 
								set
												{
																// Index 4 follows the same position rule as the
																// other checks.
																CheckElementRestriction( 4, value );

																// The new date is written into the existing XsdDate
																// object, keeping its type, rather than replacing
																// the field with the object passed in.
																m_FchEmis.SetDateTime( value, m_FchEmis.Type);
												} 
				}
				//--------------------------------------------------------------

				protected bool m_IsValidPeriodoDesde;
				protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_PeriodoDesde;
				/// <summary>
				/// Optional date with the same lower bound as PeriodoHasta and FchVenc, which
				/// differs from the bound on FchEmis.
				/// </summary>
				[ElementInfoSeqPrimOpt("PeriodoDesde", "http://cfe.dgi.gub.uy", "IsValidPeriodoDesde", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
				public LiquidTechnologies.Runtime.Net40.XmlDateTime PeriodoDesde
				{
					get{ if (!m_IsValidPeriodoDesde) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.PeriodoDesde");  return m_PeriodoDesde; }
								set
												{
																CheckElementRestriction( 5, value );

																// The flag is raised before SetDateTime runs. The
																// check has already passed at that point, so only
																// SetDateTime itself could fail after the flag
																// changes.
																m_IsValidPeriodoDesde = true; m_PeriodoDesde.SetDateTime( value, m_PeriodoDesde.Type);
												} 
				}
				public bool IsValidPeriodoDesde
				{
								get{ return m_IsValidPeriodoDesde; }
								set
												{ 
																if (value != m_IsValidPeriodoDesde)
																{												
																				// The reset passes an empty XsdDate object through
																				// the setter, which raises the flag, so the next
																				// line must come after it to leave the flag as
																				// requested.
																				PeriodoDesde = new XmlDateTime( XmlDateTime.DateType.XsdDate );
																				m_IsValidPeriodoDesde = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected bool m_IsValidPeriodoHasta;
				protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_PeriodoHasta;
				[ElementInfoSeqPrimOpt("PeriodoHasta", "http://cfe.dgi.gub.uy", "IsValidPeriodoHasta", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
				public LiquidTechnologies.Runtime.Net40.XmlDateTime PeriodoHasta
				{
					get{ if (!m_IsValidPeriodoHasta) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.PeriodoHasta");  return m_PeriodoHasta; }
								set
												{
																CheckElementRestriction( 6, value );

																// Same pattern as PeriodoDesde: check at index 6,
																// then raise the flag and write the date in place.
																m_IsValidPeriodoHasta = true; m_PeriodoHasta.SetDateTime( value, m_PeriodoHasta.Type);
												} 
				}
				public bool IsValidPeriodoHasta
				{
								get{ return m_IsValidPeriodoHasta; }
								set
												{ 
																if (value != m_IsValidPeriodoHasta)
																{												
																				// As with PeriodoDesde, the setter raises the flag,
																				// and the next line then overrides it with the
																				// requested value.
																				PeriodoHasta = new XmlDateTime( XmlDateTime.DateType.XsdDate );
																				m_IsValidPeriodoHasta = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected Enumerations.IdDoc_Tck_MntBruto m_MntBruto;
				protected bool m_IsValidMntBruto;
				/// <summary>
				/// Optional enum element with no restriction check: its setter accepts any enum
				/// member, and the attribute names the string conversion methods used in both
				/// directions.
				/// </summary>
				[ElementInfoSeqEnumOpt("MntBruto", "http://cfe.dgi.gub.uy", "IsValidMntBruto", null, typeof(Enumerations), "IdDoc_Tck_MntBrutoFromString", "IdDoc_Tck_MntBrutoToString")]
				public Enumerations.IdDoc_Tck_MntBruto MntBruto
				{
								get{ if (!m_IsValidMntBruto) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.MntBruto");  return m_MntBruto; }
								// Setting a value always marks the element present.
								set{ m_MntBruto = value; m_IsValidMntBruto = true; } 
				}
				public bool IsValidMntBruto
				{
								get{ return m_IsValidMntBruto; }
								set
												{ 
																if (value != m_IsValidMntBruto)
																{												
																				// Resets to n1 through the setter, which raises the
																				// flag; the following assignment then applies the
																				// requested flag. Raising the flag from false
																				// therefore yields MntBruto present with value n1.
																				MntBruto = Enumerations.IdDoc_Tck_MntBruto.n1;
																				m_IsValidMntBruto = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected Enumerations.IdDoc_Tck_FmaPago m_FmaPago;
				/// <summary>
				/// Mandatory enum, like TipoCFE: no flag, no throw, and no restriction check.
				/// </summary>
				[ElementInfoSeqEnumMnd("FmaPago", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "IdDoc_Tck_FmaPagoFromString", "IdDoc_Tck_FmaPagoToString")]
				public Enumerations.IdDoc_Tck_FmaPago FmaPago
				{
					get{ return m_FmaPago; } 
					set{ m_FmaPago = value; } 
				}
				//--------------------------------------------------------------

				protected bool m_IsValidFchVenc;
				protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_FchVenc;
				/// <summary>
				/// FchVenc's check index is 9, not 7, because MntBruto (7) and FmaPago (8) sit
				/// between it and PeriodoHasta in the sequence.
				/// </summary>
				[ElementInfoSeqPrimOpt("FchVenc", "http://cfe.dgi.gub.uy", "IsValidFchVenc", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
				public LiquidTechnologies.Runtime.Net40.XmlDateTime FchVenc
				{
					get{ if (!m_IsValidFchVenc) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.FchVenc");  return m_FchVenc; }
								set
												{
																CheckElementRestriction( 9, value );

																m_IsValidFchVenc = true; m_FchVenc.SetDateTime( value, m_FchVenc.Type);
												} 
				}
				public bool IsValidFchVenc
				{
								get{ return m_IsValidFchVenc; }
								set
												{ 
																if (value != m_IsValidFchVenc)
																{												
																				// Clearing or raising the flag both leave FchVenc
																				// holding an empty XsdDate.
																				FchVenc = new XmlDateTime( XmlDateTime.DateType.XsdDate );
																				m_IsValidFchVenc = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected Enumerations.ModVentaType m_ModVenta;
				protected bool m_IsValidModVenta;
				/// <summary>
				/// Optional enum like MntBruto, but typed by the shared ModVentaType enumeration.
				/// </summary>
				[ElementInfoSeqEnumOpt("ModVenta", "http://cfe.dgi.gub.uy", "IsValidModVenta", null, typeof(Enumerations), "ModVentaTypeFromString", "ModVentaTypeToString")]
				public Enumerations.ModVentaType ModVenta
				{
								get{ if (!m_IsValidModVenta) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.ModVenta");  return m_ModVenta; }
								set{ m_ModVenta = value; m_IsValidModVenta = true; } 
				}
				public bool IsValidModVenta
				{
								get{ return m_IsValidModVenta; }
								set
												{ 
																if (value != m_IsValidModVenta)
																{												
																				// Reset through the setter, with the flag written
																				// afterwards as in MntBruto.
																				ModVenta = Enumerations.ModVentaType.n1;
																				m_IsValidModVenta = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected bool m_IsValidInfoAdicionalDoc;
				protected string m_InfoAdicionalDoc;
				/// <summary>
				/// The attribute carries 0 and 150 in the slots where Serie carries 1 and 2, and it
				/// names no pattern.
				/// </summary>
				[ElementInfoSeqPrimOpt("InfoAdicionalDoc", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalDoc", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1")]
				public string InfoAdicionalDoc
				{
					get{ if (!m_IsValidInfoAdicionalDoc) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.InfoAdicionalDoc");  return m_InfoAdicionalDoc; }
								set
												{
																// Index 11 is this element's position after ModVenta
																// at 10.
																CheckElementRestriction( 11, value );

																value = WhitespaceUtils.Preserve( value );
																m_IsValidInfoAdicionalDoc = true; m_InfoAdicionalDoc = value;
												} 
				}
				public bool IsValidInfoAdicionalDoc
				{
								get{ return m_IsValidInfoAdicionalDoc; }
								set
												{ 
																if (value != m_IsValidInfoAdicionalDoc)
																{												
																				// The reset goes through the setter and its check,
																				// as NroInterno does, so "" must pass the check for
																				// the flag change to complete.
																				InfoAdicionalDoc = "";
																				m_IsValidInfoAdicionalDoc = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected Enumerations.IndIVAalDiaType m_IVAalDia;
				protected bool m_IsValidIVAalDia;
				/// <summary>
				/// Optional enum with the same present/absent handling as ModVenta.
				/// </summary>
				[ElementInfoSeqEnumOpt("IVAalDia", "http://cfe.dgi.gub.uy", "IsValidIVAalDia", null, typeof(Enumerations), "IndIVAalDiaTypeFromString", "IndIVAalDiaTypeToString")]
				public Enumerations.IndIVAalDiaType IVAalDia
				{
								get{ if (!m_IsValidIVAalDia) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.IVAalDia");  return m_IVAalDia; }
								set{ m_IVAalDia = value; m_IsValidIVAalDia = true; } 
				}
				public bool IsValidIVAalDia
				{
								get{ return m_IsValidIVAalDia; }
								set
												{ 
																if (value != m_IsValidIVAalDia)
																{												
																				// Raising the flag from false gives IVAalDia the
																				// value n1.
																				IVAalDia = Enumerations.IndIVAalDiaType.n1;
																				m_IsValidIVAalDia = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected Enumerations.SecProfType m_SecProf;
				protected bool m_IsValidSecProf;
				/// <summary>
				/// Optional enum; the setter raises the flag, and the getter throws while it is
				/// down.
				/// </summary>
				[ElementInfoSeqEnumOpt("SecProf", "http://cfe.dgi.gub.uy", "IsValidSecProf", null, typeof(Enumerations), "SecProfTypeFromString", "SecProfTypeToString")]
				public Enumerations.SecProfType SecProf
				{
								get{ if (!m_IsValidSecProf) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.SecProf");  return m_SecProf; }
								set{ m_SecProf = value; m_IsValidSecProf = true; } 
				}
				public bool IsValidSecProf
				{
								get{ return m_IsValidSecProf; }
								set
												{ 
																if (value != m_IsValidSecProf)
																{												
																				// The order matters here too: the setter marks the
																				// element present, so the requested flag is written
																				// last.
																				SecProf = Enumerations.SecProfType.n1;
																				m_IsValidSecProf = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected Enumerations.IndPagCta3rosType m_IndPagCta3ros;
				protected bool m_IsValidIndPagCta3ros;
				/// <summary>
				/// Optional enum whose conversions are named by IndPagCta3rosTypeFromString and
				/// IndPagCta3rosTypeToString.
				/// </summary>
				[ElementInfoSeqEnumOpt("IndPagCta3ros", "http://cfe.dgi.gub.uy", "IsValidIndPagCta3ros", null, typeof(Enumerations), "IndPagCta3rosTypeFromString", "IndPagCta3rosTypeToString")]
				public Enumerations.IndPagCta3rosType IndPagCta3ros
				{
								get{ if (!m_IsValidIndPagCta3ros) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.IndPagCta3ros");  return m_IndPagCta3ros; }
								set{ m_IndPagCta3ros = value; m_IsValidIndPagCta3ros = true; } 
				}
				public bool IsValidIndPagCta3ros
				{
								get{ return m_IsValidIndPagCta3ros; }
								set
												{ 
																if (value != m_IsValidIndPagCta3ros)
																{												
																				// The reset to n1 goes through the setter, and the
																				// flag is then set to the requested value.
																				IndPagCta3ros = Enumerations.IndPagCta3rosType.n1;
																				m_IsValidIndPagCta3ros = value;
																}
												}
				}

				//--------------------------------------------------------------

				protected Enumerations.IndCobPropiaType m_IndCobPropia;
				protected bool m_IsValidIndCobPropia;
				/// <summary>
				/// Last optional element in the sequence, handled like the other optional enums.
				/// </summary>
				[ElementInfoSeqEnumOpt("IndCobPropia", "http://cfe.dgi.gub.uy", "IsValidIndCobPropia", null, typeof(Enumerations), "IndCobPropiaTypeFromString", "IndCobPropiaTypeToString")]
				public Enumerations.IndCobPropiaType IndCobPropia
				{
								get{ if (!m_IsValidIndCobPropia) throw new LtInvalidStateException("http://cfe.dgi.gub.uy:IdDoc_Tck.IndCobPropia");  return m_IndCobPropia; }
								set{ m_IndCobPropia = value; m_IsValidIndCobPropia = true; } 
				}
				public bool IsValidIndCobPropia
				{
								get{ return m_IsValidIndCobPropia; }
								set
												{ 
																if (value != m_IsValidIndCobPropia)
																{												
																				// The setter call raises the flag, and the next line
																				// puts it back to the requested value.
																				IndCobPropia = Enumerations.IndCobPropiaType.n1;
																				m_IsValidIndCobPropia = value;
																}
												}
				}

	#endregion

	#region LtXmlSerializer

		public override string Namespace
		{
			// The value matches TargetNamespace.
			get { return "http://cfe.dgi.gub.uy";  }
		}

		public override XmlObjectBase GetBase()
		{
			// Returns this object itself rather than a separate base instance.
			return this;
		}

	#endregion


	}

}
