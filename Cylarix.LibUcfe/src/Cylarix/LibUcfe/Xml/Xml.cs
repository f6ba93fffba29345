/*
 * Maps the elements of one XML namespace onto objects built on the LiquidTechnologies runtime.
 * CAEDataType holds four mandatory values and two optional ones, CFE holds at most one of seven
 * child documents at a time, and the four CodItem classes each hold a code type and a code.
 * Attributes on each property give the runtime the element name, namespace, conversion and
 * whitespace rule, and most primitive setters call CheckElementRestriction before storing. Every
 * constructor sets _elementName and then calls Init, which resets
 * CaeRanges.ParseState.ElementCounter to 0 and restores each field's default, so building any of
 * these objects also resets that counter. Optional values pair with an IsValid flag that their
 * getters check, and Clone builds a new instance under the same element name.
 */
namespace Cylarix.LibUcfe.Xml
{
    using System;
    using System.Linq;
    using System.Xml;
    using LiquidTechnologies.Runtime.Net40;
    using ConversionType = LiquidTechnologies.Runtime.Net40.Conversions.ConversionType;
    using WhitespaceRule = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule;

    /// <summary>
    /// Holds four mandatory elements (CAE_ID, DNro, HNro, FecVenc) and two optional ones
    /// (CAEEspecial, CausalCAEEsp), each optional one tracked by its own presence flag.
    /// </summary>
    [XmlObjectInfoAttribute(XmlObjectBase.XmlElementGroupType.None, XmlObjectBase.XmlElementType.None, "CAEDataType",
        "http://cfe.dgi.gub.uy", true, false, ConversionType.None, null, false)]
    public class CAEDataType : XmlCommonBase
    {
        protected BigInteger m_CAE_ID;

        protected BigInteger m_DNro;

        protected BigInteger m_HNro;

        protected XmlDateTime m_FecVenc;

        protected Enumerations.CAEDataType_CAEEspecial m_CAEEspecial;

        /// <summary>
        /// Presence flag for CAEEspecial; it is false after Init, so reading CAEEspecial before
        /// anything assigns it throws LtInvalidStateException.
        /// </summary>
        protected bool m_IsValidCAEEspecial;

        /// <summary>
        /// Presence flag for CausalCAEEsp, named in that property's attribute so the runtime can
        /// tell whether the element exists.
        /// </summary>
        protected bool m_IsValidCausalCAEEsp;

        protected BigInteger m_CausalCAEEsp;

        public CAEDataType()
        {
            // Default element name is the namespace followed by a space and the local name; Clone
            // passes whatever name is held here to the new copy.
            _elementName = "http://cfe.dgi.gub.uy CAEData";
            Init();
        }

