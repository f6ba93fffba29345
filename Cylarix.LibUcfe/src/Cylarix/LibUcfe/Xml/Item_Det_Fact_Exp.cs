/*
 * Holds one line item of the "Item_Det_Fact_Exp" XML complex type as typed properties, which the
 * LiquidTechnologies runtime maps to XML through the attributes on each property. The constructors
 * run Init, which gives every field a default and creates empty child collections. Mandatory
 * values are stored directly. Each optional value has a companion m_IsValid flag: its setter
 * raises the flag, and its getter throws LtInvalidStateException while the flag is down. Setters
 * pass the new value with a fixed index to CheckElementRestriction before storing it, and Clone
 * rebuilds the whole tree, cloning each child.
 */
namespace Cylarix.LibUcfe.Xml
{
    #pragma warning disable 1591


    /// <summary>
    /// The index each setter passes to CheckElementRestriction equals the property's position among
    /// the element properties below, counted from 0 in declaration order: NroLinDet is 0, CodItem
    /// is 1, IndFact is 2, and so on up to MontoItem at 15. Collections and IndFact hold a place in
    /// that count even though they make no call. Keep the indices in step if element properties are
    /// added or reordered.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Model, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.ComplexType, "Item_Det_Fact_Exp", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
    public class Item_Det_Fact_Exp : XmlCommonBase
    {
        /// <summary>
        /// _elementName is set before Init runs, and the type's own name is used as the element
        /// name.
        /// </summary>
        public Item_Det_Fact_Exp() : base()
        {
            _elementName = "Item_Det_Fact_Exp";
            this.Init();
        }
        /// <summary>
        /// Lets the same content be written under a different element name. Clone uses this
        /// overload to carry the name across to the copy.
        /// </summary>
        public Item_Det_Fact_Exp(string elementName) : base()
        {
            _elementName = elementName;
            this.Init();
        }
        /// <summary>
        /// Optional values start with their flag false, so their getters throw until a value is
        /// set. The flags are also cleared here, not only by the field initializers, so every flag
        /// is false once Init has run. Mandatory strings start as "" and mandatory numbers as zero.
        /// </summary>
        protected override void Init()
        {
            this.m_NroLinDet = new LiquidTechnologies.Runtime.Net40.BigInteger(0);
            // Each child collection is new per instance and gets its element name, the namespace,
            // 0, 5 and false. SubDescuento and SubRecargo below follow the same pattern.
            this.m_CodItem = new XmlObjectCollection<CodItemB>("CodItem", "http://cfe.dgi.gub.uy", 0, 5, false);
            // IndFact is mandatory and has no flag, so n5 is what a reader sees until a caller
            // assigns another member.
            m_IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_Exp_IndFact.n5;
            this.m_NomItem = "";
            this.m_NCM = "";
            this.m_IsValidNCM = false;
            this.m_DscItem = "";
            this.m_IsValidDscItem = false;
            m_Cantidad = 0m;
            this.m_UniMed = "";
            m_PrecioUnitario = 0m;
            m_DescuentoPct = 0m;
            this.m_IsValidDescuentoPct = false;
            m_DescuentoMonto = 0m;
            this.m_IsValidDescuentoMonto = false;
            this.m_SubDescuento = new XmlObjectCollection<SubDescuento>("SubDescuento", "http://cfe.dgi.gub.uy", 0, 5, false);
            m_RecargoPct = 0m;
            this.m_IsValidRecargoPct = false;
            m_RecargoMnt = 0m;
            this.m_IsValidRecargoMnt = false;
            this.m_SubRecargo = new XmlObjectCollection<SubRecargo>("SubRecargo", "http://cfe.dgi.gub.uy", 0, 5, false);
            m_MontoItem = 0m;
        }
        /// <summary>
        /// The copy is built through the elementName constructor, so Init first gives it its own
        /// empty collections. Fields are then assigned directly rather than through the setters, so
        /// no restriction check runs and each validity flag is copied exactly as it is. Children of
        /// CodItem, SubDescuento and SubRecargo are cloned one by one, so editing a child of the
        /// copy leaves the source's children unchanged.
        /// </summary>
        public override object Clone()
        {
             Item_Det_Fact_Exp newObj = new Item_Det_Fact_Exp(_elementName);
            newObj.m_NroLinDet = m_NroLinDet;
            foreach (CodItemB obj_Cur in m_CodItem)
                newObj.m_CodItem.Add((CodItemB)obj_Cur.Clone());
            newObj.m_IndFact = m_IndFact;
            newObj.m_NomItem = m_NomItem;
            newObj.m_NCM = m_NCM;
            newObj.m_IsValidNCM = m_IsValidNCM;
            newObj.m_DscItem = m_DscItem;
            newObj.m_IsValidDscItem = m_IsValidDscItem;
            newObj.m_Cantidad = m_Cantidad;
            newObj.m_UniMed = m_UniMed;
            newObj.m_PrecioUnitario = m_PrecioUnitario;
            newObj.m_DescuentoPct = m_DescuentoPct;
            newObj.m_IsValidDescuentoPct = m_IsValidDescuentoPct;
            newObj.m_DescuentoMonto = m_DescuentoMonto;
            newObj.m_IsValidDescuentoMonto = m_IsValidDescuentoMonto;
            foreach (SubDescuento obj_Cur in m_SubDescuento)
                newObj.m_SubDescuento.Add((SubDescuento)obj_Cur.Clone());
            newObj.m_RecargoPct = m_RecargoPct;
            newObj.m_IsValidRecargoPct = m_IsValidRecargoPct;
            newObj.m_RecargoMnt = m_RecargoMnt;
            newObj.m_IsValidRecargoMnt = m_IsValidRecargoMnt;
            foreach (SubRecargo obj_Cur in m_SubRecargo)
                newObj.m_SubRecargo.Add((SubRecargo)obj_Cur.Clone());
            newObj.m_MontoItem = m_MontoItem;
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
                // If this check throws, the assignment below never runs and the previous line
                // number stays in place.
                CheckElementRestriction(0, value);
                m_NroLinDet = value;
            }
        }

