/*
 * Holds column settings for a received-envelopes report, where each column has a bool visibility
 * flag and an int width, all of them data-contract members. Widths are set to fixed constants both
 * when an instance is constructed and after data-contract deserialization, so any stored width is
 * replaced each time. AsignarCamposPorDefecto overrides the base hook and turns on three of the
 * columns.
 */
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;



namespace BelreVex.Cfe.Common.Exportation
{
	[DataContract]
	public sealed class SobresRecibidosColumnasReporte : ColumnasReporteBase
	{
		public SobresRecibidosColumnasReporte()
		{
			InitializeWidths(new StreamingContext());
		}

		/// <summary>
		/// Because OnDeserialized runs after the members are read, every width that came from the
		/// serialized data is overwritten by these constants. The constructor calls it too, passing
		/// an empty StreamingContext, which the method never reads.
		/// </summary>
		[OnDeserialized]
		private void InitializeWidths(StreamingContext context)
		{
            // Constant widths:

            this.WidthId = 50;
            this.WidthModoDeRecepcion = 155;
            this.WidthIdEmpresa = 95;
            this.WidthRutReceptor = 120;
            this.WidthRucEmisor = 120;
            this.WidthIdEmisor = 110;
            this.WidthCantidadComprobantes = 215;
            this.WidthFechaHoraSobre = 130;
            this.WidthEstado = 195;
            this.WidthFechaHoraAlta = 135;
            this.WidthToken = 80;
            this.WidthFechaHoraRespuestaSobre = 160;
            this.WidthFechaHoraRespuestaCons = 245;
            this.WidthCantidadCfeProcesados = 230;
        }
		
		/// <summary>
		/// Each bool marks whether its column is shown, and the int that follows holds that
		/// column's width.
		/// </summary>
		[DataMember]
		public bool Id { get; set; }
		[DataMember]
		public int WidthId { get; set; }

		[DataMember]
		public bool ModoDeRecepcion { get; set; }
		[DataMember]
		public int WidthModoDeRecepcion { get; set; }

		[DataMember]
		public bool IdEmpresa { get; set; }
		[DataMember]
		public int WidthIdEmpresa	{ get; set; }

		[DataMember]
		public bool RutReceptor { get; set; }
		[DataMember]
		public int WidthRutReceptor	{ get; set; }

        [DataMember]
        public bool RucEmisor { get; set; }
        [DataMember]
        public int WidthRucEmisor { get; set; }

		[DataMember]
		public bool IdEmisor { get; set; }
		[DataMember]
		public int WidthIdEmisor { get; set; }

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
		public bool FechaHoraAlta { get; set; }
		[DataMember]
		public int WidthFechaHoraAlta { get; set; }

		[DataMember]
		public bool Token { get; set; }
		[DataMember]
		public int WidthToken { get; set; }

		[DataMember]
		public bool FechaHoraRespuestaSobre { get; set; }
		[DataMember]
		public int WidthFechaHoraRespuestaSobre { get; set; }

		[DataMember]
		public bool FechaHoraRespuestaCons { get; set; }
		[DataMember]
		public int WidthFechaHoraRespuestaCons { get; set; }

		[DataMember]
		public bool CantidadCfeProcesados { get; set; }
		[DataMember]
		public int WidthCantidadCfeProcesados { get; set; }

		/// <summary>
		/// Turns on the envelope date-time, state and sender RUC columns. Other flags keep their
		/// current values, so columns that are already on stay on.
		/// </summary>
		public override void AsignarCamposPorDefecto()
		{
			FechaHoraSobre = true;
			Estado = true;
            RucEmisor = true;
		}
	}
}