        /// <summary>
        /// Lets a caller give this type a different element name; the string is stored as given and
        /// Init then resets all values.
        /// </summary>
        public CAEDataType(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override string TargetNamespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [ElementInfoSeqPrimMndAttribute("CAE_ID", "http://cfe.dgi.gub.uy", null, ConversionType.Integer, null,
            WhitespaceRule.Collapse, "", "-1", "-1", "", "", "", "", "-1")]
        public BigInteger CAE_ID
        {
            get { return m_CAE_ID; }
            set
            {
                // The check runs before the assignment, so if it throws, m_CAE_ID keeps its old
                // value; the indices passed in this class follow declaration order, 0 to 3 and
                // then 5.
                CheckElementRestriction(0, value);
                m_CAE_ID = value;
            }
        }

        [ElementInfoSeqPrimMndAttribute("DNro", "http://cfe.dgi.gub.uy", null, ConversionType.Integer, null,
            WhitespaceRule.Collapse, "", "-1", "-1", "1", "", "", "", "-1")]
        public BigInteger DNro
        {
            get { return m_DNro; }
            set
            {
                CheckElementRestriction(1, value);
                m_DNro = value;
            }
        }

        [ElementInfoSeqPrimMndAttribute("HNro", "http://cfe.dgi.gub.uy", null, ConversionType.Integer, null,
            WhitespaceRule.Collapse, "", "-1", "-1", "1", "", "", "", "-1")]
        public BigInteger HNro
        {
            get { return m_HNro; }
            set
            {
                CheckElementRestriction(2, value);
                m_HNro = value;
            }
        }

        [ElementInfoSeqPrimMndAttribute("FecVenc", "http://cfe.dgi.gub.uy", null, ConversionType.Date, null,
            WhitespaceRule.Collapse, "", "-1", "-1", "", "", "", "", "-1")]
        public XmlDateTime FecVenc
        {
            // Returns the held XmlDateTime object itself, so changes a caller makes to it change
            // this instance.
            get { return m_FecVenc; }
            set
            {
                CheckElementRestriction(3, value);
                // Copies the date into the existing object instead of replacing it, keeping the
                // Date type that Init gave m_FecVenc.
                m_FecVenc.SetDateTime(value, m_FecVenc.Type);
            }
        }

        [ElementInfoSeqEnumOptAttribute("CAEEspecial", "http://cfe.dgi.gub.uy", "IsValidCAEEspecial", null,
            typeof (Enumerations), "CAEDataType_CAEEspecialFromString", "CAEDataType_CAEEspecialToString")]
        public Enumerations.CAEDataType_CAEEspecial CAEEspecial
        {
            // Reading an absent optional element throws rather than returning the default n1
            // stored in the field.
            get
            {
                if (!m_IsValidCAEEspecial)
                {
                    throw new LtInvalidStateException("Attempt to read from optional element that is not present");
                }

                return m_CAEEspecial;
            }
            set
            {
                // Assigning any value marks the element present; no restriction check runs here,
                // which is why index 4 never reaches CheckElementRestriction.
                m_CAEEspecial = value;
                m_IsValidCAEEspecial = true;
            }
        }

        public bool IsValidCAEEspecial
        {
            get { return m_IsValidCAEEspecial; }
            set
            {
                // Only a real change does anything: the value is reset to n1 through the property,
                // which sets the flag to true, and the next line then puts the flag at the
                // requested state. Setting true on an absent element gives a present n1; setting
                // false drops the element and leaves n1 behind.
                if (value != m_IsValidCAEEspecial)
                {
                    CAEEspecial = Enumerations.CAEDataType_CAEEspecial.n1;
                    m_IsValidCAEEspecial = value;
                }
            }
        }

        [ElementInfoSeqPrimOptAttribute("CausalCAEEsp", "http://cfe.dgi.gub.uy", "IsValidCausalCAEEsp", null,
            ConversionType.Integer, null, WhitespaceRule.Collapse, "", "-1", "-1", "", "", "", "", "-1")]
        public BigInteger CausalCAEEsp
        {
            get
            {
                if (!m_IsValidCausalCAEEsp)
                {
                    throw new LtInvalidStateException("Attempt to read from optional element that is not present");
                }

                return m_CausalCAEEsp;
            }
            set
            {
                // The check comes first, so if it throws, neither the flag nor the stored value
                // changes.
                CheckElementRestriction(5, value);
                m_IsValidCausalCAEEsp = true;
                m_CausalCAEEsp = value;
            }
        }

        public bool IsValidCausalCAEEsp
        {
            get { return m_IsValidCausalCAEEsp; }
            set
            {
                if (value != m_IsValidCausalCAEEsp)
                {
                    // Going through the setter runs CheckElementRestriction(5, 0) and forces the
                    // flag to true; the next line then overwrites the flag, so turning presence on
                    // yields 0 and turning it off stores 0 as well.
                    CausalCAEEsp = 0;
                    m_IsValidCausalCAEEsp = value;
                }
            }
        }

        protected override void Init()
        {
            // Runs from every constructor, so creating any instance sets this counter back to 0.
            CaeRanges.ParseState.ElementCounter = 0;
            m_CAE_ID = 0;
            m_DNro = 0;
            m_HNro = 0;
            // The Date type chosen here is what the FecVenc setter keeps when it copies new values
            // in.
            m_FecVenc = new XmlDateTime(XmlDateTime.DateType.Date);
            // The enum holds n1 even while the element is absent; only the flag below says whether
            // it counts.
            m_CAEEspecial = Enumerations.CAEDataType_CAEEspecial.n1;
            m_IsValidCAEEspecial = false;
            m_CausalCAEEsp = 0;
            m_IsValidCausalCAEEsp = false;
        }

        public override object Clone()
        {
            // The new instance runs Init first, then every field is overwritten with this object's
            // values, flags included.
            var inst = new CAEDataType(_elementName);
            inst.m_CAE_ID = m_CAE_ID;
            inst.m_DNro = m_DNro;
            inst.m_HNro = m_HNro;
            // The date object is cloned so the copy and the original do not share one mutable
            // XmlDateTime.
            inst.m_FecVenc = (XmlDateTime) m_FecVenc.Clone();
            inst.m_CAEEspecial = m_CAEEspecial;
            inst.m_IsValidCAEEspecial = m_IsValidCAEEspecial;
            inst.m_CausalCAEEsp = m_CausalCAEEsp;
            inst.m_IsValidCausalCAEEsp = m_IsValidCausalCAEEsp;
            return inst;
        }

        public override string Namespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        public override XmlObjectBase GetBase()
        {
            return this;
        }
    } // Public class CAEDataType

