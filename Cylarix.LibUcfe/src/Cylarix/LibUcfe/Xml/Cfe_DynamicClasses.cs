/*
 * Models four complex XML elements of one namespace as objects built on XmlCommonBase, whose
 * runtime reads the class and property attributes to map each field to a child element. DRG_Item
 * holds scalar and enumerated values, one of them optional. DscRcgGlobal holds a list of DRG_Item.
 * EBoleta and EFact share one layout of two mandatory child objects followed by six optional ones,
 * differing only in the header and detail types. Every constructor sets the element name and then
 * calls Init, so creating or cloning any of these objects also zeroes
 * CaeRanges.ParseState.ElementCounter.
 */
using System;
using LiquidTechnologies.Runtime.Net40;

namespace Cylarix.LibUcfe.Xml
{
  /// <summary>
  /// One item with six mandatory values and one optional value, CodDR, whose presence is tracked by
  /// a separate flag rather than by a nullable type.
  /// </summary>
  [XmlObjectInfoAttribute( XmlObjectBase.XmlElementGroupType.NONE, XmlObjectBase.XmlElementType.COMPLEX, "DRG_Item", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.None, null, false )]
  public class DRG_Item : XmlCommonBase
  {
    public DRG_Item()
    {
      _elementName = "DRG_Item";
      
      Init();
    }
    /// <summary>
    /// Lets a parent store the item under another element name; the parameterless constructor uses
    /// DRG_Item.
    /// </summary>
    public DRG_Item( string elementName )
    {
      _elementName = elementName;
      
      Init();
    }
    
    /// <summary>
    /// Gives every field a default; CodDR starts absent (flag false, value 0), so reading CodDR
    /// straight after construction throws until CodDR or IsValidCodDR is assigned.
    /// </summary>
    protected override void Init()
    {
      // Runs on every construction, including the one inside Clone, so cloning an object resets
      // this shared counter too.
      CaeRanges.ParseState.ElementCounter = 0;
      m_NroLinDR = 0;
      m_TpoMovDR = Enumerations.DRG_Item_TpoMovDR.D;
      m_TpoDR = Enumerations.TipoDRType.n1;
      m_CodDR = 0;
      m_IsValidCodDR = false;
      m_GlosaDR = "";
      m_ValorDR = 0m;
      m_IndFactDR = Enumerations.DRG_Item_IndFactDR.n1;
    }
    
    /// <summary>
    /// Builds a fresh instance through the named constructor, then copies fields directly, skipping
    /// the setters' CheckElementRestriction calls and keeping CodDR's presence flag exactly as in
    /// the source.
    /// </summary>
    public override Object Clone()
    {
      DRG_Item clonedClass = new DRG_Item( _elementName );
      clonedClass.m_NroLinDR = m_NroLinDR;
      clonedClass.m_TpoMovDR = m_TpoMovDR;
      clonedClass.m_TpoDR = m_TpoDR;
      clonedClass.m_CodDR = m_CodDR;
      clonedClass.m_IsValidCodDR = m_IsValidCodDR;
      clonedClass.m_GlosaDR = m_GlosaDR;
      clonedClass.m_ValorDR = m_ValorDR;
      clonedClass.m_IndFactDR = m_IndFactDR;
      return clonedClass;
    }
    
    /// <summary>
    /// TargetNamespace, Namespace and the attributes all repeat the same namespace string, so a
    /// change to one must be made to all of them.
    /// </summary>
    protected override string TargetNamespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }

    protected LiquidTechnologies.Runtime.Net40.BigInteger m_NroLinDR;

    [ElementInfoSeqPrimMndAttribute( "NroLinDR", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.UnlimitedInteger, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Replace, "", "-1", "-1", "1", "20", "", "", "-1" )]
    public LiquidTechnologies.Runtime.Net40.BigInteger NroLinDR
    {
      get
      {
        return m_NroLinDR;
      }
      set
      {
        // The index passed to CheckElementRestriction follows the element order in this class: 0
        // here, 3 for CodDR, 4 for GlosaDR and 5 for ValorDR. The enumerated TpoMovDR and TpoDR,
        // at positions 1 and 2, make no check.
        CheckElementRestriction(0, value);
        m_NroLinDR = value;
      }
    }
    
