/*
 * Holds one line item of the "Item_Rem" XML complex type. Its element properties are a line
 * number, up to a collection of codes, an optional IndFact, a name, an optional description, a
 * quantity and a unit. It has no price or amount members. The constructors run Init, which sets
 * defaults and clears both validity flags. Optional values are guarded by m_IsValid flags, so
 * their getters throw LtInvalidStateException until a setter raises the flag. Clone copies the
 * fields and clones each code.
 */
namespace Cylarix.LibUcfe.Xml
{
    #pragma warning disable 1591


    [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Model, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.ComplexType, "Item_Rem", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
    public class Item_Rem : XmlCommonBase
    {
        /// <summary>
        /// The type's own name is used as the element name, and it is set before Init runs.
        /// </summary>
        public Item_Rem() : base()
        {
            _elementName = "Item_Rem";
            this.Init();
        }
        public Item_Rem(string elementName) : base()
        {
            _elementName = elementName;
            this.Init();
        }
        /// <summary>
        /// IndFact starts at n8 with its flag false. This is the same value IsValidIndFact writes
        /// when the flag is toggled, so a toggled-on IndFact reads n8.
        /// </summary>
        protected override void Init()
        {
            this.m_NroLinDet = new LiquidTechnologies.Runtime.Net40.BigInteger(0);
            this.m_CodItem = new XmlObjectCollection<CodItemA>("CodItem", "http://cfe.dgi.gub.uy", 0, 5, false);
            m_IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Rem_IndFact.n8;
            this.m_IsValidIndFact = false;
            this.m_NomItem = "";
            this.m_DscItem = "";
            this.m_IsValidDscItem = false;
            m_Cantidad = 0m;
            this.m_UniMed = "";
        }
        /// <summary>
        /// The copy gets fresh collections from Init, then its fields are assigned directly,
        /// skipping the setters and their checks. Each CodItemA is cloned, so the copy's codes are
        /// separate objects.
        /// </summary>
        public override object Clone()
        {
             Item_Rem newObj = new Item_Rem(_elementName);
            newObj.m_NroLinDet = m_NroLinDet;
            foreach (CodItemA obj_Cur in m_CodItem)
                newObj.m_CodItem.Add((CodItemA)obj_Cur.Clone());
            newObj.m_IndFact = m_IndFact;
            newObj.m_IsValidIndFact = m_IsValidIndFact;
            newObj.m_NomItem = m_NomItem;
            newObj.m_DscItem = m_DscItem;
            newObj.m_IsValidDscItem = m_IsValidDscItem;
            newObj.m_Cantidad = m_Cantidad;
            newObj.m_UniMed = m_UniMed;
            return newObj;
        }
        protected override string TargetNamespace
        {
            get
            {
                 return "http://cfe.dgi.gub.uy";
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("NroLinDet", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.BigInteger, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "700", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.BigInteger NroLinDet
        {
            get
            {
                return ((LiquidTechnologies.Runtime.Net40.BigInteger)(m_NroLinDet));
            }
            set
            {
                // The restriction indices here count the element properties of this type in order:
                // NroLinDet is 0, CodItem 1, IndFact 2, NomItem 3, DscItem 4, Cantidad 5 and
                // UniMed 6.
                CheckElementRestriction(0, value);
                m_NroLinDet = value;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("CodItem", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.ComplexType)]
        public XmlObjectCollection<CodItemA> CodItem
        {
            get
            {
                // Read-only: codes are added to and removed from this collection, which Init
                // created.
                return m_CodItem;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOptAttribute("IndFact", "http://cfe.dgi.gub.uy", "IsValidIndFact", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "Item_Rem_IndFactFromString", "Item_Rem_IndFactToString")]
        public Cylarix.LibUcfe.Xml.Enumerations.Item_Rem_IndFact IndFact
        {
            get
            {
                // fail if not valid
                if (!m_IsValidIndFact)
                {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("The property IndFact is not valid.");
                }
                return m_IndFact;
            }
            set
            {
             // No restriction check runs here. The value is stored, then the flag is raised, so
             // any assignment makes IndFact present.
             m_IndFact = value;
                m_IsValidIndFact = true;
            }
        }

        public bool IsValidIndFact
        {
            get
            {
                return m_IsValidIndFact;
            }
            set
            {
                // if the new state will change it, then we set it to empty
                if (value != m_IsValidIndFact)
                {
                 // For example, with the flag false, setting IsValidIndFact to true stores n8
                 // through the setter, which raises the flag, and the flag is then set to true.
                 // Going from true to false stores n8 and lowers the flag. Assigning the current
                 // state leaves both unchanged.
                 IndFact= Cylarix.LibUcfe.Xml.Enumerations.Item_Rem_IndFact.n8;
                    m_IsValidIndFact = value;
                }
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("NomItem", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.DefaultString, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "80", "", "", "", "", "-1")]
        public string NomItem
        {
            get
            {
                return m_NomItem;
            }
            set
            {
                // Preserve runs first, so the check sees the processed name.
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                CheckElementRestriction(3, value);
            m_NomItem = value;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("DscItem", "http://cfe.dgi.gub.uy", "IsValidDscItem", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.DefaultString, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "1000", "", "", "", "", "-1")]
        public string DscItem
        {
            get
            {
                // fail if not valid
                if (!m_IsValidDscItem)
                {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("The property DscItem is not valid.");
                }
                return m_DscItem;
            }
            set
            {
                // Here the check runs before Preserve, and the flag is raised only if the check
                // returns.
                CheckElementRestriction(4, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                m_IsValidDscItem = true;
            m_DscItem = value;
            }
        }

        public bool IsValidDscItem
        {
            get
            {
                return m_IsValidDscItem;
            }
            set
            {
                // if the new state will change it, then we set it to empty
                if (value != m_IsValidDscItem)
                {
                     // The empty string goes through the DscItem setter and its check, and then
                     // the flag takes the requested state.
                     DscItem = "";
                    m_IsValidDscItem = value;
                }
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("Cantidad", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "", "", "", "", "-1")]
        public decimal Cantidad
        {
            get
            {
                return m_Cantidad;
            }
            set
            {
                // The quantity is mandatory, with no flag. It starts at 0 from Init.
                CheckElementRestriction(5, value);
                m_Cantidad = value;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("UniMed", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.DefaultString, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "4", "", "", "", "", "-1")]
        public string UniMed
        {
            get
            {
                return m_UniMed;
            }
            set
            {
                // As with NomItem, whitespace is handled before the check.
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                CheckElementRestriction(6, value);
            m_UniMed = value;
            }
        }

        public override string Namespace
        {
            get
            {
                return TargetNamespace;
            }
        }

        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
        {
            // Returns this object itself.
            return this;
        }


        protected LiquidTechnologies.Runtime.Net40.BigInteger m_NroLinDet;
        protected XmlObjectCollection<CodItemA> m_CodItem;
        protected Cylarix.LibUcfe.Xml.Enumerations.Item_Rem_IndFact m_IndFact;
        /// <summary>
        /// This flag guards m_IndFact, and the IndFact getter throws while it is false.
        /// </summary>
        protected bool m_IsValidIndFact = false;
        protected string m_NomItem;
        protected bool m_IsValidDscItem = false;
        protected string m_DscItem;
        protected decimal m_Cantidad;
        protected string m_UniMed;
    }
    #pragma warning restore 1591
}
