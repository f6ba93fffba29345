/*
 * Represents one IdDoc_Fact_Exp XML element as a mutable object for the LiquidTechnologies
 * runtime. Each child element is a protected field exposed through a property, and the property's
 * attribute carries the element name, conversion, whitespace rule and restriction data. Mandatory
 * children (TipoCFE, FchEmis, FmaPago, ClauVenta, ViaTransp) can always be read. Each optional
 * child pairs its value with an m_IsValid flag: the getter throws LtInvalidStateException while
 * the flag is false, the setter marks the child present, and the IsValid setter adds or clears it
 * while resetting the value to a default. Init runs from both constructors, and so also from
 * Clone, and gives every field its starting state.
 */
namespace Cylarix.LibUcfe.Xml {
    using LiquidTechnologies.Runtime.Net40;
    
    
    [XmlObjectInfo(LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType.None, LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Object, "IdDoc_Fact_Exp", "http://cfe.dgi.gub.uy", true, false, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.None, null, false)]
    public class IdDoc_Fact_Exp : XmlCommonBase {
        
        /// <summary>
        /// TipoCFE has no flag, so it always holds a value. Init starts it at n121, the only
        /// default here that is not n1, "", 0 or a fresh Date.
        /// </summary>
        protected Enumerations.IdDoc_Fact_Exp_TipoCFE m_TipoCFE;

        protected bool m_IsValidSerie;

        protected string m_Serie;

        protected bool m_IsValidNro;

        protected LiquidTechnologies.Runtime.Net40.BigInteger m_Nro;

        protected bool m_IsValidNroInterno;

        protected string m_NroInterno;

        /// <summary>
        /// FchEmis is mandatory but has no flag, so its getter returns the Date-typed XmlDateTime
        /// built in Init until a caller sets another value.
        /// </summary>
        protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_FchEmis;

        protected bool m_IsValidPeriodoDesde;

        protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_PeriodoDesde;

        protected bool m_IsValidPeriodoHasta;

        protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_PeriodoHasta;

        protected Enumerations.IdDoc_Fact_Exp_MntBruto m_MntBruto;

        protected bool m_IsValidMntBruto;

        protected Enumerations.IdDoc_Fact_Exp_FmaPago m_FmaPago;

        protected bool m_IsValidFchVenc;

        protected LiquidTechnologies.Runtime.Net40.XmlDateTime m_FchVenc;

        /// <summary>
        /// ClauVenta is mandatory and has no flag, so a new object reports "" for it without any
        /// exception. Nothing in this class forces it to be set before use.
        /// </summary>
        protected string m_ClauVenta;

        protected Enumerations.ModVentaType m_ModVenta;

        protected bool m_IsValidModVenta;

        protected Enumerations.ViaTranspType m_ViaTransp;

        protected bool m_IsValidInfoAdicionalDoc;

        protected string m_InfoAdicionalDoc;

        protected Enumerations.IndIVAalDiaType m_IVAalDia;

        protected bool m_IsValidIVAalDia;

        protected Enumerations.SecProfType m_SecProf;

        protected bool m_IsValidSecProf;

        protected Enumerations.IndPagCta3rosType m_IndPagCta3ros;

        protected bool m_IsValidIndPagCta3ros;

        /// <summary>
        /// Uses the default element name. The second constructor lets the same content appear under
        /// another element name, and Clone passes that name on to the copy.
        /// </summary>
        public IdDoc_Fact_Exp() {
            this._elementName = "IdDoc_Fact_Exp";
            this.Init();
        }

        public IdDoc_Fact_Exp(string elementName) {
            this._elementName = elementName;
            this.Init();
        }