    protected Enumerations.DRG_Item_TpoMovDR m_TpoMovDR;

    /// <summary>
    /// The enumerated properties store any value without a restriction check; the attribute names
    /// the Enumerations methods used to convert them to and from text.
    /// </summary>
    [ElementInfoSeqEnumMndAttribute( "TpoMovDR", "http://cfe.dgi.gub.uy", null, typeof( Enumerations ), "DRG_Item_TpoMovDRFromString", "DRG_Item_TpoMovDRToString" )]
    public Enumerations.DRG_Item_TpoMovDR TpoMovDR
    {
      get
      {
        return m_TpoMovDR;
      }
      set
      {
        m_TpoMovDR = value;
      }
    }
    
    protected Enumerations.TipoDRType m_TpoDR;

    [ElementInfoSeqEnumMndAttribute( "TpoDR", "http://cfe.dgi.gub.uy", null, typeof( Enumerations ), "TipoDRTypeFromString", "TipoDRTypeToString" )]
    public Enumerations.TipoDRType TpoDR
    {
      get
      {
        return m_TpoDR;
      }
      set
      {
        m_TpoDR = value;
      }
    }
    
    /// <summary>
    /// m_CodDR carries meaning only while this flag is true; with the flag false the element is
    /// treated as absent and the getter refuses to read it.
    /// </summary>
    protected bool m_IsValidCodDR;
    protected LiquidTechnologies.Runtime.Net40.BigInteger m_CodDR;

    [ElementInfoSeqPrimOptAttribute( "CodDR", "http://cfe.dgi.gub.uy", "IsValidCodDR", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.UnlimitedInteger, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Replace, "", "-1", "-1", "", "", "", "", "-1" )]
    public LiquidTechnologies.Runtime.Net40.BigInteger CodDR
    {
      get
      {
        // An absent CodDR throws LtInvalidStateException instead of returning the zero default, so
        // callers test IsValidCodDR first.
        if (!m_IsValidCodDR) 
          throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException( "DRG_Item.CodDR is not initialized (not valid). Did you forget to assign a valid value to IsValidCodDR after calling the constructor or the Clone() method?" );
        return m_CodDR;
      }
      set
      {
        // Any value that gets past the check also marks CodDR present, so assigning CodDR alone is
        // enough to include the element.
        CheckElementRestriction(3, value);
        m_IsValidCodDR = true;
        m_CodDR = value;
      }
    }

    public bool IsValidCodDR
    {
      get
      {
        return m_IsValidCodDR;
      }
      set
      {  
        // This parses as (false == value) == m_IsValidCodDR, which is true only when value differs
        // from the current flag. For example, value true with flag false gives false == false,
        // which is true. Equal values skip the block, so repeating the current state changes
        // nothing.
        if (false == value == m_IsValidCodDR)
        {
          // Going through the CodDR setter resets the number to 0 but forces the flag to true, so
          // the next line must follow it to apply the requested state. Setting true therefore
          // yields a present CodDR of 0, and setting false clears the value to 0.
          CodDR = 0;
          m_IsValidCodDR = value;
        }
      }
    }
    
    protected string m_GlosaDR;

    [ElementInfoSeqPrimMndAttribute( "GlosaDR", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "100", "", "", "", "", "-1" )]
    public string GlosaDR
    {
      get
      {
        return m_GlosaDR;
      }
      set
      {
        // The text is passed through WhitespaceUtils.Preserve before the check, so the check and
        // the stored field both see the processed string rather than the raw argument.
        value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve( value );
        CheckElementRestriction(4, value);
        m_GlosaDR = value;
      }
    }
    
    protected decimal m_ValorDR;

