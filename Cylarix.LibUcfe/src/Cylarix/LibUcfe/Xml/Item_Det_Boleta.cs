using System;

using LiquidTechnologies.Runtime.Net40;
using static LiquidTechnologies.Runtime.Net40.Conversions;

namespace Cylarix.LibUcfe.Xml {
  /// <summary>
  /// The class-level attribute gives the element name and namespace the runtime uses for this type,
  /// with its children declared as a sequence; the order of the properties below mirrors that
  /// sequence.
  /// </summary>
  [XmlObjectInfo(
    XmlObjectBase.XmlElementGroupType.Sequence, 
    XmlObjectBase.XmlElementType.Default,
    "Item_Det_Boleta", 
    "http://cfe.dgi.gub.uy",
    true, 
    false,
    ConversionType.None,
    null, 
    false)
  ]
  public class Item_Det_Boleta : XmlCommonBase {
    /// <summary>
    /// Mandatory fields such as this one have no validity flag, so their getters never throw and
    /// return the Init default until a value is set.
    /// </summary>
    protected BigInteger m_NroLinDet ;      //Member Variable NroLinDet
    /// <summary>
    /// Only Init assigns the collection fields in this class and the matching properties expose
    /// just a getter, so callers add or remove items on the returned collection itself.
    /// </summary>
    protected XmlObjectCollection<CodItemD> m_CodItem ;
    protected /* ENUMERATION */ Enumerations.Item_Det_Boleta_IndFact m_IndFact;      //Member Variable IndFact
    protected /* ENUMERATION */ Enumerations.Item_Det_Boleta_IndAgenteResp m_IndAgenteResp;      //Member Variable IndAgenteResp
    /// <summary>
    /// This flag controls whether IndAgenteResp can be read; while it is false the stored enum
    /// value is only a placeholder.
    /// </summary>
    protected bool m_IsValidIndAgenteResp = false;
    protected string m_NomItem ;      //Member Variable NomItem
    protected string m_DscItem ;      //Member Variable DscItem
    protected bool m_IsValidDscItem = false;
    protected decimal m_Cantidad ;      //Member Variable Cantidad
    protected string m_UniMed ;      //Member Variable UniMed
    protected decimal m_PrecioUnitario ;      //Member Variable PrecioUnitario
    protected decimal m_DescuentoPct ;      //Member Variable DescuentoPct
    protected bool m_IsValidDescuentoPct = false;
    protected decimal m_DescuentoMonto ;      //Member Variable DescuentoMonto
    protected bool m_IsValidDescuentoMonto = false;
    protected XmlObjectCollection<SubDescuentoB> m_SubDescuento ;
    protected decimal m_RecargoPct ;      //Member Variable RecargoPct
    protected bool m_IsValidRecargoPct = false;
    protected decimal m_RecargoMnt ;      //Member Variable RecargoMnt
    protected bool m_IsValidRecargoMnt = false;
    protected XmlObjectCollection<SubRecargoB> m_SubRecargo ;
    protected XmlObjectCollection<RetPerc> m_RetencPercep ;
    protected decimal m_MontoItem ;      //Member Variable MontoItem

    /// <summary>
    /// Uses the type's own name as the element name, matching the name declared in the class
    /// attribute.
    /// </summary>
    public Item_Det_Boleta()  { 
      _elementName = "Item_Det_Boleta" ;
      Init();
    }

    /// <summary>
    /// Lets the same content be written under a different element name; Clone uses this overload so
    /// that copies keep whatever name the source had.
    /// </summary>
    public Item_Det_Boleta(string elementName) { 
      _elementName = elementName ;
      Init();
    }

