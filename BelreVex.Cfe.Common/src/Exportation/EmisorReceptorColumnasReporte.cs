/*
 * Holds the column flags and widths for a report whose columns are the Id, Rut, RazonSocial and
 * other fields declared below. Each bool flag selects a column, and its int partner, named with a
 * "Width" prefix, holds that column's width. ColumnasReporteBase uses these pairs to build the
 * header and the width list. Widths get fixed defaults on construction and again after
 * deserialization, and flags stay false until a caller or AsignarCamposPorDefecto sets them.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
    [DataContract]
    public sealed class EmisorReceptorColumnasReporte : ColumnasReporteBase
    {
        /// <summary>
        /// Calls the deserialization callback directly with an unused default StreamingContext, so
        /// new and deserialized instances get identical widths.
        /// </summary>
        public EmisorReceptorColumnasReporte()
        {
            InitializeWidths(new System.Runtime.Serialization.StreamingContext());
        }

        /// <summary>
        /// DataContractSerializer skips constructors, so this callback is what gives deserialized
        /// instances non-zero widths. It also overwrites any widths read from the data.
        /// </summary>
        [OnDeserialized]
        private void InitializeWidths(StreamingContext context)
        {
            // Every Width property declared below is assigned here; one left out would report
            // width 0 on a new instance whenever its flag is true.
            this.WidthId = 50;
            this.WidthRut = 110;
            this.WidthNombreFantasia = 320;
            this.WidthRazonSocial = 320;
            this.WidthDomicilioConstituido = 175;
            this.WidthDomicilioFiscal = 175;
            this.WidthTelefono1 = 95;
            this.WidthTelefono2 = 95;
            this.WidthEmail = 205;
            this.WidthUrlWebService = 200;
            this.WidthModoEnvioEmail = 190;
            this.WidthMaxEnvCfeEmitidoViaEmail = 255;
            this.WidthFechaInicioEmisor = 205;
            this.WidthResolucionDgi = 135;
            this.WidthSitioPublicacion = 160;
            this.WidthResolucionDgiResguardos = 220;
            this.WidthResolucionDgiRemitos = 195;
            this.WidthResolucionDgiExportacion = 225;
            this.WidthResolucionDgiCtaAjena = 210;
            this.WidthFechaBaja = 235;
            this.WidthMailContactoTecnico = 200;
        }

        /// <summary>
        /// Here every flag has a Width partner, and stripping "Width" from WidthId gives exactly
        /// Id, so ObtenerAnchosColumnas can resolve each width to its flag.
        /// </summary>
        [DataMember]
        public bool Id { get; set; }

        [DataMember]
        public int WidthId { get; set; }

        [DataMember]
        public bool Rut { get; set; }

        [DataMember]
        public int WidthRut { get; set; }

        [DataMember]
        public bool NombreFantasia { get; set; }

        [DataMember]
        public int WidthNombreFantasia { get; set; }

        [DataMember]
        public bool RazonSocial { get; set; }

        [DataMember]
        public int WidthRazonSocial { get; set; }

        [DataMember]
        public bool DomicilioConstituido { get; set; }

        [DataMember]
        public int WidthDomicilioConstituido { get; set; }

        [DataMember]
        public bool DomicilioFiscal { get; set; }

        [DataMember]
        public int WidthDomicilioFiscal { get; set; }

        [DataMember]
        public bool Telefono1 { get; set; }

        [DataMember]
        public int WidthTelefono1 { get; set; }

        [DataMember]
        public bool Telefono2 { get; set; }

        [DataMember]
        public int WidthTelefono2 { get; set; }

        [DataMember]
        public bool Email { get; set; }

        [DataMember]
        public int WidthEmail { get; set; }

        [DataMember]
        public bool UrlWebService { get; set; }

        [DataMember]
        public int WidthUrlWebService { get; set; }

        [DataMember]
        public bool ModoEnvioEmail { get; set; }

        [DataMember]
        public int WidthModoEnvioEmail { get; set; }

        [DataMember]
        public bool MaxEnvCfeEmitidoViaEmail { get; set; }

        [DataMember]
        public int WidthMaxEnvCfeEmitidoViaEmail { get; set; }

        [DataMember]
        public bool FechaInicioEmisor { get; set; }

        [DataMember]
        public int WidthFechaInicioEmisor { get; set; }

        [DataMember]
        public bool ResolucionDgi { get; set; }

        [DataMember]
        public int WidthResolucionDgi { get; set; }

        [DataMember]
        public bool SitioPublicacion { get; set; }

        [DataMember]
        public int WidthSitioPublicacion { get; set; }

        [DataMember]
        public bool ResolucionDgiResguardos { get; set; }

        [DataMember]
        public int WidthResolucionDgiResguardos { get; set; }

        [DataMember]
        public bool ResolucionDgiRemitos { get; set; }

        [DataMember]
        public int WidthResolucionDgiRemitos { get; set; }

        [DataMember]
        public bool ResolucionDgiExportacion { get; set; }

        [DataMember]
        public int WidthResolucionDgiExportacion { get; set; }

        [DataMember]
        public bool ResolucionDgiCtaAjena { get; set; }

        [DataMember]
        public int WidthResolucionDgiCtaAjena { get; set; }

        [DataMember]
        public bool FechaBaja { get; set; }

        [DataMember]
        public int WidthFechaBaja { get; set; }

        [DataMember]
        public bool MailContactoTecnico { get; set; }

        [DataMember]
        public int WidthMailContactoTecnico { get; set; }

        /// <summary>
        /// Turns on four columns, Rut, RazonSocial, FechaInicioEmisor and Email, without clearing
        /// any others. On a fresh instance the width list then holds 110, 320, 205 and 205 in
        /// reflection order, and the header holds those four names.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            this.Rut = true;
            this.RazonSocial = true;
            this.FechaInicioEmisor = true;
            this.Email = true;
        }
    }
}