    [ElementInfoSeqPrimMndAttribute( "ValorDR", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.FixedDecimal_15_2, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Replace, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1" )]
    public decimal ValorDR
    {
      get
      {
        return m_ValorDR;
      }
      set
      {
        // As with the other checked fields, the decimal is stored only after
        // CheckElementRestriction with index 5 returns.
        CheckElementRestriction(5, value);
        m_ValorDR = value;
      }
    }
    
    protected Enumerations.DRG_Item_IndFactDR m_IndFactDR;

    [ElementInfoSeqEnumMndAttribute( "IndFactDR", "http://cfe.dgi.gub.uy", null, typeof( Enumerations ), "DRG_Item_IndFactDRFromString", "DRG_Item_IndFactDRToString" )]
    public Enumerations.DRG_Item_IndFactDR IndFactDR
    {
      get
      {
        return m_IndFactDR;
      }
      set
      {
        m_IndFactDR = value;
      }
    }
    
    public override String Namespace 
    { 
      get 
      { 
        return "http://cfe.dgi.gub.uy"; 
      }
    }
    
    /// <summary>
    /// Each class acts as its own XmlObjectBase, so GetBase returns the instance itself.
    /// </summary>
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }
  
  /// <summary>
  /// Wraps a list of DRG_Item children. The list is created in Init and exposed without a setter,
  /// so callers fill it through the collection instead of replacing it.
  /// </summary>
  [XmlObjectInfoAttribute( XmlObjectBase.XmlElementGroupType.NONE, XmlObjectBase.XmlElementType.COMPLEX, "DscRcgGlobal", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.None, null, false )]
  public class DscRcgGlobal : XmlCommonBase
  {
    public DscRcgGlobal()
    {
      _elementName = "DscRcgGlobal";
      
      Init();
    }
    public DscRcgGlobal( string elementName )
    {
      _elementName = elementName;
      
      Init();
    }
    
    protected override void Init()
    {
      CaeRanges.ParseState.ElementCounter = 0;
      // Each instance gets its own new, empty collection, so two objects never share items; Clone
      // relies on the copy starting with this empty list before adding items.
      m_DRG_Item = new XmlObjectCollection<DRG_Item>("DRG_Item", "http://cfe.dgi.gub.uy", 0, 20, false );
    }
    
    public override Object Clone()
    {
      DscRcgGlobal clonedClass = new DscRcgGlobal( _elementName );
      // Each item is cloned one by one, so editing an item in the copy leaves the source's items
      // unchanged. An empty list gives a clone with an empty list.
      foreach ( DRG_Item item in m_DRG_Item )
        clonedClass.m_DRG_Item.Add( (DRG_Item)item.Clone() );
      return clonedClass;
    }
    
    protected override string TargetNamespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }

    protected XmlObjectCollection<DRG_Item> m_DRG_Item;

    [ElementInfoSeqClsColAttribute( "DRG_Item", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX )]
    public XmlObjectCollection<DRG_Item> DRG_Item
    {
      get
      {
        return m_DRG_Item;
      }
    }
    
    public override String Namespace 
    { 
      get 
      { 
        return "http://cfe.dgi.gub.uy"; 
      }
    }
    
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }
  
  /// <summary>
  /// Holds EncabezadoF and DetalleF as the mandatory Encabezado and Detalle, plus six optional
  /// children that stay null until assigned.
  /// </summary>
  [XmlObjectInfoAttribute( XmlObjectBase.XmlElementGroupType.NONE, XmlObjectBase.XmlElementType.COMPLEX, "eBoleta", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.None, null, false )]
  public class EBoleta : XmlCommonBase
  {
    public EBoleta()
    {
      _elementName = "eBoleta";
      
      Init();
    }
    public EBoleta( string elementName )
    {
      _elementName = elementName;
      
      Init();
    }
    
    protected override void Init()
    {
      CaeRanges.ParseState.ElementCounter = 0;
      // The mandatory children get fresh objects named after their slots, so a new EBoleta already
      // has both; the optional ones start absent.
      m_Encabezado = new EncabezadoF( "Encabezado" );
      m_Detalle = new DetalleF( "Detalle" );
      m_SubTotInfo = null;
      m_DscRcgGlobal = null;
      m_MediosPago = null;
      m_Referencia = null;
      m_CAEData = null;
      m_Compl_Fiscal = null;
    }
    
