/*
 * Holds the receptor section of an XML document as an object model. Receptor_Rem keeps its child
 * elements in sequence order: three mandatory strings, several optional values that each pair with
 * an IsValid flag, and an optional nested Receptor_Rem_Choice. An optional getter throws
 * LtInvalidStateException while its flag is false. Assigning a value, or turning the flag on,
 * makes it readable. Receptor_Rem_Choice holds two alternative strings; setting either one clears
 * both through ClearChoice first, so at most one is valid. The attributes on each class and
 * property give the XML runtime the element name, namespace, conversion and whitespace rule it
 * works with.
 */
#pragma warning disable 0108
#pragma warning disable 1591

namespace Cylarix.LibUcfe.Xml
{
    using System;
    using System.Xml;
    using System.Runtime.CompilerServices;
    using System.Linq;
    using System.ServiceModel;
    using System.Data.Linq;
    using System.Security;
    using LiquidTechnologies.Runtime.Net40;
    using static LiquidTechnologies.Runtime.Net40.Conversions;

    /// <summary>
    /// The attribute marks this element as a sequence group rather than a choice. Its children are
    /// described by the per-property attributes below, in the order they are declared.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence, XmlObjectBase.XmlElementType.NotChoice, "Receptor_Rem","http://cfe.dgi.gub.uy",false, false, 
        ConversionType.None, null, false)]
    public class Receptor_Rem : XmlCommonBase
    {
        /// <summary>
        /// The element name is assigned before Init runs, and Init only resets the data fields. The
        /// name therefore survives every later reset.
        /// </summary>
        public Receptor_Rem() : base()
        {
            // If you have a base class that is derived from XmlObject, you may need to update the name
            _elementName = "Receptor_Rem";
            // Init puts every optional value back to its default with its flag false. A new object
            // therefore has no readable optional element, and all mandatory strings are empty.
            Init();
        }

        /// <summary>
        /// Lets the same type carry a different element name. Clone relies on this constructor so
        /// that a copy keeps the name of its source.
        /// </summary>
        public Receptor_Rem(string elementName) : base()
        {
            _elementName = elementName;
            // Runs after the custom name is set, exactly as in the default constructor, so both
            // constructors leave the same data state.
            Init();
        }

        // This function initializes this XmlObject
        protected override void Init()
        {
            // The enum default sits in the field but cannot be read through TipoDocRecep until
            // IsValidTipoDocRecep becomes true.
            m_TipoDocRecep = Enumerations.DocType.n1;
            m_IsValidTipoDocRecep = false;
            m_CodPaisRecep = Enumerations.CodPaisType.AD;
            m_IsValidCodPaisRecep = false;
            // A null choice means no choice element is present. Unlike the other optional members,
            // it has no separate flag.
            m_Receptor_Rem_Choice = null;
            // The three mandatory strings start empty and have no validity flag, so their getters
            // never throw.
            m_RznSocRecep = "";
            m_DirRecep = "";
            m_CiudadRecep = "";
            m_DeptoRecep = "";
            m_IsValidDeptoRecep = false;
            m_PaisRecep = "";
            m_IsValidPaisRecep = false;
            // CP starts at zero with its flag off. Turning IsValidCP on later makes this zero
            // readable.
            m_CP = (LiquidTechnologies.Runtime.Net40.BigInteger)0;
            m_IsValidCP = false;
            m_InfoAdicional = "";
            m_IsValidInfoAdicional = false;
            m_LugarDestEnt = "";
            m_IsValidLugarDestEnt = false;
            m_CompraID = "";
            m_IsValidCompraID = false;
        }

        // This function clones the XmlObject
        public override object Clone()
        {
            // The constructor runs Init on the new object, and the assignments below then
            // overwrite every field with this object's state.
            Receptor_Rem newobj = new Receptor_Rem(_elementName);
            newobj.m_TipoDocRecep = m_TipoDocRecep;
            newobj.m_IsValidTipoDocRecep = m_IsValidTipoDocRecep;
            newobj.m_CodPaisRecep = m_CodPaisRecep;
            newobj.m_IsValidCodPaisRecep = m_IsValidCodPaisRecep;
            // The nested choice is reset to null first and then cloned only when present. The copy
            // therefore never shares a choice object with its source, and editing one does not
            // change the other.
            newobj.m_Receptor_Rem_Choice = null;
            if (null != m_Receptor_Rem_Choice)
                newobj.m_Receptor_Rem_Choice = (Receptor_Rem_Choice)m_Receptor_Rem_Choice.Clone();
            newobj.m_RznSocRecep = m_RznSocRecep;
            newobj.m_DirRecep = m_DirRecep;
            newobj.m_CiudadRecep = m_CiudadRecep;
            newobj.m_DeptoRecep = m_DeptoRecep;
            newobj.m_IsValidDeptoRecep = m_IsValidDeptoRecep;
            newobj.m_PaisRecep = m_PaisRecep;
            newobj.m_IsValidPaisRecep = m_IsValidPaisRecep;
            newobj.m_CP = m_CP;
            newobj.m_IsValidCP = m_IsValidCP;
            newobj.m_InfoAdicional = m_InfoAdicional;
            newobj.m_IsValidInfoAdicional = m_IsValidInfoAdicional;
            newobj.m_LugarDestEnt = m_LugarDestEnt;
            newobj.m_IsValidLugarDestEnt = m_IsValidLugarDestEnt;
            newobj.m_CompraID = m_CompraID;
            newobj.m_IsValidCompraID = m_IsValidCompraID;
            return newobj;
        }

        /// <summary>
        /// Returns the same namespace string as the Namespace property near the end of the class.
        /// Both must change together if the namespace ever changes.
        /// </summary>
        protected override string TargetNamespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        

        // Accessors for the fields and properties
        // TipoDocRecep Accessor
        [ElementInfoSeqEnumOpt("TipoDocRecep","http://cfe.dgi.gub.uy","IsValidTipoDocRecep", null, typeof(Enumerations), "DocTypeFromString", "DocTypeToString")]
        public Enumerations.DocType TipoDocRecep
        {
            get
            {
                // This guard is the only thing that separates "never set" from "set to the
                // default". Callers must check IsValidTipoDocRecep before reading.
                if (!m_IsValidTipoDocRecep)
                    throw new LtInvalidStateException("Attempt to access the optional element 'TipoDocRecep' when 'IsValidTipoDocRecep' is false");
                return m_TipoDocRecep;
            }
            set
            {
                // Enum values bypass CheckElementRestriction and whitespace handling. Any
                // assignment, even of the default value, marks the element present.
                m_TipoDocRecep = value;
                m_IsValidTipoDocRecep = true;
            }
        }

        // TipoDocRecep isValid Accessor
        public bool IsValidTipoDocRecep
        {
            get
            {
                return m_IsValidTipoDocRecep;
            }
            set
            {
                // A change in either direction first assigns the default through the property
                // setter, which sets the flag true, and then stores the requested flag. For
                // example, setting it true on a new object yields TipoDocRecep equal to
                // DocType.n1. Setting it false afterwards resets the value and leaves the flag
                // false.
                if (value != m_IsValidTipoDocRecep)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    TipoDocRecep = Enumerations.DocType.n1;
                    // Must come after the property assignment, because that setter always forces
                    // the flag to true.
                    m_IsValidTipoDocRecep = value;
                }
            }
        }

        // CodPaisRecep Accessor
        [ElementInfoSeqEnumOpt("CodPaisRecep","http://cfe.dgi.gub.uy","IsValidCodPaisRecep", null, typeof(Enumerations), "CodPaisTypeFromString", "CodPaisTypeToString")]
        public Enumerations.CodPaisType CodPaisRecep
        {
            get
            {
                // Same rule as TipoDocRecep: reading before the flag is set throws, so check
                // IsValidCodPaisRecep first.
                if (!m_IsValidCodPaisRecep)
                    throw new LtInvalidStateException("Attempt to access the optional element 'CodPaisRecep' when 'IsValidCodPaisRecep' is false");
                return m_CodPaisRecep;
            }
            set
            {
                m_CodPaisRecep = value;
                m_IsValidCodPaisRecep = true;
            }
        }

        // CodPaisRecep isValid Accessor
        public bool IsValidCodPaisRecep
        {
            get
            {
                return m_IsValidCodPaisRecep;
            }
            set
            {
                // Turning the flag on yields CodPaisType.AD as the readable value. Turning it off
                // resets the value to AD before hiding it.
                if (value != m_IsValidCodPaisRecep)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    CodPaisRecep = Enumerations.CodPaisType.AD;
                    m_IsValidCodPaisRecep = value;
                }
            }
        }

        // Receptor_Rem_Choice Accessor
        [ElementInfoSeqClsOpt("Receptor_Rem_Choice","",XmlElementType.Choice, typeof(Receptor_Rem_Choice))]
        public Receptor_Rem_Choice Receptor_Rem_Choice
        {
            get
            {
                return m_Receptor_Rem_Choice;
            }
            set
            {
                // Both branches store the value as given, so assigning null removes the choice
                // element and any other value replaces it without cloning.
                if(null == value)
                {
                  m_Receptor_Rem_Choice = null;
                }
                else
                {
                  m_Receptor_Rem_Choice = value;
                }
            }
        }

        // RznSocRecep Accessor
        [ElementInfoSeqPrimMnd("RznSocRecep","http://cfe.dgi.gub.uy", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1")]
        public string RznSocRecep
        {
            get
            {
                return m_RznSocRecep;
            }
            set
            {
                // For the mandatory strings, whitespace handling runs before
                // CheckElementRestriction, so the check sees the processed value. Nothing is
                // stored if the check throws.
                value = WhitespaceUtils.Preserve(value);
                CheckElementRestriction(3, value);
                m_RznSocRecep = value;
            }
        }

        // DirRecep Accessor
        [ElementInfoSeqPrimMnd("DirRecep","http://cfe.dgi.gub.uy", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "70", "", "", "", "", "-1")]
        public string DirRecep
        {
            get
            {
                return m_DirRecep;
            }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                // Same order as RznSocRecep. No flag exists, so an empty string is still a present
                // element.
                CheckElementRestriction(4, value);
                m_DirRecep = value;
            }
        }

        // CiudadRecep Accessor
        [ElementInfoSeqPrimMnd("CiudadRecep","http://cfe.dgi.gub.uy", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public string CiudadRecep
        {
            get
            {
                return m_CiudadRecep;
            }
            set
            {
                value = WhitespaceUtils.Preserve(value);
                // Mandatory like the two strings above, with the same order: whitespace step,
                // check, store.
                CheckElementRestriction(5, value);
                m_CiudadRecep = value;
            }
        }

        // DeptoRecep Accessor
        [ElementInfoSeqPrimOpt("DeptoRecep","http://cfe.dgi.gub.uy","IsValidDeptoRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public string DeptoRecep
        {
            get
            {
                if (!m_IsValidDeptoRecep)
                    throw new LtInvalidStateException("Attempt to access the optional element 'DeptoRecep' when 'IsValidDeptoRecep' is false");
                return m_DeptoRecep;
            }
            set
            {
                // For the optional strings, the check sees the raw argument before the whitespace
                // step. The flag and field are only touched after both steps complete.
                CheckElementRestriction(6, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidDeptoRecep = true;
                m_DeptoRecep = value;
            }
        }

        // DeptoRecep isValid Accessor
        public bool IsValidDeptoRecep
        {
            get
            {
                return m_IsValidDeptoRecep;
            }
            set
            {
                // When the flag changes, the empty string goes through the DeptoRecep setter. That
                // setter calls CheckElementRestriction with "" and then flips the flag to the
                // requested value.
                if (value != m_IsValidDeptoRecep)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    DeptoRecep = "";
                    m_IsValidDeptoRecep = value;
                }
            }
        }

        // PaisRecep Accessor
        [ElementInfoSeqPrimOpt("PaisRecep","http://cfe.dgi.gub.uy","IsValidPaisRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public string PaisRecep
        {
            get
            {
                if (!m_IsValidPaisRecep)
                    throw new LtInvalidStateException("Attempt to access the optional element 'PaisRecep' when 'IsValidPaisRecep' is false");
                return m_PaisRecep;
            }
            set
            {
                // Same order as DeptoRecep: check the raw value, apply the whitespace rule, then
                // mark the element present.
                CheckElementRestriction(7, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidPaisRecep = true;
                m_PaisRecep = value;
            }
        }

        // PaisRecep isValid Accessor
        public bool IsValidPaisRecep
        {
            get
            {
                return m_IsValidPaisRecep;
            }
            set
            {
                // Setting the flag true on an unset object makes PaisRecep readable as "". Setting
                // it false stores "" and hides it.
                if (value != m_IsValidPaisRecep)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    PaisRecep = "";
                    m_IsValidPaisRecep = value;
                }
            }
        }

        // CP Accessor
        [ElementInfoSeqPrimOpt("CP","http://cfe.dgi.gub.uy","IsValidCP", null, ConversionType.Integer, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1","-1", "0", "99999", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.BigInteger CP
        {
            get
            {
                if (!m_IsValidCP)
                    throw new LtInvalidStateException("Attempt to access the optional element 'CP' when 'IsValidCP' is false");
                return m_CP;
            }
            set
            {
                // CP has no whitespace step, since it is a numeric value. The restriction check
                // runs before the flag and the field are updated, so a thrown check leaves the
                // previous state in place.
                CheckElementRestriction(8, value);
                m_IsValidCP = true;
                m_CP = value;
            }
        }

        // CP isValid Accessor
        public bool IsValidCP
        {
            get
            {
                return m_IsValidCP;
            }
            set
            {
                // Example: on a new object, IsValidCP = true routes through CP = 0, so CP then
                // reads 0. Setting the flag back to false resets CP to 0 and leaves the flag
                // false.
                if (value != m_IsValidCP)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    CP = (LiquidTechnologies.Runtime.Net40.BigInteger)0;
                    m_IsValidCP = value;
                }
            }
        }

        // InfoAdicional Accessor
        [ElementInfoSeqPrimOpt("InfoAdicional","http://cfe.dgi.gub.uy","IsValidInfoAdicional", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "150", "", "", "", "", "-1")]
        public string InfoAdicional
        {
            get
            {
                if (!m_IsValidInfoAdicional)
                    throw new LtInvalidStateException("Attempt to access the optional element 'InfoAdicional' when 'IsValidInfoAdicional' is false");
                return m_InfoAdicional;
            }
            set
            {
                // The check receives the unprocessed string, the same order used by every optional
                // string property in this class.
                CheckElementRestriction(9, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidInfoAdicional = true;
                m_InfoAdicional = value;
            }
        }

        // InfoAdicional isValid Accessor
        public bool IsValidInfoAdicional
        {
            get
            {
                return m_IsValidInfoAdicional;
            }
            set
            {
                // Follows the shared pattern: a change of flag routes "" through the setter and
                // its check, then stores the requested flag.
                if (value != m_IsValidInfoAdicional)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    InfoAdicional = "";
                    m_IsValidInfoAdicional = value;
                }
            }
        }

        // LugarDestEnt Accessor
        [ElementInfoSeqPrimOpt("LugarDestEnt","http://cfe.dgi.gub.uy","IsValidLugarDestEnt", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "100", "", "", "", "", "-1")]
        public string LugarDestEnt
        {
            get
            {
                if (!m_IsValidLugarDestEnt)
                    throw new LtInvalidStateException("Attempt to access the optional element 'LugarDestEnt' when 'IsValidLugarDestEnt' is false");
                return m_LugarDestEnt;
            }
            set
            {
                // The flag is set only after CheckElementRestriction and the whitespace step have
                // both returned.
                CheckElementRestriction(10, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidLugarDestEnt = true;
                m_LugarDestEnt = value;
            }
        }

        // LugarDestEnt isValid Accessor
        public bool IsValidLugarDestEnt
        {
            get
            {
                return m_IsValidLugarDestEnt;
            }
            set
            {
                // Turning the flag on makes LugarDestEnt readable as "" until a real value is
                // assigned.
                if (value != m_IsValidLugarDestEnt)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    LugarDestEnt = "";
                    m_IsValidLugarDestEnt = value;
                }
            }
        }

        // CompraID Accessor
        [ElementInfoSeqPrimOpt("CompraID","http://cfe.dgi.gub.uy","IsValidCompraID", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "50", "", "", "", "", "-1")]
        public string CompraID
        {
            get
            {
                if (!m_IsValidCompraID)
                    throw new LtInvalidStateException("Attempt to access the optional element 'CompraID' when 'IsValidCompraID' is false");
                return m_CompraID;
            }
            set
            {
                // Like the other optional strings, the raw value is checked before whitespace
                // handling and before the flag is set.
                CheckElementRestriction(11, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidCompraID = true;
                m_CompraID = value;
            }
        }

        // CompraID isValid Accessor
        public bool IsValidCompraID
        {
            get
            {
                return m_IsValidCompraID;
            }
            set
            {
                // The same reset pattern: the setter forces the flag true, and the following line
                // then stores the value requested by the caller.
                if (value != m_IsValidCompraID)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    CompraID = "";
                    m_IsValidCompraID = value;
                }
            }
        }

        /// <summary>
        /// Matches TargetNamespace above. The two are separate overrides of the base class.
        /// </summary>
        public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }
        /// <summary>
        /// The object serves as its own base. No wrapper object is involved.
        /// </summary>
        public override XmlObjectBase GetBase()
        {
            return this;
        }
        // Fields that need to be part of the document are defined here
        protected Enumerations.DocType m_TipoDocRecep;
        /// <summary>
        /// Each optional value is paired with a bool flag. The flag, not the stored value, decides
        /// whether the getter returns or throws and whether the element counts as present.
        /// </summary>
        protected bool m_IsValidTipoDocRecep;
        protected Enumerations.CodPaisType m_CodPaisRecep;
        protected bool m_IsValidCodPaisRecep;
        /// <summary>
        /// Null when no choice element is present. Clone copies it deeply, while the property
        /// setter stores the reference as given.
        /// </summary>
        protected Receptor_Rem_Choice m_Receptor_Rem_Choice;
        protected string m_RznSocRecep;
        protected string m_DirRecep;
        protected string m_CiudadRecep;
        protected bool m_IsValidDeptoRecep;
        protected string m_DeptoRecep;
        protected bool m_IsValidPaisRecep;
        protected string m_PaisRecep;
        protected bool m_IsValidCP;
        protected LiquidTechnologies.Runtime.Net40.BigInteger m_CP;
        protected bool m_IsValidInfoAdicional;
        protected string m_InfoAdicional;
        protected bool m_IsValidLugarDestEnt;
        protected string m_LugarDestEnt;
        protected bool m_IsValidCompraID;
        protected string m_CompraID;
    }

    /// <summary>
    /// The attribute declares this type as a choice group, whose members are mutually exclusive
    /// alternatives inside Receptor_Rem.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Choice, XmlObjectBase.XmlElementType.Choice, "Receptor_Rem_Choice","http://cfe.dgi.gub.uy",false, false, 
        ConversionType.None, null, false)]
    public class Receptor_Rem_Choice : XmlCommonBase
    {
        /// <summary>
        /// The name is set before Init, and Init then clears both alternatives and the selection
        /// marker.
        /// </summary>
        public Receptor_Rem_Choice() : base()
        {
            // If you have a base class that is derived from XmlObject, you may need to update the name
            _elementName = "Receptor_Rem_Choice";
            Init();
        }

        /// <summary>
        /// Used by Clone so that a copy keeps a custom element name.
        /// </summary>
        public Receptor_Rem_Choice(string elementName) : base()
        {
            _elementName = elementName;
            Init();
        }

        // This function initializes this XmlObject
        protected override void Init()
        {
            // After Init, neither alternative is valid and no element is recorded as selected.
            m_DocRecep = "";
            m_IsValidDocRecep = false;
            m_DocRecepExt = "";
            m_IsValidDocRecepExt = false;
            _validElement = "";
        }

        // This function clears all choice elements
        protected void ClearChoice(string selectedElement)
        {
            // Clears both alternatives regardless of which one is about to be set, then records
            // the selected name. This is what keeps at most one alternative valid at any time.
            m_DocRecep = "";
            m_IsValidDocRecep = false;
            m_DocRecepExt = "";
            m_IsValidDocRecepExt = false;
            _validElement = selectedElement;
        }

        // This function clones the XmlObject
        public override object Clone()
        {
            // The selection marker is copied along with both alternatives, so the copy reports the
            // same ChoiceSelectedElement as its source.
            Receptor_Rem_Choice newobj = new Receptor_Rem_Choice(_elementName);
            newobj.m_DocRecep = m_DocRecep;
            newobj.m_IsValidDocRecep = m_IsValidDocRecep;
            newobj.m_DocRecepExt = m_DocRecepExt;
            newobj.m_IsValidDocRecepExt = m_IsValidDocRecepExt;
            newobj._validElement = _validElement;
            return newobj;
        }

        protected override string TargetNamespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        

        // Accessors for the fields and properties
        // DocRecep Accessor
        [ElementInfoChoicePrimOpt("DocRecep","http://cfe.dgi.gub.uy","IsValidDocRecep", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "12", "", "", "", "", "-1")]
        public string DocRecep
        {
            get
            {
                if (!m_IsValidDocRecep)
                    throw new LtInvalidStateException("Attempt to access the optional element 'DocRecep' when 'IsValidDocRecep' is false");
                return m_DocRecep;
            }
            set
            {
                // Order: check the raw value, apply the whitespace rule, clear both alternatives,
                // then mark this one valid. Example: DocRecep = "A" followed by DocRecepExt = "B"
                // leaves only DocRecepExt valid, and the selection marker reads "DocRecepExt".
                CheckElementRestriction(0, value);
                value = WhitespaceUtils.Preserve(value);
                ClearChoice("DocRecep");
                m_IsValidDocRecep = true;
                m_DocRecep = value;
            }
        }

        // DocRecep isValid Accessor
        public bool IsValidDocRecep
        {
            get
            {
                return m_IsValidDocRecep;
            }
            set
            {
                // Any change of this flag routes "" through the DocRecep setter and so through
                // ClearChoice. Turning it on therefore discards a previously set DocRecepExt.
                // Turning it off leaves the selection marker reading "DocRecep".
                if (value != m_IsValidDocRecep)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    DocRecep = "";
                    m_IsValidDocRecep = value;
                }
            }
        }

        // DocRecepExt Accessor
        [ElementInfoChoicePrimOpt("DocRecepExt","http://cfe.dgi.gub.uy","IsValidDocRecepExt", null, ConversionType.String, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "20", "", "", "", "", "-1")]
        public string DocRecepExt
        {
            get
            {
                // Reading throws unless this alternative was the last one set, or was switched on
                // through its flag.
                if (!m_IsValidDocRecepExt)
                    throw new LtInvalidStateException("Attempt to access the optional element 'DocRecepExt' when 'IsValidDocRecepExt' is false");
                return m_DocRecepExt;
            }
            set
            {
                CheckElementRestriction(1, value);
                // Unlike DocRecep, this alternative applies the collapse whitespace rule to the
                // value before storing it. The restriction check still sees the raw value.
                value = WhitespaceUtils.Collapse(value);
                ClearChoice("DocRecepExt");
                m_IsValidDocRecepExt = true;
                m_DocRecepExt = value;
            }
        }

        // DocRecepExt isValid Accessor
        public bool IsValidDocRecepExt
        {
            get
            {
                return m_IsValidDocRecepExt;
            }
            set
            {
                // Mirrors IsValidDocRecep: turning this flag on clears DocRecep and makes
                // DocRecepExt readable as "".
                if (value != m_IsValidDocRecepExt)
                {
                    // we should clear it to its default values before we set the valid flag back to false
                    DocRecepExt = "";
                    m_IsValidDocRecepExt = value;
                }
            }
        }

        // Choice helper function
        public string ChoiceSelectedElement { get { return _validElement; } }

        /// <summary>
        /// Same namespace string as the TargetNamespace override of this class.
        /// </summary>
        public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }
        public override XmlObjectBase GetBase()
        {
            return this;
        }

        // Fields that need to be part of the document are defined here
        protected bool m_IsValidDocRecep;
        protected string m_DocRecep;
        protected bool m_IsValidDocRecepExt;
        protected string m_DocRecepExt;
        /// <summary>
        /// Holds the name of the alternative most recently set, or "" before any assignment. Init
        /// and ClearChoice are the only places that write it.
        /// </summary>
        protected string _validElement = "";
    }

}
#pragma warning restore 0108
#pragma warning restore 1591
