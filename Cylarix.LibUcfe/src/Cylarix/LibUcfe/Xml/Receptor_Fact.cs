using System;
using System.Linq;
using LiquidTechnologies.Runtime.Net40;
using static LiquidTechnologies.Runtime.Net40.Conversions;

#pragma warning disable 1591

namespace Cylarix.LibUcfe.Xml
{
    /// <summary>
    /// Binds the class to the element name Receptor_Fact in the cfe namespace for the
    /// LiquidTechnologies runtime; the other arguments are passed to it as they stand.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.None, XmlObjectBase.XmlElementType.None, "Receptor_Fact", "http://cfe.dgi.gub.uy", true, false, ConversionType.None, null, false)]
    public class Receptor_Fact : XmlCommonBase
    {
        /// <summary>
        /// The two enum elements start present with fixed defaults, while every other element
        /// starts absent. m_TipoDocRecep and m_CodPaisRecep are assigned only in Init and Clone, so
        /// after construction they stay at n2 and UY.
        /// </summary>
        protected Enumerations.DocType m_TipoDocRecep;
        protected bool m_IsValidTipoDocRecep;
        protected Enumerations.CodPaisType m_CodPaisRecep;
        protected bool m_IsValidCodPaisRecep;
        /// <summary>
        /// Each flag pairs with the value field beside it; while a flag is false, the public getter
        /// for that element throws whatever the field holds.
        /// </summary>
        protected bool m_IsValidDocRecep;
        protected string m_DocRecep;
        protected bool m_IsValidRznSocRecep;
        protected string m_RznSocRecep;
        protected bool m_IsValidDirRecep;
        protected string m_DirRecep;
        protected bool m_IsValidCiudadRecep;
        protected string m_CiudadRecep;
        protected bool m_IsValidDeptoRecep;
        protected string m_DeptoRecep;
        protected bool m_IsValidPaisRecep;
        protected string m_PaisRecep;
        protected bool m_IsValidCP;
        /// <summary>
        /// m_CP holds a number rather than text, so its setter skips the whitespace step that the
        /// string setters apply.
        /// </summary>
        protected BigInteger m_CP;
        protected bool m_IsValidInfoAdicional;
        protected string m_InfoAdicional;
        protected bool m_IsValidLugarDestEnt;
        protected string m_LugarDestEnt;
        protected bool m_IsValidCompraID;
        protected string m_CompraID;

        /// <summary>
        /// Uses the schema's element name; the string overload lets the same content be written
        /// under a different element name.
        /// </summary>
        public Receptor_Fact()
            : base()
        {
            _elementName = "Receptor_Fact";
            // Both constructors end with Init, so a new object has TipoDocRecep and CodPaisRecep
            // present and the other ten elements absent.
            Init();
        }

        public Receptor_Fact(string elementName)
            : base()
        {
            _elementName = elementName;
            Init();
        }

        /// <summary>
        /// Resets every element: the two enums to present defaults and the ten others to absent
        /// with empty or zero values. Clone relies on this reset before it overwrites each field.
        /// </summary>
        override protected void Init()
        {
            m_TipoDocRecep = Enumerations.DocType.n2;
            m_IsValidTipoDocRecep = true;
            m_CodPaisRecep = Enumerations.CodPaisType.UY;
            m_IsValidCodPaisRecep = true;
            m_DocRecep = "";
            m_IsValidDocRecep = false;
            m_RznSocRecep = "";
            m_IsValidRznSocRecep = false;
            m_DirRecep = "";
            m_IsValidDirRecep = false;
            m_CiudadRecep = "";
            m_IsValidCiudadRecep = false;
            m_DeptoRecep = "";
            m_IsValidDeptoRecep = false;
            m_PaisRecep = "";
            m_IsValidPaisRecep = false;
            m_CP = (BigInteger)0;
            m_IsValidCP = false;
            m_InfoAdicional = "";
            m_IsValidInfoAdicional = false;
            m_LugarDestEnt = "";
            m_IsValidLugarDestEnt = false;
            m_CompraID = "";
            m_IsValidCompraID = false;
        }

