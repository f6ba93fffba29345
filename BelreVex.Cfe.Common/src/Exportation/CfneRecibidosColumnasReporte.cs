/*
 * Defines which columns a report of received documents shows (the bool properties) and how wide
 * each one is (the matching int Width properties), exchanged through data contract serialization.
 * InitializeWidths sets every width both when an instance is built and after it is deserialized.
 * AsignarCamposPorDefecto, the base class hook, switches on a fixed subset of columns.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{

	[DataContract]
	public sealed class CfneRecibidosColumnasReporte : ColumnasReporteBase
	{
		/// <summary>
		/// The width setup is also the deserialization callback and so needs a StreamingContext; an
		/// empty one is passed here because the method never reads it.
		/// </summary>
		public CfneRecibidosColumnasReporte()
		{
			InitializeWidths(new StreamingContext());
		}
		/// <summary>
		/// DataContractSerializer builds the object without running the constructor, so this
		/// callback is what gives a deserialized instance its widths. It runs after members are
		/// read, so widths that came from the stream are overwritten too.
		/// </summary>
		[OnDeserialized]
		void InitializeWidths(StreamingContext context)
		{
			// Each of the 24 column flags in this class gets its width here. A new column needs a
			// line here as well as its two properties.
			WidthId = 50;
			WidthIdEmpresa = 95;
			WidthFechaComprobante = 190;
			WidthSerie = 70;
			WidthNumero = 90;
			WidthAnulado = 90;
			WidthTipoMoneda = 100;
			WidthTipoCambio = 140;
			WidthMontoNoGravado = 165;
			WidthMontoNetoIvaTasaMinima = 250;
			WidthMontoNetoIvaTasaBasica = 245;
			WidthTotalIvaTasaMinima = 180;
			WidthTotalIvaTasaBasica = 175;
			WidthMontoTotal = 110;
			WidthTotalMontoRetenido = 165;
			WidthMontoNoFacturable = 160;
			WidthMontoTotalAPagar = 160;
			WidthFormaPago = 120;
			WidthAdenda = 320;
			WidthTipoCfne = 175;
			WidthEstado = 140;
			WidthDocEmisor = 190;
			WidthTipoDocEmisor = 245;
			WidthRazonSocial = 320;
		}

		/// <summary>
		/// Each column is a pair: the bool says whether it is included and the int next to it is
		/// its width. Flags default to false, so a column stays off until set.
		/// </summary>
		[DataMember]
		public bool Id { get; set; }

		[DataMember]
		public int WidthId { get; set; }

		[DataMember]
		public bool FechaComprobante { get; set; }

		[DataMember]
		public int WidthFechaComprobante { get; set; }

		[DataMember]
		public bool TipoCfne { get; set; }

		[DataMember]
		public int WidthTipoCfne { get; set; }

		[DataMember]
		public bool Serie { get; set; }

		[DataMember]
		public int WidthSerie { get; set; }

		[DataMember]
		public bool Numero { get; set; }

		[DataMember]
		public int WidthNumero { get; set; }

		[DataMember]
		public bool Estado { get; set; }

		[DataMember]
		public int WidthEstado { get; set; }

		[DataMember]
		public bool IdEmpresa { get; set; }

		[DataMember]
		public int WidthIdEmpresa { get; set; }

		[DataMember]
		public bool DocEmisor { get; set; }

		[DataMember]
		public int WidthDocEmisor { get; set; }

		[DataMember]
		public bool TipoMoneda { get; set; }

		[DataMember]
		public int WidthTipoMoneda { get; set; }

		[DataMember]
		public bool TipoCambio { get; set; }

		[DataMember]
		public int WidthTipoCambio { get; set; }

		[DataMember]
		public bool MontoNoGravado { get; set; }

		[DataMember]
		public int WidthMontoNoGravado { get; set; }

		[DataMember]
		public bool MontoNetoIvaTasaMinima { get; set; }

		[DataMember]
		public int WidthMontoNetoIvaTasaMinima { get; set; }

		[DataMember]
		public bool MontoNetoIvaTasaBasica { get; set; }

		[DataMember]
		public int WidthMontoNetoIvaTasaBasica { get; set; }

		[DataMember]
		public bool TotalIvaTasaMinima { get; set; }

		[DataMember]
		public int WidthTotalIvaTasaMinima { get; set; }

		[DataMember]
		public bool TotalIvaTasaBasica { get; set; }

		[DataMember]
		public int WidthTotalIvaTasaBasica { get; set; }

		[DataMember]
		public bool MontoTotal { get; set; }

		[DataMember]
		public int WidthMontoTotal { get; set; }

		[DataMember]
		public bool TotalMontoRetenido { get; set; }

		[DataMember]
		public int WidthTotalMontoRetenido { get; set; }

		[DataMember]
		public bool MontoNoFacturable { get; set; }

		[DataMember]
		public int WidthMontoNoFacturable { get; set; }

		[DataMember]
		public bool MontoTotalAPagar { get; set; }

		[DataMember]
		public int WidthMontoTotalAPagar { get; set; }

		[DataMember]
		public bool FormaPago { get; set; }

		[DataMember]
		public int WidthFormaPago { get; set; }

		[DataMember]
		public bool RazonSocial { get; set; }

		[DataMember]
		public int WidthRazonSocial { get; set; }

		[DataMember]
		public bool TipoDocEmisor { get; set; }

		[DataMember]
		public int WidthTipoDocEmisor { get; set; }

		[DataMember]
		public bool Anulado { get; set; }

		[DataMember]
		public int WidthAnulado { get; set; }

		[DataMember]
		public bool Adenda { get; set; }

		[DataMember]
		public int WidthAdenda { get; set; }

		/// <summary>
		/// Turns on seven columns and leaves every other flag unchanged, so it adds to an existing
		/// selection rather than replacing it.
		/// </summary>
		public override void AsignarCamposPorDefecto()
		{
			TipoCfne = true;
			Serie = true;
			Numero = true;
			DocEmisor = true;
			RazonSocial = true;
			FechaComprobante = true;
			MontoTotalAPagar = true;
		}
	}
}
