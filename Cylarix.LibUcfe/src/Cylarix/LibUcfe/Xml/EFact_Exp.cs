using System;
using LiquidTechnologies.Runtime.Net40;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

namespace Cylarix.LibUcfe.Xml
{
  /// <summary>
  /// Declares EFact_Exp as the element eFact_Exp in the cfe namespace; together with the attributes
  /// on the properties below, this tells the runtime how to map the XML onto the fields.
  /// </summary>
  [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.None, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, "eFact_Exp", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
  public class EFact_Exp : XmlCommonBase
  {
    #region Class Constructors
    /// <summary>
    /// Uses the same tag as the class attribute; the constructor that takes a name lets a parent or
    /// Clone use a different tag.
    /// </summary>
    public EFact_Exp()
    {
      _elementName = "eFact_Exp";
      Init();
    }

    /// <summary>
    /// Clone calls this constructor so the copy keeps whatever element name this object currently
    /// has.
    /// </summary>
    public EFact_Exp(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    #endregion

    #region Initialize Class Fields
    /// <summary>
    /// Creates the two mandatory children, Encabezado and Detalle, with their element names, and
    /// leaves the five optional children null so they stay absent until assigned.
    /// </summary>
    protected override void Init()
    {
      // The counter is not held in this object, so constructing any of these classes resets it to
      // zero. That includes a clone taken while other objects are being filled.
      CaeRanges.ParseState.ElementCounter = 0;
      m_Encabezado = new EncabezadoB("Encabezado");
      m_Detalle = new DetalleB("Detalle");
      m_SubTotInfo = null;
      m_DscRcgGlobal = null;
      m_MediosPago = null;
      m_Referencia = null;
      m_CAEData = null;
    }
    #endregion

    #region Clone Method
    /// <summary>
    /// Makes a deep copy. The new instance's Init first builds fresh default children, then each
    /// field is replaced either with a clone of this object's child or with null. For example, if
    /// m_MediosPago is null and m_Referencia is set, the copy has no MediosPago and its own
    /// separate Referencia, so edits to the copy do not reach this object.
    /// </summary>
    public override object Clone()
    {
      EFact_Exp c = new EFact_Exp(_elementName);

      // Clearing the field first means a null header here stays null in the copy, instead of
      // keeping the default that Init created.
      c.m_Encabezado = null;
      if (m_Encabezado != null)
      {
        c.m_Encabezado = (EncabezadoB)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_Encabezado).Clone();
      }

      c.m_Detalle = null;
      if (m_Detalle != null)
      {
        c.m_Detalle = (DetalleB)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_Detalle).Clone();
      }

      c.m_SubTotInfo = null;
      if (m_SubTotInfo != null)
      {
        c.m_SubTotInfo = (SubTotInfo)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_SubTotInfo).Clone();
      }

      c.m_DscRcgGlobal = null;
      if (m_DscRcgGlobal != null)
      {
        c.m_DscRcgGlobal = (DscRcgGlobal)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_DscRcgGlobal).Clone();
      }

