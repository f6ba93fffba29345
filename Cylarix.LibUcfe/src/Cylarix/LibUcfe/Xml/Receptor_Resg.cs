using LiquidTechnologies.Runtime.Net40;
using static LiquidTechnologies.Runtime.Net40.Conversions;
using System.Resources;
using System.Xml;

namespace Cylarix.LibUcfe.Xml {
    [XmlObjectInfoAttribute(
         XmlObjectBase.XmlElementGroupType.Sequence,
         XmlObjectBase.XmlElementType.Element,
         "Receptor_Resg",
         "http://cfe.dgi.gub.uy",
         false,
         false,
         ConversionType.type_none,
         null,
         false)]
    public class Receptor_Resg : XmlCommonBase {

        /// <summary>
        /// Each m_X field has a matching m_IsValidX flag, and the flag, not the value, decides
        /// whether the element is present: a default value with its flag false means absent.
        /// </summary>
        protected Enumerations.DocType m_TipoDocRecep;
        protected bool m_IsValidTipoDocRecep;
        protected Enumerations.CodPaisType m_CodPaisRecep;
        protected bool m_IsValidCodPaisRecep;
        /// <summary>
        /// Unlike the other members this one has no validity flag; null stands for no choice held.
        /// </summary>
        protected Receptor_Resg_Choice m_Receptor_Resg_Choice;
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
        protected BigInteger m_CP;
        protected bool m_IsValidInfoAdicional;
        protected string m_InfoAdicional;

        /// <summary>
        /// Both constructors set the element name before Init runs, and Clone uses the name-taking
        /// one to rebuild a copy under the same name.
        /// </summary>
        public Receptor_Resg(): base() {
            _elementName = "Receptor_Resg";
            Init();
        }

        public Receptor_Resg(string elementName) {
            _elementName = elementName;
            Init();
        }

        protected override void Init() {
            // Resets the ElementCounter reached through CaeRanges.ParseState on every
            // construction, including the one inside Clone, so creating any Receptor_Resg or
            // Receptor_Resg_Choice sets that counter back to zero.
            CaeRanges.ParseState.ElementCounter = 0;
            // DocType.n1 and CodPaisType.AD are the placeholders used here and again by the
            // IsValid setters when a flag changes; they mean nothing while their flags are false.
            m_TipoDocRecep = Enumerations.DocType.n1;
            m_IsValidTipoDocRecep = false;
            m_CodPaisRecep = Enumerations.CodPaisType.AD;
            m_IsValidCodPaisRecep = false;
            m_Receptor_Resg_Choice = null;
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
            m_CP = 0;
            m_IsValidCP = false;
            m_InfoAdicional = "";
            m_IsValidInfoAdicional = false;
        }

        /// <summary>
        /// The name-taking constructor runs Init, and then every field is overwritten. Strings,
        /// enums and the BigInteger are assigned directly, while the choice object gets its own
        /// Clone so the copy does not share it with this object.
        /// </summary>
        public override object Clone() {
            Receptor_Resg newObj = new Receptor_Resg(_elementName);
            newObj.m_TipoDocRecep = m_TipoDocRecep;
            newObj.m_IsValidTipoDocRecep = m_IsValidTipoDocRecep;
            newObj.m_CodPaisRecep = m_CodPaisRecep;
            newObj.m_IsValidCodPaisRecep = m_IsValidCodPaisRecep;
            // The copy's choice starts at null and is cloned only when this object holds one, so a
            // missing choice stays missing in the copy.
            newObj.m_Receptor_Resg_Choice = null;
            if(m_Receptor_Resg_Choice != null)
                newObj.m_Receptor_Resg_Choice = (Receptor_Resg_Choice) m_Receptor_Resg_Choice.Clone();
            newObj.m_RznSocRecep = m_RznSocRecep;
            newObj.m_IsValidRznSocRecep = m_IsValidRznSocRecep;
            newObj.m_DirRecep = m_DirRecep;
            newObj.m_IsValidDirRecep = m_IsValidDirRecep;
            newObj.m_CiudadRecep = m_CiudadRecep;
            newObj.m_IsValidCiudadRecep = m_IsValidCiudadRecep;
            newObj.m_DeptoRecep = m_DeptoRecep;
            newObj.m_IsValidDeptoRecep = m_IsValidDeptoRecep;
            newObj.m_PaisRecep = m_PaisRecep;
            newObj.m_IsValidPaisRecep = m_IsValidPaisRecep;
            newObj.m_CP = m_CP;
            newObj.m_IsValidCP = m_IsValidCP;
            newObj.m_InfoAdicional = m_InfoAdicional;
            newObj.m_IsValidInfoAdicional = m_IsValidInfoAdicional;
            return newObj;
        }