    /// <summary>
    /// Runs from both constructors, so every instance starts with empty collections, zero numbers,
    /// empty strings and all validity flags false.
    /// </summary>
    protected override void Init() {
      m_NroLinDet= (BigInteger) 0 ; 
      // Each collection is created with its child element name and the namespace, so items added
      // later are written under CodItem, SubDescuento, SubRecargo or RetencPercep.
      m_CodItem= new XmlObjectCollection<CodItemD>("CodItem","http://cfe.dgi.gub.uy", 0, 5, false) ; 
      // IndFact is mandatory and has no flag, so n5 is what an unset instance reports and writes.
      m_IndFact= Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Boleta_IndFact.n5; 
      // R is stored here but stays unreadable, because the flag cleared on the next line makes the
      // getter throw.
      m_IndAgenteResp= Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Boleta_IndAgenteResp.R; 
      m_IsValidIndAgenteResp= false ; 
      m_NomItem= "" ; 
      m_DscItem= "" ; 
      m_IsValidDscItem= false ; 
      m_Cantidad= 0m ; 
      m_UniMed= "" ; 
      m_PrecioUnitario= 0m ; 
      m_DescuentoPct= 0m ; 
      m_IsValidDescuentoPct= false ; 
      m_DescuentoMonto= 0m ; 
      m_IsValidDescuentoMonto= false ; 
      m_SubDescuento= new XmlObjectCollection<SubDescuentoB>("SubDescuento","http://cfe.dgi.gub.uy", 0, 5, false) ; 
      m_RecargoPct= 0 ; 
      m_IsValidRecargoPct= false ; 
      m_RecargoMnt= 0m ; 
      m_IsValidRecargoMnt= false ; 
      m_SubRecargo= new XmlObjectCollection<SubRecargoB>("SubRecargo","http://cfe.dgi.gub.uy", 0, 5, false) ; 
      m_RetencPercep= new XmlObjectCollection<RetPerc>("RetencPercep","http://cfe.dgi.gub.uy", 0, 5, false) ; 
      m_MontoItem= 0.0m ; 
    }

    /// <summary>
    /// Returns a deep copy: scalar fields and flags are assigned directly, and every item in the
    /// four collections is cloned on its own, so editing a copy's items leaves the source
    /// untouched.
    /// </summary>
    public override object Clone() {
      // Because this constructor runs Init, the new object's collections are already empty and the
      // loops below only append.
      Item_Det_Boleta newObject = new Item_Det_Boleta(_elementName );
      newObject.m_NroLinDet = m_NroLinDet;
      // Items are added in source order, which keeps their order in the copy's output.
      foreach(CodItemD localObject in m_CodItem) {
        newObject.m_CodItem.Add((CodItemD) localObject.Clone());
      }
      newObject.m_IndFact = m_IndFact;

      newObject.m_IndAgenteResp = m_IndAgenteResp;
      newObject.m_IsValidIndAgenteResp = m_IsValidIndAgenteResp;
      newObject.m_NomItem = m_NomItem;
      newObject.m_DscItem = m_DscItem;
      newObject.m_IsValidDscItem = m_IsValidDscItem;
      newObject.m_Cantidad = m_Cantidad;
      newObject.m_UniMed = m_UniMed;
      newObject.m_PrecioUnitario = m_PrecioUnitario;
      newObject.m_DescuentoPct = m_DescuentoPct;
      newObject.m_IsValidDescuentoPct = m_IsValidDescuentoPct;
      newObject.m_DescuentoMonto = m_DescuentoMonto;
      newObject.m_IsValidDescuentoMonto = m_IsValidDescuentoMonto;
      foreach(SubDescuentoB localObject in m_SubDescuento) {
        newObject.m_SubDescuento.Add((SubDescuentoB) localObject.Clone());
      }
      newObject.m_RecargoPct = m_RecargoPct;
      newObject.m_IsValidRecargoPct = m_IsValidRecargoPct;
      newObject.m_RecargoMnt = m_RecargoMnt;
      newObject.m_IsValidRecargoMnt = m_IsValidRecargoMnt;
      foreach(SubRecargoB localObject in m_SubRecargo) {
        newObject.m_SubRecargo.Add((SubRecargoB) localObject.Clone());
      }
      foreach(RetPerc localObject in m_RetencPercep) {
        newObject.m_RetencPercep.Add((RetPerc) localObject.Clone());
      }
      newObject.m_MontoItem = m_MontoItem;
      return newObject;
    }


    /// <summary>
    /// Returns the same URI as Namespace and as every element attribute in this class.
    /// </summary>
    protected override string TargetNamespace {
      get { return "http://cfe.dgi.gub.uy" ; }
    }