        /// <summary>
        /// Sets each value field to its default and each flag to false, so every optional child
        /// starts absent. Until its setter or its IsValid setter runs, any optional getter throws.
        /// </summary>
        protected override void Init() {
            // This counter is not one of the fields declared here. Every new instance, including
            // each copy made by Clone, writes 0 to it.
            CaeRanges.ParseState.ElementCounter = 0;
            this.m_TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_TipoCFE.n121;
            this.m_Serie = "";
            this.m_IsValidSerie = false;
            this.m_Nro = ((LiquidTechnologies.Runtime.Net40.BigInteger)(0));
            this.m_IsValidNro = false;
            this.m_NroInterno = "";
            this.m_IsValidNroInterno = false;
            // The date fields are created with the Date type here. The setters later keep that
            // type, because they pass the field's own Type to SetDateTime.
            this.m_FchEmis = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
            this.m_PeriodoDesde = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
            this.m_IsValidPeriodoDesde = false;
            this.m_PeriodoHasta = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
            this.m_IsValidPeriodoHasta = false;
            this.m_MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_MntBruto.n1;
            this.m_IsValidMntBruto = false;
            this.m_FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_FmaPago.n1;
            this.m_FchVenc = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
            this.m_IsValidFchVenc = false;
            this.m_ClauVenta = "";
            this.m_ModVenta = Cylarix.LibUcfe.Xml.Enumerations.ModVentaType.n1;
            this.m_IsValidModVenta = false;
            this.m_ViaTransp = Cylarix.LibUcfe.Xml.Enumerations.ViaTranspType.n1;
            this.m_InfoAdicionalDoc = "";
            this.m_IsValidInfoAdicionalDoc = false;
            this.m_IVAalDia = Cylarix.LibUcfe.Xml.Enumerations.IndIVAalDiaType.n1;
            this.m_IsValidIVAalDia = false;
            this.m_SecProf = Cylarix.LibUcfe.Xml.Enumerations.SecProfType.n1;
            this.m_IsValidSecProf = false;
            this.m_IndPagCta3ros = Cylarix.LibUcfe.Xml.Enumerations.IndPagCta3rosType.n1;
            this.m_IsValidIndPagCta3ros = false;
        }

        /// <summary>
        /// Builds the copy through the element-name constructor, which runs Init again, and then
        /// overwrites every field with this instance's state.
        /// </summary>
        public override object Clone() {
            Cylarix.LibUcfe.Xml.IdDoc_Fact_Exp t = new Cylarix.LibUcfe.Xml.IdDoc_Fact_Exp(this._elementName);
            t.m_TipoCFE = this.m_TipoCFE;
            t.m_Serie = this.m_Serie;
            t.m_IsValidSerie = this.m_IsValidSerie;
            t.m_Nro = this.m_Nro;
            t.m_IsValidNro = this.m_IsValidNro;
            t.m_NroInterno = this.m_NroInterno;
            t.m_IsValidNroInterno = this.m_IsValidNroInterno;
            // Each XmlDateTime field gets the result of its own Clone call rather than the
            // original reference. Every other field is assigned as it is.
            t.m_FchEmis = ((LiquidTechnologies.Runtime.Net40.XmlDateTime)(this.m_FchEmis.Clone()));
            t.m_PeriodoDesde = ((LiquidTechnologies.Runtime.Net40.XmlDateTime)(this.m_PeriodoDesde.Clone()));
            t.m_IsValidPeriodoDesde = this.m_IsValidPeriodoDesde;
            t.m_PeriodoHasta = ((LiquidTechnologies.Runtime.Net40.XmlDateTime)(this.m_PeriodoHasta.Clone()));
            t.m_IsValidPeriodoHasta = this.m_IsValidPeriodoHasta;
            t.m_MntBruto = this.m_MntBruto;
            t.m_IsValidMntBruto = this.m_IsValidMntBruto;
            t.m_FmaPago = this.m_FmaPago;
            t.m_FchVenc = ((LiquidTechnologies.Runtime.Net40.XmlDateTime)(this.m_FchVenc.Clone()));
            t.m_IsValidFchVenc = this.m_IsValidFchVenc;
            t.m_ClauVenta = this.m_ClauVenta;
            t.m_ModVenta = this.m_ModVenta;
            t.m_IsValidModVenta = this.m_IsValidModVenta;
            t.m_ViaTransp = this.m_ViaTransp;
            t.m_InfoAdicionalDoc = this.m_InfoAdicionalDoc;
            t.m_IsValidInfoAdicionalDoc = this.m_IsValidInfoAdicionalDoc;
            t.m_IVAalDia = this.m_IVAalDia;
            t.m_IsValidIVAalDia = this.m_IsValidIVAalDia;
            t.m_SecProf = this.m_SecProf;
            t.m_IsValidSecProf = this.m_IsValidSecProf;
            t.m_IndPagCta3ros = this.m_IndPagCta3ros;
            t.m_IsValidIndPagCta3ros = this.m_IsValidIndPagCta3ros;
            return t;
        }
        
        /// <summary>
        /// Returns the same string as Namespace further down, so changing one without the other
        /// would make the two disagree.
        /// </summary>
        protected override string TargetNamespace {
            get {
                return "http://cfe.dgi.gub.uy";
            }
        }
        
