/*
 * Holds a document's identification data as a flat set of typed values, each bound to a child
 * element by an attribute that carries its conversion, whitespace rule and restriction arguments.
 * TipoCFE, FchEmis and FmaPago are plain get/set values. Every other value is paired with an
 * m_IsValid flag: reading it while the flag is false throws LtInvalidStateException, writing it
 * sets the flag, and any change to its IsValid property resets the value to its Init default.
 * String, integer and date setters pass the value to CheckElementRestriction before storing it,
 * while enum setters store directly. Clone copies every value and flag and clones the XmlDateTime
 * fields.
 */
using System;
using LiquidTechnologies.Runtime.Net40;
namespace Cylarix.LibUcfe.Xml {
  [global::LiquidTechnologies.Runtime.Net40.XmlObjectInfo(XmlObjectBase.XmlElementGroupType._NONE, XmlObjectBase.XmlElementType.ELEMENT, "IdDoc_Boleta", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType._NONE, null, false)]
  public class IdDoc_Boleta : XmlCommonBase {
    protected global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_TipoCFE m_TipoCFE;
    /// <summary>
    /// The flag alone decides whether an optional element is present. While it is false, the stored
    /// value is only a placeholder such as "" or 0, and the getter refuses to return it.
    /// </summary>
    protected bool m_IsValidSerie;
    protected string m_Serie;
    protected bool m_IsValidNro;
    protected BigInteger m_Nro;
    protected bool m_IsValidNroInterno;
    protected string m_NroInterno;
    /// <summary>
    /// FchEmis has no flag. It is non-null from Init, and its setter updates it in place.
    /// </summary>
    protected XmlDateTime m_FchEmis;
    protected bool m_IsValidPeriodoDesde;
    protected XmlDateTime m_PeriodoDesde;
    protected bool m_IsValidPeriodoHasta;
    protected XmlDateTime m_PeriodoHasta;
    protected global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_MntBruto m_MntBruto;
    protected bool m_IsValidMntBruto;
    protected global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_FmaPago m_FmaPago;
    protected bool m_IsValidFchVenc;
    protected XmlDateTime m_FchVenc;
    protected bool m_IsValidInfoAdicionalDoc;
    protected string m_InfoAdicionalDoc;
    protected global::Cylarix.LibUcfe.Xml.Enumerations.SecProfType m_SecProf;
    protected bool m_IsValidSecProf;
    protected global::Cylarix.LibUcfe.Xml.Enumerations.IndCompraMEReventaType m_IndCompraMEReventa;
    protected bool m_IsValidIndCompraMEReventa;
    public IdDoc_Boleta() {
      _elementName = "IdDoc_Boleta";
      Init();
    }
    public IdDoc_Boleta(string elementName) {
      _elementName = elementName;
      Init();
    }
    protected override void Init() {
      // Mandatory values start at usable defaults (TipoCFE n151, FmaPago n1, an empty XSD_DATE for
      // FchEmis). Optional values get a placeholder and a false flag, so a new object has only
      // these three elements present.
      m_TipoCFE = global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_TipoCFE.n151;
      m_Serie = "";
      m_IsValidSerie = false;
      m_Nro = (BigInteger) 0;
      m_IsValidNro = false;
      m_NroInterno = "";
      m_IsValidNroInterno = false;
      // Every date field is created here with the XSD_DATE type. The setters pass the field's own
      // Type to SetDateTime, so the type chosen here is the one kept.
      m_FchEmis = new XmlDateTime(XmlDateTime.DateType.XSD_DATE);
      m_PeriodoDesde = new XmlDateTime(XmlDateTime.DateType.XSD_DATE);
      m_IsValidPeriodoDesde = false;
      m_PeriodoHasta = new XmlDateTime(XmlDateTime.DateType.XSD_DATE);
      m_IsValidPeriodoHasta = false;
      m_MntBruto = global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_MntBruto.n1;
      m_IsValidMntBruto = false;
      m_FmaPago = global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_FmaPago.n1;
      m_FchVenc = new XmlDateTime(XmlDateTime.DateType.XSD_DATE);
      m_IsValidFchVenc = false;
      m_InfoAdicionalDoc = "";
      m_IsValidInfoAdicionalDoc = false;
      m_SecProf = global::Cylarix.LibUcfe.Xml.Enumerations.SecProfType.n1;
      m_IsValidSecProf = false;
      m_IndCompraMEReventa = global::Cylarix.LibUcfe.Xml.Enumerations.IndCompraMEReventaType.n1;
      m_IsValidIndCompraMEReventa = false;
    }
    public override object Clone() {
      // Strings are immutable and enums, flags and the number are copied by assignment. The
      // XmlDateTime fields are cloned because the date setters update the existing instance in
      // place, and a shared instance would let changes to the copy reach the source.
      IdDoc_Boleta _ret = new IdDoc_Boleta(_elementName);
      _ret.m_TipoCFE = m_TipoCFE;
      _ret.m_Serie = m_Serie;
      _ret.m_IsValidSerie = m_IsValidSerie;
      _ret.m_Nro = m_Nro;
      _ret.m_IsValidNro = m_IsValidNro;
      _ret.m_NroInterno = m_NroInterno;
      _ret.m_IsValidNroInterno = m_IsValidNroInterno;
      _ret.m_FchEmis = (XmlDateTime) m_FchEmis.Clone();
      _ret.m_PeriodoDesde = (XmlDateTime) m_PeriodoDesde.Clone();
      _ret.m_IsValidPeriodoDesde = m_IsValidPeriodoDesde;
      _ret.m_PeriodoHasta = (XmlDateTime) m_PeriodoHasta.Clone();
      _ret.m_IsValidPeriodoHasta = m_IsValidPeriodoHasta;
      _ret.m_MntBruto = m_MntBruto;
      _ret.m_IsValidMntBruto = m_IsValidMntBruto;
      _ret.m_FmaPago = m_FmaPago;
      _ret.m_FchVenc = (XmlDateTime) m_FchVenc.Clone();
      _ret.m_IsValidFchVenc = m_IsValidFchVenc;
      _ret.m_InfoAdicionalDoc = m_InfoAdicionalDoc;
      _ret.m_IsValidInfoAdicionalDoc = m_IsValidInfoAdicionalDoc;
      _ret.m_SecProf = m_SecProf;
      _ret.m_IsValidSecProf = m_IsValidSecProf;
      _ret.m_IndCompraMEReventa = m_IndCompraMEReventa;
      _ret.m_IsValidIndCompraMEReventa = m_IsValidIndCompraMEReventa;
      return _ret;
    }
    protected override string TargetNamespace { 
      get { return "http://cfe.dgi.gub.uy"; }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMnd("TipoCFE", "http://cfe.dgi.gub.uy", null, typeof(global::Cylarix.LibUcfe.Xml.Enumerations), "IdDoc_Boleta_TipoCFEFromString", "IdDoc_Boleta_TipoCFEToString")]
    public global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_TipoCFE TipoCFE { 
      get { return m_TipoCFE; }
      set { m_TipoCFE = value; }
    }
    /// <summary>
    /// The attribute's pattern allows one capital letter, two capital letters, or a digit from 1 to
    /// 9 followed by a capital letter, for example "A", "AB" or "2C".
    /// </summary>
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOpt("Serie", "http://cfe.dgi.gub.uy", "IsValidSerie", null, Conversions.ConversionType.STRING_REGEXP_PRESERVEWHITESPACE, null, WhitespaceUtils.WhitespaceRule.PRESERVE, "[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", "1", "2", "", "", "", "", "-1")]
    public string Serie { 
      get {
        if (!m_IsValidSerie) throw (new LtInvalidStateException("Accessing an optional element that is not valid"));
        return m_Serie;
      }
      set {
        // The check sees the raw value before Preserve runs. If the check throws, the flag and the
        // stored value keep their previous state, because neither is touched until the check
        // returns.
        CheckElementRestriction(1, value);
        value = WhitespaceUtils.Preserve(value);
        m_IsValidSerie = true;
        m_Serie = value;
      }
    }
    public bool IsValidSerie { 
      get { return m_IsValidSerie; }
      set {
        // Only a real change acts. The value is reset in the field directly, without the
        // restriction check, and the flag is then assigned.
        if (value != m_IsValidSerie) {
          m_Serie = "";
          m_IsValidSerie = value;
        }
      }
    }
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOpt("Nro", "http://cfe.dgi.gub.uy", "IsValidNro", null, Conversions.ConversionType.INTEGER, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "1", "", "", "", "-1")]
    public BigInteger Nro { 
      get {
        if (!m_IsValidNro) throw (new LtInvalidStateException("Accessing an optional element that is not valid"));
        return m_Nro;
      }
      set {
        CheckElementRestriction(2, value);
        m_IsValidNro = true;
        m_Nro = value;
      }
    }
    public bool IsValidNro { 
      get { return m_IsValidNro; }
      set {
        if (value != m_IsValidNro) {
          // Resets straight to 0 in the field, bypassing the Nro setter and its check. Turning the
          // flag on therefore makes the element present with the value 0.
          m_Nro = (BigInteger) 0;
          m_IsValidNro = value;
        }
      }
    }
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOpt("NroInterno", "http://cfe.dgi.gub.uy", "IsValidNroInterno", null, Conversions.ConversionType.STRING_REGEXP_PRESERVEWHITESPACE, null, WhitespaceUtils.WhitespaceRule.PRESERVE, "", "-1", "50", "", "", "", "", "-1")]
    public string NroInterno { 
      get {
        if (!m_IsValidNroInterno) throw (new LtInvalidStateException("Accessing an optional element that is not valid"));
        return m_NroInterno;
      }
      set {
        CheckElementRestriction(3, value);
        value = WhitespaceUtils.Preserve(value);
        m_IsValidNroInterno = true;
        m_NroInterno = value;
      }
    }
    public bool IsValidNroInterno { 
      get { return m_IsValidNroInterno; }
      set {
        if (value != m_IsValidNroInterno) {
          // The reset goes through the NroInterno setter, which runs the check on "" and sets the
          // flag to true. The next line then sets the flag to the requested value; in the reverse
          // order, a request for false would leave the flag true.
          NroInterno = "";
          m_IsValidNroInterno = value;
        }
      }
    }
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMnd("FchEmis", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.XSD_DATE, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1")]
    public XmlDateTime FchEmis { 
      // Returns the live field instance, not a copy, so a caller that changes the returned object
      // changes this element.
      get { return m_FchEmis; }
      set {
        CheckElementRestriction(4, value);
        // The field object is never replaced. SetDateTime updates the existing instance and is
        // passed the field's own Type, so the XSD_DATE type from Init is kept whatever the
        // argument's type.
        m_FchEmis.SetDateTime(value, m_FchEmis.Type);
      }
    }
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOpt("PeriodoDesde", "http://cfe.dgi.gub.uy", "IsValidPeriodoDesde", null, Conversions.ConversionType.XSD_DATE, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
    public XmlDateTime PeriodoDesde { 
      get {
        if (!m_IsValidPeriodoDesde) throw (new LtInvalidStateException("Accessing an optional element that is not valid"));
        return m_PeriodoDesde;
      }
      set {
        CheckElementRestriction(5, value);
        m_IsValidPeriodoDesde = true;
        m_PeriodoDesde.SetDateTime(value, m_PeriodoDesde.Type);
      }
    }
    public bool IsValidPeriodoDesde { 
      get { return m_IsValidPeriodoDesde; }
      set {
        if (value != m_IsValidPeriodoDesde) {
          // The reset runs through the PeriodoDesde setter, which checks an empty date and sets
          // the flag true. The assignment that follows is what makes a false request stick. The
          // new empty date is only fed to SetDateTime on the existing field and is not stored
          // itself.
          PeriodoDesde = new XmlDateTime(XmlDateTime.DateType.XSD_DATE);
          m_IsValidPeriodoDesde = value;
        }
      }
    }
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOpt("PeriodoHasta", "http://cfe.dgi.gub.uy", "IsValidPeriodoHasta", null, Conversions.ConversionType.XSD_DATE, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
    public XmlDateTime PeriodoHasta { 
      get {
        if (!m_IsValidPeriodoHasta) throw (new LtInvalidStateException("Accessing an optional element that is not valid"));
        return m_PeriodoHasta;
      }
      set {
        CheckElementRestriction(6, value);
        m_IsValidPeriodoHasta = true;
        m_PeriodoHasta.SetDateTime(value, m_PeriodoHasta.Type);
      }
    }
    public bool IsValidPeriodoHasta { 
      get { return m_IsValidPeriodoHasta; }
      set {
        if (value != m_IsValidPeriodoHasta) {
          PeriodoHasta = new XmlDateTime(XmlDateTime.DateType.XSD_DATE);
          m_IsValidPeriodoHasta = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOpt("MntBruto", "http://cfe.dgi.gub.uy", "IsValidMntBruto", null, typeof(global::Cylarix.LibUcfe.Xml.Enumerations), "IdDoc_Boleta_MntBrutoFromString", "IdDoc_Boleta_MntBrutoToString")]
    public global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_MntBruto MntBruto { 
      get {
        // Enum getters throw with a message that names the element, unlike the generic message of
        // the string and date getters.
        if (!m_IsValidMntBruto) throw (new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("'MntBruto' is not valid"));
        return m_MntBruto;
      }
      set {
        // No restriction check runs for enum values. Any member of the enumeration is accepted and
        // marks the element present.
        m_MntBruto = value;
        m_IsValidMntBruto = true;
      }
    }
    public bool IsValidMntBruto { 
      get { return m_IsValidMntBruto; }
      set {
        if (value != m_IsValidMntBruto) {
          // Resetting through the MntBruto setter turns the flag on, so the assignment after it is
          // needed to end with the flag the caller asked for. In both cases the value becomes n1.
          MntBruto = global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_MntBruto.n1;
          m_IsValidMntBruto = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMnd("FmaPago", "http://cfe.dgi.gub.uy", null, typeof(global::Cylarix.LibUcfe.Xml.Enumerations), "IdDoc_Boleta_FmaPagoFromString", "IdDoc_Boleta_FmaPagoToString")]
    public global::Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_FmaPago FmaPago { 
      get { return m_FmaPago; }
      set { m_FmaPago = value; }
    }
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOpt("FchVenc", "http://cfe.dgi.gub.uy", "IsValidFchVenc", null, Conversions.ConversionType.XSD_DATE, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
    public XmlDateTime FchVenc { 
      get {
        if (!m_IsValidFchVenc) throw (new LtInvalidStateException("Accessing an optional element that is not valid"));
        return m_FchVenc;
      }
      set {
        // The indices passed to CheckElementRestriction rise in declaration order with TipoCFE
        // counted as 0: Serie is 1 up to PeriodoHasta at 6, then FchVenc is 9 and InfoAdicionalDoc
        // 10. The gap lines up with MntBruto and FmaPago, which make no call.
        CheckElementRestriction(9, value);
        m_IsValidFchVenc = true;
        m_FchVenc.SetDateTime(value, m_FchVenc.Type);
      }
    }
    public bool IsValidFchVenc { 
      get { return m_IsValidFchVenc; }
      set {
        if (value != m_IsValidFchVenc) {
          FchVenc = new XmlDateTime(XmlDateTime.DateType.XSD_DATE);
          m_IsValidFchVenc = value;
        }
      }
    }
    [global::LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOpt("InfoAdicionalDoc", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalDoc", null, Conversions.ConversionType.STRING_REGEXP_PRESERVEWHITESPACE, null, WhitespaceUtils.WhitespaceRule.PRESERVE, "", "0", "150", "", "", "", "", "-1")]
    public string InfoAdicionalDoc { 
      get {
        if (!m_IsValidInfoAdicionalDoc) throw (new LtInvalidStateException("Accessing an optional element that is not valid"));
        return m_InfoAdicionalDoc;
      }
      set {
        CheckElementRestriction(10, value);
        // Preserve is applied after the check, so the check sees the value exactly as the caller
        // gave it.
        value = WhitespaceUtils.Preserve(value);
        m_IsValidInfoAdicionalDoc = true;
        m_InfoAdicionalDoc = value;
      }
    }
    public bool IsValidInfoAdicionalDoc { 
      get { return m_IsValidInfoAdicionalDoc; }
      set {
        if (value != m_IsValidInfoAdicionalDoc) {
          // Same setter-then-flag order as IsValidNroInterno, so the setter's check runs on ""
          // each time the flag changes.
          InfoAdicionalDoc = "";
          m_IsValidInfoAdicionalDoc = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOpt("SecProf", "http://cfe.dgi.gub.uy", "IsValidSecProf", null, typeof(global::Cylarix.LibUcfe.Xml.Enumerations), "SecProfTypeFromString", "SecProfTypeToString")]
    public global::Cylarix.LibUcfe.Xml.Enumerations.SecProfType SecProf { 
      get {
        if (!m_IsValidSecProf) throw (new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("'SecProf' is not valid"));
        return m_SecProf;
      }
      set {
        m_SecProf = value;
        m_IsValidSecProf = true;
      }
    }
    public bool IsValidSecProf { 
      get { return m_IsValidSecProf; }
      set {
        if (value != m_IsValidSecProf) {
          // The SecProf setter marks the element present, and the line after it sets the requested
          // flag, so the value is n1 either way.
          SecProf = global::Cylarix.LibUcfe.Xml.Enumerations.SecProfType.n1;
          m_IsValidSecProf = value;
        }
      }
    }
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOpt("IndCompraMEReventa", "http://cfe.dgi.gub.uy", "IsValidIndCompraMEReventa", null, typeof(global::Cylarix.LibUcfe.Xml.Enumerations), "IndCompraMEReventaTypeFromString", "IndCompraMEReventaTypeToString")]
    public global::Cylarix.LibUcfe.Xml.Enumerations.IndCompraMEReventaType IndCompraMEReventa { 
      get {
        if (!m_IsValidIndCompraMEReventa) throw (new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("'IndCompraMEReventa' is not valid"));
        return m_IndCompraMEReventa;
      }
      set {
        m_IndCompraMEReventa = value;
        m_IsValidIndCompraMEReventa = true;
      }
    }
    public bool IsValidIndCompraMEReventa { 
      get { return m_IsValidIndCompraMEReventa; }
      set {
        if (value != m_IsValidIndCompraMEReventa) {
          // Same reset order as SecProf: the setter turns the flag on, the next line applies the
          // request, and the value ends as n1.
          IndCompraMEReventa = global::Cylarix.LibUcfe.Xml.Enumerations.IndCompraMEReventaType.n1;
          m_IsValidIndCompraMEReventa = value;
        }
      }
    }
    public override string Namespace { 
      get { return "http://cfe.dgi.gub.uy"; }
    }
    public override XmlObjectBase GetBase() { return this; }
  }
}
