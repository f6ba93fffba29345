/*
 * Maps one XML element, a fixed sequence of child elements in a single namespace, onto fields of
 * one class. The attributes on the class and on each property give the element name, namespace,
 * converter and facets that the runtime base class uses. Mandatory children (TipoCFE, FchEmis,
 * TipoTraslado, ModVenta, ViaTransp) are plain fields that hold their Init defaults until set.
 * Optional children pair a value with an IsValid flag: the getter throws LtInvalidStateException
 * while the flag is false, and the setter raises it. The nested choice object is optional and
 * absent when null, and Clone copies the whole tree, including that object.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;

using LiquidTechnologies.Runtime.Net40;

using CaeRanges;

namespace Cylarix.LibUcfe.Xml
{
 /// <summary>
 /// Declared as a sequence, so the properties follow schema order. The first argument of
 /// CheckElementRestriction is the element's position, counting from TipoCFE at 0 up to SecProf at
 /// 15 (Serie is 1, RznSocProp 10).
 /// </summary>
 [ XmlObjectInfo( XmlObjectBase.XmlElementGroupType.Sequence, XmlObjectBase.XmlElementType.Element, "IdDoc_Rem_Exp", "http://cfe.dgi.gub.uy", false, false, Conversions.ConversionType.Default, null, false )]
 public class IdDoc_Rem_Exp : XmlCommonBase
 {
  /// <summary>
  /// Mandatory element with no flag, so it always has a value: n124 straight after Init.
  /// </summary>
  protected Enumerations.IdDoc_Rem_Exp_TipoCFE m_TipoCFE;
  /// <summary>
  /// Every m_IsValidX flag guards the field after it: false means the element is absent, and the
  /// matching getter throws.
  /// </summary>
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
  /// Null means the choice element is absent; unlike the other optional members it has no separate
  /// flag.
  /// </summary>
  protected IdDoc_Rem_Exp_Choice m_IdDoc_Rem_Exp_Choice;
  protected bool m_IsValidRznSocProp;
  protected string m_RznSocProp;
  protected bool m_IsValidClauVenta;
  protected string m_ClauVenta;
  protected Enumerations.ModVentaType m_ModVenta;
  protected Enumerations.ViaTranspType m_ViaTransp;
  protected bool m_IsValidInfoAdicionalDoc;
  protected string m_InfoAdicionalDoc;
  protected Enumerations.SecProfType m_SecProf;
  protected bool m_IsValidSecProf;

  /// <summary>
  /// Takes the element name from the string table; the other constructor takes a caller-supplied
  /// name, which Clone uses to keep the copy's name.
  /// </summary>
  public IdDoc_Rem_Exp()
   {
    _elementName = StringTable.GetString( 762 );
    Init();
   }

  public IdDoc_Rem_Exp( string elementName )
   {
    _elementName = elementName;
    Init();
   }

  /// <summary>
  /// Called by both constructors. It resets the parse counter and gives each field its default:
  /// optional flags go false so their getters throw until a value is set, and mandatory enums get a
  /// default member.
  /// </summary>
  protected override void Init()
   {
    ParseState.ElementCounter = 0;
    m_TipoCFE = Enumerations.IdDoc_Rem_Exp_TipoCFE.n124;
    m_Serie = "";
    m_IsValidSerie = false;
    m_Nro = 0;
    m_IsValidNro = false;
    m_NroInterno = "";
    m_IsValidNroInterno = false;
    // A date-only instance; the FchEmis setter updates this same object and keeps its type.
    m_FchEmis = new LiquidTechnologies.Runtime.Net40.XmlDateTime(  XmlDateTime.DateType.Date );
    m_TipoTraslado = Enumerations.TipoTrasladoType.n1;
    m_IndPropiedad = Enumerations.IndPropiedadType.n1;
    m_IsValidIndPropiedad = false;
    m_TipoDocProp = Enumerations.DocType.n1;
    m_IsValidTipoDocProp = false;
    m_CodPaisProp = Enumerations.CodPaisType.AD;
    m_IsValidCodPaisProp = false;
    m_IdDoc_Rem_Exp_Choice = null;
    m_RznSocProp = "";
    m_IsValidRznSocProp = false;
    m_ClauVenta = "";
    m_IsValidClauVenta = false;
    m_ModVenta = Enumerations.ModVentaType.n1;
    m_ViaTransp = Enumerations.ViaTranspType.n1;
    m_InfoAdicionalDoc = "";
    m_IsValidInfoAdicionalDoc = false;
    m_SecProf = Enumerations.SecProfType.n1;
    m_IsValidSecProf = false;
   }

  /// <summary>
  /// The named constructor runs Init first, and every field is then overwritten. Strings and enum
  /// values are assigned directly, while FchEmis and the choice object are cloned, so the copy
  /// shares no mutable member object with the original.
  /// </summary>
  public override object Clone()
   {
    IdDoc_Rem_Exp copy = new IdDoc_Rem_Exp( _elementName );
    copy.m_TipoCFE = m_TipoCFE;
    copy.m_Serie = m_Serie;
    copy.m_IsValidSerie = m_IsValidSerie;
    copy.m_Nro = m_Nro;
    copy.m_IsValidNro = m_IsValidNro;
    copy.m_NroInterno = m_NroInterno;
    copy.m_IsValidNroInterno = m_IsValidNroInterno;
    copy.m_FchEmis = (XmlDateTime)m_FchEmis.Clone();
    copy.m_TipoTraslado = m_TipoTraslado;
    copy.m_IndPropiedad = m_IndPropiedad;
    copy.m_IsValidIndPropiedad = m_IsValidIndPropiedad;
    copy.m_TipoDocProp = m_TipoDocProp;
    copy.m_IsValidTipoDocProp = m_IsValidTipoDocProp;
    copy.m_CodPaisProp = m_CodPaisProp;
    copy.m_IsValidCodPaisProp = m_IsValidCodPaisProp;
    // Left null when the source has no choice; otherwise the choice object is cloned rather than
    // shared.
    copy.m_IdDoc_Rem_Exp_Choice = null;
    if( m_IdDoc_Rem_Exp_Choice != null )
      copy.m_IdDoc_Rem_Exp_Choice = (IdDoc_Rem_Exp_Choice)m_IdDoc_Rem_Exp_Choice.Clone();
    copy.m_RznSocProp = m_RznSocProp;
    copy.m_IsValidRznSocProp = m_IsValidRznSocProp;
    copy.m_ClauVenta = m_ClauVenta;
    copy.m_IsValidClauVenta = m_IsValidClauVenta;
    copy.m_ModVenta = m_ModVenta;
    copy.m_ViaTransp = m_ViaTransp;
    copy.m_InfoAdicionalDoc = m_InfoAdicionalDoc;
    copy.m_IsValidInfoAdicionalDoc = m_IsValidInfoAdicionalDoc;
    copy.m_SecProf = m_SecProf;
    copy.m_IsValidSecProf = m_IsValidSecProf;
    return copy;
   }

  protected override string TargetNamespace
   {
    // obtain the namespace that the documented schema belongs to
    get
    {
     return StringTable.GetString( 1830 );
    }
   }

  /// <summary>
  /// Mandatory enum element; the last two arguments name the string conversion methods on
  /// Enumerations.
  /// </summary>
  [ ElementInfoSeqEnumMnd( "TipoCFE", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "IdDoc_Rem_Exp_TipoCFEFromString", "IdDoc_Rem_Exp_TipoCFEToString" )]
  public Enumerations.IdDoc_Rem_Exp_TipoCFE TipoCFE
   {
    get
    {
     return m_TipoCFE;
    }
    set
    {
     m_TipoCFE = value;
    }

   }

  /// <summary>
  /// Facets: pattern [A-Z]|[A-Z][A-Z]|[1-9][A-Z], length 1 to 2. For example "A", "AB" and "3C"
  /// match the pattern, while "0A" and "ab" do not.
  /// </summary>
  [ ElementInfoSeqPrimOpt( "Serie", "http://cfe.dgi.gub.uy", "IsValidSerie", null, Conversions.ConversionType.xsd_String, null, WhitespaceUtils.WhitespaceRule.Preserve, "[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", "1", "2", "", "", "", "", "-1" )]
  public string Serie
   {
    get
    {
     if( !m_IsValidSerie )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 189819 ) );
     return m_Serie;
    }
    set
    {
     // The check runs before the flag and field change, so if it throws, both keep their previous
     // state.
     CheckElementRestriction( 1, value );
     value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value );
     m_IsValidSerie = true;
     m_Serie = value;
    }

   }

  public bool IsValidSerie
   {
    get
    {
     return m_IsValidSerie;
    }
    set
    {
     // Turning the flag on or off first resets the stored value directly, without the restriction
     // check. The assignment after it stores the requested flag state.
     if( value != m_IsValidSerie )
      {
       m_Serie = "";
       m_IsValidSerie = value;
      }
    }

   }

  /// <summary>
  /// Nro has a minimum inclusive value of 1, so zero or a negative number is rejected. IsValidNro
  /// resets the stored value to 0 directly, so that reset does not go through this check.
  /// </summary>
  [ ElementInfoSeqPrimOpt( "Nro", "http://cfe.dgi.gub.uy", "IsValidNro", null, Conversions.ConversionType.xsd_Integer, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "", "", "", "-1" )]
  public BigInteger Nro
   {
    get
    {
     if( !m_IsValidNro )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 189928 ) );
     return m_Nro;
    }
    set
    {
     CheckElementRestriction( 2, value );
     m_IsValidNro = true;
     m_Nro = value;
    }

   }

  public bool IsValidNro
   {
    get
    {
     return m_IsValidNro;
    }
    set
    {
     if( value != m_IsValidNro )
      {
       m_Nro = 0;
       m_IsValidNro = value;
      }
    }

   }

  /// <summary>
  /// Only a maximum length of 50 is declared; there is no pattern and no minimum.
  /// </summary>
  [ ElementInfoSeqPrimOpt( "NroInterno", "http://cfe.dgi.gub.uy", "IsValidNroInterno", null, Conversions.ConversionType.xsd_String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "50", "", "", "", "", "-1" )]
  public string NroInterno
   {
    get
    {
     if( !m_IsValidNroInterno )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 190029 ) );
     return m_NroInterno;
    }
    set
    {
     CheckElementRestriction( 3, value );
     value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value );
     m_IsValidNroInterno = true;
     m_NroInterno = value;
    }

   }

  public bool IsValidNroInterno
   {
    get
    {
     return m_IsValidNroInterno;
    }
    set
    {
     if( value != m_IsValidNroInterno )
      {
       // Unlike Serie, the reset goes through the NroInterno setter. The empty string is therefore
       // checked and the flag is raised, and the next line then sets the flag to the requested
       // value.
       NroInterno = "";
       m_IsValidNroInterno = value;
      }
    }

   }

  /// <summary>
  /// Mandatory xsd:date element with inclusive lower and upper bounds declared in the attribute.
  /// </summary>
  [ ElementInfoSeqPrimMnd( "FchEmis", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.xsd_Date, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1" )]
  public XmlDateTime FchEmis
   {
    get
    {
     // Returns the stored instance itself, not a copy.
     return m_FchEmis;
    }
    set
    {
     CheckElementRestriction( 4, value );
     // SetDateTime keeps the existing Type, so the value stays date-only. Because the instance is
     // updated in place, a reference obtained earlier from the getter sees the new value.
     m_FchEmis.SetDateTime(value, m_FchEmis.Type);
    }

   }

  [ ElementInfoSeqEnumMnd( "TipoTraslado", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "TipoTrasladoTypeFromString", "TipoTrasladoTypeToString" )]
  public Enumerations.TipoTrasladoType TipoTraslado
   {
    get
    {
     return m_TipoTraslado;
    }
    set
    {
     m_TipoTraslado = value;
    }

   }

  /// <summary>
  /// Optional enum: the setter has no restriction check, so any enum member is accepted and the
  /// flag is raised.
  /// </summary>
  [ ElementInfoSeqEnumOpt( "IndPropiedad", "http://cfe.dgi.gub.uy", "IsValidIndPropiedad", null, typeof(Enumerations), "IndPropiedadTypeFromString", "IndPropiedadTypeToString" )]
  public Enumerations.IndPropiedadType IndPropiedad
   {
    get
    {
     if( !m_IsValidIndPropiedad )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 191628 ) );
     return m_IndPropiedad;
    }
    set
    {
     m_IndPropiedad = value;
     m_IsValidIndPropiedad = true;
    }

   }

  public bool IsValidIndPropiedad
   {
    get
    {
     return m_IsValidIndPropiedad;
    }
    set
    {
     if( value != m_IsValidIndPropiedad )
      {
       // The reset goes through the setter, which raises the flag; the next line then stores the
       // requested flag. n1 matches the Init default.
       IndPropiedad = Enumerations.IndPropiedadType.n1;
       m_IsValidIndPropiedad = value;
      }
    }

   }

  [ ElementInfoSeqEnumOpt( "TipoDocProp", "http://cfe.dgi.gub.uy", "IsValidTipoDocProp", null, typeof(Enumerations), "DocTypeFromString", "DocTypeToString" )]
  public Enumerations.DocType TipoDocProp
   {
    get
    {
     if( !m_IsValidTipoDocProp )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 191766 ) );
     return m_TipoDocProp;
    }
    set
    {
     m_TipoDocProp = value;
     m_IsValidTipoDocProp = true;
    }

   }

  public bool IsValidTipoDocProp
   {
    get
    {
     return m_IsValidTipoDocProp;
    }
    set
    {
     if( value != m_IsValidTipoDocProp )
      {
       TipoDocProp = Enumerations.DocType.n1;
       m_IsValidTipoDocProp = value;
      }
    }

   }

  [ ElementInfoSeqEnumOpt( "CodPaisProp", "http://cfe.dgi.gub.uy", "IsValidCodPaisProp", null, typeof(Enumerations), "CodPaisTypeFromString", "CodPaisTypeToString" )]
  public Enumerations.CodPaisType CodPaisProp
   {
    get
    {
     if( !m_IsValidCodPaisProp )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 191900 ) );
     return m_CodPaisProp;
    }
    set
    {
     m_CodPaisProp = value;
     m_IsValidCodPaisProp = true;
    }

   }

  public bool IsValidCodPaisProp
   {
    get
    {
     return m_IsValidCodPaisProp;
    }
    set
    {
     if( value != m_IsValidCodPaisProp )
      {
       // AD is the same default that Init assigns.
       CodPaisProp = Enumerations.CodPaisType.AD;
       m_IsValidCodPaisProp = value;
      }
    }

   }

  /// <summary>
  /// Declared as a pseudo-element of type IdDoc_Rem_Exp_Choice; whether it is present depends only
  /// on the reference being non-null.
  /// </summary>
  [ ElementInfoSeqClsOpt( "IdDoc_Rem_Exp_Choice", "", XmlObjectBase.XmlElementType.PseudoElement, typeof(IdDoc_Rem_Exp_Choice) )]
  public IdDoc_Rem_Exp_Choice IdDoc_Rem_Exp_Choice
   {
    get
    {
     return m_IdDoc_Rem_Exp_Choice;
    }
    set
    {
     // Both branches simply store the reference; the object is kept as given, not cloned.
     if( value == null )
      m_IdDoc_Rem_Exp_Choice = null;
     else
      {
       m_IdDoc_Rem_Exp_Choice = value;
      }
    }

   }

  /// <summary>
  /// Minimum length is 0, so an empty string is a valid value here; the reset in IsValidRznSocProp
  /// passes "" through this setter.
  /// </summary>
  [ ElementInfoSeqPrimOpt( "RznSocProp", "http://cfe.dgi.gub.uy", "IsValidRznSocProp", null, Conversions.ConversionType.xsd_String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1" )]
  public string RznSocProp
   {
    get
    {
     if( !m_IsValidRznSocProp )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 192034 ) );
     return m_RznSocProp;
    }
    set
    {
     CheckElementRestriction( 10, value );
     value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value );
     m_IsValidRznSocProp = true;
     m_RznSocProp = value;
    }

   }

  public bool IsValidRznSocProp
   {
    get
    {
     return m_IsValidRznSocProp;
    }
    set
    {
     if( value != m_IsValidRznSocProp )
      {
       RznSocProp = "";
       m_IsValidRznSocProp = value;
      }
    }

   }

  /// <summary>
  /// Pattern allows one to three letters, or N followed by a slash or backslash and then A, as in
  /// "N/A". Maximum length is 3.
  /// </summary>
  [ ElementInfoSeqPrimOpt( "ClauVenta", "http://cfe.dgi.gub.uy", "IsValidClauVenta", null, Conversions.ConversionType.xsd_String, null, WhitespaceUtils.WhitespaceRule.Preserve, "([a-z|A-Z]){1,3}|[N][\\\\/][A]", "-1", "3", "", "", "", "", "-1" )]
  public string ClauVenta
   {
    get
    {
     if( !m_IsValidClauVenta )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 192447 ) );
     return m_ClauVenta;
    }
    set
    {
     CheckElementRestriction( 11, value );
     value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value );
     m_IsValidClauVenta = true;
     m_ClauVenta = value;
    }

   }

  public bool IsValidClauVenta
   {
    get
    {
     return m_IsValidClauVenta;
    }
    set
    {
     if( value != m_IsValidClauVenta )
      {
       // The field is written directly, so the empty string is stored without being tested against
       // the pattern, which needs at least one character.
       m_ClauVenta = "";
       m_IsValidClauVenta = value;
      }
    }

   }

  /// <summary>
  /// Mandatory enum with no flag; it holds n1 after Init until set.
  /// </summary>
  [ ElementInfoSeqEnumMnd( "ModVenta", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "ModVentaTypeFromString", "ModVentaTypeToString" )]
  public Enumerations.ModVentaType ModVenta
   {
    get
    {
     return m_ModVenta;
    }
    set
    {
     m_ModVenta = value;
    }

   }

  [ ElementInfoSeqEnumMnd( "ViaTransp", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "ViaTranspTypeFromString", "ViaTranspTypeToString" )]
  public Enumerations.ViaTranspType ViaTransp
   {
    get
    {
     return m_ViaTransp;
    }
    set
    {
     m_ViaTransp = value;
    }

   }

  /// <summary>
  /// Length 0 to 150 with whitespace preserved; the reset in IsValidInfoAdicionalDoc passes ""
  /// through this setter.
  /// </summary>
  [ ElementInfoSeqPrimOpt( "InfoAdicionalDoc", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalDoc", null, Conversions.ConversionType.xsd_String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1" )]
  public string InfoAdicionalDoc
   {
    get
    {
     if( !m_IsValidInfoAdicionalDoc )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 190673 ) );
     return m_InfoAdicionalDoc;
    }
    set
    {
     CheckElementRestriction( 14, value );
     value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value );
     m_IsValidInfoAdicionalDoc = true;
     m_InfoAdicionalDoc = value;
    }

   }

  public bool IsValidInfoAdicionalDoc
   {
    get
    {
     return m_IsValidInfoAdicionalDoc;
    }
    set
    {
     if( value != m_IsValidInfoAdicionalDoc )
      {
       InfoAdicionalDoc = "";
       m_IsValidInfoAdicionalDoc = value;
      }
    }

   }

  /// <summary>
  /// Optional enum; like IndPropiedad, the setter accepts any member and raises the flag.
  /// </summary>
  [ ElementInfoSeqEnumOpt( "SecProf", "http://cfe.dgi.gub.uy", "IsValidSecProf", null, typeof(Enumerations), "SecProfTypeFromString", "SecProfTypeToString" )]
  public Enumerations.SecProfType SecProf
   {
    get
    {
     if( !m_IsValidSecProf )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 190827 ) );
     return m_SecProf;
    }
    set
    {
     m_SecProf = value;
     m_IsValidSecProf = true;
    }

   }

  public bool IsValidSecProf
   {
    get
    {
     return m_IsValidSecProf;
    }
    set
    {
     if( value != m_IsValidSecProf )
      {
       // Resets through the setter to the Init default n1, and the next line then overrides the
       // flag.
       SecProf = Enumerations.SecProfType.n1;
       m_IsValidSecProf = value;
      }
    }

   }

#region

  /// <summary>
  /// Same string table entry as TargetNamespace, so both report the one namespace.
  /// </summary>
  public override string Namespace
   {
    get
    {
     return StringTable.GetString(1830);
    }
   }

  /// <summary>
  /// The object is its own base; no wrapper is involved.
  /// </summary>
  public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
   {
    return this;
   }

#endregion


 }
}
