/*
 * Builds fixed sample export invoices for the homologation cases, by filling in a CFE object whose
 * EFact_Exp body carries the data. Generar267 and GenerarNotaCreditoExportacion each create a new
 * CFE and fill in its header: the document type, today's date, the issuer taken from the Empresa,
 * a fixed foreign receiver and a USD currency at exchange rate 22. The GenerarDetalleVentas
 * methods add hard-coded item lines to a CFE passed in and write matching totals. The
 * GenerarReferencia methods attach a single reference line that points to an earlier CFE. The
 * detail and reference methods read cfe.EFact_Exp directly, so a CFE with that body must already
 * exist before either is called.
 */
using System;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Homologacion
{
    /// <summary>
    /// Clase para generar los CFEs de los casos de homologación definidos en la normativa DGI
    /// </summary>
    public static partial class GeneradorCasosHomologacion
    {
        #region 133. eTck a e-Factura de exportación credito puro
        /// <summary>
        /// Adds three lines, each with MontoItem equal to Cantidad times PrecioUnitario
        /// (2500×100=250000, 50×2000=100000, 1000×50=50000). The totals are typed in rather than
        /// computed, so changing any line means updating all four totals by hand. Calling this
        /// twice appends a second set of lines, while the totals stay at the one-set values.
        /// </summary>
        private static void GenerarDetalleVentas133(CFE cfe)
        {
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 1,
                NomItem = "PRODUCTO 1",
                Cantidad = 2500,
                UniMed = "UN",
                PrecioUnitario = 100,
                MontoItem = 250000,
            });

            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 2,
                NomItem = "PRODUCTO 2",
                Cantidad = 50,
                UniMed = "UN",
                PrecioUnitario = 2000,
                MontoItem = 100000,
            });

            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 3,
                NomItem = "PRODUCTO 3",
                Cantidad = 1000,
                UniMed = "UN",
                PrecioUnitario = 50,
                MontoItem = 50000,
            });

            // MntExpoyAsim, MntTotal and MntPagar all hold the same item sum
            // (250000+100000+50000=400000), because every line uses the same IndFact n6.
            // CantLinDet must match the number of lines added above.
            totales.MntExpoyAsim = 400000;
            totales.MntTotal = 400000;
            totales.CantLinDet = 3;
            totales.MntPagar = 400000;
        }
        #endregion

        #region 149. eTck a e-Factura de exportación contado
        /// <summary>
        /// Same three-line layout as case 133, with larger quantities and prices: 5000×100=500000,
        /// 50×2500=125000 and 2000×150=300000.
        /// </summary>
        private static void GenerarDetalleVentas149(CFE cfe)
        {
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 1,
                NomItem = "PRODUCTO 1",
                Cantidad = 5000,
                UniMed = "UN",
                PrecioUnitario = 100,
                MontoItem = 500000,
            });

            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 2,
                NomItem = "PRODUCTO 2",
                Cantidad = 50,
                UniMed = "UN",
                PrecioUnitario = 2500,
                MontoItem = 125000,
            });

            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 3,
                NomItem = "PRODUCTO 3",
                Cantidad = 2000,
                UniMed = "UN",
                PrecioUnitario = 150,
                MontoItem = 300000,
            });

            // 500000+125000+300000=925000. All three amount totals and the line count have to
            // agree with the items above.
            totales.MntExpoyAsim = 925000;
            totales.MntTotal = 925000;
            totales.CantLinDet = 3;
            totales.MntPagar = 925000;
        }

        /// <summary>
        /// Creates a new Referencia and assigns it to the CFE, which replaces any reference already
        /// set. Its single line points to the CFE of type n151, series "A", number 1. Each
        /// referenced field is set together with its matching IsValid flag.
        /// </summary>
        private static void GenerarReferencia149(CFE cfe)
        {
            var referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = CFEType.n151,
                IsValidTpoDocRef = true,
                Serie = "A",
                IsValidSerie = true,
                NroCFERef = 1,
                IsValidNroCFERef = true
            });
            cfe.EFact_Exp.Referencia = referencia;
        }
        #endregion

        #region 268. Varios prod. misma linea cont
        /// <summary>
        /// Three lines numbered 1 to 3: 1000×100=100000, 100×4000=400000 and 200×200=40000.
        /// </summary>
        private static void GenerarDetalleVentas268(CFE cfe)
        {
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 1,
                NomItem = "PRODUCTO AGRUPADO 1",
                Cantidad = 1000,
                UniMed = "UN",
                PrecioUnitario = 100,
                MontoItem = 100000,
            });
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 2,
                NomItem = "PRODUCTO AGRUPADO 2",
                Cantidad = 100,
                UniMed = "UN",
                PrecioUnitario = 4000,
                MontoItem = 400000,
            });
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 3,
                NomItem = "PRODUCTO AGRUPADO 3",
                Cantidad =200,
                UniMed = "UN",
                PrecioUnitario = 200,
                MontoItem = 40000,
            });
            // 100000+400000+40000=540000, written to all three amount totals, with CantLinDet set
            // to 3.
            totales.MntExpoyAsim = 540000;
            totales.MntTotal = 540000;
            totales.CantLinDet = 3;
            totales.MntPagar = 540000;
        }
        #endregion

        #region 270. Dif pres-cant uni med
        /// <summary>
        /// All lines use the unit "MT" instead of "UN", and their quantities range from 10000 down
        /// to 1: 10000×40=400000, 100×500=50000 and 1×500=500.
        /// </summary>
        private static void GenerarDetalleVentas270(CFE cfe)
        {
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 1,
                NomItem = "PRODUCTO AGRUPADO 1",
                Cantidad = 10000,
                UniMed = "MT",
                PrecioUnitario = 40,
                MontoItem = 400000,
            });
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 2,
                NomItem = "PRODUCTO AGRUPADO 2",
                Cantidad = 100,
                UniMed = "MT",
                PrecioUnitario = 500,
                MontoItem = 50000,
            });
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 3,
                NomItem = "PRODUCTO AGRUPADO 3",
                Cantidad = 1,
                UniMed = "MT",
                PrecioUnitario = 500,
                MontoItem = 500,
            });
            // 400000+50000+500=450500. The 500 from the one-unit line is what keeps the total from
            // being a round number.
            totales.MntExpoyAsim = 450500;
            totales.MntTotal = 450500;
            totales.CantLinDet = 3;
            totales.MntPagar = 450500;
        }

        /// <summary>
        /// Same shape as GenerarReferencia149, but the line points to number 2 of the n151 series
        /// "A". Assigning it overwrites any earlier Referencia on this CFE.
        /// </summary>
        private static void GenerarReferencia270(CFE cfe)
        {
            var referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = CFEType.n151,
                IsValidTpoDocRef = true,
                Serie = "A",
                IsValidSerie = true,
                NroCFERef = 2,
                IsValidNroCFERef = true
            });
            cfe.EFact_Exp.Referencia = referencia;
        }
        #endregion

        #region 267 eTck a e-Factura de exportacion referenciando una CCE
        /// <summary>
        /// Returns a new CFE with only the header filled in. It has no items and no reference, so a
        /// GenerarDetalleVentas method, and a GenerarReferencia method if needed, must be run on
        /// the result afterwards.
        /// </summary>
        private static CFE Generar267(Empresa empresaRequest)
        {
            // Local time from DateTime.Now. Only the year, month and day are kept, so the time of
            // day has no effect on FchEmis.
            var fechaActual = DateTime.Now;
            var cfe = new CFE()
            {
                EFact_Exp = new EFact_Exp()
            };
            // IdDoc, Emisor and Totales are read straight off the new EFact_Exp and filled in
            // place. Receptor, by contrast, has to be created below before its fields can be set.
            var idDoc = cfe.EFact_Exp.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Fact_Exp_TipoCFE.n121;
            idDoc.FchEmis.SetDate((short)fechaActual.Year, (byte)fechaActual.Month, (byte)fechaActual.Day);
            idDoc.FmaPago = IdDoc_Fact_Exp_FmaPago.n1;
            idDoc.ClauVenta = "CIF";
            idDoc.ViaTransp = ViaTranspType.n1;
            var emisor = cfe.EFact_Exp.Encabezado.Emisor;
            // Rut and RazonSocial are trimmed, so neither may be null; Trim on a null string
            // throws. DomFiscal is copied as it is, without trimming.
            emisor.RUCEmisor = empresaRequest.Rut.Trim();
            emisor.RznSoc = empresaRequest.RazonSocial.Trim();
            emisor.CdgDGISucur = empresaRequest.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresaRequest.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";
            // The receiver is identified by a foreign document (DocType n7 with a DocRecepExt
            // value) instead of a local tax number, and country code US.
            cfe.EFact_Exp.Encabezado.Receptor = new Receptor_Fact_Exp();
            var receptor = cfe.EFact_Exp.Encabezado.Receptor;
            receptor.TipoDocRecep = DocType.n7;
            receptor.CodPaisRecep = CodPaisType.US;
            receptor.Receptor_Fact_Exp_Choice = new Receptor_Fact_Exp_Choice { DocRecepExt = "EEUU-123" };
            receptor.RznSocRecep = "NAME_OF_THE_COMPANY";
            receptor.DirRecep = "ADDRESS_OF_THE_RECIPIENT_COMPANY";
            receptor.CiudadRecep = "City";
            receptor.PaisRecep = "USA";
            receptor.DeptoRecep = "City";
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            // Sets the currency and exchange rate here, while the amounts are written later by the
            // detail method. The line amounts and totals are therefore in this currency.
            totales.TpoMoneda = TipMonType.USD;
            totales.TpoCambio = 22;

            return cfe;
        }

        /// <summary>
        /// One line, 50×100=5000. That amount is repeated in the three amount totals, and
        /// CantLinDet is 1.
        /// </summary>
        private static void GenerarDetalleVentas267(CFE cfe)
        {
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 1,
                NomItem = "PRODUCTO 1",
                Cantidad = 50,
                UniMed = "UN",
                PrecioUnitario = 100,
                MontoItem = 5000,
            });
            totales.MntExpoyAsim = 5000;
            totales.MntTotal = 5000;
            totales.CantLinDet = 1;
            totales.MntPagar = 5000;
        }

        /// <summary>
        /// The single reference line points to type n111, series "A", number 1.
        /// GenerarReferencia272Caso1 builds exactly the same reference.
        /// </summary>
        private static void GenerarReferencia267Caso1(CFE cfe)
        {
            var referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = CFEType.n111,
                IsValidTpoDocRef = true,
                Serie = "A",
                IsValidSerie = true,
                NroCFERef = 1,
                IsValidNroCFERef = true
            });
            cfe.EFact_Exp.Referencia = referencia;
        }
        #endregion

        #region 272 Factura Exp. Ref. e-Factura de Exportación incluyendo adenda
        /// <summary>
        /// A single line of quantity 1, so MontoItem equals PrecioUnitario (1×900=900), and that
        /// same value goes into every amount total.
        /// </summary>
        private static void GenerarDetalleVentas272(CFE cfe)
        {
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 1,
                NomItem = "PRODUCTO 1",
                Cantidad = 1,
                UniMed = "UN",
                PrecioUnitario = 900,
                MontoItem = 900,
            });
            totales.MntExpoyAsim = 900;
            totales.MntTotal = 900;
            totales.CantLinDet = 1;
            totales.MntPagar = 900;
        }

        /// <summary>
        /// Identical in content to GenerarReferencia267Caso1 (n111, series "A", number 1). Editing
        /// one does not change the other.
        /// </summary>
        private static void GenerarReferencia272Caso1(CFE cfe)
        {
            var referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = CFEType.n111,
                IsValidTpoDocRef = true,
                Serie = "A",
                IsValidSerie = true,
                NroCFERef = 1,
                IsValidNroCFERef = true
            });
            cfe.EFact_Exp.Referencia = referencia;
        }
        #endregion

        /// <summary>
        /// Same header as Generar267, except that TipoCFE is n122 instead of n121 and ViaTransp is
        /// n8 instead of n1. Issuer, receiver and currency are filled in the same way, so Rut and
        /// RazonSocial must again be non-null.
        /// </summary>
        private static CFE GenerarNotaCreditoExportacion(Empresa empresaRequest)
        {
            var fechaActual = DateTime.Now;
            var cfe = new CFE()
            {
                EFact_Exp = new EFact_Exp()
            };
            var idDoc = cfe.EFact_Exp.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Fact_Exp_TipoCFE.n122;
            // Same date handling as in Generar267: only the current local date is stored, and the
            // casts to short and byte always fit calendar values.
            idDoc.FchEmis.SetDate((short)fechaActual.Year, (byte)fechaActual.Month, (byte)fechaActual.Day);
            idDoc.FmaPago = IdDoc_Fact_Exp_FmaPago.n1;
            idDoc.ClauVenta = "CIF";
            idDoc.ViaTransp = ViaTranspType.n8;
            var emisor = cfe.EFact_Exp.Encabezado.Emisor;
            emisor.RUCEmisor = empresaRequest.Rut.Trim();
            emisor.RznSoc = empresaRequest.RazonSocial.Trim();
            emisor.CdgDGISucur = empresaRequest.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresaRequest.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";
            cfe.EFact_Exp.Encabezado.Receptor = new Receptor_Fact_Exp();
            var receptor = cfe.EFact_Exp.Encabezado.Receptor;
            receptor.TipoDocRecep = DocType.n7;
            receptor.CodPaisRecep = CodPaisType.US;
            receptor.Receptor_Fact_Exp_Choice = new Receptor_Fact_Exp_Choice { DocRecepExt = "EEUU-123" };
            receptor.RznSocRecep = "NAME_OF_THE_COMPANY";
            receptor.DirRecep = "ADDRESS_OF_THE_RECIPIENT_COMPANY";
            receptor.CiudadRecep = "City";
            receptor.PaisRecep = "USA";
            receptor.DeptoRecep = "City";
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.USD;
            totales.TpoCambio = 22;
            return cfe;
        }

        /// <summary>
        /// Works like the other detail methods: one line of 1×200=200, with the totals set to
        /// match. The amounts are positive and are in USD at rate 22, as set by
        /// GenerarNotaCreditoExportacion.
        /// </summary>
        private static void GenerarDetalleVentasNotaCreditoExportacion(CFE cfe)
        {
            var totales = cfe.EFact_Exp.Encabezado.Totales;
            cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp
            {
                IndFact = Item_Det_Fact_Exp_IndFact.n6,
                NroLinDet = 1,
                NomItem = "PRODUCTO 1",
                Cantidad = 1,
                UniMed = "UN",
                PrecioUnitario = 200,
                MontoItem = 200,
            });
            totales.MntExpoyAsim = 200;
            totales.MntTotal = 200;
            totales.CantLinDet = 1;
            totales.MntPagar = 200;
        }

        /// <summary>
        /// Points to number 3 of type n111, series "A". This differs from the number-1 reference
        /// used by the 267 and 272 cases, so each document refers to a different earlier CFE.
        /// </summary>
        private static void GenerarReferenciaNotaCreditoExportacion(CFE cfe)
        {
            var referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = 1,
                TpoDocRef = CFEType.n111,
                IsValidTpoDocRef = true,
                Serie = "A",
                IsValidSerie = true,
                NroCFERef = 3,
                IsValidNroCFERef = true
            });
            cfe.EFact_Exp.Referencia = referencia;
        }
    }
}