    /// <summary>
    /// Holds a choice of seven child documents (ETck, EFact, EFact_Exp, ERem, ERem_Exp, EResg,
    /// EBoleta) plus a fixed version attribute; setting any one of them clears all the others.
    /// </summary>
    public class CFE : XmlCommonBase
    {
        protected string m_Version;
        protected ETck m_ETck;
        protected EFact m_EFact;
        protected EFact_Exp m_EFact_Exp;
        protected ERem m_ERem;
        protected ERem_Exp m_ERem_Exp;
        protected EResg m_EResg;
        protected EBoleta m_EBoleta;
        /// <summary>
        /// Name of the property picked last, or an empty string when no child is set.
        /// </summary>
        protected string _validElement;

        public CFE()
        {
            _elementName = "http://cfe.dgi.gub.uy CFE";
            Init();
        }

        public CFE(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override string TargetNamespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [AttributeInfoPrimitiveAttribute("version", "", ConversionType.String, null, WhitespaceRule.Preserve, null, "",
            "-1", "3", "", "", "", "", "-1")]
        public string Version
        {
            get { return m_Version; }
            set
            {
                // Assigning the value already held does nothing; any other value throws, so
                // Version stays at the value set in Init.
                if (m_Version != value)
                {
                    throw new LtInvalidStateException("Attempt to set a value of " + m_Version.ToString() +
                                                      " to a fixed value attribute");
                }
            }
        }

        [ElementInfoChoiceClsOptAttribute("eTck", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.None, typeof (ETck))]
        public ETck ETck
        {
            get { return m_ETck; }
            set
            {
                // ClearChoice nulls all seven children before this one is stored; for example,
                // setting EFact and then ETck leaves EFact null and ChoiceSelectedElement "ETck".
                // Setting null clears every child and leaves the selection empty.
                ClearChoice(value != null ? "ETck" : "");
                if (value == null)
                {
                    m_ETck = null;
                }
                else
                {
                    // The child's element name is set before the child is stored, so it serializes
                    // under this choice's name.
                    SetElementName(value, "ETck");
                    m_ETck = value;
                }
            }
        }

        [ElementInfoChoiceClsOptAttribute("eFact", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.None, typeof (EFact))]
        public EFact EFact
        {
            get { return m_EFact; }
            set
            {
                ClearChoice(value != null ? "EFact" : "");
                if (value == null)
                {
                    m_EFact = null;
                }
                else
                {
                    SetElementName(value, "EFact");
                    m_EFact = value;
                }
            }
        }

        [ElementInfoChoiceClsOptAttribute("eFact_Exp", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.None,
            typeof (EFact_Exp))]
        public EFact_Exp EFact_Exp
        {
            get { return m_EFact_Exp; }
            set
            {
                // Same pattern as the other children: the selection string is the property name,
                // so it contains "EFact_Exp" and not the lower-case XML element name in the
                // attribute.
                ClearChoice(value != null ? "EFact_Exp" : "");
                if (value == null)
                {
                    m_EFact_Exp = null;
                }
                else
                {
                    SetElementName(value, "EFact_Exp");
                    m_EFact_Exp = value;
                }
            }
        }

        [ElementInfoChoiceClsOptAttribute("eRem", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.None, typeof (ERem))]
        public ERem ERem
        {
            get { return m_ERem; }
            set
            {
                ClearChoice(value != null ? "ERem" : "");
                if (value == null)
                {
                    m_ERem = null;
                }
                else
                {
                    SetElementName(value, "ERem");
                    m_ERem = value;
                }
            }
        }

        [ElementInfoChoiceClsOptAttribute("eRem_Exp", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.None,
            typeof (ERem_Exp))]
        public ERem_Exp ERem_Exp
        {
            get { return m_ERem_Exp; }
            set
            {
                ClearChoice(value != null ? "ERem_Exp" : "");
                if (value == null)
                {
                    m_ERem_Exp = null;
                }
                else
                {
                    SetElementName(value, "ERem_Exp");
                    m_ERem_Exp = value;
                }
            }
        }

        [ElementInfoChoiceClsOptAttribute("eResg", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.None, typeof (EResg))]
        public EResg EResg
        {
            get { return m_EResg; }
            set
            {
                // Assigning null here also drops whichever other child was selected, not only
                // EResg.
                ClearChoice(value != null ? "EResg" : "");
                if (value == null)
                {
                    m_EResg = null;
                }
                else
                {
                    SetElementName(value, "EResg");
                    m_EResg = value;
                }
            }
        }

        [ElementInfoChoiceClsOptAttribute("eBoleta", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.None, typeof(EBoleta))]
        public EBoleta EBoleta
        {
            get { return m_EBoleta; }
            set
            {
                ClearChoice(value != null ? "EBoleta" : "");
                if (value == null)
                {
                    m_EBoleta = null;
                }
                else
                {
                    SetElementName(value, "EBoleta");
                    m_EBoleta = value;
                }
            }
        }

        /// <summary>
        /// Gives the property name recorded by ClearChoice, for example "EBoleta", rather than the
        /// XML element name "eBoleta".
        /// </summary>
        public string ChoiceSelectedElement
        {
            get { return _validElement; }
        }

        protected override void Init()
        {
            CaeRanges.ParseState.ElementCounter = 0;
            // The version string is built once here and the Version setter refuses any other value
            // afterwards.
            m_Version = Conversions.stringFromString("3", WhitespaceRule.Preserve);
            m_ETck = null;
            m_EFact = null;
            m_EFact_Exp = null;
            m_ERem = null;
            m_ERem_Exp = null;
            m_EResg = null;
            m_EBoleta = null;
            _validElement = "";
        }

        /// <summary>
        /// Nulls all seven children and records the given name; the property setters call it first
        /// so at most one child is set at a time.
        /// </summary>
        protected void ClearChoice(string selectedElement)
        {
            m_ETck = null;
            m_EFact = null;
            m_EFact_Exp = null;
            m_ERem = null;
            m_ERem_Exp = null;
            m_EResg = null;
            m_EBoleta = null;
            _validElement = selectedElement;
        }

        /// <summary>
        /// Each non-null child is cloned through XmlObjectBase.Clone and cast back to its own type,
        /// so the copy owns its own child rather than sharing it.
        /// </summary>
        public override object Clone()
        {
            var inst = new CFE(_elementName);
            inst.m_Version = m_Version;
            inst.m_ETck = null;
            if (m_ETck != null)
            {
                inst.m_ETck = (ETck) ((XmlObjectBase) m_ETck).Clone();
            }

            inst.m_EFact = null;
            if (m_EFact != null)
            {
                inst.m_EFact = (EFact) ((XmlObjectBase) m_EFact).Clone();
            }

            inst.m_EFact_Exp = null;
            if (m_EFact_Exp != null)
            {
                inst.m_EFact_Exp = (EFact_Exp) ((XmlObjectBase) m_EFact_Exp).Clone();
            }

            inst.m_ERem = null;
            if (m_ERem != null)
            {
                inst.m_ERem = (ERem) ((XmlObjectBase) m_ERem).Clone();
            }

            inst.m_ERem_Exp = null;
            if (m_ERem_Exp != null)
            {
                inst.m_ERem_Exp = (ERem_Exp) ((XmlObjectBase) m_ERem_Exp).Clone();
            }

            inst.m_EResg = null;
            if (m_EResg != null)
            {
                inst.m_EResg = (EResg) ((XmlObjectBase) m_EResg).Clone();
            }

            inst.m_EBoleta = null;
            if (m_EBoleta != null)
            {
                inst.m_EBoleta = (EBoleta) ((XmlObjectBase) m_EBoleta).Clone();
            }

            // The selection name is copied as is, so the copy reports the same chosen element as
            // the original.
            inst._validElement = _validElement;
            return inst;
        }

        public override string Namespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        public override XmlObjectBase GetBase()
        {
            return this;
        }
    } // Public class CFE

