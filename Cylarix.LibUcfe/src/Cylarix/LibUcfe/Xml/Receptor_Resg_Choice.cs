/*
 * Holds the two mutually exclusive DocRecep and DocRecepExt elements that Receptor_Resg keeps as
 * its choice member. Each setter first runs CheckElementRestriction and whitespace handling.
 * ClearChoice then wipes both elements and records the chosen name, so at most one flag is true at
 * a time. ChoiceSelectedElement reports that recorded name.
 */
using LiquidTechnologies.Runtime.Net40;
using static LiquidTechnologies.Runtime.Net40.Conversions;
using System.Resources;
using System.Xml;

namespace Cylarix.LibUcfe.Xml {
    [XmlObjectInfoAttribute(
         XmlObjectBase.XmlElementGroupType.Choice,
         XmlObjectBase.XmlElementType.PseudoElement,
         "Receptor_Resg_Choice",
         "http://cfe.dgi.gub.uy",
         false,
         false,
         ConversionType.type_none,
         null,
         false)]
    public class Receptor_Resg_Choice : XmlCommonBase {

        protected bool m_IsValidDocRecep;
        protected string m_DocRecep;
        protected bool m_IsValidDocRecepExt;
        protected string m_DocRecepExt;
        /// <summary>
        /// Name of the last element selected through a setter; it stays empty after Init until one
        /// is set.
        /// </summary>
        protected string _validElement;

        public Receptor_Resg_Choice(): base() {
            _elementName = "Receptor_Resg_Choice";
            Init();
        }

        public Receptor_Resg_Choice(string elementName) {
            _elementName = elementName;
            Init();
        }

        protected override void Init() {
            CaeRanges.ParseState.ElementCounter = 0;
            m_DocRecep = "";
            m_IsValidDocRecep = false;
            m_DocRecepExt = "";
            m_IsValidDocRecepExt = false;
            _validElement = "";
        }

        /// <summary>
        /// Resets both elements before the caller sets one, which keeps the choice single; it
        /// stores selectedElement but sets no flag itself.
        /// </summary>
        protected void ClearChoice(string selectedElement) {
            m_DocRecep = "";
            m_IsValidDocRecep = false;
            m_DocRecepExt = "";
            m_IsValidDocRecepExt = false;
            _validElement = selectedElement;

        }

        public override object Clone() {
            Receptor_Resg_Choice newObj = new Receptor_Resg_Choice(_elementName);
            newObj.m_DocRecep = m_DocRecep;
            newObj.m_IsValidDocRecep = m_IsValidDocRecep;
            newObj.m_DocRecepExt = m_DocRecepExt;
            newObj.m_IsValidDocRecepExt = m_IsValidDocRecepExt;
            newObj._validElement = _validElement;
            return newObj;
        }

        protected override string TargetNamespace {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        [ElementInfoChoicePrimOpt(
             "DocRecep",
             "http://cfe.dgi.gub.uy",
             "IsValidDocRecep",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Preserve,
             "",
             "-1",
             "12",
             "",
             "",
             "",
             "",
             "-1")]
        public string DocRecep  { 
            get {
                if (!m_IsValidDocRecep) throw new LtInvalidStateException("DocRecep not valid");
                return m_DocRecep;
            }
            set {
                CheckElementRestriction(0, value);
                value = WhitespaceUtils.Preserve(value);
                // ClearChoice runs after the check, so a value rejected by CheckElementRestriction
                // leaves the earlier selection intact. Example: with DocRecepExt valid, setting
                // DocRecep clears DocRecepExt and its flag, and ChoiceSelectedElement then returns
                // DocRecep.
                ClearChoice("DocRecep");
                m_IsValidDocRecep = true;
                m_DocRecep = value;
            }

        }
        public bool IsValidDocRecep {
            get { return m_IsValidDocRecep; }
            set {
                // The clearing goes through the DocRecep setter, which calls
                // ClearChoice("DocRecep"). After IsValidDocRecep = false both flags are false, but
                // ChoiceSelectedElement still returns DocRecep. Setting the flag to true likewise
                // clears DocRecepExt.
                if (value != m_IsValidDocRecep) {
                    DocRecep = "";
                    m_IsValidDocRecep = value;
                }
            }
        }


        [ElementInfoChoicePrimOpt(
             "DocRecepExt",
             "http://cfe.dgi.gub.uy",
             "IsValidDocRecepExt",
             null,
             ConversionType.type_string,
             null,
             WhitespaceUtils.WhitespaceRule.Collapse,
             "",
             "-1",
             "20",
             "",
             "",
             "",
             "",
             "-1")]
        public string DocRecepExt  { 
            get {
                if (!m_IsValidDocRecepExt) throw new LtInvalidStateException("DocRecepExt not valid");
                return m_DocRecepExt;
            }
            set {
                // The check sees the raw value, and WhitespaceUtils.Collapse is applied only
                // afterwards, unlike the Preserve used for DocRecep.
                CheckElementRestriction(1, value);
                value = WhitespaceUtils.Collapse(value);
                ClearChoice("DocRecepExt");
                m_IsValidDocRecepExt = true;
                m_DocRecepExt = value;
            }

        }
        public bool IsValidDocRecepExt {
            get { return m_IsValidDocRecepExt; }
            set {
                if (value != m_IsValidDocRecepExt) {
                    DocRecepExt = "";
                    m_IsValidDocRecepExt = value;
                }
            }
        }


        /// <summary>
        /// Read-only; it changes only through the two value setters via ClearChoice and is copied
        /// by Clone.
        /// </summary>
        public string ChoiceSelectedElement {
            get { return _validElement; }
        }

        public override string Namespace {
            get { return "http://cfe.dgi.gub.uy"; }
        }

        public override XmlObjectBase GetBase() {
            return this;
        }
    }
}
