/*
 * Holds one detail line of an XML document as a typed object bound to an element in a fixed
 * namespace. The attribute on each property tells the base serializer that element's name,
 * conversion and whitespace rule. Both constructors run Init, which resets every field and creates
 * empty child collections, so a new object starts with all optional elements absent. Scalar
 * setters pass values through CheckElementRestriction before storing them. Each optional element
 * pairs a value with an IsValid flag that its getter checks and its setter raises, and Clone
 * builds a fresh instance and deep-copies every collection item through the item's own Clone.
 */
using LiquidTechnologies.Runtime.Net40;
using System;
using System.Runtime.CompilerServices;

namespace Cylarix.LibUcfe.Xml
{
    /// <summary>
    /// Declares the class as a sequence group, the XML Schema form whose child elements come in a
    /// fixed order; the element name here is the same one the parameterless constructor assigns.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.SEQUENCE, XmlObjectBase.XmlElementType.ELEMENT, "Item_Det_Fact", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.NO_CONVERSION, null, false), Serializable]
    public class Item_Det_Fact : XmlCommonBase
    {
        // Instance Members
        protected BigInteger m_NroLinDet = 0;
        /// <summary>
        /// The four collection fields are created only in Init and exposed through get-only
        /// properties, so callers change their contents but never replace them.
        /// </summary>
        protected XmlObjectCollection<CodItemC> m_CodItem;
        protected Enumerations.Item_Det_Fact_IndFact m_IndFact;
        protected Enumerations.Item_Det_Fact_IndAgenteResp m_IndAgenteResp;
        /// <summary>
        /// Each m_IsValid flag records whether the optional element beside it is present; the
        /// paired value field is meaningful only while its flag is true, and the public getter
        /// throws when it is false.
        /// </summary>
        protected bool m_IsValidIndAgenteResp = false;
        protected string m_NomItem;
        protected string m_DscItem;
        protected bool m_IsValidDscItem = false;
        protected decimal m_Cantidad;
        protected string m_UniMed;
        protected decimal m_PrecioUnitario;
        protected decimal m_DescuentoPct;
        protected bool m_IsValidDescuentoPct = false;
        protected decimal m_DescuentoMonto;
        protected bool m_IsValidDescuentoMonto = false;
        protected XmlObjectCollection<SubDescuentoA> m_SubDescuento;
        protected decimal m_RecargoPct;
        protected bool m_IsValidRecargoPct = false;
        protected decimal m_RecargoMnt;
        protected bool m_IsValidRecargoMnt = false;
        protected XmlObjectCollection<SubRecargoA> m_SubRecargo;
        protected XmlObjectCollection<RetPerc> m_RetencPercep;
        protected decimal m_MontoItem;

                #region Constructors

        /// <summary>
        /// Uses the element name given in the class attribute; Init then puts every field in its
        /// default state.
        /// </summary>
        public Item_Det_Fact() : base()
        {
            this._elementName = "Item_Det_Fact";
            this.Init();

            return;
            
        }

        /// <summary>
        /// Lets the same content be written under a different element name; Clone uses it to keep
        /// the source object's name on the copy.
        /// </summary>
        public Item_Det_Fact(string elementName) : base()
        {
            this._elementName = elementName;
            this.Init();

            return;
            
        }