    public override Object Clone()
    {
      EBoleta clonedClass = new EBoleta( _elementName );
      // Each child is first set to null, discarding the object Init created, and is then cloned
      // only if present in the source. The copy thus has the same children as the source, each as
      // an independent copy.
      clonedClass.m_Encabezado = null;
      if ( m_Encabezado != null ) clonedClass.m_Encabezado = (EncabezadoF)m_Encabezado.Clone();
      clonedClass.m_Detalle = null;
      if ( m_Detalle != null ) clonedClass.m_Detalle = (DetalleF)m_Detalle.Clone();
      clonedClass.m_SubTotInfo = null;
      if ( m_SubTotInfo != null ) clonedClass.m_SubTotInfo = (SubTotInfo)m_SubTotInfo.Clone();
      clonedClass.m_DscRcgGlobal = null;
      if ( m_DscRcgGlobal != null ) clonedClass.m_DscRcgGlobal = (DscRcgGlobal)m_DscRcgGlobal.Clone();
      clonedClass.m_MediosPago = null;
      if ( m_MediosPago != null ) clonedClass.m_MediosPago = (MediosPago)m_MediosPago.Clone();
      clonedClass.m_Referencia = null;
      if ( m_Referencia != null ) clonedClass.m_Referencia = (Referencia)m_Referencia.Clone();
      clonedClass.m_CAEData = null;
      if ( m_CAEData != null ) clonedClass.m_CAEData = (CAEDataType)m_CAEData.Clone();
      clonedClass.m_Compl_Fiscal = null;
      if ( m_Compl_Fiscal != null ) clonedClass.m_Compl_Fiscal = (Compl_FiscalType)m_Compl_Fiscal.Clone();
      return clonedClass;
    }
    
    protected override string TargetNamespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }

    protected EncabezadoF m_Encabezado;

    [ElementInfoSeqClsMndAttribute( "Encabezado", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( EncabezadoF ), true )]
    public EncabezadoF Encabezado
    {
      get
      {
        return m_Encabezado;
      }
      set
      {
        // Throw_IfPropertyIsNull guards the mandatory slot against null; the null test on the next
        // line only decides whether SetElementName is called.
        Throw_IfPropertyIsNull( value, "Encabezado" );
        if ( value != null ) SetElementName( value, "Encabezado" );
        // The assigned instance is stored as is, without cloning, so changes the caller later
        // makes to it also show up in this object.
        m_Encabezado = value;
      }
    }
    
    protected DetalleF m_Detalle;

    [ElementInfoSeqClsMndAttribute( "Detalle", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( DetalleF ), true )]
    public DetalleF Detalle
    {
      get
      {
        return m_Detalle;
      }
      set
      {
        Throw_IfPropertyIsNull( value, "Detalle" );
        if ( value != null ) SetElementName( value, "Detalle" );
        m_Detalle = value;
      }
    }
    
    protected SubTotInfo m_SubTotInfo;

    [ElementInfoSeqClsOptAttribute( "SubTotInfo", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( SubTotInfo ) )]
    public SubTotInfo SubTotInfo
    {
      get
      {
        return m_SubTotInfo;
      }
      set
      {
        // Assigning null removes the optional child; any other value is handed to SetElementName
        // with this slot's element name and then stored by reference.
        if ( value == null )
          m_SubTotInfo = null;
        else
        {
          SetElementName( value, "SubTotInfo" );
          m_SubTotInfo = value;
        }
      }
    }
    
    protected DscRcgGlobal m_DscRcgGlobal;

    [ElementInfoSeqClsOptAttribute( "DscRcgGlobal", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( DscRcgGlobal ) )]
    public DscRcgGlobal DscRcgGlobal
    {
      get
      {
        return m_DscRcgGlobal;
      }
      set
      {
        if ( value == null )
          m_DscRcgGlobal = null;
        else
        {
          SetElementName( value, "DscRcgGlobal" );
          m_DscRcgGlobal = value;
        }
      }
    }
    
    protected MediosPago m_MediosPago;

    [ElementInfoSeqClsOptAttribute( "MediosPago", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( MediosPago ) )]
    public MediosPago MediosPago
    {
      get
      {
        return m_MediosPago;
      }
      set
      {
        if ( value == null )
          m_MediosPago = null;
        else
        {
          SetElementName( value, "MediosPago" );
          m_MediosPago = value;
        }
      }
    }
    