        /// <summary>
        /// The setter takes any enum value with no CheckElementRestriction call. The attribute
        /// names the Enumerations methods used to convert the value to and from text.
        /// </summary>
        [ElementInfoSeqEnumMndAttribute("TipoCFE", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "IdDoc_Fact_Exp_TipoCFEFromString", "IdDoc_Fact_Exp_TipoCFEToString")]
        public Enumerations.IdDoc_Fact_Exp_TipoCFE TipoCFE {
            get {
                return m_TipoCFE;
            }
            set {
                m_TipoCFE = value;
            }
        }
        
        /// <summary>
        /// The attribute gives a pattern of one letter, two letters, or a nonzero digit followed by
        /// a letter, plus the values "1" and "2". It also names IsValidSerie as the presence flag.
        /// </summary>
        [ElementInfoSeqPrimOptAttribute("Serie", "http://cfe.dgi.gub.uy", "IsValidSerie", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, @"[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", "1", "2", "", "", "", "", "-1")]
        public string Serie {
            get {
                // An absent child throws here instead of returning the stored default, so callers
                // should test IsValidSerie first. Every optional getter below uses the same guard.
                if ((this.m_IsValidSerie == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Serie");
                }
                return this.m_Serie;
            }
            set {
                // The check runs on the raw value, before Preserve. If it throws, both the field
                // and the flag stay unchanged. The index 1 is Serie's position in the property
                // order, counting TipoCFE as 0; the other setters use the same numbering, e.g.
                // FchVenc is 9 and InfoAdicionalDoc 13.
                this.CheckElementRestriction(1, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidSerie = true;
                this.m_Serie = value;
            }
        }
        
        public bool IsValidSerie {
            get {
                return this.m_IsValidSerie;
            }
            set {
                // This only acts when the flag actually changes, so setting the current value
                // keeps the stored Serie. On a change it first writes the empty default straight
                // to the field, as "" does not meet Serie's length, and then stores the requested
                // flag. Turning the flag on leaves Serie empty rather than keeping any earlier
                // value.
                if ((value != this.m_IsValidSerie)) {
                    this.m_Serie = "";
                    this.m_IsValidSerie = value;
                }
            }
        }
        
        [ElementInfoSeqPrimOptAttribute("Nro", "http://cfe.dgi.gub.uy", "IsValidNro", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.UnboundInteger, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.BigInteger Nro {
            get {
                if ((this.m_IsValidNro == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("Nro");
                }
                return this.m_Nro;
            }
            set {
                // As a BigInteger, Nro has no Preserve step. Its attribute names the Collapse rule
                // for text conversion instead, and the check uses index 2.
                this.CheckElementRestriction(2, value);
                this.m_IsValidNro = true;
                this.m_Nro = value;
            }
        }
        
        public bool IsValidNro {
            get {
                return this.m_IsValidNro;
            }
            set {
                // Unlike IsValidNroInterno, this writes 0 straight to the field, so no restriction
                // check runs on the reset value.
                if ((value != this.m_IsValidNro)) {
                    this.m_Nro = ((LiquidTechnologies.Runtime.Net40.BigInteger)(0));
                    this.m_IsValidNro = value;
                }
            }
        }
        
        [ElementInfoSeqPrimOptAttribute("NroInterno", "http://cfe.dgi.gub.uy", "IsValidNroInterno", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "50", "", "", "", "", "-1")]
        public string NroInterno {
            get {
                if ((this.m_IsValidNroInterno == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("NroInterno");
                }
                return this.m_NroInterno;
            }
            set {
                // Same order as Serie: check with index 3, then Preserve, then mark present.
                this.CheckElementRestriction(3, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidNroInterno = true;
                this.m_NroInterno = value;
            }
        }
        
        public bool IsValidNroInterno {
            get {
                return this.m_IsValidNroInterno;
            }
            set {
                if ((value != this.m_IsValidNroInterno)) {
                    // This goes through the public NroInterno setter, not the field.
                    // CheckElementRestriction(3, "") therefore runs, and that setter sets the flag
                    // true before the next line writes the requested flag. Example: if the flag is
                    // true and is set to false, the field becomes "", the flag is briefly true,
                    // then false. If the check threw, the flag would keep its old value.
                    this.NroInterno = "";
                    this.m_IsValidNroInterno = value;
                }
            }
        }
        
        /// <summary>
        /// The attribute lists dates from 2011-10-01 to 2050-12-31, a later start than the
        /// 2000-01-01 on the other three date children.
        /// </summary>
        [ElementInfoSeqPrimMndAttribute("FchEmis", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Date, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.XmlDateTime FchEmis {
            get {
                return this.m_FchEmis;
            }
            set {
                // The field is never reassigned. SetDateTime updates the stored value and receives
                // m_FchEmis.Type, so the Date type set in Init stays whatever the incoming value's
                // Type is.
                this.CheckElementRestriction(4, value);
                this.m_FchEmis.SetDateTime(value, this.m_FchEmis.Type);
            }
        }
        
        [ElementInfoSeqPrimOptAttribute("PeriodoDesde", "http://cfe.dgi.gub.uy", "IsValidPeriodoDesde", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Date, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.XmlDateTime PeriodoDesde {
            get {
                if ((this.m_IsValidPeriodoDesde == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("PeriodoDesde");
                }
                return this.m_PeriodoDesde;
            }
            set {
                // Index 5. The flag becomes true only after the check passes, and the stored value
                // is then updated through SetDateTime as FchEmis does.
                this.CheckElementRestriction(5, value);
                this.m_IsValidPeriodoDesde = true;
                this.m_PeriodoDesde.SetDateTime(value, this.m_PeriodoDesde.Type);
            }
        }
        
        public bool IsValidPeriodoDesde {
            get {
                return this.m_IsValidPeriodoDesde;
            }
            set {
                if ((value != this.m_IsValidPeriodoDesde)) {
                    // Resets through the public setter with a new Date-typed value, so
                    // CheckElementRestriction(5, …) runs on it. That setter turns the flag on, and
                    // the next line then writes the requested flag. The field is updated through
                    // SetDateTime rather than replaced.
                    this.PeriodoDesde = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
                    this.m_IsValidPeriodoDesde = value;
                }
            }
        }
        
        [ElementInfoSeqPrimOptAttribute("PeriodoHasta", "http://cfe.dgi.gub.uy", "IsValidPeriodoHasta", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Date, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.XmlDateTime PeriodoHasta {
            get {
                if ((this.m_IsValidPeriodoHasta == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("PeriodoHasta");
                }
                return this.m_PeriodoHasta;
            }
            set {
                // Index 6, the position after PeriodoDesde.
                this.CheckElementRestriction(6, value);
                this.m_IsValidPeriodoHasta = true;
                this.m_PeriodoHasta.SetDateTime(value, this.m_PeriodoHasta.Type);
            }
        }
        
        public bool IsValidPeriodoHasta {
            get {
                return this.m_IsValidPeriodoHasta;
            }
            set {
                if ((value != this.m_IsValidPeriodoHasta)) {
                    // Same reset path as IsValidPeriodoDesde, so the check with index 6 runs on
                    // the fresh Date value.
                    this.PeriodoHasta = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
                    this.m_IsValidPeriodoHasta = value;
                }
            }
        }
        
        /// <summary>
        /// This optional enum child has no restriction check, so any value marks it present.
        /// </summary>
        [ElementInfoSeqEnumOptAttribute("MntBruto", "http://cfe.dgi.gub.uy", "IsValidMntBruto", null, typeof(Enumerations), "IdDoc_Fact_Exp_MntBrutoFromString", "IdDoc_Fact_Exp_MntBrutoToString")]
        public Enumerations.IdDoc_Fact_Exp_MntBruto MntBruto {
            get {
                if ((this.m_IsValidMntBruto == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("MntBruto");
                }
                return this.m_MntBruto;
            }
            set {
                this.m_MntBruto = value;
                this.m_IsValidMntBruto = true;
            }
        }
        
        public bool IsValidMntBruto {
            get {
                return this.m_IsValidMntBruto;
            }
            set {
                if ((value != this.m_IsValidMntBruto)) {
                    // Example: if the flag is false and is set to true, MntBruto = n1 stores n1
                    // and sets the flag, so the child is present with n1. If the flag is true and
                    // is set to false, the field becomes n1 and the flag false. Setting the
                    // current flag does nothing and keeps the stored value.
                    this.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_Exp_MntBruto.n1;
                    this.m_IsValidMntBruto = value;
                }
            }
        }
        
        /// <summary>
        /// FmaPago is mandatory and has no flag. Init starts it at n1, and the setter does no
        /// checking.
        /// </summary>
        [ElementInfoSeqEnumMndAttribute("FmaPago", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "IdDoc_Fact_Exp_FmaPagoFromString", "IdDoc_Fact_Exp_FmaPagoToString")]
        public Enumerations.IdDoc_Fact_Exp_FmaPago FmaPago {
            get {
                return this.m_FmaPago;
            }
            set {
                this.m_FmaPago = value;
            }
        }
        
        [ElementInfoSeqPrimOptAttribute("FchVenc", "http://cfe.dgi.gub.uy", "IsValidFchVenc", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.Date, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2000-01-01", "2050-12-31", "", "", "-1")]
        public LiquidTechnologies.Runtime.Net40.XmlDateTime FchVenc {
            get {
                if ((this.m_IsValidFchVenc == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("FchVenc");
                }
                return this.m_FchVenc;
            }
            set {
                // Index 9 skips 7 and 8, which belong to MntBruto and FmaPago; their setters make
                // no check.
                this.CheckElementRestriction(9, value);
                this.m_IsValidFchVenc = true;
                this.m_FchVenc.SetDateTime(value, this.m_FchVenc.Type);
            }
        }
        
        public bool IsValidFchVenc {
            get {
                return this.m_IsValidFchVenc;
            }
            set {
                if ((value != this.m_IsValidFchVenc)) {
                    // Same reset path as the other optional dates, so the index 9 check runs on
                    // the fresh Date value before the requested flag is written.
                    this.FchVenc = new LiquidTechnologies.Runtime.Net40.XmlDateTime(LiquidTechnologies.Runtime.Net40.XmlDateTime.DateType.Date);
                    this.m_IsValidFchVenc = value;
                }
            }
        }
        
        [ElementInfoSeqPrimMndAttribute("ClauVenta", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, @"([a-z|A-Z]){1,3}|[N][\\/][A]", "-1", "3", "", "", "", "", "-1")]
        public string ClauVenta {
            get {
                return this.m_ClauVenta;
            }
            set {
                // Here Preserve runs before the check, the reverse of Serie, NroInterno and
                // InfoAdicionalDoc, so the check sees the processed string. With no flag, a throw
                // leaves the earlier value in place.
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.CheckElementRestriction(10, value);
                this.m_ClauVenta = value;
            }
        }
        
        /// <summary>
        /// This optional enum child works like MntBruto: there is no check, and any value sets the
        /// flag.
        /// </summary>
        [ElementInfoSeqEnumOptAttribute("ModVenta", "http://cfe.dgi.gub.uy", "IsValidModVenta", null, typeof(Enumerations), "ModVentaTypeFromString", "ModVentaTypeToString")]
        public Enumerations.ModVentaType ModVenta {
            get {
                if ((this.m_IsValidModVenta == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("ModVenta");
                }
                return this.m_ModVenta;
            }
            set {
                this.m_ModVenta = value;
                this.m_IsValidModVenta = true;
            }
        }
        
        public bool IsValidModVenta {
            get {
                return this.m_IsValidModVenta;
            }
            set {
                if ((value != this.m_IsValidModVenta)) {
                    // Resets through the property, which stores n1 and sets the flag; the
                    // requested flag then overwrites it.
                    this.ModVenta = Cylarix.LibUcfe.Xml.Enumerations.ModVentaType.n1;
                    this.m_IsValidModVenta = value;
                }
            }
        }
        
        /// <summary>
        /// ViaTransp is mandatory and has no flag. Init starts it at n1, and the setter accepts any
        /// value.
        /// </summary>
        [ElementInfoSeqEnumMndAttribute("ViaTransp", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "ViaTranspTypeFromString", "ViaTranspTypeToString")]
        public Enumerations.ViaTranspType ViaTransp {
            get {
                return this.m_ViaTransp;
            }
            set {
                this.m_ViaTransp = value;
            }
        }
        
        /// <summary>
        /// The attribute gives "0" and "150" for this string.
        /// </summary>
        [ElementInfoSeqPrimOptAttribute("InfoAdicionalDoc", "http://cfe.dgi.gub.uy", "IsValidInfoAdicionalDoc", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.String, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Preserve, "", "0", "150", "", "", "", "", "-1")]
        public string InfoAdicionalDoc {
            get {
                if ((this.m_IsValidInfoAdicionalDoc == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("InfoAdicionalDoc");
                }
                return this.m_InfoAdicionalDoc;
            }
            set {
                // Index 13. The check runs before Preserve, as it does for Serie and NroInterno.
                this.CheckElementRestriction(13, value);
                value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Preserve(value);
                this.m_IsValidInfoAdicionalDoc = true;
                this.m_InfoAdicionalDoc = value;
            }
        }
        
        public bool IsValidInfoAdicionalDoc {
            get {
                return this.m_IsValidInfoAdicionalDoc;
            }
            set {
                if ((value != this.m_IsValidInfoAdicionalDoc)) {
                    // Unlike IsValidSerie, this resets through the public setter, so "" passes
                    // through CheckElementRestriction(13, "") before the flag is written.
                    this.InfoAdicionalDoc = "";
                    this.m_IsValidInfoAdicionalDoc = value;
                }
            }
        }
        
        /// <summary>
        /// Optional enum child with the same shape as ModVenta and MntBruto.
        /// </summary>
        [ElementInfoSeqEnumOptAttribute("IVAalDia", "http://cfe.dgi.gub.uy", "IsValidIVAalDia", null, typeof(Enumerations), "IndIVAalDiaTypeFromString", "IndIVAalDiaTypeToString")]
        public Enumerations.IndIVAalDiaType IVAalDia {
            get {
                if ((this.m_IsValidIVAalDia == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("IVAalDia");
                }
                return this.m_IVAalDia;
            }
            set {
                this.m_IVAalDia = value;
                this.m_IsValidIVAalDia = true;
            }
        }
        
        public bool IsValidIVAalDia {
            get {
                return this.m_IsValidIVAalDia;
            }
            set {
                if ((value != this.m_IsValidIVAalDia)) {
                    // Same reset as IsValidMntBruto: n1 is stored through the property, then the
                    // requested flag is written.
                    this.IVAalDia = Cylarix.LibUcfe.Xml.Enumerations.IndIVAalDiaType.n1;
                    this.m_IsValidIVAalDia = value;
                }
            }
        }
        
        /// <summary>
        /// Optional enum child with no restriction check.
        /// </summary>
        [ElementInfoSeqEnumOptAttribute("SecProf", "http://cfe.dgi.gub.uy", "IsValidSecProf", null, typeof(Enumerations), "SecProfTypeFromString", "SecProfTypeToString")]
        public Enumerations.SecProfType SecProf {
            get {
                if ((this.m_IsValidSecProf == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("SecProf");
                }
                return this.m_SecProf;
            }
            set {
                this.m_SecProf = value;
                this.m_IsValidSecProf = true;
            }
        }
        
        public bool IsValidSecProf {
            get {
                return this.m_IsValidSecProf;
            }
            set {
                if ((value != this.m_IsValidSecProf)) {
                    // Same reset as the other enum flags: n1, then the requested flag.
                    this.SecProf = Cylarix.LibUcfe.Xml.Enumerations.SecProfType.n1;
                    this.m_IsValidSecProf = value;
                }
            }
        }
        
        /// <summary>
        /// IndPagCta3ros is the last optional enum child, in the same shape as the others.
        /// </summary>
        [ElementInfoSeqEnumOptAttribute("IndPagCta3ros", "http://cfe.dgi.gub.uy", "IsValidIndPagCta3ros", null, typeof(Enumerations), "IndPagCta3rosTypeFromString", "IndPagCta3rosTypeToString")]
        public Enumerations.IndPagCta3rosType IndPagCta3ros {
            get {
                if ((this.m_IsValidIndPagCta3ros == false)) {
                    throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("IndPagCta3ros");
                }
                return this.m_IndPagCta3ros;
            }
            set {
                this.m_IndPagCta3ros = value;
                this.m_IsValidIndPagCta3ros = true;
            }
        }
        
        public bool IsValidIndPagCta3ros {
            get {
                return this.m_IsValidIndPagCta3ros;
            }
            set {
                if ((value != this.m_IsValidIndPagCta3ros)) {
                    // Same reset as the other enum flags. Setting the flag it already has leaves
                    // the stored value untouched.
                    this.IndPagCta3ros = Cylarix.LibUcfe.Xml.Enumerations.IndPagCta3rosType.n1;
                    this.m_IsValidIndPagCta3ros = value;
                }
            }
        }
        
        /// <summary>
        /// Repeats the TargetNamespace string for public use.
        /// </summary>
        public override string Namespace {
            get {
                return "http://cfe.dgi.gub.uy";
            }
        }
        
        /// <summary>
        /// Returns the instance itself as the runtime's base object.
        /// </summary>
        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }
    }
    
    
}
