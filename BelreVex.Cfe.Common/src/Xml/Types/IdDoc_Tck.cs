namespace BelreVex.Cfe.Common.Xml.Types
{
    using System;
    using System.Xml.Serialization;
    using System.Xml;
    using System.ComponentModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class IdDoc_Tck {
        
        private IdDoc_TckTipoCFE tipoCFEField;
        
        private string serieField;
        
        private string nroField;
        
        private string nroInternoField;
        
        private System.DateTime fchEmisField;
        
        private System.DateTime periodoDesdeField;
        
        private bool periodoDesdeFieldSpecified;
        
        private System.DateTime periodoHastaField;
        
        private bool periodoHastaFieldSpecified;
        
        private IdDoc_TckMntBruto mntBrutoField;
        
        private bool mntBrutoFieldSpecified;
        
        private IdDoc_TckFmaPago fmaPagoField;
        
        private System.DateTime fchVencField;
        
        private bool fchVencFieldSpecified;
        
        private int modVentaField;
        
        private bool modVentaFieldSpecified;
        
        private string infoAdicionalDocField;
        
        private IndIVAalDiaType iVAalDiaField;
        
        private bool iVAalDiaFieldSpecified;
        
        private SecProfType secProfField;
        
        private bool secProfFieldSpecified;
        
        private IndPagCta3rosType indPagCta3rosField;
        
        private bool indPagCta3rosFieldSpecified;
        
        private IndCobPropiaType indCobPropiaField;
        
        private bool indCobPropiaFieldSpecified;

        public IdDoc_Tck() {
        }

        public IdDoc_TckTipoCFE TipoCFE {
            get { return this.tipoCFEField; }
            set { this.tipoCFEField = value; }
        }

        public string Serie {
            get { return this.serieField; }
            set { this.serieField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Nro {
            get { return this.nroField; }
            set { this.nroField = value; }
        }

        public string NroInterno {
            get { return this.nroInternoField; }
            set { this.nroInternoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchEmis {
            get { return this.fchEmisField; }
            set { this.fchEmisField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoDesde {
            get { return this.periodoDesdeField; }
            set { this.periodoDesdeField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoDesdeSpecified {
            get { return this.periodoDesdeFieldSpecified; }
            set { this.periodoDesdeFieldSpecified = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime PeriodoHasta {
            get { return this.periodoHastaField; }
            set { this.periodoHastaField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PeriodoHastaSpecified {
            get { return this.periodoHastaFieldSpecified; }
            set { this.periodoHastaFieldSpecified = value; }
        }

        public IdDoc_TckMntBruto MntBruto {
            get { return this.mntBrutoField; }
            set { this.mntBrutoField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntBrutoSpecified {
            get { return this.mntBrutoFieldSpecified; }
            set { this.mntBrutoFieldSpecified = value; }
        }

        public IdDoc_TckFmaPago FmaPago {
            get { return this.fmaPagoField; }
            set { this.fmaPagoField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FchVenc {
            get { return this.fchVencField; }
            set { this.fchVencField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FchVencSpecified {
            get { return this.fchVencFieldSpecified; }
            set { this.fchVencFieldSpecified = value; }
        }

        public int ModVenta {
            get { return this.modVentaField; }
            set { this.modVentaField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModVentaSpecified {
            get { return this.modVentaFieldSpecified; }
            set { this.modVentaFieldSpecified = value; }
        }

        public string InfoAdicionalDoc {
            get { return this.infoAdicionalDocField; }
            set { this.infoAdicionalDocField = value; }
        }

        public IndIVAalDiaType IVAalDia {
            get { return this.iVAalDiaField; }
            set { this.iVAalDiaField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVAalDiaSpecified {
            get { return this.iVAalDiaFieldSpecified; }
            set { this.iVAalDiaFieldSpecified = value; }
        }

        public SecProfType SecProf {
            get { return this.secProfField; }
            set { this.secProfField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecProfSpecified {
            get { return this.secProfFieldSpecified; }
            set { this.secProfFieldSpecified = value; }
        }

        public IndPagCta3rosType IndPagCta3ros {
            get { return this.indPagCta3rosField; }
            set { this.indPagCta3rosField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndPagCta3rosSpecified {
            get { return this.indPagCta3rosFieldSpecified; }
            set { this.indPagCta3rosFieldSpecified = value; }
        }

        public IndCobPropiaType IndCobPropia {
            get { return this.indCobPropiaField; }
            set { this.indCobPropiaField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndCobPropiaSpecified {
            get { return this.indCobPropiaFieldSpecified; }
            set { this.indCobPropiaFieldSpecified = value; }
        }
    }
}