    protected Referencia m_Referencia;

    [ElementInfoSeqClsOptAttribute( "Referencia", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( Referencia ) )]
    public Referencia Referencia
    {
      get
      {
        return m_Referencia;
      }
      set
      {
        if ( value == null )
          m_Referencia = null;
        else
        {
          SetElementName( value, "Referencia" );
          m_Referencia = value;
        }
      }
    }
    
    protected CAEDataType m_CAEData;

    [ElementInfoSeqClsOptAttribute( "CAEData", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( CAEDataType ) )]
    public CAEDataType CAEData
    {
      get
      {
        return m_CAEData;
      }
      set
      {
        if ( value == null )
          m_CAEData = null;
        else
        {
          SetElementName( value, "CAEData" );
          m_CAEData = value;
        }
      }
    }
    
    protected Compl_FiscalType m_Compl_Fiscal;

    [ElementInfoSeqClsOptAttribute( "Compl_Fiscal", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( Compl_FiscalType ) )]
    public Compl_FiscalType Compl_Fiscal
    {
      get
      {
        return m_Compl_Fiscal;
      }
      set
      {
        if ( value == null )
          m_Compl_Fiscal = null;
        else
        {
          SetElementName( value, "Compl_Fiscal" );
          m_Compl_Fiscal = value;
        }
      }
    }
    