        /// <summary>
        /// Creates an instance with the same element name and copies every value and flag field
        /// directly. This bypasses the property setters, so no restriction check or state exception
        /// runs during the copy. Strings are immutable, so the two objects can share them without a
        /// later write on one reaching the other.
        /// </summary>
        public override System.Object Clone()
        {
            Receptor_Fact targetObj = new Receptor_Fact(_elementName);

            targetObj.m_TipoDocRecep = this.m_TipoDocRecep;
            targetObj.m_IsValidTipoDocRecep = this.m_IsValidTipoDocRecep;
            targetObj.m_CodPaisRecep = this.m_CodPaisRecep;
            targetObj.m_IsValidCodPaisRecep = this.m_IsValidCodPaisRecep;
            targetObj.m_DocRecep = this.m_DocRecep;
            targetObj.m_IsValidDocRecep = this.m_IsValidDocRecep;
            targetObj.m_RznSocRecep = this.m_RznSocRecep;
            targetObj.m_IsValidRznSocRecep = this.m_IsValidRznSocRecep;
            targetObj.m_DirRecep = this.m_DirRecep;
            targetObj.m_IsValidDirRecep = this.m_IsValidDirRecep;
            targetObj.m_CiudadRecep = this.m_CiudadRecep;
            targetObj.m_IsValidCiudadRecep = this.m_IsValidCiudadRecep;
            targetObj.m_DeptoRecep = this.m_DeptoRecep;
            targetObj.m_IsValidDeptoRecep = this.m_IsValidDeptoRecep;
            targetObj.m_PaisRecep = this.m_PaisRecep;
            targetObj.m_IsValidPaisRecep = this.m_IsValidPaisRecep;
            targetObj.m_CP = this.m_CP;
            targetObj.m_IsValidCP = this.m_IsValidCP;
            targetObj.m_InfoAdicional = this.m_InfoAdicional;
            targetObj.m_IsValidInfoAdicional = this.m_IsValidInfoAdicional;
            targetObj.m_LugarDestEnt = this.m_LugarDestEnt;
            targetObj.m_IsValidLugarDestEnt = this.m_IsValidLugarDestEnt;
            targetObj.m_CompraID = this.m_CompraID;
            targetObj.m_IsValidCompraID = this.m_IsValidCompraID;

            return targetObj;
        }

        /// <summary>
        /// Returns the same URI as Namespace and as the namespace in the class attribute.
        /// </summary>
        protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }
        /// <summary>
        /// Names the IsValidTipoDocRecep flag and the Enumerations methods DocTypeFromString and
        /// DocTypeToString, which convert this element to and from text.
        /// </summary>
        [ElementInfoSeqEnumOpt("TipoDocRecep", "http://cfe.dgi.gub.uy", "IsValidTipoDocRecep", null, typeof(Enumerations), "DocTypeFromString", "DocTypeToString")]
        public Enumerations.DocType TipoDocRecep
        {
            get { if (!m_IsValidTipoDocRecep) throw new LtInvalidStateException("Element 'TipoDocRecep' in 'Receptor_Fact' can not be accessed."); return m_TipoDocRecep; }
            // The setter never stores a value. Any value other than the current one throws, and
            // the current one only marks the element present. Example: after IsValidTipoDocRecep =
            // false, assigning n2 makes the element readable again, while any other DocType
            // throws.
            set { if (m_TipoDocRecep != value) throw new LtInvalidStateException("Element 'TipoDocRecep' in 'Receptor_Fact' can not be changed from the current value of '" + m_TipoDocRecep + "'. Set the optional general value first."); m_IsValidTipoDocRecep = true; }
        }

        public bool IsValidTipoDocRecep
        {
            get { return m_IsValidTipoDocRecep; }
            set
            {
                // Only a change has any effect. The assignment goes through the TipoDocRecep
                // setter with n2, which matches the stored value and so marks the element present.
                // The next line then stores the requested flag, so false leaves the element absent
                // and true leaves it present.
                if (value != m_IsValidTipoDocRecep)
                {
                    TipoDocRecep = Enumerations.DocType.n2;
                    m_IsValidTipoDocRecep = value;
                }
            }
        }
        [ElementInfoSeqEnumOpt("CodPaisRecep", "http://cfe.dgi.gub.uy", "IsValidCodPaisRecep", null, typeof(Enumerations), "CodPaisTypeFromString", "CodPaisTypeToString")]
        public Enumerations.CodPaisType CodPaisRecep
        {
            get { if (!m_IsValidCodPaisRecep) throw new LtInvalidStateException("Element 'CodPaisRecep' in 'Receptor_Fact' can not be accessed."); return m_CodPaisRecep; }
            // Same rule as TipoDocRecep: only the current value, UY after Init, is accepted.
            set { if (m_CodPaisRecep != value) throw new LtInvalidStateException("Element 'CodPaisRecep' in 'Receptor_Fact' can not be changed from the current value of '" + m_CodPaisRecep + "'. Set the optional general value first."); m_IsValidCodPaisRecep = true; }
        }