        /// <summary>
        /// Returns the same URI as Namespace below and as the namespace argument in each element
        /// attribute.
        /// </summary>
        protected override string TargetNamespace {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [ElementInfoSeqEnumOpt(
             "TipoDocRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidTipoDocRecep",
             null,
             typeof(Enumerations),
             "DocTypeFromString",
             "DocTypeToString")]
        public Enumerations.DocType TipoDocRecep  { 
            get {
                // Reading an element whose flag is false throws instead of returning the
                // placeholder, so callers check IsValidTipoDocRecep first; every value getter in
                // this class has the same guard.
                if (!m_IsValidTipoDocRecep) throw new LtInvalidStateException("TipoDocRecep not valid");
                return m_TipoDocRecep;
            }
            set {
                m_TipoDocRecep = value;
                m_IsValidTipoDocRecep = true;
            }

        }
        public bool IsValidTipoDocRecep {
            get { return m_IsValidTipoDocRecep; }
            // Acts only when the flag actually changes. Assigning through the TipoDocRecep setter
            // stores the placeholder and raises the flag, and the next line then sets the flag to
            // the requested value. Setting false therefore clears the value back to n1, and
            // setting true makes n1 the present value. Setting the flag to its current state does
            // nothing and keeps the stored value.
            set {
                if (value != m_IsValidTipoDocRecep) {
                    TipoDocRecep = Enumerations.DocType.n1;
                    m_IsValidTipoDocRecep = value;
                }
            }
        }


        [ElementInfoSeqEnumOpt(
             "CodPaisRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidCodPaisRecep",
             null,
             typeof(Enumerations),
             "CodPaisTypeFromString",
             "CodPaisTypeToString")]
        public Enumerations.CodPaisType CodPaisRecep  { 
            get {
                if (!m_IsValidCodPaisRecep) throw new LtInvalidStateException("CodPaisRecep not valid");
                return m_CodPaisRecep;
            }
            set {
                m_CodPaisRecep = value;
                m_IsValidCodPaisRecep = true;
            }

        }
        public bool IsValidCodPaisRecep {
            get { return m_IsValidCodPaisRecep; }
            set {
                if (value != m_IsValidCodPaisRecep) {
                    CodPaisRecep = Enumerations.CodPaisType.AD;
                    m_IsValidCodPaisRecep = value;
                }
            }
        }


        /// <summary>
        /// The choice is marked as a pseudo-element with an empty namespace, unlike the named
        /// elements around it.
        /// </summary>
        [ElementInfoSeqClsOpt(
              "Receptor_Resg_Choice",
              "",
              XmlObjectBase.XmlElementType.PseudoElement,
              typeof(Receptor_Resg_Choice))]
        public Receptor_Resg_Choice Receptor_Resg_Choice {
            get { return m_Receptor_Resg_Choice; }
            // Null and non-null are both stored as given, with no restriction check and no copy,
            // so the caller's object is shared by reference.
            set {
                if (value == null) 
                    m_Receptor_Resg_Choice = null;
                else {
                m_Receptor_Resg_Choice = value;
                }
            }
        }


        [ElementInfoSeqPrimOpt(
             "RznSocRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidRznSocRecep",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Preserve,
             "",
             "0",
             "150",
             "",
             "",
             "",
             "",
             "-1")]
        public string RznSocRecep  { 
            get {
                if (!m_IsValidRznSocRecep) throw new LtInvalidStateException("RznSocRecep not valid");
                return m_RznSocRecep;
            }
            set {
                // The restriction check runs on the incoming value before any whitespace handling
                // or state change, so if it throws, the old value and flag stay as they were. The
                // index passed rises with the element's place in this class: 3 here, up to 9 for
                // InfoAdicional.
                CheckElementRestriction(3, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidRznSocRecep = true;
                m_RznSocRecep = value;
            }

        }
        public bool IsValidRznSocRecep {
            get { return m_IsValidRznSocRecep; }
            set {
                // Follows the same flag-changing pattern as IsValidTipoDocRecep, but the reset
                // goes through the RznSocRecep setter, so the empty string also passes through
                // CheckElementRestriction(3, ...) before the flag takes the requested value.
                if (value != m_IsValidRznSocRecep) {
                    RznSocRecep = "";
                    m_IsValidRznSocRecep = value;
                }
            }
        }


        [ElementInfoSeqPrimOpt(
             "DirRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidDirRecep",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Preserve,
             "",
             "-1",
             "70",
             "",
             "",
             "",
             "",
             "-1")]
        public string DirRecep  { 
            get {
                if (!m_IsValidDirRecep) throw new LtInvalidStateException("DirRecep not valid");
                return m_DirRecep;
            }
            set {
                CheckElementRestriction(4, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidDirRecep = true;
                m_DirRecep = value;
            }

        }
        public bool IsValidDirRecep {
            get { return m_IsValidDirRecep; }
            set {
                if (value != m_IsValidDirRecep) {
                    DirRecep = "";
                    m_IsValidDirRecep = value;
                }
            }
        }


        [ElementInfoSeqPrimOpt(
             "CiudadRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidCiudadRecep",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Preserve,
             "",
             "-1",
             "30",
             "",
             "",
             "",
             "",
             "-1")]
        public string CiudadRecep  { 
            get {
                if (!m_IsValidCiudadRecep) throw new LtInvalidStateException("CiudadRecep not valid");
                return m_CiudadRecep;
            }
            set {
                CheckElementRestriction(5, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidCiudadRecep = true;
                m_CiudadRecep = value;
            }

        }
        public bool IsValidCiudadRecep {
            get { return m_IsValidCiudadRecep; }
            set {
                if (value != m_IsValidCiudadRecep) {
                    CiudadRecep = "";
                    m_IsValidCiudadRecep = value;
                }
            }
        }


        [ElementInfoSeqPrimOpt(
             "DeptoRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidDeptoRecep",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Preserve,
             "",
             "-1",
             "30",
             "",
             "",
             "",
             "",
             "-1")]
        public string DeptoRecep  { 
            get {
                if (!m_IsValidDeptoRecep) throw new LtInvalidStateException("DeptoRecep not valid");
                return m_DeptoRecep;
            }
            set {
                CheckElementRestriction(6, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidDeptoRecep = true;
                m_DeptoRecep = value;
            }

        }
        public bool IsValidDeptoRecep {
            get { return m_IsValidDeptoRecep; }
            set {
                if (value != m_IsValidDeptoRecep) {
                    DeptoRecep = "";
                    m_IsValidDeptoRecep = value;
                }
            }
        }


        [ElementInfoSeqPrimOpt(
             "PaisRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidPaisRecep",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Preserve,
             "",
             "-1",
             "30",
             "",
             "",
             "",
             "",
             "-1")]
        public string PaisRecep  { 
            get {
                if (!m_IsValidPaisRecep) throw new LtInvalidStateException("PaisRecep not valid");
                return m_PaisRecep;
            }
            set {
                CheckElementRestriction(7, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidPaisRecep = true;
                m_PaisRecep = value;
            }

        }
        public bool IsValidPaisRecep {
            get { return m_IsValidPaisRecep; }
            set {
                if (value != m_IsValidPaisRecep) {
                    PaisRecep = "";
                    m_IsValidPaisRecep = value;
                }
            }
        }


        [ElementInfoSeqPrimOpt(
             "CP",
             "http://cfe.dgi.gub.uy",
             "IsValidCP",
             null,
             ConversionType.type_integer,
             null,
             WhitespaceUtils.WhitespaceRule.Collapse,
             "",
             "-1",
             "-1",
             "0",
             "99999",
             "",
             "",
             "-1")]
        public BigInteger CP  { 
            get {
                if (!m_IsValidCP) throw new LtInvalidStateException("CP not valid");
                return m_CP;
            }
            set {
                // Unlike the string setters there is no WhitespaceUtils call; the BigInteger goes
                // straight from CheckElementRestriction(8, ...) into the field.
                CheckElementRestriction(8, value);
                m_IsValidCP = true;
                m_CP = value;
            }

        }
        public bool IsValidCP {
            get { return m_IsValidCP; }
            set {
                if (value != m_IsValidCP) {
                    // The reset stores 0 through the CP setter, so clearing the flag leaves m_CP
                    // at 0 rather than at the last value.
                    CP = 0;
                    m_IsValidCP = value;
                }
            }
        }


        [ElementInfoSeqPrimOpt(
             "InfoAdicional",
             "http://cfe.dgi.gub.uy",
             "IsValidInfoAdicional",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Preserve,
             "",
             "-1",
             "150",
             "",
             "",
             "",
             "",
             "-1")]
        public string InfoAdicional  { 
            get {
                if (!m_IsValidInfoAdicional) throw new LtInvalidStateException("InfoAdicional not valid");
                return m_InfoAdicional;
            }
            set {
                // The last element in the sequence; like the other strings, it passes the check
                // and then WhitespaceUtils.Preserve before being stored.
                CheckElementRestriction(9, value);
                value = WhitespaceUtils.Preserve(value);
                m_IsValidInfoAdicional = true;
                m_InfoAdicional = value;
            }

        }
        public bool IsValidInfoAdicional {
            get { return m_IsValidInfoAdicional; }
            set {
                if (value != m_IsValidInfoAdicional) {
                    InfoAdicional = "";
                    m_IsValidInfoAdicional = value;
                }
            }
        }


        /// <summary>
        /// Reports the same namespace as TargetNamespace; both are fixed strings, not read from a
        /// parsed document.
        /// </summary>
        public override string Namespace {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        /// <summary>
        /// Returns this object itself as its XmlObjectBase view.
        /// </summary>
        public override XmlObjectBase GetBase() {
            return this;
        }
    }
}
