/*
 * Holds one IdDoc_Fact XML element as typed fields and describes each child element to the
 * LiquidTechnologies runtime through attributes. The three mandatory elements are stored directly.
 * Every other element pairs a value field with an m_IsValid flag that records whether it is
 * present. Setters of optional elements run CheckElementRestriction where one exists, store the
 * value and raise the flag, while their getters throw LtInvalidStateException as long as the flag
 * is false. The IsValid setters create or clear an element by writing a default and then storing
 * the requested flag. Init gives every field its starting state, and Clone builds on Init.
 */
namespace Cylarix.LibUcfe.Xml
{
    using System;
    using  LiquidTechnologies.Runtime;
    using LiquidTechnologies.Runtime.Net40;

    /// <summary>
    /// Declares an in-order element group named IdDoc_Fact. The attributes on the properties below
    /// give each child's name, whether it is mandatory (Mnd) or optional (Opt), its string
    /// conversion and its restriction arguments.
    /// </summary>
    [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.InOrder, XmlObjectBase.XmlElementType.Normal, "IdDoc_Fact", @"http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
    public class IdDoc_Fact : XmlCommonBase
    {
        /// <summary>
        /// Uses the class name as the element name. Init then sets every field, so each optional
        /// element starts absent.
        /// </summary>
        public IdDoc_Fact() 
        {
            _elementName = @"IdDoc_Fact";			
            
            Init();
        }
        
        /// <summary>
        /// Binds the same content under a different element name. Clone uses this overload to give
        /// the copy the source's name.
        /// </summary>
        public IdDoc_Fact(string elementName) 
        {
            _elementName = elementName;
			
            Init();
        }
        
        /// <summary>
        /// Every optional element gets its flag false here, so its getter throws until it is set.
        /// TipoCFE, FchEmis and FmaPago get a value and no flag, so TipoCFE reads n111 and FmaPago
        /// reads n1 even if they were never assigned.
        /// </summary>
        protected override void Init() 
        {
            m_TipoCFE = Enumerations.IdDoc_Fact_TipoCFE.n111;

            m_Serie = "";
            m_IsValidSerie = false;

            m_Nro = 0;
            m_IsValidNro = false;

            m_NroInterno = "";
            m_IsValidNroInterno = false;

            // FchEmis is mandatory and has no flag. It starts as a new Date-typed XmlDateTime, and
            // later sets update this same object.
            m_FchEmis = new XmlDateTime(XmlDateTime.DateType.Date);

            m_PeriodoDesde = new XmlDateTime(XmlDateTime.DateType.Date);
            m_IsValidPeriodoDesde = false;

            m_PeriodoHasta = new XmlDateTime(XmlDateTime.DateType.Date);
            m_IsValidPeriodoHasta = false;

            // The enum defaults written here match the ones the IsValid setters write, so an enum
            // element that is cleared later holds the same value as one that was never set.
            m_MntBruto = Enumerations.IdDoc_Fact_MntBruto.n1;
            m_IsValidMntBruto = false;

            m_FmaPago = Enumerations.IdDoc_Fact_FmaPago.n1;

            m_FchVenc = new XmlDateTime(XmlDateTime.DateType.Date);
            m_IsValidFchVenc = false;

            m_ModVenta = Enumerations.ModVentaType.n1;
            m_IsValidModVenta = false;

            m_InfoAdicionalDoc = "";
            m_IsValidInfoAdicionalDoc = false;

            m_IVAalDia = Enumerations.IndIVAalDiaType.n1;
            m_IsValidIVAalDia = false;

            m_SecProf = Enumerations.SecProfType.n1;
            m_IsValidSecProf = false;

            m_IndPagCta3ros = Enumerations.IndPagCta3rosType.n1;
            m_IsValidIndPagCta3ros = false;

            m_IndCobPropia = Enumerations.IndCobPropiaType.n1;
            m_IsValidIndCobPropia = false;
        }

        /// <summary>
        /// The element-name constructor runs Init first. Every field and flag is then overwritten
        /// from this object, so the copy has the same present and absent elements and the same
        /// values.
        /// </summary>
        public override object Clone()
        {
            IdDoc_Fact e = new IdDoc_Fact(this._elementName);

            e.m_TipoCFE = m_TipoCFE;
            e.m_Serie = m_Serie;
            e.m_IsValidSerie = m_IsValidSerie;
            e.m_Nro = m_Nro;
            e.m_IsValidNro = m_IsValidNro;
            e.m_NroInterno = m_NroInterno;
            e.m_IsValidNroInterno = m_IsValidNroInterno;
            // The four XmlDateTime fields go through their own Clone instead of plain assignment.
            // The date setters call SetDateTime on the object already in the field, so a shared
            // reference would let a set on one element change the other.
            e.m_FchEmis = (XmlDateTime)m_FchEmis.Clone();
            e.m_PeriodoDesde = (XmlDateTime)m_PeriodoDesde.Clone();
            e.m_IsValidPeriodoDesde = m_IsValidPeriodoDesde;
            e.m_PeriodoHasta = (XmlDateTime)m_PeriodoHasta.Clone();
            e.m_IsValidPeriodoHasta = m_IsValidPeriodoHasta;
            e.m_MntBruto = m_MntBruto;
            e.m_IsValidMntBruto = m_IsValidMntBruto;
            e.m_FmaPago = m_FmaPago;
            e.m_FchVenc = (XmlDateTime)m_FchVenc.Clone();
            e.m_IsValidFchVenc = m_IsValidFchVenc;
            e.m_ModVenta = m_ModVenta;
            e.m_IsValidModVenta = m_IsValidModVenta;
            e.m_InfoAdicionalDoc = m_InfoAdicionalDoc;
            e.m_IsValidInfoAdicionalDoc = m_IsValidInfoAdicionalDoc;
            e.m_IVAalDia = m_IVAalDia;
            e.m_IsValidIVAalDia = m_IsValidIVAalDia;
            e.m_SecProf = m_SecProf;
            e.m_IsValidSecProf = m_IsValidSecProf;
            e.m_IndPagCta3ros = m_IndPagCta3ros;
            e.m_IsValidIndPagCta3ros = m_IsValidIndPagCta3ros;
            e.m_IndCobPropia = m_IndCobPropia;
            e.m_IsValidIndCobPropia = m_IsValidIndCobPropia;

            return e;
        }
               
        /// <summary>
        /// Returns the same string as Namespace below and as the namespace argument in every
        /// attribute of this class.
        /// </summary>
        protected override string TargetNamespace
        {
            get { return @"http://cfe.dgi.gub.uy"; }
        }

        /// <summary>
        /// TipoCFE is mandatory, so its getter never throws and its setter only stores the value.
        /// Text conversion uses the two Enumerations methods named in the attribute.
        /// </summary>
        [ElementInfoSeqEnumMndAttribute("TipoCFE", @"http://cfe.dgi.gub.uy", null, typeof(Enumerations), "IdDoc_Fact_TipoCFEFromString", "IdDoc_Fact_TipoCFEToString")]
        public Enumerations.IdDoc_Fact_TipoCFE TipoCFE
        {
            get
            { 
                return m_TipoCFE; 
            }
            set 
            {
                m_TipoCFE = value; 
            }
        }

        /// <summary>
        /// Index 1 restriction: the pattern allows one capital letter, two capitals, or a digit
        /// from 1 to 9 followed by a capital. So "A", "AB" and "3C" match, while "0A" and "ab" do
        /// not.
        /// </summary>
        [ElementInfoSeqPrimOptAttribute("Serie", @"http://cfe.dgi.gub.uy", "IsValidSerie", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, @"[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", @"1", @"2", @"", @"", @"", @"", @"-1")]
        public String Serie
        {
            get
            {
                // Reading an absent optional element throws, so callers test IsValidSerie first.
                // Every optional getter below has the same guard.
                if (!m_IsValidSerie) { throw new LtInvalidStateException(@"Serie: No se ha creado ese campo opcional"); }

                return m_Serie;
            }
            set
            {
                // The check runs before anything is stored, so a rejected value throws and leaves
                // both m_Serie and its flag as they were. The index matches the element's position
                // among the properties, counting TipoCFE as 0 and ending with InfoAdicionalDoc at
                // 11.
                CheckElementRestriction(1, value);
                // Whitespace handling comes after the check, so the check sees the value exactly
                // as the caller passed it.
                value = WhitespaceUtils.Preserve(value);                

                m_IsValidSerie = true;
                m_Serie = value;
            }
        }

        public bool IsValidSerie
        {
            set
            {
                // Changing the flag in either direction first writes a default straight to the
                // field, then stores the requested flag. The property setter is not used because
                // the empty default does not meet the length and pattern of index 1.
                // Setting true on an unset field leaves an empty string, and setting false drops
                // the old value. Setting the flag to its current value does nothing and keeps the
                // current value.
                if (value != m_IsValidSerie)
                {
                    m_Serie = "";
                    m_IsValidSerie = value;
                }
            }

            get
            {
                return m_IsValidSerie;
            }
        }

        /// <summary>
        /// Nro is a BigInteger, so its setter has no whitespace step even though the attribute
        /// names the Collapse rule.
        /// </summary>
        [ElementInfoSeqPrimOptAttribute("Nro", @"http://cfe.dgi.gub.uy", "IsValidNro", null, Conversions.ConversionType.type_integer, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", "-1", @"-1", @"1", @"", @"", @"", @"-1")]
        public BigInteger Nro
        {
            get
            {
                if (!m_IsValidNro) { throw new LtInvalidStateException(@"Nro: No se ha creado ese campo opcional"); }

                return m_Nro;
            }
            set
            {
                // A value the index 2 restriction rejects throws here, before m_IsValidNro is
                // raised, so an earlier valid number survives a failed set.
                CheckElementRestriction(2, value);                

                m_IsValidNro = true;
                m_Nro = value;
            }
        }

        public bool IsValidNro
        {
            set
            {
                if (value != m_IsValidNro)
                {
                    // The zero placeholder is written straight to the field rather than through
                    // the checked setter, because it is below the minimum for index 2.
                    m_Nro = 0;
                    m_IsValidNro = value;
                }
            }

            get
            {
                return m_IsValidNro;
            }
        }

        [ElementInfoSeqPrimOptAttribute("NroInterno", @"http://cfe.dgi.gub.uy", "IsValidNroInterno", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, @"", "-1", @"50", @"", @"", @"", @"", @"-1")]
        public String NroInterno
        {
            get
            {
                if (!m_IsValidNroInterno) { throw new LtInvalidStateException(@"NroInterno: No se ha creado ese campo opcional"); }

                return m_NroInterno;
            }
            set
            {
                // Same order as Serie: the index 3 check, then the whitespace step, then the flag
                // and the value.
                CheckElementRestriction(3, value);
                value = WhitespaceUtils.Preserve(value);                

                m_IsValidNroInterno = true;
                m_NroInterno = value;
            }
        }

        public bool IsValidNroInterno
        {
            set
            {
                if (value != m_IsValidNroInterno)
                {
                    // Unlike IsValidSerie, this goes through the public setter, so the empty
                    // string passes the index 3 check before anything changes. That setter also
                    // forces the flag true, which is why the next line must come after it.
                    // Swapping the two lines would leave a cleared element marked present.
                    NroInterno = "";
                    m_IsValidNroInterno = value;
                }
            }

            get
            {
                return m_IsValidNroInterno;
            }
        }

        /// <summary>
        /// Mandatory date, so the setter has no flag to raise. Its lower bound in the attribute is
        /// later than the lower bound of the three optional dates.
        /// </summary>
        [ElementInfoSeqPrimMndAttribute("FchEmis", @"http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"2011-10-01", @"2050-12-31", @"", @"", @"-1")]
        public XmlDateTime FchEmis
        {
            get
            { 
                return m_FchEmis; 
            }
            set 
            { 
                CheckElementRestriction(4, value);
                // SetDateTime is called on the existing object and the field reference is never
                // replaced. The object Init created therefore stays in place, and passing its own
                // Type keeps it a Date.
                m_FchEmis.SetDateTime(value, m_FchEmis.Type); 
            }
        }

        [ElementInfoSeqPrimOptAttribute("PeriodoDesde", @"http://cfe.dgi.gub.uy", "IsValidPeriodoDesde", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"2000-01-01", @"2050-12-31", @"", @"", @"-1")]
        public XmlDateTime PeriodoDesde
        {
            get
            {
                if (!m_IsValidPeriodoDesde) { throw new LtInvalidStateException(@"PeriodoDesde: No se ha creado ese campo opcional"); }

                return m_PeriodoDesde;
            }
            set
            {
                // Index 5. The check comes first, then the flag, then the in-place update, so a
                // rejected date changes neither the flag nor the stored value.
                CheckElementRestriction(5, value);                
                
                m_IsValidPeriodoDesde = true;
                m_PeriodoDesde.SetDateTime(value, m_PeriodoDesde.Type);
            }
        }

        public bool IsValidPeriodoDesde
        {
            set
            {
                if (value != m_IsValidPeriodoDesde)
                {
                    // Writes a fresh Date value through the checked setter, which raises the flag.
                    // The next line then stores the requested flag, so clearing ends false and the
                    // old date is replaced. If the index 5 check throws, the flag is left
                    // unchanged.
                    PeriodoDesde = new XmlDateTime(XmlDateTime.DateType.Date);
                    m_IsValidPeriodoDesde = value;
                }
            }

            get
            {
                return m_IsValidPeriodoDesde;
            }
        }

        [ElementInfoSeqPrimOptAttribute("PeriodoHasta", @"http://cfe.dgi.gub.uy", "IsValidPeriodoHasta", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"2000-01-01", @"2050-12-31", @"", @"", @"-1")]
        public XmlDateTime PeriodoHasta
        {
            get
            {
                if (!m_IsValidPeriodoHasta) { throw new LtInvalidStateException(@"PeriodoHasta: No se ha creado ese campo opcional"); }

                return m_PeriodoHasta;
            }
            set
            {
                // Index 6. This element keeps its own flag and value separate from PeriodoDesde,
                // and nothing here compares the two.
                CheckElementRestriction(6, value);                
                
                m_IsValidPeriodoHasta = true;
                m_PeriodoHasta.SetDateTime(value, m_PeriodoHasta.Type);
            }
        }

        public bool IsValidPeriodoHasta
        {
            set
            {
                if (value != m_IsValidPeriodoHasta)
                {
                    // Same sequence as IsValidPeriodoDesde: default through the checked setter,
                    // then the requested flag.
                    PeriodoHasta = new XmlDateTime(XmlDateTime.DateType.Date);
                    m_IsValidPeriodoHasta = value;
                }
            }

            get
            {
                return m_IsValidPeriodoHasta;
            }
        }

        /// <summary>
        /// Optional enum element. No restriction check runs, so any enum value is stored and marks
        /// the element present.
        /// </summary>
        [ElementInfoSeqEnumOptAttribute("MntBruto", @"http://cfe.dgi.gub.uy", "IsValidMntBruto", null, typeof(Enumerations), "IdDoc_Fact_MntBrutoFromString", "IdDoc_Fact_MntBrutoToString")]
        public Enumerations.IdDoc_Fact_MntBruto MntBruto
        {
            get
            {
                if (!m_IsValidMntBruto) { throw new LtInvalidStateException(@"MntBruto: No se ha creado ese campo opcional"); }

                return m_MntBruto;
            }
            set 
            {
                m_MntBruto = value;
                m_IsValidMntBruto = true;
            }
        }

        public bool IsValidMntBruto
        {
            set
            {
                if (value != m_IsValidMntBruto)
                {
                    // The setter raises the flag, so the requested flag has to be written after
                    // it. Clearing replaces the old value with n1.
                    MntBruto = Enumerations.IdDoc_Fact_MntBruto.n1;
                    m_IsValidMntBruto = value;
                }
            }

            get
            {
                return m_IsValidMntBruto;
            }
        }

        /// <summary>
        /// Mandatory, with no flag, so this is always readable and starts as n1 from Init.
        /// </summary>
        [ElementInfoSeqEnumMndAttribute("FmaPago", @"http://cfe.dgi.gub.uy", null, typeof(Enumerations), "IdDoc_Fact_FmaPagoFromString", "IdDoc_Fact_FmaPagoToString")]
        public Enumerations.IdDoc_Fact_FmaPago FmaPago
        {
            get
            { 
                return m_FmaPago; 
            }
            set 
            {
                m_FmaPago = value; 
            }
        }

        [ElementInfoSeqPrimOptAttribute("FchVenc", @"http://cfe.dgi.gub.uy", "IsValidFchVenc", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, @"", @"-1", @"-1", @"2000-01-01", @"2050-12-31", @"", @"", @"-1")]
        public XmlDateTime FchVenc
        {
            get
            {
                if (!m_IsValidFchVenc) { throw new LtInvalidStateException(@"FchVenc: No se ha creado ese campo opcional"); }

                return m_FchVenc;
            }
            set
            {
                // Index 9. Indices 7 and 8 belong to MntBruto and FmaPago, which are enums and run
                // no check.
                CheckElementRestriction(9, value);                
                
                m_IsValidFchVenc = true;
                m_FchVenc.SetDateTime(value, m_FchVenc.Type);
            }
        }

        public bool IsValidFchVenc
        {
            set
            {
                if (value != m_IsValidFchVenc)
                {
                    FchVenc = new XmlDateTime(XmlDateTime.DateType.Date);
                    m_IsValidFchVenc = value;
                }
            }

            get
            {
                return m_IsValidFchVenc;
            }
        }

        /// <summary>
        /// Uses the shared ModVentaType and its converter methods rather than an enum named after
        /// this element. IVAalDia, SecProf, IndPagCta3ros and IndCobPropia below do the same with
        /// their own types.
        /// </summary>
        [ElementInfoSeqEnumOptAttribute("ModVenta", @"http://cfe.dgi.gub.uy", "IsValidModVenta", null, typeof(Enumerations), "ModVentaTypeFromString", "ModVentaTypeToString")]
        public Enumerations.ModVentaType ModVenta
        {
            get
            {
                if (!m_IsValidModVenta) { throw new LtInvalidStateException(@"ModVenta: No se ha creado ese campo opcional"); }

                return m_ModVenta;
            }
            set 
            {
                m_ModVenta = value;
                m_IsValidModVenta = true;
            }
        }

        public bool IsValidModVenta
        {
            set
            {
                if (value != m_IsValidModVenta)
                {
                    ModVenta = Enumerations.ModVentaType.n1;
                    m_IsValidModVenta = value;
                }
            }

            get
            {
                return m_IsValidModVenta;
            }
        }

        [ElementInfoSeqPrimOptAttribute("InfoAdicionalDoc", @"http://cfe.dgi.gub.uy", "IsValidInfoAdicionalDoc", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, @"", @"0", @"150", @"", @"", @"", @"", @"-1")]
        public String InfoAdicionalDoc
        {
            get
            {
                if (!m_IsValidInfoAdicionalDoc) { throw new LtInvalidStateException(@"InfoAdicionalDoc: No se ha creado ese campo opcional"); }

                return m_InfoAdicionalDoc;
            }
            set
            {
                // Index 11, the last checked element. As with Serie, the check runs on the raw
                // value before the whitespace step.
                CheckElementRestriction(11, value);
                value = WhitespaceUtils.Preserve(value);                

                m_IsValidInfoAdicionalDoc = true;
                m_InfoAdicionalDoc = value;
            }
        }

        public bool IsValidInfoAdicionalDoc
        {
            set
            {
                if (value != m_IsValidInfoAdicionalDoc)
                {
                    // Clearing stores "" through the checked setter and then false. Setting true
                    // on an absent element leaves it present with an empty string.
                    InfoAdicionalDoc = "";
                    m_IsValidInfoAdicionalDoc = value;
                }
            }

            get
            {
                return m_IsValidInfoAdicionalDoc;
            }
        }

        [ElementInfoSeqEnumOptAttribute("IVAalDia", @"http://cfe.dgi.gub.uy", "IsValidIVAalDia", null, typeof(Enumerations), "IndIVAalDiaTypeFromString", "IndIVAalDiaTypeToString")]
        public Enumerations.IndIVAalDiaType IVAalDia
        {
            get
            {
                if (!m_IsValidIVAalDia) { throw new LtInvalidStateException(@"IVAalDia: No se ha creado ese campo opcional"); }

                return m_IVAalDia;
            }
            set 
            {
                m_IVAalDia = value;
                m_IsValidIVAalDia = true;
            }
        }

        public bool IsValidIVAalDia
        {
            set
            {
                if (value != m_IsValidIVAalDia)
                {
                    // As with the other enum flags: n1 goes through the setter, which raises the
                    // flag, and the requested flag is then written over it.
                    IVAalDia = Enumerations.IndIVAalDiaType.n1;
                    m_IsValidIVAalDia = value;
                }
            }

            get
            {
                return m_IsValidIVAalDia;
            }
        }

        [ElementInfoSeqEnumOptAttribute("SecProf", @"http://cfe.dgi.gub.uy", "IsValidSecProf", null, typeof(Enumerations), "SecProfTypeFromString", "SecProfTypeToString")]
        public Enumerations.SecProfType SecProf
        {
            get
            {
                if (!m_IsValidSecProf) { throw new LtInvalidStateException(@"SecProf: No se ha creado ese campo opcional"); }

                return m_SecProf;
            }
            set 
            {
                m_SecProf = value;
                m_IsValidSecProf = true;
            }
        }

        public bool IsValidSecProf
        {
            set
            {
                if (value != m_IsValidSecProf)
                {
                    // Same order as the other enum flags, so a cleared SecProf holds n1 and is
                    // absent.
                    SecProf = Enumerations.SecProfType.n1;
                    m_IsValidSecProf = value;
                }
            }

            get
            {
                return m_IsValidSecProf;
            }
        }

        [ElementInfoSeqEnumOptAttribute("IndPagCta3ros", @"http://cfe.dgi.gub.uy", "IsValidIndPagCta3ros", null, typeof(Enumerations), "IndPagCta3rosTypeFromString", "IndPagCta3rosTypeToString")]
        public Enumerations.IndPagCta3rosType IndPagCta3ros
        {
            get
            {
                if (!m_IsValidIndPagCta3ros) { throw new LtInvalidStateException(@"IndPagCta3ros: No se ha creado ese campo opcional"); }

                return m_IndPagCta3ros;
            }
            set 
            {
                m_IndPagCta3ros = value;
                m_IsValidIndPagCta3ros = true;
            }
        }

        public bool IsValidIndPagCta3ros
        {
            set
            {
                if (value != m_IsValidIndPagCta3ros)
                {
                    // Writing n1 and then the requested flag means that turning the flag on for an
                    // absent element makes it present with n1.
                    IndPagCta3ros = Enumerations.IndPagCta3rosType.n1;
                    m_IsValidIndPagCta3ros = value;
                }
            }

            get
            {
                return m_IsValidIndPagCta3ros;
            }
        }

        [ElementInfoSeqEnumOptAttribute("IndCobPropia", @"http://cfe.dgi.gub.uy", "IsValidIndCobPropia", null, typeof(Enumerations), "IndCobPropiaTypeFromString", "IndCobPropiaTypeToString")]
        public Enumerations.IndCobPropiaType IndCobPropia
        {
            get
            {
                if (!m_IsValidIndCobPropia) { throw new LtInvalidStateException(@"IndCobPropia: No se ha creado ese campo opcional"); }

                return m_IndCobPropia;
            }
            set 
            {
                m_IndCobPropia = value;
                m_IsValidIndCobPropia = true;
            }
        }

        public bool IsValidIndCobPropia
        {
            set
            {
                if (value != m_IsValidIndCobPropia)
                {
                    // The last optional element follows the same rule: the setter's default first,
                    // then the flag, so the requested state wins.
                    IndCobPropia = Enumerations.IndCobPropiaType.n1;
                    m_IsValidIndCobPropia = value;
                }
            }

            get
            {
                return m_IsValidIndCobPropia;
            }
        }
        
        /// <summary>
        /// Mandatory elements have a value field and no flag. Each optional element has a value and
        /// flag pair that its properties change together, and that Clone copies as a pair.
        /// </summary>
        protected Enumerations.IdDoc_Fact_TipoCFE m_TipoCFE;
        protected bool m_IsValidSerie;
        protected string m_Serie;
        protected bool m_IsValidNro;
        protected BigInteger m_Nro;
        protected bool m_IsValidNroInterno;
        protected string m_NroInterno;
        protected XmlDateTime m_FchEmis;
        protected bool m_IsValidPeriodoDesde;
        protected XmlDateTime m_PeriodoDesde;
        protected bool m_IsValidPeriodoHasta;
        protected XmlDateTime m_PeriodoHasta;
        protected Enumerations.IdDoc_Fact_MntBruto m_MntBruto;
        protected bool m_IsValidMntBruto;
        protected Enumerations.IdDoc_Fact_FmaPago m_FmaPago;
        protected bool m_IsValidFchVenc;
        protected XmlDateTime m_FchVenc;
        protected Enumerations.ModVentaType m_ModVenta;
        protected bool m_IsValidModVenta;
        protected bool m_IsValidInfoAdicionalDoc;
        protected string m_InfoAdicionalDoc;
        protected Enumerations.IndIVAalDiaType m_IVAalDia;
        protected bool m_IsValidIVAalDia;
        protected Enumerations.SecProfType m_SecProf;
        protected bool m_IsValidSecProf;
        protected Enumerations.IndPagCta3rosType m_IndPagCta3ros;
        protected bool m_IsValidIndPagCta3ros;
        protected Enumerations.IndCobPropiaType m_IndCobPropia;
        protected bool m_IsValidIndCobPropia;

        /// <summary>
        /// Reports the same namespace string as TargetNamespace.
        /// </summary>
        public override string Namespace
        {
            get { return @"http://cfe.dgi.gub.uy"; }
        }

        /// <summary>
        /// Returns this object itself as the runtime's base type.
        /// </summary>
        public override XmlObjectBase GetBase()
        {
            return this;
        }
    }
}
