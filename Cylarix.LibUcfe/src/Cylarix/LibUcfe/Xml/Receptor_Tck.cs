using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using LiquidTechnologies.Runtime.Net40;


namespace Cylarix.LibUcfe.Xml
{
    /// <summary>
    /// Tells the runtime this class is an element named Receptor_Tck whose children form a
    /// sequence. Each property attribute below gives one child's name, namespace, conversion and
    /// the name of its IsValid property.
    /// </summary>
    [XmlObjectInfo(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "Receptor_Tck", "http://cfe.dgi.gub.uy", false, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
    public class Receptor_Tck : XmlCommonBase
    {
        /// <summary>
        /// Holds TipoDocRecep's value only while m_IsValidTipoDocRecep is true. Otherwise it holds
        /// n1, the default written by Init and by clearing through IsValidTipoDocRecep.
        /// </summary>
        protected Cylarix.LibUcfe.Xml.Enumerations.DocType m_TipoDocRecep;
        /// <summary>
        /// Each m_IsValid field records whether its element is present. The getters check it before
        /// returning a value, and the element attributes name the public IsValid property that
        /// wraps it.
        /// </summary>
        protected bool m_IsValidTipoDocRecep;
        protected Cylarix.LibUcfe.Xml.Enumerations.CodPaisType m_CodPaisRecep;
        protected bool m_IsValidCodPaisRecep;
        /// <summary>
        /// The nested choice has no IsValid flag of its own; null means neither DocRecep nor
        /// DocRecepExt is present, and a non-null reference means the object exists even if both of
        /// its options are unset.
        /// </summary>
        protected Receptor_Tck_Choice m_Receptor_Tck_Choice;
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
        /// Postal code value held as the runtime's BigInteger. Init, and clearing through
        /// IsValidCP, both reset it to 0.
        /// </summary>
        protected LiquidTechnologies.Runtime.Net40.BigInteger m_CP;
        protected bool m_IsValidInfoAdicional;
        protected string m_InfoAdicional;
        protected bool m_IsValidLugarDestEnt;
        protected string m_LugarDestEnt;
        protected bool m_IsValidCompraID;
        protected string m_CompraID;


        /// <summary>
        /// Uses the schema name Receptor_Tck as the element name. Init has to run after base() so
        /// that every element starts out absent with its default value.
        /// </summary>
        public Receptor_Tck() : base()
        {
            this._elementName = "Receptor_Tck";
            this.Init();
        }

        /// <summary>
        /// Lets the same type be written under a different element name. Clone calls this overload
        /// so the copy keeps this instance's _elementName.
        /// </summary>
        public Receptor_Tck(string elementName) : base()
        {
            this._elementName = elementName;
            this.Init();
        }

        /// <summary>
        /// Puts the object back to "nothing present": every value gets its default, every flag is
        /// false and the choice is null. Only the two constructors call it here.
        /// </summary>
        protected override void Init()
        {
            // Every Init in this document sets CaeRanges.ParseState.ElementCounter to 0. That
            // includes the Init run by each Clone, so creating or copying any of these objects
            // resets that counter.
            CaeRanges.ParseState.ElementCounter = 0;
            this.m_TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocType.n1;
            this.m_IsValidTipoDocRecep = false;
            this.m_CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.AD;
            this.m_IsValidCodPaisRecep = false;
            // A null choice is how absence is expressed for Receptor_Tck_Choice, since it has no
            // flag field.
            this.m_Receptor_Tck_Choice = null;
            this.m_RznSocRecep = "";
            this.m_IsValidRznSocRecep = false;
            this.m_DirRecep = "";
            this.m_IsValidDirRecep = false;
            this.m_CiudadRecep = "";
            this.m_IsValidCiudadRecep = false;
            this.m_DeptoRecep = "";
            this.m_IsValidDeptoRecep = false;
            this.m_PaisRecep = "";
            this.m_IsValidPaisRecep = false;
            this.m_CP = (LiquidTechnologies.Runtime.Net40.BigInteger)0;
            this.m_IsValidCP = false;
            this.m_InfoAdicional = "";
            this.m_IsValidInfoAdicional = false;
            this.m_LugarDestEnt = "";
            this.m_IsValidLugarDestEnt = false;
            this.m_CompraID = "";
            this.m_IsValidCompraID = false;
        }

        /// <summary>
        /// The copy first goes through the named constructor and Init, and then each field is
        /// overwritten. Every value is copied together with its IsValid flag, so an element that is
        /// absent here stays absent in the copy.
        /// </summary>
        public override System.Object Clone()
        {
            Receptor_Tck elemCloned = new Receptor_Tck(_elementName);
            elemCloned.m_TipoDocRecep = m_TipoDocRecep;
            elemCloned.m_IsValidTipoDocRecep = m_IsValidTipoDocRecep;
            elemCloned.m_CodPaisRecep = m_CodPaisRecep;
            elemCloned.m_IsValidCodPaisRecep = m_IsValidCodPaisRecep;
            // The copy's choice starts as null, and only a present choice is cloned. Because
            // Receptor_Tck_Choice.Clone builds a new object, the original and the copy never share
            // a choice instance, so editing one leaves the other unchanged.
            elemCloned.m_Receptor_Tck_Choice = null;
            if (this.m_Receptor_Tck_Choice != null)
                elemCloned.m_Receptor_Tck_Choice = (Receptor_Tck_Choice)this.m_Receptor_Tck_Choice.Clone();
            elemCloned.m_RznSocRecep = m_RznSocRecep;
            elemCloned.m_IsValidRznSocRecep = m_IsValidRznSocRecep;
            elemCloned.m_DirRecep = m_DirRecep;
            elemCloned.m_IsValidDirRecep = m_IsValidDirRecep;
            elemCloned.m_CiudadRecep = m_CiudadRecep;
            elemCloned.m_IsValidCiudadRecep = m_IsValidCiudadRecep;
            elemCloned.m_DeptoRecep = m_DeptoRecep;
            elemCloned.m_IsValidDeptoRecep = m_IsValidDeptoRecep;
            elemCloned.m_PaisRecep = m_PaisRecep;
            elemCloned.m_IsValidPaisRecep = m_IsValidPaisRecep;
            elemCloned.m_CP = m_CP;
            elemCloned.m_IsValidCP = m_IsValidCP;
            elemCloned.m_InfoAdicional = m_InfoAdicional;
            elemCloned.m_IsValidInfoAdicional = m_IsValidInfoAdicional;
            elemCloned.m_LugarDestEnt = m_LugarDestEnt;
            elemCloned.m_IsValidLugarDestEnt = m_IsValidLugarDestEnt;
            elemCloned.m_CompraID = m_CompraID;
            elemCloned.m_IsValidCompraID = m_IsValidCompraID;
            return elemCloned;
        }

        /// <summary>
        /// Returns the same URI as Namespace and as every element attribute in this class. If the
        /// namespace changes, all of these places must change together.
        /// </summary>
        protected override System.String TargetNamespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        /// <summary>
        /// Element "TipoDocRecep", Type = Cylarix.LibUcfe.Xml.Enumerations.DocType, Default = , Required = false, Nullable = false, IsValidName = "IsValidTipoDocRecep"
        /// </summary>
        [ElementInfoSeqEnumOpt("TipoDocRecep", "http://cfe.dgi.gub.uy", "IsValidTipoDocRecep", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "DocTypeFromString", "DocTypeToString")]
        public Cylarix.LibUcfe.Xml.Enumerations.DocType TipoDocRecep
        {
            // Reading an absent element throws LtInvalidStateException; it does not return the
            // stored n1. Callers must test IsValidTipoDocRecep first.
            get
            {
                if (!this.m_IsValidTipoDocRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"TipoDocRecep\" does not exist.");

                return this.m_TipoDocRecep;
            }

            set
            {
                // Any assignment marks the element present, including assigning the default n1.
                // Enum values are not checked against a restriction here.
                this.m_TipoDocRecep = value;
                this.m_IsValidTipoDocRecep = true;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "TipoDocRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidTipoDocRecep
        {
            get
            {
                return this.m_IsValidTipoDocRecep;
            }

            set
            {
                // Acts only when the requested state differs from the current one. Setting true on
                // an absent element stores n1 through the property and leaves it present. Setting
                // false on a present element stores n1 and then lowers the flag, so the old value
                // is lost.
                if (value != this.m_IsValidTipoDocRecep)
                {
                    this.TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocType.n1;
                    this.m_IsValidTipoDocRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "CodPaisRecep", Type = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType, Default = , Required = false, Nullable = false, IsValidName = "IsValidCodPaisRecep"
        /// </summary>
        [ElementInfoSeqEnumOpt("CodPaisRecep", "http://cfe.dgi.gub.uy", "IsValidCodPaisRecep", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "CodPaisTypeFromString", "CodPaisTypeToString")]
        public Cylarix.LibUcfe.Xml.Enumerations.CodPaisType CodPaisRecep
        {
            get
            {
                if (!this.m_IsValidCodPaisRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"CodPaisRecep\" does not exist.");

                return this.m_CodPaisRecep;
            }

            set
            {
                this.m_CodPaisRecep = value;
                this.m_IsValidCodPaisRecep = true;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "CodPaisRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidCodPaisRecep
        {
            get
            {
                return this.m_IsValidCodPaisRecep;
            }

            set
            {
                // Same toggle as IsValidTipoDocRecep, with AD as the default. Setting the flag to
                // its current state keeps the stored value.
                if (value != this.m_IsValidCodPaisRecep)
                {
                    this.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.AD;
                    this.m_IsValidCodPaisRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "Receptor_Tck_Choice", Type = Cylarix.LibUcfe.Xml.Receptor_Tck_Choice, Default = , Required = false, Nullable = false, IsValidName = ""
        /// </summary>
        [ElementInfoSeqClsOpt("Receptor_Tck_Choice", "", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.PseudoElement, typeof(Cylarix.LibUcfe.Xml.Receptor_Tck_Choice))]
        public Cylarix.LibUcfe.Xml.Receptor_Tck_Choice Receptor_Tck_Choice
        {
            get
            {
                return m_Receptor_Tck_Choice;
            }
            // Stores the caller's reference itself, not a clone, so later changes made through
            // that reference show up here. Assigning null removes the choice.
            set
            {
                if (value == null)
                {
                    this.m_Receptor_Tck_Choice = null;
                }
                else
                {
                    this.m_Receptor_Tck_Choice = value;
                }
            }
        }

        /// <summary>
        /// Element "RznSocRecep", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidRznSocRecep"
        /// </summary>
        [ElementInfoSeqPrimOpt("RznSocRecep", "http://cfe.dgi.gub.uy", "IsValidRznSocRecep", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1")]
        public System.String RznSocRecep
        {
            get
            {
                if (!this.m_IsValidRznSocRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"RznSocRecep\" does not exist.");

                return this.m_RznSocRecep;
            }

            set
            {
                // CheckElementRestriction runs on the raw value before any field changes. If it
                // throws, the element keeps its previous value and presence. The setters in this
                // class pass 3 through 11 in declaration order.
                this.CheckElementRestriction(3, value);
                // The Preserve rule keeps whitespace exactly as given. DocRecepExt is the one
                // element in this document that collapses whitespace instead.
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                // The flag is raised and the value stored only after both the check and the
                // whitespace step have run.
                this.m_IsValidRznSocRecep = true;
                this.m_RznSocRecep = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "RznSocRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidRznSocRecep
        {
            get
            {
                return this.m_IsValidRznSocRecep;
            }

            set
            {
                // Clearing or enabling goes through the RznSocRecep setter with "". The empty
                // string must therefore pass the restriction check at index 3, or the toggle
                // throws before the flag changes.
                if (value != this.m_IsValidRznSocRecep)
                {
                    this.RznSocRecep = "";
                    this.m_IsValidRznSocRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "DirRecep", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidDirRecep"
        /// </summary>
        [ElementInfoSeqPrimOpt("DirRecep", "http://cfe.dgi.gub.uy", "IsValidDirRecep", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "70", "", "", "", "", "-1")]
        public System.String DirRecep
        {
            get
            {
                if (!this.m_IsValidDirRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"DirRecep\" does not exist.");

                return this.m_DirRecep;
            }

            set
            {
                // Uses index 4; the order is the same as in RznSocRecep: check the raw value,
                // preserve whitespace, then raise the flag and store the value.
                this.CheckElementRestriction(4, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidDirRecep = true;
                this.m_DirRecep = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "DirRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidDirRecep
        {
            get
            {
                return this.m_IsValidDirRecep;
            }

            set
            {
                // Passes "" through the DirRecep setter, so "" must pass the check at index 4 for
                // the toggle to take effect.
                if (value != this.m_IsValidDirRecep)
                {
                    this.DirRecep = "";
                    this.m_IsValidDirRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "CiudadRecep", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidCiudadRecep"
        /// </summary>
        [ElementInfoSeqPrimOpt("CiudadRecep", "http://cfe.dgi.gub.uy", "IsValidCiudadRecep", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public System.String CiudadRecep
        {
            get
            {
                if (!this.m_IsValidCiudadRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"CiudadRecep\" does not exist.");

                return this.m_CiudadRecep;
            }

            set
            {
                // Uses index 5. Whitespace is preserved, so leading and trailing spaces are stored
                // and later written unchanged.
                this.CheckElementRestriction(5, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidCiudadRecep = true;
                this.m_CiudadRecep = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "CiudadRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidCiudadRecep
        {
            get
            {
                return this.m_IsValidCiudadRecep;
            }

            set
            {
                // Toggling goes through CiudadRecep = "", so enabling an absent element makes it
                // present with an empty value.
                if (value != this.m_IsValidCiudadRecep)
                {
                    this.CiudadRecep = "";
                    this.m_IsValidCiudadRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "DeptoRecep", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidDeptoRecep"
        /// </summary>
        [ElementInfoSeqPrimOpt("DeptoRecep", "http://cfe.dgi.gub.uy", "IsValidDeptoRecep", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public System.String DeptoRecep
        {
            get
            {
                if (!this.m_IsValidDeptoRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"DeptoRecep\" does not exist.");

                return this.m_DeptoRecep;
            }

            set
            {
                // Uses index 6; the same check-then-store order as the other string setters.
                this.CheckElementRestriction(6, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidDeptoRecep = true;
                this.m_DeptoRecep = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "DeptoRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidDeptoRecep
        {
            get
            {
                return this.m_IsValidDeptoRecep;
            }

            set
            {
                // Setting false leaves the field as "" and the getter throwing; setting true
                // leaves "" present.
                if (value != this.m_IsValidDeptoRecep)
                {
                    this.DeptoRecep = "";
                    this.m_IsValidDeptoRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "PaisRecep", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidPaisRecep"
        /// </summary>
        [ElementInfoSeqPrimOpt("PaisRecep", "http://cfe.dgi.gub.uy", "IsValidPaisRecep", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "30", "", "", "", "", "-1")]
        public System.String PaisRecep
        {
            get
            {
                if (!this.m_IsValidPaisRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"PaisRecep\" does not exist.");

                return this.m_PaisRecep;
            }

            set
            {
                // Uses index 7, the last of the address-style strings before the numeric CP.
                this.CheckElementRestriction(7, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidPaisRecep = true;
                this.m_PaisRecep = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "PaisRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidPaisRecep
        {
            get
            {
                return this.m_IsValidPaisRecep;
            }

            set
            {
                // Passes "" through the PaisRecep setter, so "" must pass the check at index 7.
                if (value != this.m_IsValidPaisRecep)
                {
                    this.PaisRecep = "";
                    this.m_IsValidPaisRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "CP", Type = http://schemas.microsoft.com/2003/10/Serialization/:integer, Default = , Required = false, Nullable = false, IsValidName = "IsValidCP"
        /// </summary>
        [ElementInfoSeqPrimOpt("CP", "http://cfe.dgi.gub.uy", "IsValidCP", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Integer, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0", "99999", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.BigInteger CP
        {
            get
            {
                // After IsValidCP is set to false the field still holds 0, but reading CP throws
                // rather than returning that 0.
                if (!this.m_IsValidCP)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"CP\" does not exist.");

                return this.m_CP;
            }

            set
            {
                // No whitespace step here because the value is already a BigInteger. Only the
                // restriction check at index 8 runs before the flag is raised.
                this.CheckElementRestriction(8, value);
                this.m_IsValidCP = true;
                this.m_CP = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "CP" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidCP
        {
            get
            {
                return this.m_IsValidCP;
            }

            set
            {
                // Clearing stores 0 through the CP setter, so 0 must pass the check at index 8.
                // For example, IsValidCP = true on an absent CP leaves CP readable as 0.
                if (value != this.m_IsValidCP)
                {
                    this.CP = (LiquidTechnologies.Runtime.Net40.BigInteger)0;
                    this.m_IsValidCP = value;
                }
            }
        }

        /// <summary>
        /// Element "InfoAdicional", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidInfoAdicional"
        /// </summary>
        [ElementInfoSeqPrimOpt("InfoAdicional", "http://cfe.dgi.gub.uy", "IsValidInfoAdicional", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "150", "", "", "", "", "-1")]
        public System.String InfoAdicional
        {
            get
            {
                if (!this.m_IsValidInfoAdicional)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"InfoAdicional\" does not exist.");

                return this.m_InfoAdicional;
            }

            set
            {
                // Uses index 9; the raw value is checked first, then stored with its whitespace
                // preserved.
                this.CheckElementRestriction(9, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidInfoAdicional = true;
                this.m_InfoAdicional = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "InfoAdicional" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidInfoAdicional
        {
            get
            {
                return this.m_IsValidInfoAdicional;
            }

            set
            {
                // Goes through InfoAdicional = "", so "" must pass the check at index 9.
                if (value != this.m_IsValidInfoAdicional)
                {
                    this.InfoAdicional = "";
                    this.m_IsValidInfoAdicional = value;
                }
            }
        }

        /// <summary>
        /// Element "LugarDestEnt", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidLugarDestEnt"
        /// </summary>
        [ElementInfoSeqPrimOpt("LugarDestEnt", "http://cfe.dgi.gub.uy", "IsValidLugarDestEnt", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "100", "", "", "", "", "-1")]
        public System.String LugarDestEnt
        {
            get
            {
                if (!this.m_IsValidLugarDestEnt)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"LugarDestEnt\" does not exist.");

                return this.m_LugarDestEnt;
            }

            set
            {
                // Uses index 10; a value that fails the check leaves the previous LugarDestEnt and
                // its flag unchanged.
                this.CheckElementRestriction(10, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidLugarDestEnt = true;
                this.m_LugarDestEnt = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "LugarDestEnt" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidLugarDestEnt
        {
            get
            {
                return this.m_IsValidLugarDestEnt;
            }

            set
            {
                // Goes through LugarDestEnt = "", so "" must pass the check at index 10.
                if (value != this.m_IsValidLugarDestEnt)
                {
                    this.LugarDestEnt = "";
                    this.m_IsValidLugarDestEnt = value;
                }
            }
        }

        /// <summary>
        /// Element "CompraID", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidCompraID"
        /// </summary>
        [ElementInfoSeqPrimOpt("CompraID", "http://cfe.dgi.gub.uy", "IsValidCompraID", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "50", "", "", "", "", "-1")]
        public System.String CompraID
        {
            get
            {
                if (!this.m_IsValidCompraID)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"CompraID\" does not exist.");

                return this.m_CompraID;
            }

            set
            {
                // Uses index 11, the highest in this class.
                this.CheckElementRestriction(11, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidCompraID = true;
                this.m_CompraID = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "CompraID" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidCompraID
        {
            get
            {
                return this.m_IsValidCompraID;
            }

            set
            {
                // Goes through CompraID = "", so "" must pass the check at index 11.
                if (value != this.m_IsValidCompraID)
                {
                    this.CompraID = "";
                    this.m_IsValidCompraID = value;
                }
            }
        }
        /// <summary>
        /// Same URI as TargetNamespace. The two properties are kept identical.
        /// </summary>
        public override System.String Namespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        /// <summary>
        /// Returns the object itself as its runtime base object; nothing is wrapped.
        /// </summary>
        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
        {
            return this;
        }
    }
    /// <summary>
    /// Tells the runtime this class is a choice group holding DocRecep or DocRecepExt. Receptor_Tck
    /// reaches it through its Receptor_Tck_Choice property.
    /// </summary>
    [XmlObjectInfo(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Choice, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.PseudoElement, "Receptor_Tck_Choice", "http://cfe.dgi.gub.uy", false, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
    public class Receptor_Tck_Choice : XmlCommonBase
    {
        protected bool m_IsValidDocRecep;
        protected string m_DocRecep;
        protected bool m_IsValidDocRecepExt;
        protected string m_DocRecepExt;

        /// <summary>
        /// Name of the option chosen most recently through a setter: "DocRecep", "DocRecepExt", or
        /// "" after Init. ChoiceSelectedElement exposes it.
        /// </summary>
        protected string _validElement;

        public Receptor_Tck_Choice() : base()
        {
            this._elementName = "Receptor_Tck_Choice";
            this.Init();
        }

        public Receptor_Tck_Choice(string elementName) : base()
        {
            this._elementName = elementName;
            this.Init();
        }

        protected override void Init()
        {
            // Resets the same counter as the other Init methods, and then clears both options and
            // the selected name.
            CaeRanges.ParseState.ElementCounter = 0;
            this.m_DocRecep = "";
            this.m_IsValidDocRecep = false;
            this.m_DocRecepExt = "";
            this.m_IsValidDocRecepExt = false;
            this._validElement = "";
        }

        /// <summary>
        /// Drops both options and records the name of the one about to be set. Each option setter
        /// calls this before raising its own flag, which keeps at most one option present.
        /// </summary>
        protected void ClearChoice(string selectedElement)
        {
            this.m_DocRecep = "";
            this.m_IsValidDocRecep = false;
            this.m_DocRecepExt = "";
            this.m_IsValidDocRecepExt = false;
            this._validElement = selectedElement;
        }

        /// <summary>
        /// This class holds no nested objects, so copying fields is enough. _validElement is copied
        /// so that ChoiceSelectedElement reports the same name on the copy.
        /// </summary>
        public override System.Object Clone()
        {
            Receptor_Tck_Choice elemCloned = new Receptor_Tck_Choice(_elementName);
            elemCloned.m_DocRecep = m_DocRecep;
            elemCloned.m_IsValidDocRecep = m_IsValidDocRecep;
            elemCloned.m_DocRecepExt = m_DocRecepExt;
            elemCloned.m_IsValidDocRecepExt = m_IsValidDocRecepExt;

            elemCloned._validElement = _validElement;
            return elemCloned;
        }

        protected override System.String TargetNamespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        /// <summary>
        /// Element "DocRecep", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidDocRecep"
        /// </summary>
        [ElementInfoChoicePrimOpt("DocRecep", "http://cfe.dgi.gub.uy", "IsValidDocRecep", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "12", "", "", "", "", "-1")]
        public System.String DocRecep
        {
            get
            {
                if (!this.m_IsValidDocRecep)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"DocRecep\" does not exist.");

                return this.m_DocRecep;
            }

            set
            {
                // Index 0 here and 1 in DocRecepExt. The numbering starts again in this class; it
                // does not continue from Receptor_Tck.
                this.CheckElementRestriction(0, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                // Must run after the check and before the flag is raised, because ClearChoice
                // lowers both flags. For example, with DocRecepExt present, DocRecep = "123"
                // leaves IsValidDocRecepExt false, the DocRecepExt field "" and
                // ChoiceSelectedElement "DocRecep".
                this.ClearChoice("DocRecep");
                this.m_IsValidDocRecep = true;
                this.m_DocRecep = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "DocRecep" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidDocRecep
        {
            get
            {
                return this.m_IsValidDocRecep;
            }

            set
            {
                // Enabling DocRecep goes through the setter with "", which also clears DocRecepExt
                // if it was present.
                if (value != this.m_IsValidDocRecep)
                {
                    this.DocRecep = "";
                    this.m_IsValidDocRecep = value;
                }
            }
        }

        /// <summary>
        /// Element "DocRecepExt", Type = http://schemas.microsoft.com/2003/10/Serialization/:string, Default = , Required = false, Nullable = false, IsValidName = "IsValidDocRecepExt"
        /// </summary>
        [ElementInfoChoicePrimOpt("DocRecepExt", "http://cfe.dgi.gub.uy", "IsValidDocRecepExt", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "20", "", "", "", "", "-1")]
        public System.String DocRecepExt
        {
            get
            {
                if (!this.m_IsValidDocRecepExt)
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Element \"DocRecepExt\" does not exist.");

                return this.m_DocRecepExt;
            }

            set
            {
                // The check at index 1 sees the value before whitespace is collapsed.
                this.CheckElementRestriction(1, value);
                // Applies the XML Schema collapse rule: tabs and line breaks become spaces, runs
                // of spaces shrink to one, and the ends are trimmed. So " AB\t 12 " is stored as
                // "AB 12".
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(value);
                // Clears DocRecep and records "DocRecepExt" before the flag below is raised.
                this.ClearChoice("DocRecepExt");
                this.m_IsValidDocRecepExt = true;
                this.m_DocRecepExt = value;
            }
        }

        /// <summary>
        /// Property that returns TRUE if the "DocRecepExt" element if null or has been set.
        /// Will set element to default value if a FALSE is set.
        /// </summary>
        public bool IsValidDocRecepExt
        {
            get
            {
                return this.m_IsValidDocRecepExt;
            }

            set
            {
                // Enabling DocRecepExt goes through DocRecepExt = "", which drops any DocRecep
                // value through ClearChoice.
                if (value != this.m_IsValidDocRecepExt)
                {
                    this.DocRecepExt = "";
                    this.m_IsValidDocRecepExt = value;
                }
            }
        }

        /// <summary>
        /// Read-only. It changes only through the option setters, Init and Clone.
        /// </summary>
        public string ChoiceSelectedElement
        {
            get
            {
                return this._validElement;
            }
        }

        public override System.String Namespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
        {
            return this;
        }
    }
    /// <summary>
    /// Tells the runtime this class is a Referencia element whose content is a sequence of repeated
    /// ReferenciaA children.
    /// </summary>
    [XmlObjectInfo(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.Sequence, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element, "Referencia", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
    public class Referencia : XmlCommonBase
    {
        /// <summary>
        /// Holds the ReferenciaA items in document order. It is assigned only in Init, so a
        /// collection obtained from the ReferenciaA property stays the object's own collection.
        /// </summary>
        protected LiquidTechnologies.Runtime.Net40.XmlObjectCollection<LibUcfe.Xml.ReferenciaA> m_Referencia;


        public Referencia() : base()
        {
            this._elementName = "Referencia";
            this.Init();
        }

        public Referencia(string elementName) : base()
        {
            this._elementName = elementName;
            this.Init();
        }

        protected override void Init()
        {
            CaeRanges.ParseState.ElementCounter = 0;
            // The bounds 0 and 40 match MaxOccurs 40 in the property summary. Each item is created
            // under the element name Referencia, the same name as the wrapper.
            this.m_Referencia = new LiquidTechnologies.Runtime.Net40.XmlObjectCollection<LibUcfe.Xml.ReferenciaA>("Referencia", "http://cfe.dgi.gub.uy", 0, 40, false);
        }

        public override System.Object Clone()
        {
            // The named constructor runs Init, so the copy starts with its own empty collection
            // before the items are added.
            Referencia elemCloned = new Referencia(_elementName);

            // Clones each item into the copy in the same order, so the two wrappers share no
            // ReferenciaA object.
            foreach (LibUcfe.Xml.ReferenciaA AClonedItem in m_Referencia)
                elemCloned.m_Referencia.Add((LibUcfe.Xml.ReferenciaA)AClonedItem.Clone());

            return elemCloned;
        }

        protected override System.String TargetNamespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        /// <summary>
        /// Element "Referencia", Type = Cylarix.LibUcfe.Xml.ReferenciaA, Default = , Required = false, Nullable = false, MaxOccurs = "40", Collection Type = LiquidTechnologies.Runtime.Net40.XmlObjectCollection`1[Cylarix.LibUcfe.Xml.ReferenciaA]
        /// </summary>
        [ElementInfoSeqClsCol("Referencia", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
        public LiquidTechnologies.Runtime.Net40.XmlObjectCollection<LibUcfe.Xml.ReferenciaA> ReferenciaA
        {
            // There is no setter. Callers add and remove items on the returned collection rather
            // than replacing it.
            get
            {
                return m_Referencia;
            }
        }
        /// <summary>
        /// Same URI as TargetNamespace, as in the other two classes.
        /// </summary>
        public override System.String Namespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        /// <summary>
        /// Returns the object itself as its runtime base object, as the other two classes do.
        /// </summary>
        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase()
        {
            return this;
        }
    }
}