    /// <summary>
    /// Holds a code type (TpoCod) and a code (Cod) as two mandatory string elements, both empty
    /// after Init.
    /// </summary>
    public class CodItem : XmlCommonBase
    {
        protected string m_TpoCod;
        protected string m_Cod;

        public CodItem()
        {
            _elementName = "http://cfe.dgi.gub.uy CodItem";
            Init();
        }

        public CodItem(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override string TargetNamespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [ElementInfoSeqPrimMndAttribute("TpoCod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "10", "", "", "", "", "-1")]
        public string TpoCod
        {
            get { return m_TpoCod; }
            set
            {
                // Whitespace handling comes before the check, so CheckElementRestriction sees the
                // string exactly as it will be stored.
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(0, value);
                m_TpoCod = value;
            }
        }

        [ElementInfoSeqPrimMndAttribute("Cod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "35", "", "", "", "", "-1")]
        public string Cod
        {
            get { return m_Cod; }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(1, value);
                m_Cod = value;
            }
        }

        protected override void Init()
        {
            // Like the other Init methods, this resets CaeRanges.ParseState.ElementCounter every
            // time a CodItem is created.
            CaeRanges.ParseState.ElementCounter = 0;
            m_TpoCod = "";
            m_Cod = "";
        }

        public override object Clone()
        {
            // Strings are immutable in .NET, so copying the references is enough for an
            // independent copy.
            var inst = new CodItem(_elementName);
            inst.m_TpoCod = m_TpoCod;
            inst.m_Cod = m_Cod;
            return inst;
        }

        public override string Namespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        public override XmlObjectBase GetBase()
        {
            return this;
        }
    } // Public class CodItem

    /// <summary>
    /// Same members and behavior as CodItem, including the default element name CodItem, so all
    /// four of these classes write the same element unless given another name.
    /// </summary>
    public class CodItemA : XmlCommonBase
    {
        protected string m_TpoCod;
        protected string m_Cod;

        public CodItemA()
        {
            _elementName = "http://cfe.dgi.gub.uy CodItem";
            Init();
        }

        public CodItemA(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override string TargetNamespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [ElementInfoSeqPrimMndAttribute("TpoCod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "10", "", "", "", "", "-1")]
        public string TpoCod
        {
            get { return m_TpoCod; }
            set
            {
                // Whitespace is applied first and the result is checked with index 0 before it
                // replaces m_TpoCod.
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(0, value);
                m_TpoCod = value;
            }
        }

        [ElementInfoSeqPrimMndAttribute("Cod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "35", "", "", "", "", "-1")]
        public string Cod
        {
            get { return m_Cod; }
            set
            {
                // If the check on index 1 throws, m_Cod keeps its previous value.
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(1, value);
                m_Cod = value;
            }
        }

        protected override void Init()
        {
            CaeRanges.ParseState.ElementCounter = 0;
            m_TpoCod = "";
            m_Cod = "";
        }

        public override object Clone()
        {
            var inst = new CodItemA(_elementName);
            inst.m_TpoCod = m_TpoCod;
            inst.m_Cod = m_Cod;
            return inst;
        }

        public override string Namespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        public override XmlObjectBase GetBase()
        {
            return this;
        }
    } // Public class CodItemA

    /// <summary>
    /// Same as CodItem and CodItemA: two string elements, with CodItem as the default element name.
    /// </summary>
    public class CodItemB : XmlCommonBase
    {
        protected string m_TpoCod;
        protected string m_Cod;

        public CodItemB()
        {
            _elementName = "http://cfe.dgi.gub.uy CodItem";
            Init();
        }

        public CodItemB(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override string TargetNamespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [ElementInfoSeqPrimMndAttribute("TpoCod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "10", "", "", "", "", "-1")]
        public string TpoCod
        {
            get { return m_TpoCod; }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(0, value);
                m_TpoCod = value;
            }
        }

        [ElementInfoSeqPrimMndAttribute("Cod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "35", "", "", "", "", "-1")]
        public string Cod
        {
            get { return m_Cod; }
            set
            {
                // Same order as the other CodItem classes: apply whitespace, check, then store.
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(1, value);
                m_Cod = value;
            }
        }

        protected override void Init()
        {
            CaeRanges.ParseState.ElementCounter = 0;
            m_TpoCod = "";
            m_Cod = "";
        }

        public override object Clone()
        {
            var inst = new CodItemB(_elementName);
            inst.m_TpoCod = m_TpoCod;
            inst.m_Cod = m_Cod;
            return inst;
        }

        public override string Namespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        public override XmlObjectBase GetBase()
        {
            return this;
        }
    } // Public class CodItemB

    /// <summary>
    /// Same as the other three CodItem classes, differing only in its type name, which Clone keeps
    /// by building a CodItemC.
    /// </summary>
    public class CodItemC : XmlCommonBase
    {
        protected string m_TpoCod;
        protected string m_Cod;

        public CodItemC()
        {
            _elementName = "http://cfe.dgi.gub.uy CodItem";
            Init();
        }

        public CodItemC(string elementName)
        {
            _elementName = elementName;
            Init();
        }

        protected override string TargetNamespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [ElementInfoSeqPrimMndAttribute("TpoCod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "10", "", "", "", "", "-1")]
        public string TpoCod
        {
            get { return m_TpoCod; }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(0, value);
                m_TpoCod = value;
            }
        }

        [ElementInfoSeqPrimMndAttribute("Cod", "http://cfe.dgi.gub.uy", null, ConversionType.String, null,
            WhitespaceRule.Preserve, "", "-1", "35", "", "", "", "", "-1")]
        public string Cod
        {
            get { return m_Cod; }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(1, value);
                m_Cod = value;
            }
        }

        protected override void Init()
        {
            // Resets the shared counter and empties both codes, as the other CodItem classes do.
            CaeRanges.ParseState.ElementCounter = 0;
            m_TpoCod = "";
            m_Cod = "";
        }

        public override object Clone()
        {
            // The copy keeps this instance's element name, so a CodItemC made with a custom name
            // clones under that same name.
            var inst = new CodItemC(_elementName);
            inst.m_TpoCod = m_TpoCod;
            inst.m_Cod = m_Cod;
            return inst;
        }

        public override string Namespace
        {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        public override XmlObjectBase GetBase()
        {
            return this;
        }
    } // Public class CodItemC
}
