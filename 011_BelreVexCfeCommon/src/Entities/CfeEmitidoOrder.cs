using System;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Each sort column has an Asc and Dsc bit; TipoCfeAsc sits at the top bit 0x200000 apart from
	/// TipoCfeDsc 0x1.
	/// </summary>
	[Flags]
	public enum CfeEmitidoOrder
	{
		TipoCfeDsc = 0X1,
      SerieAsc = 0X2,
      SerieDsc = 0X4,
      NumeroAsc = 0X8,
      NumeroDsc = 0X10,
      FechaComprobanteAsc = 0X20,
      FechaComprobanteDsc = 0X40,
      FechaFirmaAsc = 0X80,
      FechaFirmaDsc = 0X100,
      MontoTotalAPagarAsc = 0X200,
      MontoTotalAPagarDsc = 0X400,
      FechaVencimientoAsc = 0X800,
      FechaVencimientoDsc = 0X1000,
      RznSocRecepAsc = 0X2000,
      RznSocRecepDsc = 0X4000,
      CodigoTerminalAsc = 0X8000,
      CodigoTerminalDsc = 0X10000,
      UuidAsc = 0X20000,
      UuidDsc = 0X40000,
      DocRecepAsc = 0X80000,
      DocRecepDsc = 0X100000,
      /// <summary>
      /// Ordenar por Tipo de CFE ascendente indica que se quiere poner el numero del orden en el excel de como
      /// se ordeno los documentos en el grid, y ascendente muestra el orden natural del grid.
      /// </summary>
		TipoCfeAsc = 0X200000
	}
}