      c.m_MediosPago = null;
      if (m_MediosPago != null)
      {
        c.m_MediosPago = (MediosPago)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_MediosPago).Clone();
      }

      c.m_Referencia = null;
      if (m_Referencia != null)
      {
        c.m_Referencia = (Referencia)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_Referencia).Clone();
      }

      c.m_CAEData = null;
      if (m_CAEData != null)
      {
        c.m_CAEData = (CAEDataType)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_CAEData).Clone();
      }

      return c;
    }
    #endregion

    #region TargetNamespace Property
    /// <summary>
    /// Defines the target namespace for all elements of type EFact_Exp
    /// </summary>
    protected override string TargetNamespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }
    #endregion

    #region Class Properties
    /// <summary>
    /// Mandatory child: Throw_IfPropertyIsNull rejects null, then SetElementName gives the object
    /// the tag Encabezado, whatever name it was built with. The object is stored by reference, not
    /// copied, so later changes to it show up here.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Encabezado", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(EncabezadoB), true)]
    public EncabezadoB Encabezado
    {
      get
      {
        return m_Encabezado;
      }
      set
      {
        Throw_IfPropertyIsNull(value, "Encabezado");
        if (value != null)
        {
          SetElementName(value, "Encabezado");
        }

        m_Encabezado = value;
      }
    }

    /// <summary>
    /// Same mandatory pattern as Encabezado, using the tag Detalle.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Detalle", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(DetalleB), true)]
    public DetalleB Detalle
    {
      get
      {
        return m_Detalle;
      }
      set
      {
        Throw_IfPropertyIsNull(value, "Detalle");
        if (value != null)
        {
          SetElementName(value, "Detalle");
        }

        m_Detalle = value;
      }
    }

    /// <summary>
    /// Optional child: null clears the field and returns before SetElementName is reached. Any
    /// other value gets the tag SubTotInfo and is stored by reference. DscRcgGlobal, MediosPago,
    /// Referencia and CAEData below follow the same steps.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("SubTotInfo", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(SubTotInfo))]
    public SubTotInfo SubTotInfo
    {
      get
      {
        return m_SubTotInfo;
      }
      set
      {
        if (value == null)
        {
          m_SubTotInfo = null;
          return;
        }

        SetElementName(value, "SubTotInfo");
        m_SubTotInfo = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("DscRcgGlobal", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(DscRcgGlobal))]
    public DscRcgGlobal DscRcgGlobal
    {
      get
      {
        return m_DscRcgGlobal;
      }
      set
      {
        if (value == null)
        {
          m_DscRcgGlobal = null;
          return;
        }

        SetElementName(value, "DscRcgGlobal");
        m_DscRcgGlobal = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("MediosPago", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(MediosPago))]
    public MediosPago MediosPago
    {
      get
      {
        return m_MediosPago;
      }
      set
      {
        if (value == null)
        {
          m_MediosPago = null;
          return;
        }

        SetElementName(value, "MediosPago");
        m_MediosPago = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("Referencia", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(Referencia))]
    public Referencia Referencia
    {
      get
      {
        return m_Referencia;
      }
      set
      {
        if (value == null)
        {
          m_Referencia = null;
          return;
        }

        SetElementName(value, "Referencia");
        m_Referencia = value;
      }
    }

    /// <summary>
    /// The type is CAEDataType, but SetElementName gives the assigned object the element name
    /// CAEData.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("CAEData", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(CAEDataType))]
    public CAEDataType CAEData
    {
      get
      {
        return m_CAEData;
      }
      set
      {
        if (value == null)
        {
          m_CAEData = null;
          return;
        }

        SetElementName(value, "CAEData");
        m_CAEData = value;
      }
    }
    #endregion

    #region Class Fields
    /// <summary>
    /// Init and Clone write these fields directly, bypassing the setters, so no null check or
    /// renaming happens on those paths.
    /// </summary>
    protected EncabezadoB m_Encabezado;
    protected DetalleB m_Detalle;
    protected SubTotInfo m_SubTotInfo;
    protected DscRcgGlobal m_DscRcgGlobal;
    protected MediosPago m_MediosPago;
    protected Referencia m_Referencia;
    protected CAEDataType m_CAEData;
    #endregion

    #region Element Namespace Properties
    /// <summary>
    /// Returns the same URI as TargetNamespace.
    /// </summary>
    public override string Namespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }
    #endregion

    #region GetBase Method
    /// <summary>
    /// The object acts as its own base object.
    /// </summary>
    public override XmlObjectBase GetBase()
    {
      return this;
    }
    #endregion
  }

  /// <summary>
  /// Declares Emisor as the element Emisor in the cfe namespace.
  /// </summary>
  [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.None, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, "Emisor", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
  public class Emisor : XmlCommonBase
  {
    #region Class Constructors
    public Emisor()
    {
      _elementName = "Emisor";
      Init();
    }

    public Emisor(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    #endregion

    #region Initialize Class Fields
    /// <summary>
    /// Mandatory strings start as "" and CdgDGISucur starts at 0. Each optional string starts as ""
    /// with its IsValid flag false, so reading it on a new object throws until a value is assigned.
    /// Telefono gets a new empty collection.
    /// </summary>
    protected override void Init()
    {
      CaeRanges.ParseState.ElementCounter = 0;
      m_RUCEmisor = "";
      m_RznSoc = "";
      m_NomComercial = "";
      m_IsValidNomComercial = false;
      m_GiroEmis = "";
      m_IsValidGiroEmis = false;
      // The collection is given its element name, namespace, string conversion, the bounds 0 and
      // 2, and the collapse whitespace rule. Clone relies on this fresh collection existing in
      // every new Emisor.
      m_Telefono = new LiquidTechnologies.Runtime.Net40.XmlSimpleTypeCollection<string>("Telefono", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, 0, 2, null, WhitespaceUtils.WhitespaceRule.Collapse, new LiquidTechnologies.Runtime.Net40.PrimitiveRestrictions("", "7", "", "", "", "", "", "7"));
      m_CorreoEmisor = "";
      m_IsValidCorreoEmisor = false;
      m_EmiSucursal = "";
      m_IsValidEmiSucursal = false;
      m_CdgDGISucur = (LiquidTechnologies.Runtime.Net40.BigInteger)0;
      m_DomFiscal = "";
      m_Ciudad = "";
      m_Departamento = "";
      m_InfoAdicionalEmisor = "";
      m_IsValidInfoAdicionalEmisor = false;
    }
    #endregion

    #region Clone Method
    /// <summary>
    /// Strings, flags and the BigInteger are copied by assignment. Telefono is copied item by item
    /// into the empty collection the clone's Init created, so adding or removing a number on the
    /// copy leaves this object's list unchanged.
    /// </summary>
    public override object Clone()
    {
      Emisor c = new Emisor(_elementName);

      c.m_RUCEmisor = m_RUCEmisor;
      c.m_RznSoc = m_RznSoc;
      c.m_NomComercial = m_NomComercial;
      c.m_IsValidNomComercial = m_IsValidNomComercial;
      c.m_GiroEmis = m_GiroEmis;
      c.m_IsValidGiroEmis = m_IsValidGiroEmis;
      // The using block disposes the enumerator even if Add throws partway through the copy.
      using (System.Collections.Generic.IEnumerator<string> m_TelefonoEnumerator = ((XmlTemplatedCollectionBase<string>)m_Telefono).GetEnumerator())
      {
        while (m_TelefonoEnumerator.MoveNext())
        {
          string m_Telefono1 = m_TelefonoEnumerator.Current;
          ((XmlTemplatedCollectionBase<string>)c.m_Telefono).Add(m_Telefono1);
        }
      }

      c.m_CorreoEmisor = m_CorreoEmisor;
      c.m_IsValidCorreoEmisor = m_IsValidCorreoEmisor;
      c.m_EmiSucursal = m_EmiSucursal;
      c.m_IsValidEmiSucursal = m_IsValidEmiSucursal;
      c.m_CdgDGISucur = m_CdgDGISucur;
      c.m_DomFiscal = m_DomFiscal;
      c.m_Ciudad = m_Ciudad;
      c.m_Departamento = m_Departamento;
      c.m_InfoAdicionalEmisor = m_InfoAdicionalEmisor;
      c.m_IsValidInfoAdicionalEmisor = m_IsValidInfoAdicionalEmisor;
      return c;
    }
    #endregion

    #region TargetNamespace Property
    /// <summary>
    /// Defines the target namespace for all elements of type Emisor
    /// </summary>
    protected override string TargetNamespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }
    #endregion

    #region Class Properties
    /// <summary>
    /// The attribute pattern is twelve single-digit classes: "123456789012" matches it, while an
    /// 11-digit value does not. The setter applies WhitespaceUtils.Preserve and then calls
    /// CheckElementRestriction with index 0.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("RUCEmisor", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "[0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9][0-9]", "12", "12", "", "", "", "", "-1")]
    public string RUCEmisor
    {
      get
      {
        return m_RUCEmisor;
      }
      set
      {
        value = WhitespaceUtils.Preserve(value);
        // The index follows the property's position in the element sequence. RUCEmisor is 0,
        // RznSoc 1, NomComercial 2, GiroEmis 3, Telefono takes 4 and has no setter, and
        // CorreoEmisor through InfoAdicionalEmisor are 5 to 11.
        CheckElementRestriction(0, value);
        m_RUCEmisor = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("RznSoc", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "0", "150", "", "", "", "", "-1")]
    public string RznSoc
    {
      get
      {
        return m_RznSoc;
      }
      set
      {
        value = WhitespaceUtils.Preserve(value);
        CheckElementRestriction(1, value);
        m_RznSoc = value;
      }
    }

    /// <summary>
    /// Optional value: the getter throws LtInvalidStateException while the flag is false. The
    /// setter checks the value as passed, then applies Preserve, then marks it valid. In the
    /// mandatory setters, Preserve runs before the check.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("NomComercial", "http://cfe.dgi.gub.uy", "IsValidNomComercial", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "30", "", "", "", "", "-1")]
    public string NomComercial
    {
      get
      {
        if (! m_IsValidNomComercial)
        {
          throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("NomComercial not valid");
        }

        return m_NomComercial;
      }
      set
      {
        CheckElementRestriction(2, value);
        value = WhitespaceUtils.Preserve(value);
        m_IsValidNomComercial = true;
        m_NomComercial = value;
      }
    }

    /// <summary>
    /// Acts only when the flag actually changes. It assigns "" through the NomComercial setter,
    /// then stores the requested flag. Going from false to true leaves NomComercial equal to "".
    /// Going from true to false wipes the old text, and reading it afterwards throws. Setting the
    /// same value again does nothing and keeps the text.
    /// </summary>
    public bool IsValidNomComercial
    {
      get
      {
        return m_IsValidNomComercial;
      }
      set
      {
        if (value != m_IsValidNomComercial)
        {
          // Because the assignment goes through the property, "" also passes
          // CheckElementRestriction. The setter sets the flag to true, and the next line then
          // overwrites it.
          NomComercial = "";
          m_IsValidNomComercial = value;
        }
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("GiroEmis", "http://cfe.dgi.gub.uy", "IsValidGiroEmis", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "0", "100", "", "", "", "", "-1")]
    public string GiroEmis
    {
      get
      {
        if (! m_IsValidGiroEmis)
        {
          throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("GiroEmis not valid");
        }

        return m_GiroEmis;
      }
      set
      {
        CheckElementRestriction(3, value);
        value = WhitespaceUtils.Preserve(value);
        m_IsValidGiroEmis = true;
        m_GiroEmis = value;
      }
    }

    /// <summary>
    /// Same flag behaviour as IsValidNomComercial: a real change resets GiroEmis to "" before
    /// storing the flag.
    /// </summary>
    public bool IsValidGiroEmis
    {
      get
      {
        return m_IsValidGiroEmis;
      }
      set
      {
        if (value != m_IsValidGiroEmis)
        {
          GiroEmis = "";
          m_IsValidGiroEmis = value;
        }
      }
    }

    /// <summary>
    /// Read-only: callers change the numbers through the returned collection, whose reference is
    /// fixed once Init has run.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimColAttribute("Telefono", "http://cfe.dgi.gub.uy")]
    public LiquidTechnologies.Runtime.Net40.XmlSimpleTypeCollection<String> Telefono
    {
      get
      {
        return m_Telefono;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("CorreoEmisor", "http://cfe.dgi.gub.uy", "IsValidCorreoEmisor", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "80", "", "", "", "", "-1")]
    public string CorreoEmisor
    {
      get
      {
        if (! m_IsValidCorreoEmisor)
        {
          throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("CorreoEmisor not valid");
        }

        return m_CorreoEmisor;
      }
      set
      {
        CheckElementRestriction(5, value);
        value = WhitespaceUtils.Preserve(value);
        m_IsValidCorreoEmisor = true;
        m_CorreoEmisor = value;
      }
    }

    /// <summary>
    /// A change of the flag resets CorreoEmisor to "" before storing the requested state.
    /// </summary>
    public bool IsValidCorreoEmisor
    {
      get
      {
        return m_IsValidCorreoEmisor;
      }
      set
      {
        if (value != m_IsValidCorreoEmisor)
        {
          CorreoEmisor = "";
          m_IsValidCorreoEmisor = value;
        }
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("EmiSucursal", "http://cfe.dgi.gub.uy", "IsValidEmiSucursal", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "20", "", "", "", "", "-1")]
    public string EmiSucursal
    {
      get
      {
        if (! m_IsValidEmiSucursal)
        {
          throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("EmiSucursal not valid");
        }

        return m_EmiSucursal;
      }
      set
      {
        CheckElementRestriction(6, value);
        value = WhitespaceUtils.Preserve(value);
        m_IsValidEmiSucursal = true;
        m_EmiSucursal = value;
      }
    }

    /// <summary>
    /// A change of the flag resets EmiSucursal to "" before storing the requested state.
    /// </summary>
    public bool IsValidEmiSucursal
    {
      get
      {
        return m_IsValidEmiSucursal;
      }
      set
      {
        if (value != m_IsValidEmiSucursal)
        {
          EmiSucursal = "";
          m_IsValidEmiSucursal = value;
        }
      }
    }

    /// <summary>
    /// Mandatory numeric value with restriction index 7. There is no whitespace step because it is
    /// not a string. Its default of 0 cannot be told apart from an explicit 0.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("CdgDGISucur", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_LongInteger, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "-1", "", "", "", "", "-1")]
    public LiquidTechnologies.Runtime.Net40.BigInteger CdgDGISucur
    {
      get
      {
        return m_CdgDGISucur;
      }
      set
      {
        CheckElementRestriction(7, value);
        m_CdgDGISucur = value;
      }
    }

    /// <summary>
    /// Mandatory string with the same Preserve-then-check order as RUCEmisor, at index 8; Ciudad
    /// and Departamento use 9 and 10.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("DomFiscal", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "70", "", "", "", "", "-1")]
    public string DomFiscal
    {
      get
      {
        return m_DomFiscal;
      }
      set
      {
        value = WhitespaceUtils.Preserve(value);
        CheckElementRestriction(8, value);
        m_DomFiscal = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("Ciudad", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "30", "", "", "", "", "-1")]
    public string Ciudad
    {
      get
      {
        return m_Ciudad;
      }
      set
      {
        value = WhitespaceUtils.Preserve(value);
        CheckElementRestriction(9, value);
        m_Ciudad = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("Departamento", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "30", "", "", "", "", "-1")]
    public string Departamento
    {
      get
      {
        return m_Departamento;
      }
      set
      {
        value = WhitespaceUtils.Preserve(value);
        CheckElementRestriction(10, value);
        m_Departamento = value;
      }
    }

    /// <summary>
    /// The last optional value, at index 11, following the NomComercial pattern.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("InfoAdicionalEmisor", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalEmisor", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Xml_String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "0", "150", "", "", "", "", "-1")]
    public string InfoAdicionalEmisor
    {
      get
      {
        if (! m_IsValidInfoAdicionalEmisor)
        {
          throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("InfoAdicionalEmisor not valid");
        }

        return m_InfoAdicionalEmisor;
      }
      set
      {
        CheckElementRestriction(11, value);
        value = WhitespaceUtils.Preserve(value);
        m_IsValidInfoAdicionalEmisor = true;
        m_InfoAdicionalEmisor = value;
      }
    }

    /// <summary>
    /// A change of the flag resets InfoAdicionalEmisor to "" before storing the requested state.
    /// </summary>
    public bool IsValidInfoAdicionalEmisor
    {
      get
      {
        return m_IsValidInfoAdicionalEmisor;
      }
      set
      {
        if (value != m_IsValidInfoAdicionalEmisor)
        {
          InfoAdicionalEmisor = "";
          m_IsValidInfoAdicionalEmisor = value;
        }
      }
    }
    #endregion

    #region Class Fields
    /// <summary>
    /// Each optional string sits beside the flag that gates its getter; Init and Clone set each
    /// pair together.
    /// </summary>
    protected string m_RUCEmisor;
    protected string m_RznSoc;
    protected bool m_IsValidNomComercial;
    protected string m_NomComercial;
    protected bool m_IsValidGiroEmis;
    protected string m_GiroEmis;
    protected LiquidTechnologies.Runtime.Net40.XmlSimpleTypeCollection<string> m_Telefono;
    protected bool m_IsValidCorreoEmisor;
    protected string m_CorreoEmisor;
    protected bool m_IsValidEmiSucursal;
    protected string m_EmiSucursal;
    protected LiquidTechnologies.Runtime.Net40.BigInteger m_CdgDGISucur;
    protected string m_DomFiscal;
    protected string m_Ciudad;
    protected string m_Departamento;
    protected bool m_IsValidInfoAdicionalEmisor;
    protected string m_InfoAdicionalEmisor;
    #endregion

    #region Element Namespace Properties
    public override string Namespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }
    #endregion

    #region GetBase Method
    public override XmlObjectBase GetBase()
    {
      return this;
    }
    #endregion
  }

  /// <summary>
  /// Declares Encabezado as the element Encabezado in the cfe namespace.
  /// </summary>
  [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.None, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, "Encabezado", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
  public class Encabezado : XmlCommonBase
  {
    #region Class Constructors
    public Encabezado()
    {
      _elementName = "Encabezado";
      Init();
    }

    public Encabezado(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    #endregion

    #region Initialize Class Fields
    /// <summary>
    /// Creates the mandatory IdDoc, Emisor and Totales children and leaves the optional Receptor
    /// null. Building the Emisor here runs its own Init, which resets the counter once more during
    /// this same construction.
    /// </summary>
    protected override void Init()
    {
      CaeRanges.ParseState.ElementCounter = 0;
      m_IdDoc = new IdDoc_Tck("IdDoc");
      m_Emisor = new Emisor("Emisor");
      m_Receptor = null;
      m_Totales = new Totales("Totales");
    }
    #endregion

    #region Clone Method
    /// <summary>
    /// Deep copy in the same way as EFact_Exp.Clone: the defaults from the new instance's Init are
    /// replaced by clones of this object's children, or by null.
    /// </summary>
    public override object Clone()
    {
      Encabezado c = new Encabezado(_elementName);

      c.m_IdDoc = null;
      if (m_IdDoc != null)
      {
        c.m_IdDoc = (IdDoc_Tck)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_IdDoc).Clone();
      }

      c.m_Emisor = null;
      if (m_Emisor != null)
      {
        c.m_Emisor = (Emisor)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_Emisor).Clone();
      }

      c.m_Receptor = null;
      if (m_Receptor != null)
      {
        c.m_Receptor = (Receptor_Tck)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_Receptor).Clone();
      }

      c.m_Totales = null;
      if (m_Totales != null)
      {
        c.m_Totales = (Totales)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)m_Totales).Clone();
      }

      return c;
    }
    #endregion

    #region TargetNamespace Property
    /// <summary>
    /// Defines the target namespace for all elements of type Encabezado
    /// </summary>
    protected override string TargetNamespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }
    #endregion

    #region Class Properties
    /// <summary>
    /// Mandatory child: null is rejected, and the object is given the tag IdDoc and stored by
    /// reference. Emisor and Totales follow the same steps.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("IdDoc", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(IdDoc_Tck), true)]
    public IdDoc_Tck IdDoc
    {
      get
      {
        return m_IdDoc;
      }
      set
      {
        Throw_IfPropertyIsNull(value, "IdDoc");
        if (value != null)
        {
          SetElementName(value, "IdDoc");
        }

        m_IdDoc = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Emisor", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(Emisor), true)]
    public Emisor Emisor
    {
      get
      {
        return m_Emisor;
      }
      set
      {
        Throw_IfPropertyIsNull(value, "Emisor");
        if (value != null)
        {
          SetElementName(value, "Emisor");
        }

        m_Emisor = value;
      }
    }

    /// <summary>
    /// Optional child: null removes the receiver; any other value is given the tag Receptor and
    /// stored by reference.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsOptAttribute("Receptor", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(Receptor_Tck))]
    public Receptor_Tck Receptor
    {
      get
      {
        return m_Receptor;
      }
      set
      {
        if (value == null)
        {
          m_Receptor = null;
          return;
        }

        SetElementName(value, "Receptor");
        m_Receptor = value;
      }
    }

    [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsMndAttribute("Totales", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.None, typeof(Totales), true)]
    public Totales Totales
    {
      get
      {
        return m_Totales;
      }
      set
      {
        Throw_IfPropertyIsNull(value, "Totales");
        if (value != null)
        {
          SetElementName(value, "Totales");
        }

        m_Totales = value;
      }
    }
    #endregion

    #region Class Fields
    /// <summary>
    /// Receptor is the only field here that Init leaves null.
    /// </summary>
    protected IdDoc_Tck m_IdDoc;
    protected Emisor m_Emisor;
    protected Receptor_Tck m_Receptor;
    protected Totales m_Totales;
    #endregion

    #region Element Namespace Properties
    /// <summary>
    /// Returns the same URI as TargetNamespace.
    /// </summary>
    public override string Namespace
    {
      get
      {
        return "http://cfe.dgi.gub.uy";
      }
    }
    #endregion

    #region GetBase Method
    /// <summary>
    /// The object acts as its own base object.
    /// </summary>
    public override XmlObjectBase GetBase()
    {
      return this;
    }
    #endregion
  }
}