    [ElementInfoSeqPrimMnd(
      "NroLinDet", 
      "http://cfe.dgi.gub.uy",
      null,           
      ConversionType.Int,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "1",
      "700",
      "",
      "",
      "-1"
    )]
    public BigInteger NroLinDet {
      // The first argument of CheckElementRestriction is the member's position in the element
      // sequence, counted from zero: NroLinDet is 0, NomItem 4 and MontoItem 16. The collections
      // and the two enums take positions 1, 2, 3, 11, 14 and 15 without making such a call.
      set{CheckElementRestriction(0, value); m_NroLinDet=value;}
      get{return m_NroLinDet;}
    }
 
    [ElementInfoSeqClsCol(
      "CodItem", 
      "http://cfe.dgi.gub.uy",
      XmlObjectBase.XmlElementType.Default
    )]
    public XmlObjectCollection<CodItemD> CodItem {
      // Callers get the live collection, not a copy, so any change made through it is part of this
      // object.
      get{return m_CodItem;}
    }

    [ElementInfoSeqEnumMnd(
         "IndFact", 
         "http://cfe.dgi.gub.uy",
         null,
         typeof(Cylarix.LibUcfe.Xml.Enumerations),
         "Item_Det_Boleta_IndFactFromString",         
         "Item_Det_Boleta_IndFactToString"
       )]
    public Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Boleta_IndFact IndFact {
      // Unlike the primitive setters, this one stores the enum without a restriction check.
      set{m_IndFact=value;}
      get{return m_IndFact;}
    }

    [ElementInfoSeqEnumOptAttribute(
         "IndAgenteResp", 
         "http://cfe.dgi.gub.uy",
         "IsValidIndAgenteResp",
         null,
         typeof(Cylarix.LibUcfe.Xml.Enumerations),
         "Item_Det_Boleta_IndAgenteRespFromString",         
         "Item_Det_Boleta_IndAgenteRespToString"
       )]
    public Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Boleta_IndAgenteResp IndAgenteResp {
      // Assigning any value, including R, makes the field readable.
      set{m_IndAgenteResp =value; m_IsValidIndAgenteResp = true;}
      // Reading before any assignment, or after IsValidIndAgenteResp is set to false, throws
      // instead of returning the placeholder R.
      get{if(!m_IsValidIndAgenteResp) throw new LtInvalidStateException("Item_Det_Boleta.IndAgenteResp");       return m_IndAgenteResp;}
    }

    public bool IsValidIndAgenteResp {
      get {
       return m_IsValidIndAgenteResp;
      }
      set {
        // Acts only on a change of state. The setter call on the next line raises the flag as a
        // side effect, so the flag is then forced to the requested value. Setting true on a fresh
        // object therefore makes IndAgenteResp read as R, and setting false puts R back and hides
        // it.
        if(value != m_IsValidIndAgenteResp) {
          IndAgenteResp = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Boleta_IndAgenteResp.R;
          m_IsValidIndAgenteResp = value;
        }
      }
    }
    [ElementInfoSeqPrimMnd(
      "NomItem", 
      "http://cfe.dgi.gub.uy",
      null,           
      ConversionType.String,
      null,
      WhitespaceUtils.WhitespaceRule.Preserve,
      "",
      "-1",
      "80",
      "",
      "",
      "",
      "",
      "-1"
    )]
    public string NomItem {
      // WhitespaceRule.Preserve is applied before the restriction check, so the check sees the
      // value as it will be stored.
      set{value = WhitespaceUtils.Preserve(value);CheckElementRestriction(4, value); m_NomItem=value;}
      get{return m_NomItem;}
    }
    [ElementInfoSeqPrimOpt(
      "DscItem", 
      "http://cfe.dgi.gub.uy",
      "IsValidDscItem",
      null,           
      ConversionType.String,
      null,
      WhitespaceUtils.WhitespaceRule.Preserve,
      "",
      "-1",
      "1000",
      "",
      "",
      "",
      "",
      "-1"
    )]
    public string DscItem {
      // Here the restriction check runs on the value as passed, before whitespace handling, and
      // the flag is raised only after the check call returns.
      set{CheckElementRestriction(5, value);value = WhitespaceUtils.Preserve(value);m_IsValidDscItem = true; m_DscItem=value;}
      get{if(!m_IsValidDscItem) throw new LtInvalidStateException("Item_Det_Boleta.DscItem");       return m_DscItem;}
    }