        public bool IsValidCodPaisRecep
        {
            get { return m_IsValidCodPaisRecep; }
            set
            {
                if (value != m_IsValidCodPaisRecep)
                {
                    // Same toggle as IsValidTipoDocRecep. UY always matches the stored value, so
                    // the setter call cannot throw here.
                    CodPaisRecep = Enumerations.CodPaisType.UY;
                    m_IsValidCodPaisRecep = value;
                }
            }
        }
        /// <summary>
        /// Ties DocRecep to the IsValidDocRecep flag, the String conversion and the Preserve
        /// whitespace rule; the remaining arguments go to the runtime as they stand.
        /// </summary>
        [ElementInfoSeqPrimOpt("DocRecep", "http://cfe.dgi.gub.uy", "IsValidDocRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "12", "", "", "", "", "-1")]
        public string DocRecep
        {
            get { if (!m_IsValidDocRecep) throw new LtInvalidStateException("Element 'DocRecep' in 'Receptor_Fact' can not be accessed."); return m_DocRecep; }
            // CheckElementRestriction receives index 2 and the caller's text before
            // WhitespaceUtils.Preserve runs. Both assignments follow it, so an exception from it
            // leaves the value and the flag as they were. The string and number setters pass
            // indices 2 through 11 in declaration order.
            set { CheckElementRestriction(2, value); value = WhitespaceUtils.Preserve(value); m_IsValidDocRecep = true; m_DocRecep = value; }
        }

        public bool IsValidDocRecep
        {
            get { return m_IsValidDocRecep; }
            set
            {
                // A change first writes "" through the DocRecep setter, so the empty string meets
                // the same CheckElementRestriction, and then stores the flag. Example: with
                // DocRecep "123" present, IsValidDocRecep = false stores "", sets the flag true
                // and then false, so the getter throws. Setting the flag back to true leaves ""
                // readable. Assigning the current flag leaves the value untouched.
                if (value != m_IsValidDocRecep)
                {
                    DocRecep = "";
                    m_IsValidDocRecep = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("RznSocRecep", "http://cfe.dgi.gub.uy", "IsValidRznSocRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1")]
        public string RznSocRecep
        {
            get { if (!m_IsValidRznSocRecep) throw new LtInvalidStateException("Element 'RznSocRecep' in 'Receptor_Fact' can not be accessed."); return m_RznSocRecep; }
            // Same steps as DocRecep, using index 3.
            set { CheckElementRestriction(3, value); value = WhitespaceUtils.Preserve(value); m_IsValidRznSocRecep = true; m_RznSocRecep = value; }
        }

        public bool IsValidRznSocRecep
        {
            get { return m_IsValidRznSocRecep; }
            set
            {
                if (value != m_IsValidRznSocRecep)
                {
                    // Resets through the setter, as IsValidDocRecep does, so "" goes through the
                    // index 3 check.
                    RznSocRecep = "";
                    m_IsValidRznSocRecep = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("DirRecep", "http://cfe.dgi.gub.uy", "IsValidDirRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "70", "", "", "", "", "-1")]
        public string DirRecep
        {
            get { if (!m_IsValidDirRecep) throw new LtInvalidStateException("Element 'DirRecep' in 'Receptor_Fact' can not be accessed."); return m_DirRecep; }
            // Same steps as DocRecep, using index 4.
            set { CheckElementRestriction(4, value); value = WhitespaceUtils.Preserve(value); m_IsValidDirRecep = true; m_DirRecep = value; }
        }

        public bool IsValidDirRecep
        {
            get { return m_IsValidDirRecep; }
            set
            {
                if (value != m_IsValidDirRecep)
                {
                    DirRecep = "";
                    m_IsValidDirRecep = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("CiudadRecep", "http://cfe.dgi.gub.uy", "IsValidCiudadRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public string CiudadRecep
        {
            get { if (!m_IsValidCiudadRecep) throw new LtInvalidStateException("Element 'CiudadRecep' in 'Receptor_Fact' can not be accessed."); return m_CiudadRecep; }
            // Same steps as DocRecep, using index 5.
            set { CheckElementRestriction(5, value); value = WhitespaceUtils.Preserve(value); m_IsValidCiudadRecep = true; m_CiudadRecep = value; }
        }

        public bool IsValidCiudadRecep
        {
            get { return m_IsValidCiudadRecep; }
            set
            {
                if (value != m_IsValidCiudadRecep)
                {
                    CiudadRecep = "";
                    m_IsValidCiudadRecep = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("DeptoRecep", "http://cfe.dgi.gub.uy", "IsValidDeptoRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public string DeptoRecep
        {
            get { if (!m_IsValidDeptoRecep) throw new LtInvalidStateException("Element 'DeptoRecep' in 'Receptor_Fact' can not be accessed."); return m_DeptoRecep; }
            // Same steps as DocRecep, using index 6.
            set { CheckElementRestriction(6, value); value = WhitespaceUtils.Preserve(value); m_IsValidDeptoRecep = true; m_DeptoRecep = value; }
        }

        public bool IsValidDeptoRecep
        {
            get { return m_IsValidDeptoRecep; }
            set
            {
                if (value != m_IsValidDeptoRecep)
                {
                    DeptoRecep = "";
                    m_IsValidDeptoRecep = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("PaisRecep", "http://cfe.dgi.gub.uy", "IsValidPaisRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public string PaisRecep
        {
            get { if (!m_IsValidPaisRecep) throw new LtInvalidStateException("Element 'PaisRecep' in 'Receptor_Fact' can not be accessed."); return m_PaisRecep; }
            // Same steps as DocRecep, using index 7.
            set { CheckElementRestriction(7, value); value = WhitespaceUtils.Preserve(value); m_IsValidPaisRecep = true; m_PaisRecep = value; }
        }

        public bool IsValidPaisRecep
        {
            get { return m_IsValidPaisRecep; }
            set
            {
                if (value != m_IsValidPaisRecep)
                {
                    PaisRecep = "";
                    m_IsValidPaisRecep = value;
                }
            }
        }
        /// <summary>
        /// CP uses the BigInteger conversion and the Collapse whitespace rule, unlike the string
        /// elements, which use Preserve.
        /// </summary>
        [ElementInfoSeqPrimOpt("CP", "http://cfe.dgi.gub.uy", "IsValidCP", null, ConversionType.BigInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0", "99999", "", "", "-1")]
        public BigInteger CP
        {
            get { if (!m_IsValidCP) throw new LtInvalidStateException("Element 'CP' in 'Receptor_Fact' can not be accessed."); return m_CP; }
            // Index 8 is checked against the number itself, with no whitespace step, because the
            // value arrives already typed.
            set { CheckElementRestriction(8, value); m_IsValidCP = true; m_CP = value; }
        }

        public bool IsValidCP
        {
            get { return m_IsValidCP; }
            set
            {
                if (value != m_IsValidCP)
                {
                    // The reset value is zero, so switching the flag off and back on makes CP read
                    // 0 rather than its earlier value.
                    CP = (BigInteger)0;
                    m_IsValidCP = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("InfoAdicional", "http://cfe.dgi.gub.uy", "IsValidInfoAdicional", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "150", "", "", "", "", "-1")]
        public string InfoAdicional
        {
            get { if (!m_IsValidInfoAdicional) throw new LtInvalidStateException("Element 'InfoAdicional' in 'Receptor_Fact' can not be accessed."); return m_InfoAdicional; }
            // Same steps as DocRecep, using index 9.
            set { CheckElementRestriction(9, value); value = WhitespaceUtils.Preserve(value); m_IsValidInfoAdicional = true; m_InfoAdicional = value; }
        }

        public bool IsValidInfoAdicional
        {
            get { return m_IsValidInfoAdicional; }
            set
            {
                if (value != m_IsValidInfoAdicional)
                {
                    InfoAdicional = "";
                    m_IsValidInfoAdicional = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("LugarDestEnt", "http://cfe.dgi.gub.uy", "IsValidLugarDestEnt", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "100", "", "", "", "", "-1")]
        public string LugarDestEnt
        {
            get { if (!m_IsValidLugarDestEnt) throw new LtInvalidStateException("Element 'LugarDestEnt' in 'Receptor_Fact' can not be accessed."); return m_LugarDestEnt; }
            // Same steps as DocRecep, using index 10.
            set { CheckElementRestriction(10, value); value = WhitespaceUtils.Preserve(value); m_IsValidLugarDestEnt = true; m_LugarDestEnt = value; }
        }

        public bool IsValidLugarDestEnt
        {
            get { return m_IsValidLugarDestEnt; }
            set
            {
                if (value != m_IsValidLugarDestEnt)
                {
                    LugarDestEnt = "";
                    m_IsValidLugarDestEnt = value;
                }
            }
        }
        [ElementInfoSeqPrimOpt("CompraID", "http://cfe.dgi.gub.uy", "IsValidCompraID", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "50", "", "", "", "", "-1")]
        public string CompraID
        {
            get { if (!m_IsValidCompraID) throw new LtInvalidStateException("Element 'CompraID' in 'Receptor_Fact' can not be accessed."); return m_CompraID; }
            // Index 11 is the last restriction index used in this class.
            set { CheckElementRestriction(11, value); value = WhitespaceUtils.Preserve(value); m_IsValidCompraID = true; m_CompraID = value; }
        }

        public bool IsValidCompraID
        {
            get { return m_IsValidCompraID; }
            set
            {
                if (value != m_IsValidCompraID)
                {
                    // As with the other string flags, the reset to "" passes through the index 11
                    // check before the flag is stored.
                    CompraID = "";
                    m_IsValidCompraID = value;
                }
            }
        }

        /// <summary>
        /// Returns the same URI as TargetNamespace.
        /// </summary>
        public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }
        /// <summary>
        /// Returns this object itself, which is an XmlObjectBase through XmlCommonBase.
        /// </summary>
        public override XmlObjectBase GetBase() { return this; }
    };            
}