        /// <summary>
        /// Called by both constructors. It is the single place that sets defaults, so a new field
        /// must be reset here and copied in Clone to take part in either path.
        /// </summary>
        protected override void Init()
        {
            m_NroLinDet = 0;
            // Every child collection is created with the element name and namespace used for its
            // items when they are written.
            m_CodItem = new XmlObjectCollection<CodItemC>("CodItem", "http://cfe.dgi.gub.uy", 0, 5, false);
            m_IndFact = Enumerations.Item_Det_Fact_IndFact.n1;
            m_IndAgenteResp = Enumerations.Item_Det_Fact_IndAgenteResp.R;
            // Optional elements start absent; setting their value properties, or their IsValid
            // flag to true, is what makes them appear.
            m_IsValidIndAgenteResp = false;
            m_NomItem = "";
            m_DscItem = "";
            m_IsValidDscItem = false;
            m_Cantidad = (decimal)0.0d;
            m_UniMed = "";
            m_PrecioUnitario = (decimal)0.0d;
            m_DescuentoPct = (decimal)0.0d;
            m_IsValidDescuentoPct = false;
            m_DescuentoMonto = (decimal)0.0d;
            m_IsValidDescuentoMonto = false;
            m_SubDescuento = new XmlObjectCollection<SubDescuentoA>("SubDescuento", "http://cfe.dgi.gub.uy", 0, 5, false);
            m_RecargoPct = (decimal)0.0d;
            m_IsValidRecargoPct = false;
            m_RecargoMnt = (decimal)0.0d;
            m_IsValidRecargoMnt = false;
            m_SubRecargo = new XmlObjectCollection<SubRecargoA>("SubRecargo", "http://cfe.dgi.gub.uy", 0, 5, false);
            m_RetencPercep = new XmlObjectCollection<RetPerc>("RetencPercep", "http://cfe.dgi.gub.uy", 0, 5, false);
            m_MontoItem = (decimal)0.0d;
            
            return;
            
        }

        /// <summary>
        /// Produces a deep copy: scalar and enum fields are assigned directly, and collection items
        /// are copied one by one.
        /// </summary>
        public override Object Clone()
        {            
            // Building through the name constructor runs Init, so the clone's collections start
            // empty and the loops below fill them rather than sharing the source's collection
            // objects.
            Item_Det_Fact clonedObj = new Item_Det_Fact(_elementName);
            clonedObj.m_NroLinDet = m_NroLinDet;
            foreach(CodItemC m_CodItem_loopVariable in m_CodItem)
            {
                // Each item is cloned on its own, so editing a child of the copy does not change
                // the source.
                clonedObj.m_CodItem.Add((CodItemC)m_CodItem_loopVariable.Clone());
                
            }
            clonedObj.m_IndFact = m_IndFact;
            clonedObj.m_IndAgenteResp = m_IndAgenteResp;
            // Flags are copied alongside their values so an absent optional element stays absent
            // in the copy, even though its stored default is copied too.
            clonedObj.m_IsValidIndAgenteResp = m_IsValidIndAgenteResp;
            clonedObj.m_NomItem = m_NomItem;
            clonedObj.m_DscItem = m_DscItem;
            clonedObj.m_IsValidDscItem = m_IsValidDscItem;
            clonedObj.m_Cantidad = m_Cantidad;
            clonedObj.m_UniMed = m_UniMed;
            clonedObj.m_PrecioUnitario = m_PrecioUnitario;
            clonedObj.m_DescuentoPct = m_DescuentoPct;
            clonedObj.m_IsValidDescuentoPct = m_IsValidDescuentoPct;
            clonedObj.m_DescuentoMonto = m_DescuentoMonto;
            clonedObj.m_IsValidDescuentoMonto = m_IsValidDescuentoMonto;
            foreach(SubDescuentoA m_SubDescuento_loopVariable in m_SubDescuento)
            {
                clonedObj.m_SubDescuento.Add((SubDescuentoA)m_SubDescuento_loopVariable.Clone());
                
            }
            clonedObj.m_RecargoPct = m_RecargoPct;
            clonedObj.m_IsValidRecargoPct = m_IsValidRecargoPct;
            clonedObj.m_RecargoMnt = m_RecargoMnt;
            clonedObj.m_IsValidRecargoMnt = m_IsValidRecargoMnt;
            foreach(SubRecargoA m_SubRecargo_loopVariable in m_SubRecargo)
            {
                clonedObj.m_SubRecargo.Add((SubRecargoA)m_SubRecargo_loopVariable.Clone());
                
            }
            foreach(RetPerc m_RetencPercep_loopVariable in m_RetencPercep)
            {
                clonedObj.m_RetencPercep.Add((RetPerc)m_RetencPercep_loopVariable.Clone());
                
            }
            clonedObj.m_MontoItem = m_MontoItem;
            return clonedObj;
            
        }

        #endregion //Constructors

        #region Public Properties