    public bool IsValidDscItem {
      get {
       return m_IsValidDscItem;
      }
      set {
        // Toggling true on a fresh object leaves DscItem readable as an empty string; toggling
        // false stores an empty string and then hides it.
        if(value != m_IsValidDscItem) {
          DscItem = "";
          m_IsValidDscItem = value;
        }
      }
    }
    [ElementInfoSeqPrimMnd(
      "Cantidad", 
      "http://cfe.dgi.gub.uy",
      null,           
      ConversionType.Decimal,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "",
      "",
      "",
      "",
      "-1"
    )]
    public decimal Cantidad {
      // Cantidad is mandatory, so the setter stores the value without touching any flag.
      set{CheckElementRestriction(6, value); m_Cantidad=value;}
      get{return m_Cantidad;}
    }
    [ElementInfoSeqPrimMnd(
      "UniMed", 
      "http://cfe.dgi.gub.uy",
      null,           
      ConversionType.String,
      null,
      WhitespaceUtils.WhitespaceRule.Preserve,
      "",
      "-1",
      "4",
      "",
      "",
      "",
      "",
      "-1"
    )]
    public string UniMed {
      set{value = WhitespaceUtils.Preserve(value);CheckElementRestriction(7, value); m_UniMed=value;}
      get{return m_UniMed;}
    }
    [ElementInfoSeqPrimMnd(
      "PrecioUnitario", 
      "http://cfe.dgi.gub.uy",
      null,           
      ConversionType.Decimal,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "0.000000",
      "99999999999.999999",
      "",
      "",
      "-1"
    )]
    public decimal PrecioUnitario {
      set{CheckElementRestriction(8, value); m_PrecioUnitario=value;}
      get{return m_PrecioUnitario;}
    }
    [ElementInfoSeqPrimOpt(
      "DescuentoPct", 
      "http://cfe.dgi.gub.uy",
      "IsValidDescuentoPct",
      null,           
      ConversionType.Decimal,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "-999.999",
      "999.999",
      "",
      "",
      "-1"
    )]
    public decimal DescuentoPct {
      // The check runs before the flag is set, so if it throws, the flag and the previous value
      // stay as they were.
      set{CheckElementRestriction(9, value);m_IsValidDescuentoPct = true; m_DescuentoPct=value;}
      get{if(!m_IsValidDescuentoPct) throw new LtInvalidStateException("Item_Det_Boleta.DescuentoPct");       return m_DescuentoPct;}
    }

    public bool IsValidDescuentoPct {
      get {
       return m_IsValidDescuentoPct;
      }
      set {
        // The reset passes 0m through the DescuentoPct setter and so through
        // CheckElementRestriction as well. For example, setting IsValidDescuentoPct to true on a
        // new instance makes DescuentoPct read 0.
        if(value != m_IsValidDescuentoPct) {
          DescuentoPct = 0m;
          m_IsValidDescuentoPct = value;
        }
      }
    }
    [ElementInfoSeqPrimOpt(
      "DescuentoMonto", 
      "http://cfe.dgi.gub.uy",
      "IsValidDescuentoMonto",
      null,           
      ConversionType.Decimal,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "-999999999999999.99",
      "999999999999999.99",
      "",
      "",
      "-1"
    )]
    public decimal DescuentoMonto {
      set{CheckElementRestriction(10, value);m_IsValidDescuentoMonto = true; m_DescuentoMonto=value;}
      get{if(!m_IsValidDescuentoMonto) throw new LtInvalidStateException("Item_Det_Boleta.DescuentoMonto");       return m_DescuentoMonto;}
    }

