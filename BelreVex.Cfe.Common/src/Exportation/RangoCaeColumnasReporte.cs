/*
 * Selects which columns of a CAE range report are exported and how wide each one is. Every column
 * has a bool that switches it on and an int width beside it. Widths get fixed values both when the
 * object is built and after a data contract deserialization. The bool flags start false until
 * AsignarCamposPorDefecto or the caller turns them on.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
    [DataContract]
    public class RangoCaeColumnasReporte : ColumnasReporteBase
    {
        /// <summary>
        /// Uses the same width setup as deserialization, passing an empty context, so a new
        /// instance and a deserialized one end up with identical widths.
        /// </summary>
        public RangoCaeColumnasReporte()
        {
            InitializeWidths(new StreamingContext());
        }

        /// <summary>
        /// DataContractSerializer does not call the constructor, so it runs this callback after
        /// filling the members; because every width is assigned here, any width values carried in
        /// the serialized data are overwritten with these numbers.
        /// </summary>
        [OnDeserialized]
        private void InitializeWidths(StreamingContext context)
        {
            WidthId = 50;
            WidthIdCae = 110;
            WidthTipoCfe = 235;
            WidthSerie = 70;
            WidthNumeroDesde = 120;
            WidthNumeroHasta = 120;
            WidthAnulado = 90;
            WidthFechaSolicitud = 150;
            WidthIdCaja = 80;
            WidthIdRequerimiento = 160;
            WidthComentarios = 235;
            WidthIdSucursal = 125;
            WidthIdEmpresa = 95;
            WidthEsParaEmisionBelreVex = 210;
            WidthTotalmenteUtilizado = 165;
            WidthUsadoHasta = 125;
            WidthHaySaltosDeNumeracion = 205;
        }

        /// <summary>
        /// Each column comes as a pair: the bool says whether the column is included, and the Width
        /// property after it gives that column's width.
        /// </summary>
        [DataMember]
        public bool Id { get; set; }
        [DataMember]
        public int WidthId { get; set; }

        [DataMember]
        public bool IdCae { get; set; }
        [DataMember]
        public int WidthIdCae { get; set; }

        [DataMember]
        public bool TipoCfe { get; set; }
        [DataMember]
        public int WidthTipoCfe { get; set; }

        [DataMember]
        public bool Serie { get; set; }
        [DataMember]
        public int WidthSerie { get; set; }
        
        [DataMember]
        public bool NumeroDesde { get; set; }
        [DataMember]
        public int WidthNumeroDesde { get; set; }

        [DataMember]
        public bool NumeroHasta { get; set; }
        [DataMember]
        public int WidthNumeroHasta { get; set; }

        [DataMember]
        public bool Anulado { get; set; }
        [DataMember]
        public int WidthAnulado { get; set; }

        [DataMember]
        public bool FechaSolicitud { get; set; }
        [DataMember]
        public int WidthFechaSolicitud { get; set; }

        [DataMember]
        public bool IdCaja { get; set; }
        [DataMember]
        public int WidthIdCaja { get; set; }

        [DataMember]
        public bool IdRequerimiento { get; set; }
        [DataMember]
        public int WidthIdRequerimiento { get; set; }

        [DataMember]
        public bool Comentarios { get; set; }
        [DataMember]
        public int WidthComentarios { get; set; }

        [DataMember]
        public bool IdSucursal { get; set; }
        [DataMember]
        public int WidthIdSucursal { get; set; }

        [DataMember]
        public bool IdEmpresa { get; set; }
        [DataMember]
        public int WidthIdEmpresa { get; set; }

        [DataMember]
        public bool EsParaEmisionBelreVex { get; set; }
        [DataMember]
        public int WidthEsParaEmisionBelreVex { get; set; }

        [DataMember]
        public bool TotalmenteUtilizado { get; set; }
        [DataMember]
        public int WidthTotalmenteUtilizado { get; set; }

        [DataMember]
        public bool UsadoHasta { get; set; }
        [DataMember]
        public int WidthUsadoHasta { get; set; }

        [DataMember]
        public bool HaySaltosDeNumeracion { get; set; }
        [DataMember]
        public int WidthHaySaltosDeNumeracion { get; set; }

        /// <summary>
        /// Turns on seven columns as the default selection; it only sets flags to true, so a column
        /// the caller already enabled, such as Id, stays enabled rather than being cleared.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            TipoCfe = true;
            Serie = true;
            NumeroDesde = true;
            NumeroHasta = true;
            HaySaltosDeNumeracion = true;
            TotalmenteUtilizado = true;
            Anulado = true;
        }
    }
}
