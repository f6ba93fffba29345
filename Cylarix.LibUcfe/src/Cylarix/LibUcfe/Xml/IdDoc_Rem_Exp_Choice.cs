/*
 * Holds a choice between two alternative string elements, DocProp and DocPropExt. Each setter
 * first runs ClearChoice, which blanks both alternatives and their flags and then records the
 * chosen element name. After any setter, at most one IsValid flag is true, and
 * ChoiceSelectedElement reports which one was chosen, or "" after Init.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;

using LiquidTechnologies.Runtime.Net40;

using CaeRanges;

namespace Cylarix.LibUcfe.Xml
{
 [ XmlObjectInfo( XmlObjectBase.XmlElementGroupType.Choice, XmlObjectBase.XmlElementType.PseudoElement, "IdDoc_Rem_Exp_Choice", "http://cfe.dgi.gub.uy", false, false, Conversions.ConversionType.Default, null, false )]
 public class IdDoc_Rem_Exp_Choice : XmlCommonBase
 {
  protected bool m_IsValidDocProp;
  protected string m_DocProp;
  protected bool m_IsValidDocPropExt;
  protected string m_DocPropExt;
  /// <summary>
  /// Name of the alternative last chosen through a setter; "" means none.
  /// </summary>
  protected string _validElement;

  public IdDoc_Rem_Exp_Choice()
   {
    _elementName = StringTable.GetString( 789 );
    Init();
   }

  public IdDoc_Rem_Exp_Choice( string elementName )
   {
    _elementName = elementName;
    Init();
   }

  protected override void Init()
   {
    ParseState.ElementCounter = 0;
    m_DocProp = "";
    m_IsValidDocProp = false;
    m_DocPropExt = "";
    m_IsValidDocPropExt = false;
    _validElement = "";
   }

  /// <summary>
  /// Must run after the restriction check and before the caller sets its own flag and value.
  /// Otherwise the new value would be blanked, or a rejected value would still clear the other
  /// alternative.
  /// </summary>
  protected void ClearChoice( string selectedElement )
   {
    m_DocProp = "";
    m_IsValidDocProp = false;
    m_DocPropExt = "";
    m_IsValidDocPropExt = false;
    _validElement = selectedElement;
   }

  public override object Clone()
   {
    IdDoc_Rem_Exp_Choice copy = new IdDoc_Rem_Exp_Choice( _elementName );
    copy.m_DocProp = m_DocProp;
    copy.m_IsValidDocProp = m_IsValidDocProp;
    copy.m_DocPropExt = m_DocPropExt;
    copy.m_IsValidDocPropExt = m_IsValidDocPropExt;
    copy._validElement = _validElement;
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
  /// Maximum length 12 with whitespace preserved; no minimum or pattern is declared.
  /// </summary>
  [ ElementInfoChoicePrimOpt( "DocProp", "http://cfe.dgi.gub.uy", "IsValidDocProp", null, Conversions.ConversionType.xsd_String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "12", "", "", "", "", "-1" )]
  public string DocProp
   {
    get
    {
     if( !m_IsValidDocProp )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 192164 ) );
     return m_DocProp;
    }
    set
    {
     CheckElementRestriction( 0, value );
     value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value );
     ClearChoice( StringTable.GetString( 192281 ) );
     m_IsValidDocProp = true;
     m_DocProp = value;
    }

   }

  public bool IsValidDocProp
   {
    get
    {
     return m_IsValidDocProp;
    }
    set
    {
     if( value != m_IsValidDocProp )
      {
       // Either direction goes through the DocProp setter, so ClearChoice also clears DocPropExt
       // and sets the selected name to DocProp's, even when the flag is being turned off.
       DocProp = "";
       m_IsValidDocProp = value;
      }
    }

   }

  /// <summary>
  /// Maximum length 20. Collapse trims the ends and turns each run of whitespace into one space, so
  /// "  A   B " is stored as "A B".
  /// </summary>
  [ ElementInfoChoicePrimOpt( "DocPropExt", "http://cfe.dgi.gub.uy", "IsValidDocPropExt", null, Conversions.ConversionType.xsd_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "20", "", "", "", "", "-1" )]
  public string DocPropExt
   {
    get
    {
     if( !m_IsValidDocPropExt )
      throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( StringTable.GetString( 192296 ) );
     return m_DocPropExt;
    }
    set
    {
     CheckElementRestriction( 1, value );
     value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse( value );
     ClearChoice( StringTable.GetString( 192426 ) );
     m_IsValidDocPropExt = true;
     m_DocPropExt = value;
    }

   }

  public bool IsValidDocPropExt
   {
    get
    {
     return m_IsValidDocPropExt;
    }
    set
    {
     if( value != m_IsValidDocPropExt )
      {
       // Mirrors IsValidDocProp: either direction clears DocProp as well and records DocPropExt as
       // the selected element.
       DocPropExt = "";
       m_IsValidDocPropExt = value;
      }
    }

   }

  /// <summary>
  /// Read-only; it changes only through the two setters, Init and Clone.
  /// </summary>
  public string ChoiceSelectedElement
   {
    get
    {
     return _validElement;
    }
   }

#region

  public override string Namespace
   {
    get
    {
     return StringTable.GetString(1830);
    }
   }

  public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
   {
    return this;
   }

#endregion


 }
}
