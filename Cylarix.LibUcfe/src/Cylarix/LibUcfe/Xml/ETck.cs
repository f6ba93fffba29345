/*
 * Models one XML element as an object tree that holds two required child objects, Encabezado and
 * Detalle, and six optional ones, each exposed through a property. Both constructors run Init,
 * which creates empty required children and leaves every optional child null, so null is how an
 * absent optional element is represented. Each property setter stamps an assigned child with that
 * slot's element name before storing it. Clone walks all eight slots and clones each non-null
 * child, so the copy holds its own clones rather than the source's child references. Namespace and
 * TargetNamespace return the same namespace string that the class attribute declares.
 */
using LiquidTechnologies.Runtime.Net40;
namespace Cylarix.LibUcfe.Xml {
  [global::LiquidTechnologies.Runtime.Net40.XmlObjectInfo(XmlObjectBase.XmlElementGroupType._NONE, XmlObjectBase.XmlElementType.ELEMENT, "eTck", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType._NONE, null, false)]
  public class ETck : XmlCommonBase {
    protected Encabezado m_Encabezado;
    protected Detalle m_Detalle;
    protected SubTotInfo m_SubTotInfo;
    protected DscRcgGlobal m_DscRcgGlobal;
    protected MediosPago m_MediosPago;
    protected Referencia m_Referencia;
    protected CAEDataType m_CAEData;
    protected Compl_FiscalType m_Compl_Fiscal;
    public ETck() {
      _elementName = "eTck";
      Init();
    }
    /// <summary>
    /// Same as the default constructor but with a caller-chosen element name; Clone uses it to give
    /// the copy the source's name.
    /// </summary>
    public ETck(string elementName) {
      _elementName = elementName;
      Init();
    }
    /// <summary>
    /// Runs from both constructors, so a new object already has non-null Encabezado and Detalle
    /// that callers can fill in place without assigning them.
    /// </summary>
    protected override void Init() {
      m_Encabezado = new Encabezado("Encabezado");
      m_Detalle = new Detalle("Detalle");
      m_SubTotInfo = null;
      m_DscRcgGlobal = null;
      m_MediosPago = null;
      m_Referencia = null;
      m_CAEData = null;
      m_Compl_Fiscal = null;
    }
    public override object Clone() {
      // The constructor's Init has already made new Encabezado and Detalle objects. Each slot is
      // set to null before the conditional clone, so a null slot in the source stays null in the
      // copy instead of keeping that default.
      ETck _ret = new ETck(_elementName);
      _ret.m_Encabezado = null;
      if (m_Encabezado != null) _ret.m_Encabezado = (Encabezado) m_Encabezado.Clone();
      _ret.m_Detalle = null;
      if (m_Detalle != null) _ret.m_Detalle = (Detalle) m_Detalle.Clone();
      _ret.m_SubTotInfo = null;
      if (m_SubTotInfo != null) _ret.m_SubTotInfo = (SubTotInfo) m_SubTotInfo.Clone();
      _ret.m_DscRcgGlobal = null;
      if (m_DscRcgGlobal != null) _ret.m_DscRcgGlobal = (DscRcgGlobal) m_DscRcgGlobal.Clone();
      _ret.m_MediosPago = null;
      if (m_MediosPago != null) _ret.m_MediosPago = (MediosPago) m_MediosPago.Clone();
      _ret.m_Referencia = null;
      if (m_Referencia != null) _ret.m_Referencia = (Referencia) m_Referencia.Clone();
      _ret.m_CAEData = null;
      if (m_CAEData != null) _ret.m_CAEData = (CAEDataType) m_CAEData.Clone();
      _ret.m_Compl_Fiscal = null;
      if (m_Compl_Fiscal != null) _ret.m_Compl_Fiscal = (Compl_FiscalType) m_Compl_Fiscal.Clone();
      return _ret;
    }
    protected override string TargetNamespace { 
      get { return "http://cfe.dgi.gub.uy"; }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMnd("Encabezado", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.Encabezado), true)]
    public Encabezado Encabezado { 
      get { return m_Encabezado; }
      set {
        // Throw_IfPropertyIsNull sees the value before anything is stored. The null test that
        // follows means SetElementName only ever runs on a real object.
        Throw_IfPropertyIsNull(value, "Encabezado");
        if (value != null) SetElementName(value, "Encabezado");
        m_Encabezado = value;
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMnd("Detalle", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.Detalle), true)]
    public Detalle Detalle { 
      get { return m_Detalle; }
      set {
        Throw_IfPropertyIsNull(value, "Detalle");
        if (value != null) SetElementName(value, "Detalle");
        m_Detalle = value;
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOpt("SubTotInfo", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.SubTotInfo))]
    public SubTotInfo SubTotInfo { 
      get { return m_SubTotInfo; }
      set {
        // Optional children have no validity flag. Assigning null removes the element, and a
        // non-null value is stamped with this slot's element name before it is kept.
        if (value == null) m_SubTotInfo = null;
        else {
          SetElementName(value, "SubTotInfo");
          m_SubTotInfo = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOpt("DscRcgGlobal", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.DscRcgGlobal))]
    public DscRcgGlobal DscRcgGlobal { 
      get { return m_DscRcgGlobal; }
      set {
        if (value == null) m_DscRcgGlobal = null;
        else {
          SetElementName(value, "DscRcgGlobal");
          m_DscRcgGlobal = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOpt("MediosPago", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.MediosPago))]
    public MediosPago MediosPago { 
      get { return m_MediosPago; }
      set {
        if (value == null) m_MediosPago = null;
        else {
          SetElementName(value, "MediosPago");
          m_MediosPago = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOpt("Referencia", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.Referencia))]
    public Referencia Referencia { 
      get { return m_Referencia; }
      set {
        if (value == null) m_Referencia = null;
        else {
          SetElementName(value, "Referencia");
          m_Referencia = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOpt("CAEData", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.CAEDataType))]
    public CAEDataType CAEData { 
      get { return m_CAEData; }
      set {
        if (value == null) m_CAEData = null;
        else {
          SetElementName(value, "CAEData");
          m_CAEData = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOpt("Compl_Fiscal", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT, typeof(global::Cylarix.LibUcfe.Xml.Compl_FiscalType))]
    public Compl_FiscalType Compl_Fiscal { 
      get { return m_Compl_Fiscal; }
      set {
        if (value == null) m_Compl_Fiscal = null;
        else {
          SetElementName(value, "Compl_Fiscal");
          m_Compl_Fiscal = value;
        }
      }
    }
    public override string Namespace { 
      get { return "http://cfe.dgi.gub.uy"; }
    }
    /// <summary>
    /// Returns the object itself, so code that reaches it through GetBase works on this instance
    /// directly.
    /// </summary>
    public override XmlObjectBase GetBase() { return this; }
  }
}