    public bool IsValidDescuentoMonto {
      get {
       return m_IsValidDescuentoMonto;
      }
      set {
        // Works like the other toggles: 0m is stored through the property setter, then the flag
        // takes the requested value.
        if(value != m_IsValidDescuentoMonto) {
          DescuentoMonto = 0m;
          m_IsValidDescuentoMonto = value;
        }
      }
    }
    [ElementInfoSeqClsCol(
      "SubDescuento", 
      "http://cfe.dgi.gub.uy",
      XmlObjectBase.XmlElementType.Default
    )]
    public XmlObjectCollection<SubDescuentoB> SubDescuento {
      get{return m_SubDescuento;}
    }
    [ElementInfoSeqPrimOpt(
      "RecargoPct", 
      "http://cfe.dgi.gub.uy",
      "IsValidRecargoPct",
      null,           
      ConversionType.Decimal,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "-999.999",
      "999.999",
      "",
      "",
      "-1"
    )]
    public decimal RecargoPct {
      // Same pattern as DescuentoPct, using sequence position 12.
      set{CheckElementRestriction(12, value);m_IsValidRecargoPct = true; m_RecargoPct=value;}
      get{if(!m_IsValidRecargoPct) throw new LtInvalidStateException("Item_Det_Boleta.RecargoPct");       return m_RecargoPct;}
    }

    public bool IsValidRecargoPct {
      get {
       return m_IsValidRecargoPct;
      }
      set {
        if(value != m_IsValidRecargoPct) {
          // Resets through the property setter, so a later read after toggling true returns 0.
          RecargoPct = 0m;
          m_IsValidRecargoPct = value;
        }
      }
    }
    [ElementInfoSeqPrimOpt(
      "RecargoMnt", 
      "http://cfe.dgi.gub.uy",
      "IsValidRecargoMnt",
      null,           
      ConversionType.Decimal,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "-999999999999999.99",
      "999999999999999.99",
      "",
      "",
      "-1"
    )]
    public decimal RecargoMnt {
      // Same pattern as DescuentoMonto, using sequence position 13.
      set{CheckElementRestriction(13, value);m_IsValidRecargoMnt = true; m_RecargoMnt=value;}
      get{if(!m_IsValidRecargoMnt) throw new LtInvalidStateException("Item_Det_Boleta.RecargoMnt");       return m_RecargoMnt;}
    }

    public bool IsValidRecargoMnt {
      get {
       return m_IsValidRecargoMnt;
      }
      set {
        if(value != m_IsValidRecargoMnt) {
          RecargoMnt = 0m;
          m_IsValidRecargoMnt = value;
        }
      }
    }
    [ElementInfoSeqClsCol(
      "SubRecargo", 
      "http://cfe.dgi.gub.uy",
      XmlObjectBase.XmlElementType.Default
    )]
    public XmlObjectCollection<SubRecargoB> SubRecargo {
      get{return m_SubRecargo;}
    }
    [ElementInfoSeqClsCol(
      "RetencPercep", 
      "http://cfe.dgi.gub.uy",
      XmlObjectBase.XmlElementType.Default
    )]
    public XmlObjectCollection<RetPerc> RetencPercep {
      get{return m_RetencPercep;}
    }
    [ElementInfoSeqPrimMnd(
      "MontoItem", 
      "http://cfe.dgi.gub.uy",
      null,           
      ConversionType.Decimal,
      null,
      WhitespaceUtils.WhitespaceRule.Collapse,
      "",
      "-1",
      "-1",
      "-999999999999999.99",
      "999999999999999.99",
      "",
      "",
      "-1"
    )]
    public decimal MontoItem {
      // MontoItem is mandatory: if it is never set, it stays at the 0.0m given by Init.
      set{CheckElementRestriction(16, value); m_MontoItem=value;}
      get{return m_MontoItem;}
    }

    /// <summary>
    /// Returns the same namespace as TargetNamespace.
    /// </summary>
    public override string Namespace {
      get {
        return "http://cfe.dgi.gub.uy";
      }
    }

    /// <summary>
    /// Returns this instance itself, not a copy, so changes through the result affect this object.
    /// </summary>
    public override XmlObjectBase GetBase() {
      return (XmlObjectBase) this ;
    }
  }
}