    public override String Namespace 
    { 
      get 
      { 
        return "http://cfe.dgi.gub.uy"; 
      }
    }
    
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }
  
  /// <summary>
  /// Same shape and behaviour as EBoleta, with EncabezadoA and DetalleA as the mandatory header and
  /// detail types and eFact as the default element name.
  /// </summary>
  [XmlObjectInfoAttribute( XmlObjectBase.XmlElementGroupType.NONE, XmlObjectBase.XmlElementType.COMPLEX, "eFact", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.None, null, false )]
  public class EFact : XmlCommonBase
  {
    public EFact()
    {
      _elementName = "eFact";
      
      Init();
    }
    public EFact( string elementName )
    {
      _elementName = elementName;
      
      Init();
    }
    
    protected override void Init()
    {
      CaeRanges.ParseState.ElementCounter = 0;
      // Both mandatory children exist from construction, so a new EFact never holds null in these
      // slots unless Clone copies a null.
      m_Encabezado = new EncabezadoA( "Encabezado" );
      m_Detalle = new DetalleA( "Detalle" );
      m_SubTotInfo = null;
      m_DscRcgGlobal = null;
      m_MediosPago = null;
      m_Referencia = null;
      m_CAEData = null;
      m_Compl_Fiscal = null;
    }
    
    public override Object Clone()
    {
      // Follows the same null-then-clone pattern as EBoleta.Clone, casting to the A variants of
      // the header and detail types.
      EFact clonedClass = new EFact( _elementName );
      clonedClass.m_Encabezado = null;
      if ( m_Encabezado != null ) clonedClass.m_Encabezado = (EncabezadoA)m_Encabezado.Clone();
      clonedClass.m_Detalle = null;
      if ( m_Detalle != null ) clonedClass.m_Detalle = (DetalleA)m_Detalle.Clone();
      clonedClass.m_SubTotInfo = null;
      if ( m_SubTotInfo != null ) clonedClass.m_SubTotInfo = (SubTotInfo)m_SubTotInfo.Clone();
      clonedClass.m_DscRcgGlobal = null;
      if ( m_DscRcgGlobal != null ) clonedClass.m_DscRcgGlobal = (DscRcgGlobal)m_DscRcgGlobal.Clone();
      clonedClass.m_MediosPago = null;
      if ( m_MediosPago != null ) clonedClass.m_MediosPago = (MediosPago)m_MediosPago.Clone();
      clonedClass.m_Referencia = null;
      if ( m_Referencia != null ) clonedClass.m_Referencia = (Referencia)m_Referencia.Clone();
      clonedClass.m_CAEData = null;
      if ( m_CAEData != null ) clonedClass.m_CAEData = (CAEDataType)m_CAEData.Clone();
      clonedClass.m_Compl_Fiscal = null;
      if ( m_Compl_Fiscal != null ) clonedClass.m_Compl_Fiscal = (Compl_FiscalType)m_Compl_Fiscal.Clone();
      return clonedClass;
    }
    
    protected override string TargetNamespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }

    protected EncabezadoA m_Encabezado;

    [ElementInfoSeqClsMndAttribute( "Encabezado", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( EncabezadoA ), true )]
    public EncabezadoA Encabezado
    {
      get
      {
        return m_Encabezado;
      }
      set
      {
        // Rejects null as in EBoleta; the stored header is the caller's own instance, not a copy.
        Throw_IfPropertyIsNull( value, "Encabezado" );
        if ( value != null ) SetElementName( value, "Encabezado" );
        m_Encabezado = value;
      }
    }
    
    protected DetalleA m_Detalle;

    [ElementInfoSeqClsMndAttribute( "Detalle", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( DetalleA ), true )]
    public DetalleA Detalle
    {
      get
      {
        return m_Detalle;
      }
      set
      {
        Throw_IfPropertyIsNull( value, "Detalle" );
        if ( value != null ) SetElementName( value, "Detalle" );
        m_Detalle = value;
      }
    }
    
    protected SubTotInfo m_SubTotInfo;

    [ElementInfoSeqClsOptAttribute( "SubTotInfo", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( SubTotInfo ) )]
    public SubTotInfo SubTotInfo
    {
      get
      {
        return m_SubTotInfo;
      }
      set
      {
        // As with the other optional children, null clears the slot and any other value is stored
        // by reference after SetElementName.
        if ( value == null )
          m_SubTotInfo = null;
        else
        {
          SetElementName( value, "SubTotInfo" );
          m_SubTotInfo = value;
        }
      }
    }
    
    protected DscRcgGlobal m_DscRcgGlobal;

    [ElementInfoSeqClsOptAttribute( "DscRcgGlobal", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( DscRcgGlobal ) )]
    public DscRcgGlobal DscRcgGlobal
    {
      get
      {
        return m_DscRcgGlobal;
      }
      set
      {
        if ( value == null )
          m_DscRcgGlobal = null;
        else
        {
          SetElementName( value, "DscRcgGlobal" );
          m_DscRcgGlobal = value;
        }
      }
    }
    
    protected MediosPago m_MediosPago;

    [ElementInfoSeqClsOptAttribute( "MediosPago", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( MediosPago ) )]
    public MediosPago MediosPago
    {
      get
      {
        return m_MediosPago;
      }
      set
      {
        if ( value == null )
          m_MediosPago = null;
        else
        {
          SetElementName( value, "MediosPago" );
          m_MediosPago = value;
        }
      }
    }
    
    protected Referencia m_Referencia;

    [ElementInfoSeqClsOptAttribute( "Referencia", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( Referencia ) )]
    public Referencia Referencia
    {
      get
      {
        return m_Referencia;
      }
      set
      {
        if ( value == null )
          m_Referencia = null;
        else
        {
          SetElementName( value, "Referencia" );
          m_Referencia = value;
        }
      }
    }
    
    protected CAEDataType m_CAEData;

    [ElementInfoSeqClsOptAttribute( "CAEData", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( CAEDataType ) )]
    public CAEDataType CAEData
    {
      get
      {
        return m_CAEData;
      }
      set
      {
        if ( value == null )
          m_CAEData = null;
        else
        {
          SetElementName( value, "CAEData" );
          m_CAEData = value;
        }
      }
    }
    
    protected Compl_FiscalType m_Compl_Fiscal;

    [ElementInfoSeqClsOptAttribute( "Compl_Fiscal", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.COMPLEX, typeof( Compl_FiscalType ) )]
    public Compl_FiscalType Compl_Fiscal
    {
      get
      {
        return m_Compl_Fiscal;
      }
      set
      {
        if ( value == null )
          m_Compl_Fiscal = null;
        else
        {
          SetElementName( value, "Compl_Fiscal" );
          m_Compl_Fiscal = value;
        }
      }
    }
    
    public override String Namespace 
    { 
      get 
      { 
        return "http://cfe.dgi.gub.uy"; 
      }
    }
    
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }
}
