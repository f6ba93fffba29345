/*
 * Maps one totals element of a CFE XML namespace to typed fields through the Liquid Technologies
 * runtime base class. TpoMoneda, MntTotRetenido and CantLinDet are mandatory plain fields.
 * TpoCambio and MntTotCredFisc are optional: each value is paired with an IsValid flag, and its
 * getter throws LtInvalidStateException while that flag is false. Value setters call
 * CheckElementRestriction with a per-element index before storing. Both constructors run Init,
 * which also zeroes the static CaeRanges.ParseState.ElementCounter.
 */
using System;
using LiquidTechnologies.Runtime.Net40;
using static LiquidTechnologies.Runtime.Net40.Conversions;
using System.Xml.Serialization;
using static LiquidTechnologies.Runtime.Net40.WhitespaceUtils;

namespace Cylarix.LibUcfe.Xml
{
    ////<summary>
    ////Totales_ReSg
    ////</summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.ElementSequence, XmlObjectBase.XmlElementType.DefaultForm,
                   "Totales_Resg", "http://cfe.dgi.gub.uy", true, false,
                   ConversionType.DefaultConversionType, null, false)]
    public class Totales_Resg : XmlCommonBase
    {
        protected Enumerations.TipMonType m_TpoMoneda;

        /// <summary>
        /// False means TpoCambio is absent; Init and IsValidTpoCambio clear it, and the TpoCambio
        /// setter sets it.
        /// </summary>
        protected bool m_IsValidTpoCambio;

        protected decimal m_TpoCambio;

        protected decimal m_MntTotRetenido;

        protected bool m_IsValidMntTotCredFisc;

        protected decimal m_MntTotCredFisc;

        protected BigInteger m_CantLinDet;
        /// <summary>
        /// Created in Init and exposed only through a getter, so callers change its items rather
        /// than replacing the collection.
        /// </summary>
        protected XmlObjectCollection<RetencPercepB> m_RetencPercep;

        public Totales_Resg()
        {
            this._elementName = "Totales_Resg";
            Init();
        }

        public Totales_Resg(String elementName)
        {
            this._elementName = elementName;
            Init();
        }

        /// <summary>
        /// Writes the fields directly rather than through the setters, so the defaults skip
        /// CheckElementRestriction; CantLinDet starts at 0 although its attribute lists 1 and 200.
        /// </summary>
        protected override void Init()
        {
            // This counter is reached through the type name, so it is shared; building any
            // Totales_Resg, including through Clone, resets it for every caller using it.
            CaeRanges.ParseState.ElementCounter = 0;
            this.m_TpoMoneda = Enumerations.TipMonType.AED;
            this.m_TpoCambio = 0;
            this.m_IsValidTpoCambio = false;
            this.m_MntTotRetenido = 0;
            this.m_MntTotCredFisc = 0;
            this.m_IsValidMntTotCredFisc = false;
            this.m_CantLinDet = (BigInteger) 0;
            this.m_RetencPercep = new XmlObjectCollection<RetencPercepB>("RetencPercep", "http://cfe.dgi.gub.uy", 1, 20, false);
        }

        public override Object Clone()
        {
            // The constructor and its Init run before this initializer, so the copied values and
            // flags overwrite the defaults without going through the setters or their checks.
            var clone = new Totales_Resg(this._elementName)
                            {
                                m_TpoMoneda = this.m_TpoMoneda,
                                m_TpoCambio = this.m_TpoCambio,
                                m_IsValidTpoCambio = this.m_IsValidTpoCambio,
                                m_MntTotRetenido = this.m_MntTotRetenido,
                                m_MntTotCredFisc = this.m_MntTotCredFisc,
                                m_IsValidMntTotCredFisc = this.m_IsValidMntTotCredFisc,
                                m_CantLinDet = this.m_CantLinDet
                            };
            // Init gave the clone its own empty collection; each item is added as its own Clone()
            // result, not as the same reference.
            foreach (var item in this.m_RetencPercep)
                clone.m_RetencPercep.Add((RetencPercepB) item.Clone());
            return clone;
        }

        /// <summary>
        /// Returns the same namespace string as Namespace below.
        /// </summary>
        protected override String TargetNamespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        [ElementInfoSeqEnumMnd("TpoMoneda", "http://cfe.dgi.gub.uy",
                               null, typeof(Enumerations),
                               "TipMonTypeFromString",
                               "TipMonTypeToString")]
        public Enumerations.TipMonType TpoMoneda
        {
            get
            {
                return this.m_TpoMoneda;
            }

            set
            {
                this.m_TpoMoneda = value;
            }
        }

        /// <summary>
        /// The attribute names IsValidTpoCambio as the presence flag for this optional element.
        /// </summary>
        [ElementInfoSeqPrimOpt("TpoCambio", "http://cfe.dgi.gub.uy", "IsValidTpoCambio",
                               null, ConversionType.Decimal,
                               null,
                               WhitespaceRule.Collapse,
                               "", "-1", "-1", "0.001", "9999.999",  "",  "", "-1")]
        public decimal TpoCambio
        {
            get
            {
                // Reading before any assignment throws because Init leaves the flag false, so test
                // IsValidTpoCambio first.
                if (!this.m_IsValidTpoCambio)
                    throw new LtInvalidStateException("TpoCambio is invalid.");

                return this.m_TpoCambio;
            }

            set
            {
                // The check runs before the flag and the value are stored, so if it throws,
                // neither one changes.
                this.CheckElementRestriction(1, value);
                this.m_IsValidTpoCambio = true;
                this.m_TpoCambio = value;
            }
        }

        public bool IsValidTpoCambio
        {
            get
            {
                return this.m_IsValidTpoCambio;
            }
            set {
                // Setting the same value does nothing. A change first stores 0 in the field,
                // bypassing the 0.001 minimum check, before the flag is stored.
                if (value != this.m_IsValidTpoCambio)
                {
                    this.m_TpoCambio = (decimal) 0.0;
                    this.m_IsValidTpoCambio = value;
                }
            }
        }

        [ElementInfoSeqPrimMnd("MntTotRetenido", "http://cfe.dgi.gub.uy",
                               null, ConversionType.Decimal,
                               null,
                               WhitespaceRule.Collapse,
                               "", "-1", "-1", "-999999999999999.99", "999999999999999.99",  "",  "", "-1")]
        public decimal MntTotRetenido
        {
            get
            {
                return this.m_MntTotRetenido;
            }

            set
            {
                // A mandatory element with no presence flag: any value that passes the index-2
                // check is simply stored.
                this.CheckElementRestriction(2, value);
                this.m_MntTotRetenido = value;
            }
        }

        [ElementInfoSeqPrimOpt("MntTotCredFisc", "http://cfe.dgi.gub.uy", "IsValidMntTotCredFisc",
                               null, ConversionType.Decimal,
                               null,
                               WhitespaceRule.Collapse,
                               "", "-1", "-1", "-999999999999999.99", "999999999999999.99",  "",  "", "-1")]
        public decimal MntTotCredFisc
        {
            get
            {
                // Throws until a value has been set, because Init leaves the flag false.
                if (!this.m_IsValidMntTotCredFisc)
                    throw new LtInvalidStateException("MntTotCredFisc is invalid.");

                return this.m_MntTotCredFisc;
            }

            set
            {
                this.CheckElementRestriction(3, value);
                this.m_IsValidMntTotCredFisc = true;
                this.m_MntTotCredFisc = value;
            }
        }

        public bool IsValidMntTotCredFisc
        {
            get
            {
                return this.m_IsValidMntTotCredFisc;
            }
            set {
                // A change goes through the MntTotCredFisc setter, which checks 0 and sets the
                // flag to true. The flag is then overwritten with value, so it has to be assigned
                // last. For example, going from true to false stores 0 and true first, then false.
                if (value != this.m_IsValidMntTotCredFisc)
                {
                    this.MntTotCredFisc = (decimal) 0.0;
                    this.m_IsValidMntTotCredFisc = value;
                }
            }
        }

        /// <summary>
        /// Held as BigInteger to match ConversionType.LargeInteger in the attribute; the index-4
        /// check runs on every set.
        /// </summary>
        [ElementInfoSeqPrimMnd("CantLinDet", "http://cfe.dgi.gub.uy",
                               null, ConversionType.LargeInteger,
                               null,
                               WhitespaceRule.Collapse,
                               "", "-1", "-1", "1", "200",  "",  "", "-1")]
        public BigInteger CantLinDet
        {
            get
            {
                return this.m_CantLinDet;
            }

            set
            {
                this.CheckElementRestriction(4, value);
                this.m_CantLinDet = value;
            }
        }

        [ElementInfoSeqClsCol("RetencPercep", "http://cfe.dgi.gub.uy",
                              XmlObjectBase.XmlElementType.DefaultForm)]
        public XmlObjectCollection<RetencPercepB> RetencPercep
        {
            // Only a getter: the collection object stays the one Init created.
            get
            {
                return this.m_RetencPercep;
            }
        }

        public override String Namespace
        {
            get
            {
                return "http://cfe.dgi.gub.uy";
            }
        }

        /// <summary>
        /// Returns this instance itself as its base object.
        /// </summary>
        public override XmlObjectBase GetBase()
        {
            return this;
        }

    }
}
