using System;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Each sort column has an Asc and Dsc bit; TipoCfeAsc sits at bit 0x200000, after the other sort columns and apart from
	/// TipoCfeDsc 0x1.
	/// </summary>
	[Flags]
	public enum CfeEmitidoOrder : long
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
		TipoCfeAsc = 0X200000,
      // Legend flags read by the SQL Server DAL (BuildOrderFlagsText).
      CobranzaMesCERDUY = 0X400000,
      LeyedaCFECOBTRANS = 0X800000,
      PagoAgropecuario = 0X1000000,
      PasajeFantasmaProhibidoUruguay = 0X2000000,
      ViaticoAgropecuario = 0X4000000,
      ConstruccionNSEntregaAlMomentoDeLaFactura = 0X8000000,
      CesionCreditosConformeaLaLeyN19210 = 0X10000000,
      T_iquestDEBEREXCENTODIVA577 = 0X20000000,
      T_FINANCIERO = 0X40000000,
      RESPONSABLEDELPAGODELIVAESELVENDEDOREIMPORTADOR = 0X80000000,
      COMPAGROPG = 0X100000000,
      COMPAGROAA = 0X200000000,
      COMPAGROVI = 0X400000000,
      COMPAGROLVA = 0X800000000,
      T_VIASBENEFICIARIOPG = 0X1000000000,
      T_VIASBENEFICIARIOAF = 0X2000000000,
      T_VIASBENEFICIARIOVI = 0X4000000000,
      ARTEC2019 = 0X8000000000,
      TTFIBERTEL2019 = 0X10000000000,
      TTFADSLANTELCO2019 = 0X20000000000,
      TTFAIROSAT2019 = 0X40000000000,
      FONDOIMPLANTACION = 0X80000000000,
	}
}
