/*
 * Column selection for the daily report export, with seven columns, each having an include flag
 * and a width. Widths are reset to fixed values on construction and after deserialization, and
 * AsignarCamposPorDefecto picks FechaReporte, SecuenciaEnvio and Estado as the default columns.
 */
#region Usings

using System.Runtime.Serialization;

#endregion

namespace BelreVex.Cfe.Common.Exportation
{
    [DataContract]
    public sealed class ReporteDiarioColumnasReporte : ColumnasReporteBase
    {
        /// <summary>
        /// Only the widths are set here; every include flag starts as false.
        /// </summary>
        public ReporteDiarioColumnasReporte()
        {
            InitializeWidths(new StreamingContext());
        }

        /// <summary>
        /// Also runs after deserialization, where no constructor is called, so any serialized
        /// widths are replaced by these seven values.
        /// </summary>
        [OnDeserialized]
        private void InitializeWidths(StreamingContext context)
        {
            WidthId = 50;
            WidthIdEmpresa = 95;
            WidthFechaReporte = 130;
            WidthSecuenciaEnvio = 155;
            WidthModoDeEnvio = 125;
            WidthDebeRegenerarse = 145;
            WidthEstado = 195;
        }

        [DataMember]
        public bool Id { get; set; }
        [DataMember]
        public int WidthId { get; set; }

        [DataMember]
        public bool IdEmpresa { get; set; }
        [DataMember]
        public int WidthIdEmpresa { get; set; }

        [DataMember]
        public bool FechaReporte { get; set; }
        [DataMember]
        public int WidthFechaReporte { get; set; }

        [DataMember]
        public bool SecuenciaEnvio { get; set; }
        [DataMember]
        public int WidthSecuenciaEnvio { get; set; }

        [DataMember]
        public bool ModoDeEnvio { get; set; }
        [DataMember]
        public int WidthModoDeEnvio { get; set; }

        [DataMember]
        public bool DebeRegenerarse { get; set; }
        [DataMember]
        public int WidthDebeRegenerarse { get; set; }

        [DataMember]
        public bool Estado { get; set; }
        [DataMember]
        public int WidthEstado { get; set; }

        /// <summary>
        /// Only sets three flags to true; any other columns the caller enabled remain enabled.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            FechaReporte = true;
            SecuenciaEnvio = true;
            Estado = true;
        }
    }
}
