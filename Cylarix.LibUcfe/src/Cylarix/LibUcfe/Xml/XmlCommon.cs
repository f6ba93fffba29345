/*
 * Five kinds of XML element in one namespace are mapped onto mutable objects: RetPerc_Resg,
 * RetPerc, STI_Item, the three SubDescuento variants and SubRecargo. Each class derives from
 * XmlCommonBase, and its property attributes declare element order, whitespace rule, conversion
 * and value limits. Each constructor stores an element name and then calls Init, which resets the
 * parse counter and every field to a default. Setters pass values to CheckElementRestriction under
 * the element's position index before storing them. Optional elements pair a value field with a
 * validity flag; their getters throw until a value has been assigned.
 */
using CaeRanges;
using LiquidTechnologies.Runtime.Net40;
using static LiquidTechnologies.Runtime.Net40.Conversions;
using static LiquidTechnologies.Runtime.Net40.WhitespaceUtils;
namespace Cylarix.LibUcfe.Xml
{
    /// <summary>
    /// Maps a sequence element named RetPerc_Resg, which has five child elements in a fixed order:
    /// CodRet, Tasa, MntSujetoaRet, InfoAdicionalRet and ValRetPerc. Of these, only Tasa and
    /// InfoAdicionalRet are optional.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,
      XmlObjectBase.XmlElementType.Element, "RetPerc_Resg", "http://cfe.dgi.gub.uy",
      true, false, ConversionType.None, null, false)]
    public class RetPerc_Resg : XmlCommonBase
    {
        /// <summary>
        /// Uses the fixed element name. Init runs after the name is set, so every field holds its
        /// default before any caller can touch the object.
        /// </summary>
        public RetPerc_Resg()
        {
            _elementName = "RetPerc_Resg";
            Init();
        }

        /// <summary>
        /// Lets the same content model be written under a different element name; the name is taken
        /// as given, with no check.
        /// </summary>
        public RetPerc_Resg(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        /// <summary>
        /// Fields are written directly, so no restriction check runs here. Both optional flags
        /// start false, so reading Tasa or InfoAdicionalRet on a fresh object throws
        /// LtInvalidStateException. Strings start as empty, not null.
        /// </summary>
        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_CodRet = "";
            m_Tasa = 0;
            m_IsValidTasa = false;
            m_MntSujetoaRet = 0;
            m_InfoAdicionalRet = "";
            m_IsValidInfoAdicionalRet = false;
            m_ValRetPerc = 0;
        }

        /// <summary>
        /// The constructor runs Init on the copy first, and each field, including both validity
        /// flags, is then overwritten, so optional elements keep their set or unset state.
        /// ParseState is not copied; the copy's element counter stays at the 0 that Init gave it.
        /// </summary>
        public override object Clone()
        {
            var retPerc = new RetPerc_Resg(_elementName);
            retPerc.m_CodRet = m_CodRet;
            retPerc.m_Tasa = m_Tasa;
            retPerc.m_IsValidTasa = m_IsValidTasa;
            retPerc.m_MntSujetoaRet = m_MntSujetoaRet;
            retPerc.m_InfoAdicionalRet = m_InfoAdicionalRet;
            retPerc.m_IsValidInfoAdicionalRet = m_IsValidInfoAdicionalRet;
            retPerc.m_ValRetPerc = m_ValRetPerc;
            return retPerc;
        }

        /// <summary>
        /// Gives the same namespace as the Namespace property at the end of the class.
        /// </summary>
        protected override string TargetNamespace => "http://cfe.dgi.gub.uy";

        /// <summary>
        /// Mandatory element under index 0, with no validity flag; its value is always readable and
        /// starts as an empty string.
        /// </summary>
        [ElementInfoSeqPrimMnd("CodRet", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToStringCh1, null, WhitespaceRule.Preserve,
            "", "-1", "8", "", "", "", "", "-1")]
        public string CodRet
        {
            get { return m_CodRet; }
            set
            {
                // Preserve runs before the check, so the value that is checked is exactly the one
                // that is stored.
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(0, value);
                m_CodRet = value;
            }
        }

        /// <summary>
        /// Optional element. The attribute names IsValidTasa as its flag and declares the range
        /// -999.999 to 999.999.
        /// </summary>
        [ElementInfoSeqPrimOpt("Tasa", "http://cfe.dgi.gub.uy", "IsValidTasa", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null, WhitespaceRule.Collapse,
            "", "-1", "-1", "-999.999", "999.999", "", "", "-1")]
        public decimal Tasa
        {
            get
            {
                // Callers must test IsValidTasa before reading, or this getter throws
                // LtInvalidStateException.
                if (!m_IsValidTasa)
                {
                    throw new LtInvalidStateException("Tasa");
                }

                return m_Tasa;
            }
            set
            {
                // The flag is set only after the check returns, so a value rejected by the check
                // leaves both the flag and the old value untouched.
                CheckElementRestriction(1, value);
                m_IsValidTasa = true;
                m_Tasa = value;
            }
        }

        /// <summary>
        /// Only a change of state does anything. Example: with the flag true, assigning false calls
        /// the Tasa setter with 0, which sets the flag to true and the value to 0. The next line
        /// then sets the flag to false, so later reads throw. Assigning true to an unset flag
        /// leaves Tasa at 0.
        /// </summary>
        public bool IsValidTasa
        {
            get { return m_IsValidTasa; }
            set
            {
                if (value != m_IsValidTasa)
                {
                    // Routing through the setter works here because 0 lies inside the declared
                    // range of -999.999 to 999.999.
                    Tasa = 0;
                    m_IsValidTasa = value;
                }
            }
        }

        /// <summary>
        /// Mandatory element under index 2, declared from 0.00 to 999999999999999.99, so negative
        /// amounts fall outside its range.
        /// </summary>
        [ElementInfoSeqPrimMnd("MntSujetoaRet", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null, WhitespaceRule.Collapse,
            "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
        public decimal MntSujetoaRet
        {
            get { return m_MntSujetoaRet; }
            set
            {
                CheckElementRestriction(2, value);
                m_MntSujetoaRet = value;
            }
        }

        /// <summary>
        /// Optional string element under index 3, whose flag is IsValidInfoAdicionalRet. The
        /// attribute carries the limits 0 and 150.
        /// </summary>
        [ElementInfoSeqPrimOpt("InfoAdicionalRet", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalRet", null,
            ConversionType.StringToStringCh1, null, WhitespaceRule.Preserve,
            "", "0", "150", "", "", "", "", "-1")]
        public string InfoAdicionalRet
        {
            get
            {
                if (!m_IsValidInfoAdicionalRet)
                {
                    throw new LtInvalidStateException("InfoAdicionalRet");
                }

                return m_InfoAdicionalRet;
            }
            set
            {
                // The restriction check sees the value as given, and Preserve is applied only
                // afterwards, before the value is stored.
                CheckElementRestriction(3, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidInfoAdicionalRet = true;
                m_InfoAdicionalRet = value;
            }
        }

        /// <summary>
        /// Same toggle pattern as IsValidTasa. Clearing the flag first stores an empty string
        /// through the setter, so a later re-enable exposes "" rather than the old text.
        /// </summary>
        public bool IsValidInfoAdicionalRet
        {
            get { return m_IsValidInfoAdicionalRet; }
            set
            {
                if (value != m_IsValidInfoAdicionalRet)
                {
                    InfoAdicionalRet = "";
                    m_IsValidInfoAdicionalRet = value;
                }
            }
        }

        /// <summary>
        /// Mandatory element under index 4, which is the last in the sequence. It has the same 0.00
        /// to 999999999999999.99 range as MntSujetoaRet.
        /// </summary>
        [ElementInfoSeqPrimMnd("ValRetPerc", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null,
            WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99",
            "", "", "-1")]
        public decimal ValRetPerc
        {
            get { return m_ValRetPerc; }
            set
            {
                CheckElementRestriction(4, value);
                m_ValRetPerc = value;
            }
        }

        /// <summary>
        /// GetBase returns the instance itself, since the element object and its base are the same
        /// object.
        /// </summary>
        public override string Namespace => "http://cfe.dgi.gub.uy";
        public override XmlObjectBase GetBase() => this;

        /// <summary>
        /// Each optional element has a flag field next to its value field, and the flag, not the
        /// value, decides whether the element is present.
        /// </summary>
        protected string m_CodRet;
        protected bool m_IsValidTasa;
        protected decimal m_Tasa;
        protected decimal m_MntSujetoaRet;
        protected bool m_IsValidInfoAdicionalRet;
        protected string m_InfoAdicionalRet;
        protected decimal m_ValRetPerc;
    }

    /// <summary>
    /// Same five children as RetPerc_Resg, except that MntSujetoaRet is optional here and has its
    /// own validity flag. Three of its elements are optional in all: Tasa, MntSujetoaRet and
    /// InfoAdicionalRet.
    /// </summary>
    public class RetPerc : XmlCommonBase
    {
        public RetPerc()
        {
            _elementName = "RetPerc";
            Init();
        }

        public RetPerc(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        /// <summary>
        /// Also resets m_IsValidMntSujetoaRet to false, so MntSujetoaRet must be assigned before
        /// its getter can be read.
        /// </summary>
        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_CodRet = "";
            m_Tasa = 0;
            m_IsValidTasa = false;
            m_MntSujetoaRet = 0;
            m_IsValidMntSujetoaRet = false;
            m_InfoAdicionalRet = "";
            m_IsValidInfoAdicionalRet = false;
            m_ValRetPerc = 0;
        }

        /// <summary>
        /// Copies the extra MntSujetoaRet flag as well, so the clone reports the same presence for
        /// all three optional elements.
        /// </summary>
        public override object Clone()
        {
            var retPerc = new RetPerc(_elementName);
            retPerc.m_CodRet = m_CodRet;
            retPerc.m_Tasa = m_Tasa;
            retPerc.m_IsValidTasa = m_IsValidTasa;
            retPerc.m_MntSujetoaRet = m_MntSujetoaRet;
            retPerc.m_IsValidMntSujetoaRet = m_IsValidMntSujetoaRet;
            retPerc.m_InfoAdicionalRet = m_InfoAdicionalRet;
            retPerc.m_IsValidInfoAdicionalRet = m_IsValidInfoAdicionalRet;
            retPerc.m_ValRetPerc = m_ValRetPerc;
            return retPerc;
        }

        protected override string TargetNamespace => "http://cfe.dgi.gub.uy";

        [ElementInfoSeqPrimMnd("CodRet", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToStringCh1, null, WhitespaceRule.Preserve,
            "", "-1", "8", "", "", "", "", "-1")]
        public string CodRet
        {
            get { return m_CodRet; }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(0, value);
                m_CodRet = value;
            }
        }

        [ElementInfoSeqPrimOpt("Tasa", "http://cfe.dgi.gub.uy", "IsValidTasa", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null, WhitespaceRule.Collapse,
            "", "-1", "-1", "-999.999", "999.999", "", "", "-1")]
        public decimal Tasa
        {
            get
            {
                if (!m_IsValidTasa)
                {
                    throw new LtInvalidStateException("Tasa");
                }

                return m_Tasa;
            }
            set
            {
                CheckElementRestriction(1, value);
                m_IsValidTasa = true;
                m_Tasa = value;
            }
        }

        public bool IsValidTasa
        {
            get { return m_IsValidTasa; }
            set
            {
                if (value != m_IsValidTasa)
                {
                    Tasa = 0;
                    m_IsValidTasa = value;
                }
            }
        }

        /// <summary>
        /// Same range and index as in RetPerc_Resg; the element simply gains the
        /// IsValidMntSujetoaRet flag.
        /// </summary>
        [ElementInfoSeqPrimOpt("MntSujetoaRet", "http://cfe.dgi.gub.uy", "IsValidMntSujetoaRet", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null, WhitespaceRule.Collapse,
            "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
        public decimal MntSujetoaRet
        {
            get
            {
                if (!m_IsValidMntSujetoaRet)
                {
                    throw new LtInvalidStateException("MntSujetoaRet");
                }

                return m_MntSujetoaRet;
            }
            set
            {
                CheckElementRestriction(2, value);
                m_IsValidMntSujetoaRet = true;
                m_MntSujetoaRet = value;
            }
        }

        /// <summary>
        /// Clearing the flag calls MntSujetoaRet with 0, which equals the declared minimum of 0.00
        /// and so passes the check. The flag is then overwritten with the requested value.
        /// </summary>
        public bool IsValidMntSujetoaRet
        {
            get { return m_IsValidMntSujetoaRet; }
            set
            {
                if (value != m_IsValidMntSujetoaRet)
                {
                    MntSujetoaRet = 0;
                    m_IsValidMntSujetoaRet = value;
                }
            }
        }

        [ElementInfoSeqPrimOpt("InfoAdicionalRet", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalRet", null,
            ConversionType.StringToStringCh1, null, WhitespaceRule.Preserve,
            "", "0", "150", "", "", "", "", "-1")]
        public string InfoAdicionalRet
        {
            get
            {
                if (!m_IsValidInfoAdicionalRet)
                {
                    throw new LtInvalidStateException("InfoAdicionalRet");
                }

                return m_InfoAdicionalRet;
            }
            set
            {
                CheckElementRestriction(3, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidInfoAdicionalRet = true;
                m_InfoAdicionalRet = value;
            }
        }

        public bool IsValidInfoAdicionalRet
        {
            get { return m_IsValidInfoAdicionalRet; }
            set
            {
                if (value != m_IsValidInfoAdicionalRet)
                {
                    InfoAdicionalRet = "";
                    m_IsValidInfoAdicionalRet = value;
                }
            }
        }

        /// <summary>
        /// Stays mandatory here, so its getter never throws and it reads 0 after Init.
        /// </summary>
        [ElementInfoSeqPrimMnd("ValRetPerc", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null,
            WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99",
            "", "", "-1")]
        public decimal ValRetPerc
        {
            get { return m_ValRetPerc; }
            set
            {
                CheckElementRestriction(4, value);
                m_ValRetPerc = value;
            }
        }

        public override string Namespace => "http://cfe.dgi.gub.uy";
        public override XmlObjectBase GetBase() => this;

        protected string m_CodRet;
        protected bool m_IsValidTasa;
        protected decimal m_Tasa;
        protected bool m_IsValidMntSujetoaRet;
        protected decimal m_MntSujetoaRet;
        protected bool m_IsValidInfoAdicionalRet;
        protected string m_InfoAdicionalRet;
        protected decimal m_ValRetPerc;
    }

    /// <summary>
    /// Maps a sequence element with four children: NroSTI, GlosaSTI, OrdenSTI (optional) and
    /// ValSubtotSTI.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,
      XmlObjectBase.XmlElementType.Element, "STI_Item", "http://cfe.dgi.gub.uy",
      true, false, ConversionType.None, null, false)]
    public class STI_Item : XmlCommonBase
    {
        public STI_Item()
        {
            _elementName = "STI_Item";
            Init();
        }

        public STI_Item(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        /// <summary>
        /// Because Init bypasses the setters, NroSTI starts at 0 even though its declared range
        /// begins at 1.
        /// </summary>
        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_NroSTI = (BigInteger)0;
            m_GlosaSTI = "";
            m_OrdenSTI = (BigInteger)0;
            m_IsValidOrdenSTI = false;
            m_ValSubtotSTI = 0;
        }

        /// <summary>
        /// Copies both BigInteger fields and the OrdenSTI flag into a new instance that carries the
        /// same element name.
        /// </summary>
        public override object Clone()
        {
            var stIItem = new STI_Item(_elementName);
            stIItem.m_NroSTI = m_NroSTI;
            stIItem.m_GlosaSTI = m_GlosaSTI;
            stIItem.m_OrdenSTI = m_OrdenSTI;
            stIItem.m_IsValidOrdenSTI = m_IsValidOrdenSTI;
            stIItem.m_ValSubtotSTI = m_ValSubtotSTI;
            return stIItem;
        }

        protected override string TargetNamespace => "http://cfe.dgi.gub.uy";

        /// <summary>
        /// Declared range 1 to 20; whitespace is collapsed when this element is converted from text
        /// to BigInteger.
        /// </summary>
        [ElementInfoSeqPrimMnd("NroSTI", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigInteger, null, WhitespaceRule.Collapse,
            "", "-1", "-1", "1", "20", "", "", "-1")]
        public BigInteger NroSTI
        {
            get { return m_NroSTI; }
            set
            {
                CheckElementRestriction(0, value);
                m_NroSTI = value;
            }
        }

        /// <summary>
        /// Mandatory string element under index 1, with the limit 100 declared in its attribute. As
        /// with CodRet, Preserve runs before the check.
        /// </summary>
        [ElementInfoSeqPrimMnd("GlosaSTI", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToStringCh1, null, WhitespaceRule.Preserve,
            "", "-1", "100", "", "", "", "", "-1")]
        public string GlosaSTI
        {
            get { return m_GlosaSTI; }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(1, value);
                m_GlosaSTI = value;
            }
        }

        /// <summary>
        /// Optional element declared from 1 to 99. Its toggle below writes the field directly
        /// rather than calling this setter.
        /// </summary>
        [ElementInfoSeqPrimOpt("OrdenSTI", "http://cfe.dgi.gub.uy", "IsValidOrdenSTI", null,
            ConversionType.StringToBigInteger, null, WhitespaceRule.Collapse,
            "", "-1", "-1", "1", "99", "", "", "-1")]
        public BigInteger OrdenSTI
        {
            get
            {
                // Reading OrdenSTI while its flag is false throws LtInvalidStateException, so
                // callers must check IsValidOrdenSTI first.
                if (!m_IsValidOrdenSTI)
                {
                    throw new LtInvalidStateException("OrdenSTI");
                }

                return m_OrdenSTI;
            }
            set
            {
                CheckElementRestriction(2, value);
                m_IsValidOrdenSTI = true;
                m_OrdenSTI = value;
            }
        }

        public bool IsValidOrdenSTI
        {
            get { return m_IsValidOrdenSTI; }
            set
            {
                if (value != m_IsValidOrdenSTI)
                {
                    // Zero is written to the field directly, as the OrdenSTI restriction declares
                    // a minimum of 1; the flag is then assigned.
                    m_OrdenSTI = (BigInteger)0;
                    m_IsValidOrdenSTI = value;
                }
            }
        }

        /// <summary>
        /// Unlike the RetPerc amounts, this range is symmetric and so allows negative subtotals
        /// down to -999999999999999.99.
        /// </summary>
        [ElementInfoSeqPrimMnd("ValSubtotSTI", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null,
            WhitespaceRule.Collapse, "", "-1", "-1",
            "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal ValSubtotSTI
        {
            get { return m_ValSubtotSTI; }
            set
            {
                CheckElementRestriction(3, value);
                m_ValSubtotSTI = value;
            }
        }

        public override string Namespace => "http://cfe.dgi.gub.uy";
        public override XmlObjectBase GetBase() => this;

        protected BigInteger m_NroSTI;
        protected string m_GlosaSTI;
        protected bool m_IsValidOrdenSTI;
        protected BigInteger m_OrdenSTI;
        protected decimal m_ValSubtotSTI;
    }

    /// <summary>
    /// Maps a two-child sequence made of an enumerated type element and a decimal value.
    /// SubDescuentoA and SubDescuentoB share its element name and differ only in their enum type.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,
      XmlObjectBase.XmlElementType.Element, "SubDescuento", "http://cfe.dgi.gub.uy",
      true, false, ConversionType.None, null, false)]
    public class SubDescuento : XmlCommonBase
    {
        public SubDescuento()
        {
            _elementName = "SubDescuento";
            Init();
        }

        public SubDescuento(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        /// <summary>
        /// n1 is the enum default, so DescTipo always holds a value and never needs a validity
        /// flag.
        /// </summary>
        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_DescTipo = Enumerations.SubDescuento_DescTipo.n1;
            m_DescVal = 0;
        }

        public override object Clone()
        {
            var subDescuento = new SubDescuento(_elementName);
            subDescuento.m_DescTipo = m_DescTipo;
            subDescuento.m_DescVal = m_DescVal;
            return subDescuento;
        }

        protected override string TargetNamespace => "http://cfe.dgi.gub.uy";

        /// <summary>
        /// Text conversion uses the named FromString and ToString methods on Enumerations. The
        /// setter performs no restriction check, since any enum member is accepted.
        /// </summary>
        [ElementInfoSeqEnumMnd("DescTipo", "http://cfe.dgi.gub.uy", null,
            typeof(Enumerations), "SubDescuento_DescTipoFromString", "SubDescuento_DescTipoToString")]
        public Enumerations.SubDescuento_DescTipo DescTipo
        {
            get { return m_DescTipo; }
            set
            {
                m_DescTipo = value;
            }
        }

        /// <summary>
        /// The check uses index 1 because DescTipo occupies position 0, even though DescTipo itself
        /// runs no check.
        /// </summary>
        [ElementInfoSeqPrimMnd("DescVal", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null,
            WhitespaceRule.Collapse, "", "-1", "-1",
            "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal DescVal
        {
            get { return m_DescVal; }
            set
            {
                CheckElementRestriction(1, value);
                m_DescVal = value;
            }
        }

        public override string Namespace => "http://cfe.dgi.gub.uy";
        public override XmlObjectBase GetBase() => this;

        protected Enumerations.SubDescuento_DescTipo m_DescTipo;
        protected decimal m_DescVal;
    }

    /// <summary>
    /// Same element name and layout as SubDescuento, but typed with SubDescuentoA_DescTipo, so
    /// values of the two enum types cannot be mixed.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,
      XmlObjectBase.XmlElementType.Element, "SubDescuento", "http://cfe.dgi.gub.uy",
      true, false, ConversionType.None, null, false)]
    public class SubDescuentoA : XmlCommonBase
    {
        public SubDescuentoA()
        {
            _elementName = "SubDescuento";
            Init();
        }

        public SubDescuentoA(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_DescTipo = Enumerations.SubDescuentoA_DescTipo.n1;
            m_DescVal = 0;
        }

        public override object Clone()
        {
            var subDescuentoA = new SubDescuentoA(_elementName);
            subDescuentoA.m_DescTipo = m_DescTipo;
            subDescuentoA.m_DescVal = m_DescVal;
            return subDescuentoA;
        }

        protected override string TargetNamespace => "http://cfe.dgi.gub.uy";

        [ElementInfoSeqEnumMnd("DescTipo", "http://cfe.dgi.gub.uy", null,
            typeof(Enumerations), "SubDescuentoA_DescTipoFromString", "SubDescuentoA_DescTipoToString")]
        public Enumerations.SubDescuentoA_DescTipo DescTipo
        {
            get { return m_DescTipo; }
            set
            {
                m_DescTipo = value;
            }
        }

        [ElementInfoSeqPrimMnd("DescVal", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null,
            WhitespaceRule.Collapse, "", "-1", "-1",
            "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal DescVal
        {
            get { return m_DescVal; }
            set
            {
                CheckElementRestriction(1, value);
                m_DescVal = value;
            }
        }

        public override string Namespace => "http://cfe.dgi.gub.uy";
        public override XmlObjectBase GetBase() => this;

        protected Enumerations.SubDescuentoA_DescTipo m_DescTipo;
        protected decimal m_DescVal;
    }

    /// <summary>
    /// Third variant with the same element name, using SubDescuentoB_DescTipo.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,
      XmlObjectBase.XmlElementType.Element, "SubDescuento", "http://cfe.dgi.gub.uy",
      true, false, ConversionType.None, null, false)]
    public class SubDescuentoB : XmlCommonBase
    {
        public SubDescuentoB()
        {
            _elementName = "SubDescuento";
            Init();
        }

        public SubDescuentoB(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_DescTipo = Enumerations.SubDescuentoB_DescTipo.n1;
            m_DescVal = 0;
        }

        public override object Clone()
        {
            var subDescuentoB = new SubDescuentoB(_elementName);
            subDescuentoB.m_DescTipo = m_DescTipo;
            subDescuentoB.m_DescVal = m_DescVal;
            return subDescuentoB;
        }

        protected override string TargetNamespace => "http://cfe.dgi.gub.uy";

        [ElementInfoSeqEnumMnd("DescTipo", "http://cfe.dgi.gub.uy", null,
            typeof(Enumerations), "SubDescuentoB_DescTipoFromString", "SubDescuentoB_DescTipoToString")]
        public Enumerations.SubDescuentoB_DescTipo DescTipo
        {
            get { return m_DescTipo; }
            set
            {
                m_DescTipo = value;
            }
        }

        [ElementInfoSeqPrimMnd("DescVal", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null,
            WhitespaceRule.Collapse, "", "-1", "-1",
            "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal DescVal
        {
            get { return m_DescVal; }
            set
            {
                CheckElementRestriction(1, value);
                m_DescVal = value;
            }
        }

        public override string Namespace => "http://cfe.dgi.gub.uy";
        public override XmlObjectBase GetBase() => this;

        protected Enumerations.SubDescuentoB_DescTipo m_DescTipo;
        protected decimal m_DescVal;
    }

    /// <summary>
    /// Maps a two-child sequence, RecargoTipo followed by RecargoVal, with the same structure as
    /// SubDescuento.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence,
      XmlObjectBase.XmlElementType.Element, "SubRecargo", "http://cfe.dgi.gub.uy",
      true, false, ConversionType.None, null, false)]
    public class SubRecargo : XmlCommonBase
    {
        public SubRecargo()
        {
            _elementName = "SubRecargo";
            Init();
        }

        public SubRecargo(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        /// <summary>
        /// Sets RecargoTipo to n1 and RecargoVal to 0 without running any checks, so both start
        /// readable.
        /// </summary>
        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_RecargoTipo = Enumerations.SubRecargo_RecargoTipo.n1;
            m_RecargoVal = 0;
        }

        public override object Clone()
        {
            var subRecargo = new SubRecargo(_elementName);
            subRecargo.m_RecargoTipo = m_RecargoTipo;
            subRecargo.m_RecargoVal = m_RecargoVal;
            return subRecargo;
        }

        protected override string TargetNamespace => "http://cfe.dgi.gub.uy";

        /// <summary>
        /// Converted through the SubRecargo_RecargoTipo methods named on Enumerations, and stored
        /// without any check.
        /// </summary>
        [ElementInfoSeqEnumMnd("RecargoTipo", "http://cfe.dgi.gub.uy", null,
            typeof(Enumerations), "SubRecargo_RecargoTipoFromString", "SubRecargo_RecargoTipoToString")]
        public Enumerations.SubRecargo_RecargoTipo RecargoTipo
        {
            get { return m_RecargoTipo; }
            set
            {
                m_RecargoTipo = value;
            }
        }

        /// <summary>
        /// Checked under index 1, because RecargoTipo holds position 0. The value may be negative,
        /// down to -999999999999999.99.
        /// </summary>
        [ElementInfoSeqPrimMnd("RecargoVal", "http://cfe.dgi.gub.uy", null,
            ConversionType.StringToBigDecimalWithMaxFractionDigits, null,
            WhitespaceRule.Collapse, "", "-1", "-1",
            "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal RecargoVal
        {
            get { return m_RecargoVal; }
            set
            {
                CheckElementRestriction(1, value);
                m_RecargoVal = value;
            }
        }

        public override string Namespace => "http://cfe.dgi.gub.uy";
        public override XmlObjectBase GetBase() => this;

        /// <summary>
        /// Neither element is optional, so this class has no validity flags.
        /// </summary>
        protected Enumerations.SubRecargo_RecargoTipo m_RecargoTipo;
        protected decimal m_RecargoVal;
    }

}
