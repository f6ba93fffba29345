/*
 * Defines five header classes that each map the same XML element to four child objects: IdDoc,
 * Emisor, Receptor and Totales. They differ only in the concrete types of IdDoc, Receptor and
 * Totales. Emisor is always the plain Emisor type. A constructor sets the element name and then
 * calls Init, which resets ParseState.ElementCounter and builds fresh IdDoc, Emisor and Totales
 * children, leaving Receptor null. Setters rename each assigned child before storing it. Clone
 * rebuilds a header through the name-taking constructor and then replaces each child with a clone
 * of the source child, or with null.
 */
namespace Cylarix.LibUcfe.Xml
{
  using System;
  using LiquidTechnologies.Runtime.Net40;
  using CaeRanges;

  /// <summary>
  /// The attribute binds this class as a Sequence element; the other four classes carry the same
  /// element name and namespace, so any of them can stand for the header and only the child types
  /// tell them apart.
  /// </summary>
  [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,XmlObjectBase.XmlElementType.Element,"Encabezado",@"http://cfe.dgi.gub.uy",true,false, Conversions.ConversionType.type_none,null,false)]
  public class EncabezadoA : XmlCommonBase
  {
    /// <summary>
    /// Init fills m_IdDoc, m_Emisor and m_Totales, but m_Receptor starts null and may stay null, so
    /// code reading it must check.
    /// </summary>
    protected IdDoc_Fact m_IdDoc;
    protected Emisor m_Emisor;
    protected Receptor_Fact m_Receptor;
    protected Totales m_Totales;

    /// <summary>
    /// The element name comes from StringTable entry 568 and is stored before Init runs, so the
    /// object has a name even though Init never reads it.
    /// </summary>
    public EncabezadoA()
    {
      _elementName = StringTable.Get(568);
      Init();
    }
    /// <summary>
    /// This constructor lets a parent choose the element name; Clone uses it so the copy keeps the
    /// source's name instead of the default.
    /// </summary>
    public EncabezadoA(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    /// <summary>
    /// ParseState.ElementCounter is reset to zero here, so every constructor call, including the
    /// one inside Clone, restarts that counter. Each child is created already carrying the name it
    /// will be stored under.
    /// </summary>
    protected override void Init()
    {
      ParseState.ElementCounter = 0;
      m_IdDoc = new IdDoc_Fact(StringTable.Get(189791));
      m_Emisor = new Emisor(StringTable.Get(555));
      m_Receptor = null;
      m_Totales = new Totales(StringTable.Get(1697));

    }

    /// <summary>
    /// The constructor call has already run Init, so the copy briefly holds fresh default children.
    /// Each field is then set to null and overwritten only if the source field is non-null. For
    /// example, a source with m_Receptor null and m_Totales set yields a copy with no receptor and
    /// a cloned Totales, rather than keeping Init's default Totales.
    /// </summary>
    public override Object Clone()
    {
      EncabezadoA ep = new EncabezadoA(_elementName);
      // Clearing first discards the default built by Init, so a null child in the source stays
      // null in the copy.
      ep.m_IdDoc = null;
      if (m_IdDoc != null) ep.m_IdDoc = (IdDoc_Fact)m_IdDoc.Clone();
      ep.m_Emisor = null;
      if (m_Emisor != null) ep.m_Emisor = (Emisor)m_Emisor.Clone();
      ep.m_Receptor = null;
      if (m_Receptor != null) ep.m_Receptor = (Receptor_Fact)m_Receptor.Clone();
      ep.m_Totales = null;
      if (m_Totales != null) ep.m_Totales = (Totales)m_Totales.Clone();
      return ep;
    }

    /// <summary>
    /// Reads the same StringTable entry, 1830, as Namespace, so both properties return the same
    /// string.
    /// </summary>
    protected override string TargetNamespace
    {
      get
      {
        return StringTable.Get(1830);
      }
    }

    /// <summary>
    /// The setter passes the value and the entry 189791 name to Throw_IfPropertyIsNull. It then
    /// renames the object to the same name Init gives IdDoc and stores that reference, not a copy,
    /// so later changes through the caller's reference show up here.
    /// </summary>
    [ElementInfoSeqClsMnd(@"IdDoc", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(IdDoc_Fact), true)]
    public IdDoc_Fact IdDoc
    {
      get
      {
        return m_IdDoc;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(189791));
        // The null guard means SetElementName is only ever handed a non-null object.
        if (value != null) base.SetElementName(value, StringTable.Get(189791));
        m_IdDoc = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Emisor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Emisor), true)]
    public Emisor Emisor
    {
      get
      {
        return m_Emisor;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(555));
        if (value != null) base.SetElementName(value, StringTable.Get(555));
        m_Emisor = value;
      }

    }

    [ElementInfoSeqClsOpt(@"Receptor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Receptor_Fact))]
    public Receptor_Fact Receptor
    {
      get
      {
        return m_Receptor;
      }
      // Assigning null clears the receptor and returns before any renaming. A non-null value is
      // renamed from StringTable entry 189802 and then stored.
      set
      {
        if (value == null) { m_Receptor = null;  return; }
        base.SetElementName(value, StringTable.Get(189802));
        m_Receptor = value;
      }

    }

    /// <summary>
    /// Works like the IdDoc setter, using the entry 1697 name that Init also gives the default
    /// Totales.
    /// </summary>
    [ElementInfoSeqClsMnd(@"Totales", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Totales), true)]
    public Totales Totales
    {
      get
      {
        return m_Totales;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(1697));
        if (value != null) base.SetElementName(value, StringTable.Get(1697));
        m_Totales = value;
      }

    }
    /// <summary>
    /// Namespace and TargetNamespace read one entry, so changing one key without the other would
    /// make them disagree.
    /// </summary>
    public override string Namespace
    {
      get { return StringTable.Get(1830); }
    }
    /// <summary>
    /// Returns the header itself, since the class is its own XmlObjectBase.
    /// </summary>
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }

  /// <summary>
  /// Same layout as EncabezadoA, but IdDoc, Receptor and Totales use the _Fact_Exp types. Callers
  /// must pick this class when those child types are needed.
  /// </summary>
  [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,XmlObjectBase.XmlElementType.Element,"Encabezado",@"http://cfe.dgi.gub.uy",true,false, Conversions.ConversionType.type_none,null,false)]
  public class EncabezadoB : XmlCommonBase
  {
    protected IdDoc_Fact_Exp m_IdDoc;
    protected Emisor m_Emisor;
    protected Receptor_Fact_Exp m_Receptor;
    protected Totales_Fact_Exp m_Totales;

    public EncabezadoB()
    {
      _elementName = StringTable.Get(568);
      Init();
    }
    public EncabezadoB(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    /// <summary>
    /// Resets ParseState.ElementCounter and builds default IdDoc_Fact_Exp, Emisor and
    /// Totales_Fact_Exp children, again leaving Receptor null.
    /// </summary>
    protected override void Init()
    {
      ParseState.ElementCounter = 0;
      m_IdDoc = new IdDoc_Fact_Exp(StringTable.Get(189791));
      m_Emisor = new Emisor(StringTable.Get(555));
      m_Receptor = null;
      m_Totales = new Totales_Fact_Exp(StringTable.Get(1697));

    }

    /// <summary>
    /// Each child's Clone result is cast back to its _Fact_Exp type. A child whose Clone returned
    /// another type would make the cast throw InvalidCastException.
    /// </summary>
    public override Object Clone()
    {
      EncabezadoB ep = new EncabezadoB(_elementName);
      ep.m_IdDoc = null;
      if (m_IdDoc != null) ep.m_IdDoc = (IdDoc_Fact_Exp)m_IdDoc.Clone();
      ep.m_Emisor = null;
      if (m_Emisor != null) ep.m_Emisor = (Emisor)m_Emisor.Clone();
      ep.m_Receptor = null;
      if (m_Receptor != null) ep.m_Receptor = (Receptor_Fact_Exp)m_Receptor.Clone();
      ep.m_Totales = null;
      if (m_Totales != null) ep.m_Totales = (Totales_Fact_Exp)m_Totales.Clone();
      return ep;
    }

    protected override string TargetNamespace
    {
      get
      {
        return StringTable.Get(1830);
      }
    }

    [ElementInfoSeqClsMnd(@"IdDoc", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(IdDoc_Fact_Exp), true)]
    public IdDoc_Fact_Exp IdDoc
    {
      get
      {
        return m_IdDoc;
      }
      // Throw_IfPropertyIsNull is called before renaming, so the stored IdDoc_Fact_Exp always
      // carries the entry 189791 name.
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(189791));
        if (value != null) base.SetElementName(value, StringTable.Get(189791));
        m_IdDoc = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Emisor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Emisor), true)]
    public Emisor Emisor
    {
      get
      {
        return m_Emisor;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(555));
        if (value != null) base.SetElementName(value, StringTable.Get(555));
        m_Emisor = value;
      }

    }

    [ElementInfoSeqClsOpt(@"Receptor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Receptor_Fact_Exp))]
    public Receptor_Fact_Exp Receptor
    {
      get
      {
        return m_Receptor;
      }
      // Null clears the optional receptor. Otherwise the Receptor_Fact_Exp is renamed from entry
      // 189802 and stored by reference.
      set
      {
        if (value == null) { m_Receptor = null;  return; }
        base.SetElementName(value, StringTable.Get(189802));
        m_Receptor = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Totales", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Totales_Fact_Exp), true)]
    public Totales_Fact_Exp Totales
    {
      get
      {
        return m_Totales;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(1697));
        if (value != null) base.SetElementName(value, StringTable.Get(1697));
        m_Totales = value;
      }

    }
    public override string Namespace
    {
      get { return StringTable.Get(1830); }
    }
    /// <summary>
    /// Returns this instance as its XmlObjectBase.
    /// </summary>
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }

  /// <summary>
  /// Same layout again, with IdDoc_Rem, Receptor_Rem and TotalesA as the child types.
  /// </summary>
  [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,XmlObjectBase.XmlElementType.Element,"Encabezado",@"http://cfe.dgi.gub.uy",true,false, Conversions.ConversionType.type_none,null,false)]
  public class EncabezadoC : XmlCommonBase
  {
    protected IdDoc_Rem m_IdDoc;
    protected Emisor m_Emisor;
    protected Receptor_Rem m_Receptor;
    protected TotalesA m_Totales;

    public EncabezadoC()
    {
      _elementName = StringTable.Get(568);
      Init();
    }
    public EncabezadoC(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    /// <summary>
    /// Totales defaults to a TotalesA named from entry 1697. Receptor is left null, and
    /// ParseState.ElementCounter restarts at zero.
    /// </summary>
    protected override void Init()
    {
      ParseState.ElementCounter = 0;
      m_IdDoc = new IdDoc_Rem(StringTable.Get(189791));
      m_Emisor = new Emisor(StringTable.Get(555));
      m_Receptor = null;
      m_Totales = new TotalesA(StringTable.Get(1697));

    }

    /// <summary>
    /// The copy gets clones, not shared references, of each non-null child, so editing the copy's
    /// Totales leaves the source unchanged. Null children in the source stay null.
    /// </summary>
    public override Object Clone()
    {
      EncabezadoC ep = new EncabezadoC(_elementName);
      ep.m_IdDoc = null;
      if (m_IdDoc != null) ep.m_IdDoc = (IdDoc_Rem)m_IdDoc.Clone();
      ep.m_Emisor = null;
      if (m_Emisor != null) ep.m_Emisor = (Emisor)m_Emisor.Clone();
      ep.m_Receptor = null;
      if (m_Receptor != null) ep.m_Receptor = (Receptor_Rem)m_Receptor.Clone();
      ep.m_Totales = null;
      if (m_Totales != null) ep.m_Totales = (TotalesA)m_Totales.Clone();
      return ep;
    }

    protected override string TargetNamespace
    {
      get
      {
        return StringTable.Get(1830);
      }
    }

    [ElementInfoSeqClsMnd(@"IdDoc", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(IdDoc_Rem), true)]
    public IdDoc_Rem IdDoc
    {
      get
      {
        return m_IdDoc;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(189791));
        if (value != null) base.SetElementName(value, StringTable.Get(189791));
        m_IdDoc = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Emisor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Emisor), true)]
    public Emisor Emisor
    {
      get
      {
        return m_Emisor;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(555));
        if (value != null) base.SetElementName(value, StringTable.Get(555));
        m_Emisor = value;
      }

    }

    [ElementInfoSeqClsOpt(@"Receptor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Receptor_Rem))]
    public Receptor_Rem Receptor
    {
      get
      {
        return m_Receptor;
      }
      // An optional receptor: null empties the field without renaming, and any other value is
      // renamed from entry 189802 first.
      set
      {
        if (value == null) { m_Receptor = null;  return; }
        base.SetElementName(value, StringTable.Get(189802));
        m_Receptor = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Totales", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(TotalesA), true)]
    public TotalesA Totales
    {
      get
      {
        return m_Totales;
      }
      // The TotalesA value is checked by Throw_IfPropertyIsNull, then renamed to the same name
      // Init gives the default.
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(1697));
        if (value != null) base.SetElementName(value, StringTable.Get(1697));
        m_Totales = value;
      }

    }
    public override string Namespace
    {
      get { return StringTable.Get(1830); }
    }
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }

  /// <summary>
  /// Same layout, with IdDoc_Rem_Exp, Receptor_Rem_Exp and Totales_Rem_Exp as the child types.
  /// </summary>
  [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,XmlObjectBase.XmlElementType.Element,"Encabezado",@"http://cfe.dgi.gub.uy",true,false, Conversions.ConversionType.type_none,null,false)]
  public class EncabezadoD : XmlCommonBase
  {
    protected IdDoc_Rem_Exp m_IdDoc;
    protected Emisor m_Emisor;
    protected Receptor_Rem_Exp m_Receptor;
    protected Totales_Rem_Exp m_Totales;

    public EncabezadoD()
    {
      _elementName = StringTable.Get(568);
      Init();
    }
    public EncabezadoD(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    /// <summary>
    /// Builds default IdDoc_Rem_Exp, Emisor and Totales_Rem_Exp children after zeroing
    /// ParseState.ElementCounter. Receptor stays null.
    /// </summary>
    protected override void Init()
    {
      ParseState.ElementCounter = 0;
      m_IdDoc = new IdDoc_Rem_Exp(StringTable.Get(189791));
      m_Emisor = new Emisor(StringTable.Get(555));
      m_Receptor = null;
      m_Totales = new Totales_Rem_Exp(StringTable.Get(1697));

    }

    /// <summary>
    /// Follows the same clear-then-clone order as the other headers, casting each cloned child back
    /// to its _Rem_Exp type.
    /// </summary>
    public override Object Clone()
    {
      EncabezadoD ep = new EncabezadoD(_elementName);
      ep.m_IdDoc = null;
      if (m_IdDoc != null) ep.m_IdDoc = (IdDoc_Rem_Exp)m_IdDoc.Clone();
      ep.m_Emisor = null;
      if (m_Emisor != null) ep.m_Emisor = (Emisor)m_Emisor.Clone();
      ep.m_Receptor = null;
      if (m_Receptor != null) ep.m_Receptor = (Receptor_Rem_Exp)m_Receptor.Clone();
      ep.m_Totales = null;
      if (m_Totales != null) ep.m_Totales = (Totales_Rem_Exp)m_Totales.Clone();
      return ep;
    }

    protected override string TargetNamespace
    {
      get
      {
        return StringTable.Get(1830);
      }
    }

    [ElementInfoSeqClsMnd(@"IdDoc", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(IdDoc_Rem_Exp), true)]
    public IdDoc_Rem_Exp IdDoc
    {
      get
      {
        return m_IdDoc;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(189791));
        if (value != null) base.SetElementName(value, StringTable.Get(189791));
        m_IdDoc = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Emisor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Emisor), true)]
    public Emisor Emisor
    {
      get
      {
        return m_Emisor;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(555));
        if (value != null) base.SetElementName(value, StringTable.Get(555));
        m_Emisor = value;
      }

    }

    [ElementInfoSeqClsOpt(@"Receptor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Receptor_Rem_Exp))]
    public Receptor_Rem_Exp Receptor
    {
      get
      {
        return m_Receptor;
      }
      // Null clears the Receptor_Rem_Exp field. A non-null value is renamed from entry 189802 and
      // then kept by reference.
      set
      {
        if (value == null) { m_Receptor = null;  return; }
        base.SetElementName(value, StringTable.Get(189802));
        m_Receptor = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Totales", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Totales_Rem_Exp), true)]
    public Totales_Rem_Exp Totales
    {
      get
      {
        return m_Totales;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(1697));
        if (value != null) base.SetElementName(value, StringTable.Get(1697));
        m_Totales = value;
      }

    }
    /// <summary>
    /// Returns entry 1830, matching TargetNamespace.
    /// </summary>
    public override string Namespace
    {
      get { return StringTable.Get(1830); }
    }
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }

  /// <summary>
  /// Same layout, with IdDoc_Resg, Receptor_Resg and Totales_Resg as the child types.
  /// </summary>
  [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,XmlObjectBase.XmlElementType.Element,"Encabezado",@"http://cfe.dgi.gub.uy",true,false, Conversions.ConversionType.type_none,null,false)]
  public class EncabezadoE : XmlCommonBase
  {
    protected IdDoc_Resg m_IdDoc;
    protected Emisor m_Emisor;
    protected Receptor_Resg m_Receptor;
    protected Totales_Resg m_Totales;

    public EncabezadoE()
    {
      _elementName = StringTable.Get(568);
      Init();
    }
    public EncabezadoE(string elementName)
    {
      _elementName = elementName;
      Init();
    }
    /// <summary>
    /// Like the other Init methods, this one runs on every construction, so Clone's copy also
    /// starts from these defaults before its fields are overwritten.
    /// </summary>
    protected override void Init()
    {
      ParseState.ElementCounter = 0;
      m_IdDoc = new IdDoc_Resg(StringTable.Get(189791));
      m_Emisor = new Emisor(StringTable.Get(555));
      m_Receptor = null;
      m_Totales = new Totales_Resg(StringTable.Get(1697));

    }

    /// <summary>
    /// The result holds independent clones of the source's non-null IdDoc_Resg, Emisor,
    /// Receptor_Resg and Totales_Resg children. Null fields stay null.
    /// </summary>
    public override Object Clone()
    {
      EncabezadoE ep = new EncabezadoE(_elementName);
      ep.m_IdDoc = null;
      if (m_IdDoc != null) ep.m_IdDoc = (IdDoc_Resg)m_IdDoc.Clone();
      ep.m_Emisor = null;
      if (m_Emisor != null) ep.m_Emisor = (Emisor)m_Emisor.Clone();
      ep.m_Receptor = null;
      if (m_Receptor != null) ep.m_Receptor = (Receptor_Resg)m_Receptor.Clone();
      ep.m_Totales = null;
      if (m_Totales != null) ep.m_Totales = (Totales_Resg)m_Totales.Clone();
      return ep;
    }

    protected override string TargetNamespace
    {
      get
      {
        return StringTable.Get(1830);
      }
    }

    [ElementInfoSeqClsMnd(@"IdDoc", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(IdDoc_Resg), true)]
    public IdDoc_Resg IdDoc
    {
      get
      {
        return m_IdDoc;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(189791));
        if (value != null) base.SetElementName(value, StringTable.Get(189791));
        m_IdDoc = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Emisor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Emisor), true)]
    public Emisor Emisor
    {
      get
      {
        return m_Emisor;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(555));
        if (value != null) base.SetElementName(value, StringTable.Get(555));
        m_Emisor = value;
      }

    }

    [ElementInfoSeqClsOpt(@"Receptor", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Receptor_Resg))]
    public Receptor_Resg Receptor
    {
      get
      {
        return m_Receptor;
      }
      // Clearing to null skips renaming. A non-null Receptor_Resg gets the entry 189802 name
      // before it is stored.
      set
      {
        if (value == null) { m_Receptor = null;  return; }
        base.SetElementName(value, StringTable.Get(189802));
        m_Receptor = value;
      }

    }

    [ElementInfoSeqClsMnd(@"Totales", @"http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.Element, typeof(Totales_Resg), true)]
    public Totales_Resg Totales
    {
      get
      {
        return m_Totales;
      }
      set
      {
        base.Throw_IfPropertyIsNull(value, StringTable.Get(1697));
        if (value != null) base.SetElementName(value, StringTable.Get(1697));
        m_Totales = value;
      }

    }
    public override string Namespace
    {
      get { return StringTable.Get(1830); }
    }
    /// <summary>
    /// Returns the header itself as its XmlObjectBase.
    /// </summary>
    public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
    {
      return this;
    }
  }
}
