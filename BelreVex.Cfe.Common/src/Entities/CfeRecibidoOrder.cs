using System;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Same layout as the issued order; TipoCfeAsc is 0x2000, the bit after the last column.
	/// </summary>
	[Flags]
	public enum CfeRecibidoOrder
	{
      TipoCfeDsc  = 0X1,
      SerieAsc = 0X2,
      SerieDsc =0X4,
      NumeroAsc=0X8,
      NumeroDsc =0X10,
      FechaComprobanteAsc =0X20,
      FechaComprobanteDsc = 0X40,
      RazonSocialAsc = 0X80,
      RazonSocialDsc  =0X100,
      MontoTotalAPagarAsc=0X200,
      MontoTotalAPagarDsc=0X400,
      FormaPagoAsc=0X800,
      FormaPagoDsc = 0X1000,
      /// <summary>
      /// Ordenar por Tipo de CFE ascendente indica que se quiere poner el numero del orden en el excel de como
      /// se ordeno los documentos en el grid, y ascendente muestra el orden natural del grid.
      /// </summary>
      TipoCfeAsc = 0X2000
	}
}