        /// <summary>
        /// Returns the same namespace as Namespace below and as every element attribute in this
        /// class.
        /// </summary>
        protected override string TargetNamespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
                
            }

        }

        /// <summary>
        /// Mandatory element with big-integer conversion and whitespace collapsed when read.
        /// </summary>
        [ElementInfoSeqPrimMnd("NroLinDet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.BI, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "1", "700", "", "", "-1")]
        public BigInteger NroLinDet
        {
            // Element Normal Property: NroLinDet
            get
            {
                return m_NroLinDet;
                
            }

            set
            {
                // The index matches this element's position in the class's element order counting
                // from zero (NroLinDet 0, CodItem 1, IndFact 2, IndAgenteResp 3, NomItem 4 and so
                // on up to MontoItem 16), so the numbers skip the enums and collections that are
                // not checked.
                CheckElementRestriction(0, value);
                m_NroLinDet = value;                
                
            }

        }

        /// <summary>
        /// Get-only: add or remove CodItemC entries on the returned collection. An empty collection
        /// writes no CodItem elements.
        /// </summary>
        [ElementInfoSeqClsCol("CodItem", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT)]
        public XmlObjectCollection<CodItemC> CodItem
        {
            // Collection Property: CodItem, Implemented with class: .CodItemC
            get
            {
                return m_CodItem;
                
            }

        }

        /// <summary>
        /// Mandatory enum without a presence flag; text conversion is done through the named
        /// methods on Enumerations given in the attribute, and the setter performs no restriction
        /// check.
        /// </summary>
        [ElementInfoSeqEnumMnd("IndFact", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "Item_Det_Fact_IndFactFromString", "Item_Det_Fact_IndFactToString")]
        public Enumerations.Item_Det_Fact_IndFact IndFact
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

        /// <summary>
        /// Optional enum; the attribute names IsValidIndAgenteResp as the flag that decides whether
        /// the element is written.
        /// </summary>
        [ElementInfoSeqEnumOpt("IndAgenteResp", "http://cfe.dgi.gub.uy", "IsValidIndAgenteResp", null, typeof(Enumerations), "Item_Det_Fact_IndAgenteRespFromString", "Item_Det_Fact_IndAgenteRespToString")]
        public Enumerations.Item_Det_Fact_IndAgenteResp IndAgenteResp
        {
            get
            {
                // Reading an absent optional element is an error rather than returning the
                // default, so callers must test IsValidIndAgenteResp first.
                if (!m_IsValidIndAgenteResp)
                {
                    throw new LtInvalidStateException("!m_IsValidIndAgenteResp");
                }
                return m_IndAgenteResp;
            }

            set
            {
                // Assigning any value, even the default, marks the element present.
                m_IndAgenteResp = value;
                m_IsValidIndAgenteResp = true;
                
            }

        }

        public bool IsValidIndAgenteResp
        {
            get
            {
                return m_IsValidIndAgenteResp;
                
            }

            set
            {
                // Only a real change does anything. Going from true to false stores the default R
                // (the setter briefly raises the flag) and then lowers the flag, so the element
                // disappears and its old value is lost; going from false to true leaves the
                // element present holding R.
                if (value != m_IsValidIndAgenteResp)
                {
                    this.IndAgenteResp = Enumerations.Item_Det_Fact_IndAgenteResp.R;
                    m_IsValidIndAgenteResp = value;
                }
                
            }

        }

        /// <summary>
        /// Mandatory string written with whitespace preserved; the attribute also carries 80 in the
        /// same position where DscItem carries 1000 and UniMed 4.
        /// </summary>
        [ElementInfoSeqPrimMnd("NomItem", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.ST, null, WhitespaceUtils.WhitespaceRule.PRESERVE, "", "-1", "80", "", "", "", "", "-1")]
        public string NomItem
        {
            // Element Normal Property: NomItem
            get
            {
                return m_NomItem;
                
            }

            set
            {
                // Whitespace handling runs before the check, so the check sees the value exactly
                // as it will be stored.
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(4, value);
                m_NomItem = value;                
                
            }

        }

        /// <summary>
        /// Optional string whose presence is tracked by IsValidDscItem.
        /// </summary>
        [ElementInfoSeqPrimOpt("DscItem", "http://cfe.dgi.gub.uy", "IsValidDscItem", null, Conversions.ConversionType.ST, null, WhitespaceUtils.WhitespaceRule.PRESERVE, "", "-1", "1000", "", "", "", "", "-1")]
        public string DscItem
        {
            get
            {
                if (!m_IsValidDscItem)
                {
                    throw new LtInvalidStateException("!m_IsValidDscItem");
                }
                return m_DscItem;
            }

            set
            {
                CheckElementRestriction(5, value);
                value = WhitespaceUtils.Preserve(value);
                // The flag goes up before the value is stored; an empty string still counts as
                // present and is written as an empty element.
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
                if (value != m_IsValidDscItem)
                {
                    // Going through the DscItem setter stores an empty string and raises the flag;
                    // the next line then sets the flag to the requested value, so turning it off
                    // leaves an empty, absent DscItem.
                    DscItem = "";
                    m_IsValidDscItem = value;
                }
                
            }

        }

        /// <summary>
        /// Mandatory decimal read with decimal conversion and whitespace collapsed.
        /// </summary>
        [ElementInfoSeqPrimMnd("Cantidad", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.D, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "", "", "", "", "-1")]
        public decimal Cantidad
        {
            // Element Normal Property: Cantidad
            get
            {
                return m_Cantidad;
                
            }

            set
            {
                // Position 6 in the element order.
                CheckElementRestriction(6, value);
                m_Cantidad = value;                
                
            }

        }

        /// <summary>
        /// Mandatory string written with whitespace preserved, handled the same way as NomItem.
        /// </summary>
        [ElementInfoSeqPrimMnd("UniMed", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.ST, null, WhitespaceUtils.WhitespaceRule.PRESERVE, "", "-1", "4", "", "", "", "", "-1")]
        public string UniMed
        {
            // Element Normal Property: UniMed
            get
            {
                return m_UniMed;
                
            }

            set
            {
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(7, value);
                m_UniMed = value;                
                
            }

        }

        /// <summary>
        /// Mandatory decimal whose attribute carries the range 0.000000 to 99999999999.999999.
        /// </summary>
        [ElementInfoSeqPrimMnd("PrecioUnitario", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.D, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "0.000000", "99999999999.999999", "", "", "-1")]
        public decimal PrecioUnitario
        {
            // Element Normal Property: PrecioUnitario
            get
            {
                return m_PrecioUnitario;
                
            }

            set
            {
                CheckElementRestriction(8, value);
                m_PrecioUnitario = value;                
                
            }

        }

        /// <summary>
        /// Optional decimal whose attribute carries the range -999.999 to 999.999.
        /// </summary>
        [ElementInfoSeqPrimOpt("DescuentoPct", "http://cfe.dgi.gub.uy", "IsValidDescuentoPct", null, Conversions.ConversionType.D, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "-999.999", "999.999", "", "", "-1")]
        public decimal DescuentoPct
        {
            get
            {
                if (!m_IsValidDescuentoPct)
                {
                    throw new LtInvalidStateException("!m_IsValidDescuentoPct");
                }
                return m_DescuentoPct;
            }

            set
            {
                // The flag is raised only after the check returns, so if the check throws, both
                // the flag and the old value stay as they were.
                CheckElementRestriction(9, value);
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
                if (value != m_IsValidDescuentoPct)
                {
                    // Resetting runs 0 through the setter's check and raises the flag before the
                    // requested flag value is stored. Example: with DescuentoPct 12.5 and the flag
                    // true, setting false leaves the value 0 and the flag false.
                    DescuentoPct = 0m;
                    m_IsValidDescuentoPct = value;
                }
                
            }

        }

        /// <summary>
        /// Optional decimal whose attribute carries the range -999999999999999.99 to
        /// 999999999999999.99.
        /// </summary>
        [ElementInfoSeqPrimOpt("DescuentoMonto", "http://cfe.dgi.gub.uy", "IsValidDescuentoMonto", null, Conversions.ConversionType.D, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal DescuentoMonto
        {
            get
            {
                if (!m_IsValidDescuentoMonto)
                {
                    throw new LtInvalidStateException("!m_IsValidDescuentoMonto");
                }
                return m_DescuentoMonto;
            }

            set
            {
                CheckElementRestriction(10, value);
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
                if (value != m_IsValidDescuentoMonto)
                {
                    // Same toggle pattern as IsValidDescuentoPct: the value is reset to 0 whenever
                    // the flag actually changes.
                    DescuentoMonto = 0m;
                    m_IsValidDescuentoMonto = value;
                }
                
            }

        }

        /// <summary>
        /// Get-only collection of SubDescuentoA entries; it is independent of the DescuentoPct and
        /// DescuentoMonto flags.
        /// </summary>
        [ElementInfoSeqClsCol("SubDescuento", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT)]
        public XmlObjectCollection<SubDescuentoA> SubDescuento
        {
            // Collection Property: SubDescuento, Implemented with class: .SubDescuentoA
            get
            {
                return m_SubDescuento;
                
            }

        }

        /// <summary>
        /// Optional decimal with the same range and pattern as DescuentoPct.
        /// </summary>
        [ElementInfoSeqPrimOpt("RecargoPct", "http://cfe.dgi.gub.uy", "IsValidRecargoPct", null, Conversions.ConversionType.D, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "-999.999", "999.999", "", "", "-1")]
        public decimal RecargoPct
        {
            get
            {
                if (!m_IsValidRecargoPct)
                {
                    throw new LtInvalidStateException("!m_IsValidRecargoPct");
                }
                return m_RecargoPct;
            }

            set
            {
                CheckElementRestriction(12, value);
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
                if (value != m_IsValidRecargoPct)
                {
                    // Any real flag change resets RecargoPct to 0 before the requested flag value
                    // is stored.
                    RecargoPct = 0m;
                    m_IsValidRecargoPct = value;
                }
                
            }

        }

        /// <summary>
        /// Optional decimal with the same range and pattern as DescuentoMonto.
        /// </summary>
        [ElementInfoSeqPrimOpt("RecargoMnt", "http://cfe.dgi.gub.uy", "IsValidRecargoMnt", null, Conversions.ConversionType.D, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal RecargoMnt
        {
            get
            {
                if (!m_IsValidRecargoMnt)
                {
                    throw new LtInvalidStateException("!m_IsValidRecargoMnt");
                }
                return m_RecargoMnt;
            }

            set
            {
                CheckElementRestriction(13, value);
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
                if (value != m_IsValidRecargoMnt)
                {
                    // Any real flag change resets RecargoMnt to 0 before the requested flag value
                    // is stored.
                    RecargoMnt = 0m;
                    m_IsValidRecargoMnt = value;
                }
                
            }

        }

        /// <summary>
        /// Get-only collection of SubRecargoA entries; its contents do not affect the RecargoPct or
        /// RecargoMnt flags.
        /// </summary>
        [ElementInfoSeqClsCol("SubRecargo", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT)]
        public XmlObjectCollection<SubRecargoA> SubRecargo
        {
            // Collection Property: SubRecargo, Implemented with class: .SubRecargoA
            get
            {
                return m_SubRecargo;
                
            }

        }

        /// <summary>
        /// Get-only collection of RetPerc entries written under the RetencPercep element name.
        /// </summary>
        [ElementInfoSeqClsCol("RetencPercep", "http://cfe.dgi.gub.uy", XmlObjectBase.XmlElementType.ELEMENT)]
        public XmlObjectCollection<RetPerc> RetencPercep
        {
            // Collection Property: RetencPercep, Implemented with class: .RetPerc
            get
            {
                return m_RetencPercep;
                
            }

        }

        /// <summary>
        /// Mandatory decimal stored exactly as given. Nothing in this class derives it from
        /// Cantidad, PrecioUnitario, discounts or surcharges, so the caller must set it
        /// consistently.
        /// </summary>
        [ElementInfoSeqPrimMnd("MontoItem", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.D, null, WhitespaceUtils.WhitespaceRule.COLLAPSE, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal MontoItem
        {
            // Element Normal Property: MontoItem
            get
            {
                return m_MontoItem;
                
            }

            set
            {
                // Position 16 in the element order, the last element of the sequence.
                CheckElementRestriction(16, value);
                m_MontoItem = value;                
                
            }

        }

        /// <summary>
        /// Public counterpart of TargetNamespace, returning the same string.
        /// </summary>
        public override string Namespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
                
            }

        }

        #endregion //Public Properties

        /// <summary>
        /// Returns this instance itself rather than a copy, so changes made through the result act
        /// on this object.
        /// </summary>
        public override XmlObjectBase GetBase()
        {
            return this;
            
        }

    }

}
