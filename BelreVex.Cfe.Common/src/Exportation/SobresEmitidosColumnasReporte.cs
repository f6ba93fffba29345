/*
 * Chooses which columns of the issued envelopes export are included and how wide each one is,
 * using one bool flag and one int width per column across twenty columns. The constructor sets the
 * widths to fixed defaults, and the OnDeserialized callback sets them again, so they do not depend
 * on what a caller sends. The bool flags start as false. AsignarCamposPorDefecto enables six of
 * them as the standard selection, and any others must be enabled by the caller.
 */
#region Usings

using System.Runtime.Serialization;

#endregion

namespace BelreVex.Cfe.Common.Exportation
{
    [DataContract]
    public sealed class SobresEmitidosColumnasReporte : ColumnasReporteBase
    {
        /// <summary>
        /// Shares the width setup with deserialization, passing a default StreamingContext that the
        /// method ignores.
        /// </summary>
        public SobresEmitidosColumnasReporte()
        {
            InitializeWidths(new StreamingContext());
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this callback is the only place
        /// widths get set on deserialized instances; it runs after the members are read, which
        /// means serialized widths are replaced.
        /// </summary>
        [OnDeserialized]
        private void InitializeWidths(StreamingContext context)
        {
            WidthId = 50;
            WidthModoDeEnvio = 130;
            WidthEsEnvioADgi = 125;
            WidthIdEmpresa = 95;
            WidthRutReceptor = 120;
            WidthRucEmisor = 120;
            WidthCantidadComprobantes = 215;
            WidthFechaHoraSobre = 130;
            WidthEstado = 235;
            WidthToken = 80;
            WidthFechaHoraEnvioSobre = 130;
            WidthFechaHoraRespuestaSobre = 160;
            WidthFechaHoraEnvioCons = 150;
            WidthFechaHoraRespuestaCons = 245;
            WidthFechaHoraPrimerEnvio = 180;
            WidthIdSobreEmitidoContraparte = 250;
            WidthIdReceptor = 95;
            WidthCantidadDeEnviosSobre = 160;
            WidthCantidadDeEnviosConsulta = 180;
            WidthFechaReintentoEnvio = 220;
        }

        /// <summary>
        /// Each bool below includes its column in the report, and the Width property after it holds
        /// that column's width set above.
        /// </summary>
        [DataMember]
        public bool Id { get; set; }

        [DataMember]
        public int WidthId { get; set; }

        [DataMember]
        public bool ModoDeEnvio { get; set; }

        [DataMember]
        public int WidthModoDeEnvio { get; set; }

        [DataMember]
        public bool EsEnvioADgi { get; set; }

        [DataMember]
        public int WidthEsEnvioADgi { get; set; }

        [DataMember]
        public bool IdEmpresa { get; set; }

        [DataMember]
        public int WidthIdEmpresa { get; set; }

        [DataMember]
        public bool RutReceptor { get; set; }

        [DataMember]
        public int WidthRutReceptor { get; set; }

        [DataMember]
        public bool RucEmisor { get; set; }

        [DataMember]
        public int WidthRucEmisor { get; set; }

        [DataMember]
        public bool CantidadComprobantes { get; set; }

        [DataMember]
        public int WidthCantidadComprobantes { get; set; }

        [DataMember]
        public bool FechaHoraSobre { get; set; }

        [DataMember]
        public int WidthFechaHoraSobre { get; set; }

        [DataMember]
        public bool Estado { get; set; }

        [DataMember]
        public int WidthEstado { get; set; }

        [DataMember]
        public bool Token { get; set; }

        [DataMember]
        public int WidthToken { get; set; }

        [DataMember]
        public bool FechaHoraEnvioSobre { get; set; }

        [DataMember]
        public int WidthFechaHoraEnvioSobre { get; set; }

        [DataMember]
        public bool FechaHoraRespuestaSobre { get; set; }

        [DataMember]
        public int WidthFechaHoraRespuestaSobre { get; set; }

        [DataMember]
        public bool FechaHoraEnvioCons { get; set; }

        [DataMember]
        public int WidthFechaHoraEnvioCons { get; set; }

        [DataMember]
        public bool FechaHoraRespuestaCons { get; set; }

        [DataMember]
        public int WidthFechaHoraRespuestaCons { get; set; }

        [DataMember]
        public bool FechaHoraPrimerEnvio { get; set; }

        [DataMember]
        public int WidthFechaHoraPrimerEnvio { get; set; }

        [DataMember]
        public bool IdSobreEmitidoContraparte { get; set; }

        [DataMember]
        public int WidthIdSobreEmitidoContraparte { get; set; }

        [DataMember]
        public bool IdReceptor { get; set; }

        [DataMember]
        public int WidthIdReceptor { get; set; }

        [DataMember]
        public bool CantidadDeEnviosSobre { get; set; }

        [DataMember]
        public int WidthCantidadDeEnviosSobre { get; set; }

        [DataMember]
        public bool CantidadDeEnviosConsulta { get; set; }

        [DataMember]
        public int WidthCantidadDeEnviosConsulta { get; set; }

        [DataMember]
        public bool FechaReintentoEnvio { get; set; }

        [DataMember]
        public int WidthFechaReintentoEnvio { get; set; }

        /// <summary>
        /// Enables FechaHoraSobre, Estado, RutReceptor, EsEnvioADgi, IdReceptor and
        /// CantidadComprobantes as the default columns; it never sets a flag to false, so columns
        /// the caller already enabled stay enabled and calling it twice changes nothing.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            FechaHoraSobre = true;
            Estado = true;
            RutReceptor = true;
            EsEnvioADgi = true;
            IdReceptor = true;
            CantidadComprobantes = true;
        }
    }
}
