/*
 * Holds object models for four XML elements that share one namespace, built on the
 * LiquidTechnologies runtime base class: a header element (class EncabezadoF) and three document
 * elements (eRem, eRem_Exp, eResg). Each document element pairs a required header and detail child
 * with three optional children. Every class follows the same cycle: a constructor stores the tag
 * name and calls Init, Init creates the required children and leaves the optional ones null, and
 * Clone rebuilds the object and deep-copies each child. The property setters attach children,
 * passing each one to SetElementName with the tag name its attribute declares. Attributes on each
 * class and property tell the runtime the element names, namespace and child order.
 */
namespace Cylarix.LibUcfe.Xml {
  /// <summary>
  /// Maps to the element named Encabezado, whose children form a sequence in declared order: IdDoc,
  /// Emisor, Receptor, Totales. Receptor is the only child with the Opt attribute and the only one
  /// Init leaves null.
  /// </summary>
  [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "Encabezado", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_none, null, false)]
  public class EncabezadoF : XmlCommonBase {
    /// <summary>
    /// Init and Clone write these protected fields directly, so those paths skip the setters and
    /// their null check.
    /// </summary>
    protected IdDoc_Boleta m_IdDoc;
    protected Emisor m_Emisor;
    protected Receptor_Boleta m_Receptor;
    protected Totales_Boleta m_Totales;

    /// <summary>
    /// This form uses the tag from the class attribute. The other constructor accepts any tag, and
    /// Clone uses it so a copy keeps the source's name.
    /// </summary>
    public EncabezadoF() {
      _elementName = "Encabezado";
      Init();
    }

    public EncabezadoF(string elementName) {
      _elementName = elementName;
      Init();
    }

    /// <summary>
    /// Creates IdDoc, Emisor and Totales with their tag names, so a new header already holds them;
    /// Receptor stays null until it is assigned. Init runs on every construction, including the one
    /// inside Clone.
    /// </summary>
    protected override void Init() {
      m_IdDoc = new IdDoc_Boleta("IdDoc");
      m_Emisor = new Emisor("Emisor");
      m_Receptor = null;
      m_Totales = new Totales_Boleta("Totales");
    }

    /// <summary>
    /// Makes a deep copy. The constructor's Init builds default children first, then every field is
    /// overwritten, so a null in the source stays null in the copy instead of reverting to a
    /// default. Each child is copied with its own Clone and cast back to its concrete type.
    /// </summary>
    public override object Clone() {
      EncabezadoF obj = new EncabezadoF(_elementName);

      obj.m_IdDoc = (m_IdDoc == null ? null : (IdDoc_Boleta)m_IdDoc.Clone());
      obj.m_Emisor = (m_Emisor == null ? null : (Emisor)m_Emisor.Clone());
      obj.m_Receptor = (m_Receptor == null ? null : (Receptor_Boleta)m_Receptor.Clone());
      obj.m_Totales = (m_Totales == null ? null : (Totales_Boleta)m_Totales.Clone());

      return obj;
    }

    protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("IdDoc", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(IdDoc_Boleta), true)]
    public IdDoc_Boleta IdDoc {
      get { return m_IdDoc; }
      set {
        // The value goes to Throw_IfPropertyIsNull first. SetElementName runs only for a non-null
        // value, and the field is assigned afterwards whenever the call returns normally.
        Throw_IfPropertyIsNull(value, "IdDoc");
        if (value != null)
          SetElementName(value, "IdDoc");
        m_IdDoc = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Emisor", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(Emisor), true)]
    public Emisor Emisor {
      get { return m_Emisor; }
      set {
        Throw_IfPropertyIsNull(value, "Emisor");
        if (value != null)
          SetElementName(value, "Emisor");
        m_Emisor = value;
      }
    }

    /// <summary>
    /// Optional child. A null value is stored with no check, which is how a caller removes the
    /// element. A non-null value is passed to SetElementName with the tag Receptor before it is
    /// stored.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("Receptor", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(Receptor_Boleta))]
    public Receptor_Boleta Receptor {
      get { return m_Receptor; }
      set {
        if (value == null)
          m_Receptor = null;
        else {
          SetElementName(value, "Receptor");
          m_Receptor = value;
        }
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Totales", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(Totales_Boleta), true)]
    public Totales_Boleta Totales {
      get { return m_Totales; }
      set {
        Throw_IfPropertyIsNull(value, "Totales");
        if (value != null)
          SetElementName(value, "Totales");
        m_Totales = value;
      }
    }

    /// <summary>
    /// Returns the same namespace string that TargetNamespace and the attributes on the class and
    /// its properties name.
    /// </summary>
    public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }

    /// <summary>
    /// Returns the object itself, which already is an XmlObjectBase through XmlCommonBase.
    /// </summary>
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() {
      return this;
    }
  }

  /// <summary>
  /// Maps to the element eRem: Encabezado (EncabezadoC) and Detalle (DetalleC), which Init creates,
  /// followed by the optional SubTotInfo, Referencia and CAEData, which start null.
  /// </summary>
  [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "eRem", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_none, null, false)]
  public class ERem : XmlCommonBase {
    protected EncabezadoC m_Encabezado;
    protected DetalleC m_Detalle;
    protected SubTotInfo m_SubTotInfo;
    protected Referencia m_Referencia;
    protected CAEDataType m_CAEData;

    public ERem() {
      _elementName = "eRem";
      Init();
    }

    public ERem(string elementName) {
      _elementName = elementName;
      Init();
    }

    /// <summary>
    /// Builds only the two required children and sets the three optional fields to null, so a new
    /// eRem starts with just a header and a detail.
    /// </summary>
    protected override void Init() {
      m_Encabezado = new EncabezadoC("Encabezado");
      m_Detalle = new DetalleC("Detalle");
      m_SubTotInfo = null;
      m_Referencia = null;
      m_CAEData = null;
    }

    /// <summary>
    /// Uses the same deep copy as EncabezadoF.Clone across all five children. Each child is cloned
    /// or left null, replacing the defaults the constructor's Init created.
    /// </summary>
    public override object Clone() {
      ERem obj = new ERem(_elementName);

      obj.m_Encabezado = (m_Encabezado == null ? null : (EncabezadoC)m_Encabezado.Clone());
      obj.m_Detalle = (m_Detalle == null ? null : (DetalleC)m_Detalle.Clone());
      obj.m_SubTotInfo = (m_SubTotInfo == null ? null : (SubTotInfo)m_SubTotInfo.Clone());
      obj.m_Referencia = (m_Referencia == null ? null : (Referencia)m_Referencia.Clone());
      obj.m_CAEData = (m_CAEData == null ? null : (CAEDataType)m_CAEData.Clone());

      return obj;
    }

    protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }

    /// <summary>
    /// Required-child setters all share this shape: the null-check call, then SetElementName with
    /// the property's tag, then the store.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Encabezado", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(EncabezadoC), true)]
    public EncabezadoC Encabezado {
      get { return m_Encabezado; }
      set {
        Throw_IfPropertyIsNull(value, "Encabezado");
        if (value != null)
          SetElementName(value, "Encabezado");
        m_Encabezado = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Detalle", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(DetalleC), true)]
    public DetalleC Detalle {
      get { return m_Detalle; }
      set {
        // Detail is required as well. A non-null DetalleC gets the tag Detalle whatever name it
        // was built with.
        Throw_IfPropertyIsNull(value, "Detalle");
        if (value != null)
          SetElementName(value, "Detalle");
        m_Detalle = value;
      }
    }

    /// <summary>
    /// The optional setters for SubTotInfo, Referencia and CAEData accept null without a check, so
    /// clearing a child always goes through. A non-null value first gets its tag, for example
    /// CAEData for a CAEDataType.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("SubTotInfo", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(SubTotInfo))]
    public SubTotInfo SubTotInfo {
      get { return m_SubTotInfo; }
      set {
        if (value == null)
          m_SubTotInfo = null;
        else {
          SetElementName(value, "SubTotInfo");
          m_SubTotInfo = value;
        }
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("Referencia", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(Referencia))]
    public Referencia Referencia {
      get { return m_Referencia; }
      set {
        if (value == null)
          m_Referencia = null;
        else {
          SetElementName(value, "Referencia");
          m_Referencia = value;
        }
      }
    }

    /// <summary>
    /// Last child in the sequence and optional, like SubTotInfo and Referencia.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("CAEData", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(CAEDataType))]
    public CAEDataType CAEData {
      get { return m_CAEData; }
      set {
        if (value == null)
          m_CAEData = null;
        else {
          SetElementName(value, "CAEData");
          m_CAEData = value;
        }
      }
    }

    public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }

    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() {
      return this;
    }
  }

  /// <summary>
  /// Maps to the element eRem_Exp. The layout matches eRem, but the header and detail types are
  /// EncabezadoD and DetalleD; the optional children use the same types as in ERem.
  /// </summary>
  [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "eRem_Exp", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_none, null, false)]
  public class ERem_Exp : XmlCommonBase {
    protected EncabezadoD m_Encabezado;
    protected DetalleD m_Detalle;
    protected SubTotInfo m_SubTotInfo;
    protected Referencia m_Referencia;
    protected CAEDataType m_CAEData;

    public ERem_Exp() {
      _elementName = "eRem_Exp";
      Init();
    }

    public ERem_Exp(string elementName) {
      _elementName = elementName;
      Init();
    }

    /// <summary>
    /// Defaults are an EncabezadoD and a DetalleD under the tags Encabezado and Detalle, with the
    /// optional children null.
    /// </summary>
    protected override void Init() {
      m_Encabezado = new EncabezadoD("Encabezado");
      m_Detalle = new DetalleD("Detalle");
      m_SubTotInfo = null;
      m_Referencia = null;
      m_CAEData = null;
    }

    /// <summary>
    /// Casts to EncabezadoD and DetalleD here, so the copy keeps the D variants of header and
    /// detail.
    /// </summary>
    public override object Clone() {
      ERem_Exp obj = new ERem_Exp(_elementName);

      obj.m_Encabezado = (m_Encabezado == null ? null : (EncabezadoD)m_Encabezado.Clone());
      obj.m_Detalle = (m_Detalle == null ? null : (DetalleD)m_Detalle.Clone());
      obj.m_SubTotInfo = (m_SubTotInfo == null ? null : (SubTotInfo)m_SubTotInfo.Clone());
      obj.m_Referencia = (m_Referencia == null ? null : (Referencia)m_Referencia.Clone());
      obj.m_CAEData = (m_CAEData == null ? null : (CAEDataType)m_CAEData.Clone());

      return obj;
    }

    protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }

    /// <summary>
    /// Field and attribute are both typed EncabezadoD, so only that header variant can be assigned
    /// here.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Encabezado", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(EncabezadoD), true)]
    public EncabezadoD Encabezado {
      get { return m_Encabezado; }
      set {
        Throw_IfPropertyIsNull(value, "Encabezado");
        if (value != null)
          SetElementName(value, "Encabezado");
        m_Encabezado = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Detalle", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(DetalleD), true)]
    public DetalleD Detalle {
      get { return m_Detalle; }
      set {
        Throw_IfPropertyIsNull(value, "Detalle");
        if (value != null)
          SetElementName(value, "Detalle");
        m_Detalle = value;
      }
    }

    /// <summary>
    /// Optional children behave as in ERem: null clears the field, and any other value is tagged
    /// and then stored.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("SubTotInfo", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(SubTotInfo))]
    public SubTotInfo SubTotInfo {
      get { return m_SubTotInfo; }
      set {
        if (value == null)
          m_SubTotInfo = null;
        else {
          SetElementName(value, "SubTotInfo");
          m_SubTotInfo = value;
        }
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("Referencia", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(Referencia))]
    public Referencia Referencia {
      get { return m_Referencia; }
      set {
        if (value == null)
          m_Referencia = null;
        else {
          SetElementName(value, "Referencia");
          m_Referencia = value;
        }
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("CAEData", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(CAEDataType))]
    public CAEDataType CAEData {
      get { return m_CAEData; }
      set {
        if (value == null)
          m_CAEData = null;
        else {
          SetElementName(value, "CAEData");
          m_CAEData = value;
        }
      }
    }

    public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }

    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() {
      return this;
    }
  }

  /// <summary>
  /// Maps to the element eResg, with the same layout again using EncabezadoE and DetalleE for
  /// header and detail.
  /// </summary>
  [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "eResg", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_none, null, false)]
  public class EResg : XmlCommonBase {
    protected EncabezadoE m_Encabezado;
    protected DetalleE m_Detalle;
    protected SubTotInfo m_SubTotInfo;
    protected Referencia m_Referencia;
    protected CAEDataType m_CAEData;

    public EResg() {
      _elementName = "eResg";
      Init();
    }

    public EResg(string elementName) {
      _elementName = elementName;
      Init();
    }

    /// <summary>
    /// Creates an EncabezadoE and a DetalleE under the shared tags Encabezado and Detalle; the
    /// optional children start null.
    /// </summary>
    protected override void Init() {
      m_Encabezado = new EncabezadoE("Encabezado");
      m_Detalle = new DetalleE("Detalle");
      m_SubTotInfo = null;
      m_Referencia = null;
      m_CAEData = null;
    }

    /// <summary>
    /// Deep copy with E-variant casts; null optional children in the source remain null in the
    /// copy.
    /// </summary>
    public override object Clone() {
      EResg obj = new EResg(_elementName);

      obj.m_Encabezado = (m_Encabezado == null ? null : (EncabezadoE)m_Encabezado.Clone());
      obj.m_Detalle = (m_Detalle == null ? null : (DetalleE)m_Detalle.Clone());
      obj.m_SubTotInfo = (m_SubTotInfo == null ? null : (SubTotInfo)m_SubTotInfo.Clone());
      obj.m_Referencia = (m_Referencia == null ? null : (Referencia)m_Referencia.Clone());
      obj.m_CAEData = (m_CAEData == null ? null : (CAEDataType)m_CAEData.Clone());

      return obj;
    }

    protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }

    /// <summary>
    /// Required header setter: the null-check call, then the tag Encabezado, then the store.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Encabezado", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(EncabezadoE), true)]
    public EncabezadoE Encabezado {
      get { return m_Encabezado; }
      set {
        Throw_IfPropertyIsNull(value, "Encabezado");
        if (value != null)
          SetElementName(value, "Encabezado");
        m_Encabezado = value;
      }
    }

    /// <summary>
    /// Required detail setter typed DetalleE, following the same steps as the header.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Detalle", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(DetalleE), true)]
    public DetalleE Detalle {
      get { return m_Detalle; }
      set {
        Throw_IfPropertyIsNull(value, "Detalle");
        if (value != null)
          SetElementName(value, "Detalle");
        m_Detalle = value;
      }
    }

    /// <summary>
    /// Optional, like Referencia and CAEData below: assigning null removes the element.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("SubTotInfo", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(SubTotInfo))]
    public SubTotInfo SubTotInfo {
      get { return m_SubTotInfo; }
      set {
        if (value == null)
          m_SubTotInfo = null;
        else {
          SetElementName(value, "SubTotInfo");
          m_SubTotInfo = value;
        }
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("Referencia", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(Referencia))]
    public Referencia Referencia {
      get { return m_Referencia; }
      set {
        if (value == null)
          m_Referencia = null;
        else {
          SetElementName(value, "Referencia");
          m_Referencia = value;
        }
      }
    }

    /// <summary>
    /// Optional and last in the sequence. A non-null value is tagged CAEData before it is stored.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("CAEData", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, typeof(CAEDataType))]
    public CAEDataType CAEData {
      get { return m_CAEData; }
      set {
        if (value == null)
          m_CAEData = null;
        else {
          SetElementName(value, "CAEData");
          m_CAEData = value;
        }
      }
    }

    /// <summary>
    /// Matches TargetNamespace and the namespace named in the attributes.
    /// </summary>
    public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }

    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() {
      return this;
    }
  }
}