        /// <summary>
        /// Read-only: callers add and remove codes on the returned collection itself. The
        /// collection is the one Init created, and it is never replaced.
        /// </summary>
        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("CodItem", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.ComplexType)]
        public XmlObjectCollection<CodItemB> CodItem
        {
            get
            {
                return m_CodItem;
            }
        }

        /// <summary>
        /// This mandatory enum is stored without a restriction check. The attribute names the
        /// Enumerations methods that convert the value to and from its text form.
        /// </summary>
        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMndAttribute("IndFact", "http://cfe.dgi.gub.uy", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "Item_Det_Fact_Exp_IndFactFromString", "Item_Det_Fact_Exp_IndFactToString")]
        public Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_Exp_IndFact IndFact
        {
            get
            {
                return m_IndFact;
            }
            set
            {
            m_IndFact = value;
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
                // Whitespace handling runs before the check, so CheckElementRestriction sees the
                // processed string.
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                CheckElementRestriction(3, value);
            m_NomItem = value;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("NCM", "http://cfe.dgi.gub.uy", "IsValidNCM", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.DefaultString, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "20", "", "", "", "", "-1")]
        public string NCM
        {
            get
            {
                // fail if not valid
                if (!m_IsValidNCM)
                {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("The property NCM is not valid.");
                }
                return m_NCM;
            }
            set
            {
                // Here the check sees the value as passed, before Preserve runs. This is the
                // reverse of NomItem and UniMed. The flag is raised only after the check, so a
                // rejected value leaves NCM's presence unchanged.
                CheckElementRestriction(4, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                m_IsValidNCM = true;
            m_NCM = value;
            }
        }

        public bool IsValidNCM
        {
            get
            {
                return m_IsValidNCM;
            }
            set
            {
                // if the new state will change it, then we set it to empty
                if (value != m_IsValidNCM)
                {
                     // For example, with the flag false, setting IsValidNCM to true routes ""
                     // through the NCM setter, which checks it and raises the flag, so NCM then
                     // reads as "". Going from true to false also stores "" and then lowers the
                     // flag. Assigning the current state does nothing, so the stored text is kept.
                     NCM = "";
                    m_IsValidNCM = value;
                }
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
                // This follows the same order as NCM: the check comes first, then Preserve, then
                // the flag is raised.
                CheckElementRestriction(5, value);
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
                     // The reset works as it does for IsValidNCM. The empty string passes through
                     // the DscItem setter and its check before the flag is set to the requested
                     // state.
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
                // Cantidad is mandatory and has no flag. It starts at 0 from Init, and every
                // assignment goes through the check first.
                CheckElementRestriction(6, value);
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
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                CheckElementRestriction(7, value);
            m_UniMed = value;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("PrecioUnitario", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.000000", "99999999999.999999", "", "", "-1")]
        public decimal PrecioUnitario
        {
            get
            {
                return m_PrecioUnitario;
            }
            set
            {
                // The check runs before the store, so a rejected price leaves the old one in
                // place.
                CheckElementRestriction(8, value);
                m_PrecioUnitario = value;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("DescuentoPct", "http://cfe.dgi.gub.uy", "IsValidDescuentoPct", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999.999", "999.999", "", "", "-1")]
        public decimal DescuentoPct
        {
            get
            {
                // fail if not valid
                if (!m_IsValidDescuentoPct)
                {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("The property DescuentoPct is not valid.");
                }
                return m_DescuentoPct;
            }
            set
            {
                CheckElementRestriction(9, value);
                // Only the flag marks presence. Storing zero still makes the discount present, so
                // zero and "absent" are different states.
                m_IsValidDescuentoPct = true;
            m_DescuentoPct = value;
            }
        }

        public bool IsValidDescuentoPct
        {
            get
            {
                return m_IsValidDescuentoPct;
            }
            set
            {
                // if the new state will change it, then we set it to empty
                if (value != m_IsValidDescuentoPct)
                {
                     // The reset passes decimal.Zero through the setter. For example, turning the
                     // flag off leaves the value at 0 with the flag false, and turning it on gives
                     // a present value of 0.
                     DescuentoPct = decimal.Zero;
                    m_IsValidDescuentoPct = value;
                }
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("DescuentoMonto", "http://cfe.dgi.gub.uy", "IsValidDescuentoMonto", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal DescuentoMonto
        {
            get
            {
                // fail if not valid
                if (!m_IsValidDescuentoMonto)
                {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("The property DescuentoMonto is not valid.");
                }
                return m_DescuentoMonto;
            }
            set
            {
                CheckElementRestriction(10, value);
                // As with DescuentoPct, any assigned amount, zero included, marks DescuentoMonto
                // as present.
                m_IsValidDescuentoMonto = true;
            m_DescuentoMonto = value;
            }
        }

        public bool IsValidDescuentoMonto
        {
            get
            {
                return m_IsValidDescuentoMonto;
            }
            set
            {
                // if the new state will change it, then we set it to empty
                if (value != m_IsValidDescuentoMonto)
                {
                     // The reset stores zero through the DescuentoMonto setter, then applies the
                     // requested flag state.
                     DescuentoMonto = decimal.Zero;
                    m_IsValidDescuentoMonto = value;
                }
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("SubDescuento", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.ComplexType)]
        public XmlObjectCollection<SubDescuento> SubDescuento
        {
            get
            {
                // Read-only: sub-discounts are edited through this collection, which Init created.
                return m_SubDescuento;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("RecargoPct", "http://cfe.dgi.gub.uy", "IsValidRecargoPct", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999.999", "999.999", "", "", "-1")]
        public decimal RecargoPct
        {
            get
            {
                // fail if not valid
                if (!m_IsValidRecargoPct)
                {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("The property RecargoPct is not valid.");
                }
                return m_RecargoPct;
            }
            set
            {
                CheckElementRestriction(12, value);
                // Presence is marked by the flag alone, not by a nonzero value.
                m_IsValidRecargoPct = true;
            m_RecargoPct = value;
            }
        }

        public bool IsValidRecargoPct
        {
            get
            {
                return m_IsValidRecargoPct;
            }
            set
            {
                // if the new state will change it, then we set it to empty
                if (value != m_IsValidRecargoPct)
                {
                     // The reset stores zero through RecargoPct's setter before the requested flag
                     // state is applied.
                     RecargoPct = decimal.Zero;
                    m_IsValidRecargoPct = value;
                }
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("RecargoMnt", "http://cfe.dgi.gub.uy", "IsValidRecargoMnt", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal RecargoMnt
        {
            get
            {
                // fail if not valid
                if (!m_IsValidRecargoMnt)
                {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("The property RecargoMnt is not valid.");
                }
                return m_RecargoMnt;
            }
            set
            {
                CheckElementRestriction(13, value);
                // The check comes before both the flag and the stored amount, so a rejected amount
                // changes neither.
                m_IsValidRecargoMnt = true;
            m_RecargoMnt = value;
            }
        }

        public bool IsValidRecargoMnt
        {
            get
            {
                return m_IsValidRecargoMnt;
            }
            set
            {
                // if the new state will change it, then we set it to empty
                if (value != m_IsValidRecargoMnt)
                {
                     // Toggling clears the surcharge amount to zero, as the other decimal flags
                     // do.
                     RecargoMnt = decimal.Zero;
                    m_IsValidRecargoMnt = value;
                }
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("SubRecargo", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.ComplexType)]
        public XmlObjectCollection<SubRecargo> SubRecargo
        {
            get
            {
                // Read-only: sub-surcharges are edited through this collection.
                return m_SubRecargo;
            }
        }

        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("MontoItem", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal MontoItem
        {
            get
            {
                return m_MontoItem;
            }
            set
            {
                // Nothing in this class derives MontoItem from Cantidad, PrecioUnitario, the
                // discounts or the surcharges. Callers set it, and it is only checked and stored.
                CheckElementRestriction(15, value);
                m_MontoItem = value;
            }
        }

        public override string Namespace
        {
            get
            {
                // Namespace and TargetNamespace always report the same string.
                return TargetNamespace;
            }
        }

        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
        {
            // Returns this object itself.
            return this;
        }


        /// <summary>
        /// The fields are protected, so subclasses can write them directly, bypassing the setters'
        /// checks and the flag handling.
        /// </summary>
        protected LiquidTechnologies.Runtime.Net40.BigInteger m_NroLinDet;
        protected XmlObjectCollection<CodItemB> m_CodItem;
        protected Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_Exp_IndFact m_IndFact;
        protected string m_NomItem;
        /// <summary>
        /// Paired with m_NCM: the text counts only while this flag is true, and the NCM getter
        /// throws otherwise.
        /// </summary>
        protected bool m_IsValidNCM = false;
        protected string m_NCM;
        protected bool m_IsValidDscItem = false;
        protected string m_DscItem;
        protected decimal m_Cantidad;
        protected string m_UniMed;
        protected decimal m_PrecioUnitario;
        /// <summary>
        /// Each decimal flag guards the field that follows it, and the value is readable only while
        /// the flag is set.
        /// </summary>
        protected bool m_IsValidDescuentoPct = false;
        protected decimal m_DescuentoPct;
        protected bool m_IsValidDescuentoMonto = false;
        protected decimal m_DescuentoMonto;
        protected XmlObjectCollection<SubDescuento> m_SubDescuento;
        protected bool m_IsValidRecargoPct = false;
        protected decimal m_RecargoPct;
        protected bool m_IsValidRecargoMnt = false;
        protected decimal m_RecargoMnt;
        protected XmlObjectCollection<SubRecargo> m_SubRecargo;
        protected decimal m_MontoItem;
    }
    #pragma warning restore 1591
}
