/*
 * Builds the test-case CFE documents used to homologate credit and debit notes on e-invoices.
 * GetCfeNotaCreditoBase and GetCfeNotaDebitoBase create a CFE with a new EFact, stamp today's
 * date, fill the issuer from an Empresa and attach a fixed test receiver; the two differ only in
 * the TipoCFE code. The Caso and CfeN methods then append detail lines to that same CFE and write
 * totals that were worked out by hand to match those lines. CfeNotaCredito, CfeDevolucion and
 * CfeReferencia4 each replace the CFE's Referencia block. Every method after the builders reads
 * cfe.EFact, so it needs a CFE whose EFact is set, as the builders give.
 */
using System;
using LiquidTechnologies.Runtime.Net40;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using BelreVex.Cfe.Common.Entities;


namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {

        /// <summary>
        /// Returns a credit-note skeleton with TipoCFE n112, payment form n1, the issuer taken from
        /// empresa and a fixed test receiver; it has no detail lines, totals or references until a
        /// Caso method and a reference method fill them in.
        /// </summary>
        private static CFE GetCfeNotaCreditoBase(Empresa empresa)
        {
            // Read once, so the emission date is the local current date; SetDate takes the year as
            // short and the month and day as byte, and every calendar value fits those types.
            DateTime now = DateTime.Now;
            var cfe = new CFE
            {
                EFact = new EFact()
            };

            // Encabezado, IdDoc and Emisor are read straight from the new EFact and are never
            // assigned here, whereas Receptor below is assigned before it is read.
            IdDoc_Fact idDoc = cfe.EFact.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Fact_TipoCFE.n112;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            idDoc.FmaPago = IdDoc_Fact_FmaPago.n1;

            Emisor emisor = cfe.EFact.Encabezado.Emisor;

            // datos del emisor: desde configuración
            emisor.RUCEmisor = empresa.Rut.Trim();
            // Rut and RazonSocial are trimmed, so a null in either one throws a
            // NullReferenceException; DomicilioFiscal below is copied without trimming.
            emisor.RznSoc = empresa.RazonSocial.Trim();

            // Para notificación electrónica de ventas de viva voz:
            //   A. En locales del emisor o canales electrónicos:
            //      Código de casa matriz o sucursal de acuerdo a la tabla dispuesta por el numeral
            //      13 de la presente Resolución.
            //
            //   B. Fuera de los locales autorizados para la emisión de CFE:
            //      Código de casa matriz o sucursal donde opera el vendedor/cobrador.
            // configurar CF_CODIGO_CASA_DGI_POR_DEFECTO, cuando corresponda A, de lo contrario, configurar en base a caso B.
            BigInteger bigInteger = (BigInteger)empresa.CodigoCasaDgiPorDefecto;
            // The explicit cast converts the configured branch code into the BigInteger type that
            // CdgDGISucur holds.
            emisor.CdgDGISucur = bigInteger;

            emisor.DomFiscal = empresa.DomicilioFiscal;
            // City and department are fixed text for every issuer and are not read from empresa.
            emisor.Ciudad = "Montevideo";
            emisor.Departamento = "Montevideo";

            // datos de nuestro cliente
            cfe.EFact.Encabezado.Receptor = new Receptor_Fact();
            Receptor_Fact receptor = cfe.EFact.Encabezado.Receptor;

            // Both builders use the same fixed test receiver: document type n3, country UY, and
            // the number, name and address written below.
            receptor.TipoDocRecep = DocType.n3;
            receptor.CodPaisRecep = CodPaisType.UY;
            receptor.DocRecep = "21312947";
            receptor.RznSocRecep = "Juanito Perez";
            receptor.DirRecep = "Algun lugar 856 Apto 38";
            receptor.CiudadRecep = "Montevideo";

            return cfe;
        }

        /// <summary>
        /// Follows the same steps as GetCfeNotaCreditoBase except that TipoCFE is n113, so any
        /// change to the issuer or receiver data must be made in both builders to keep them alike.
        /// </summary>
        private static CFE GetCfeNotaDebitoBase(Empresa empresa)
        {
            DateTime now = DateTime.Now;
            var cfe = new CFE
            {
                EFact = new EFact()
            };

            IdDoc_Fact idDoc = cfe.EFact.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Fact_TipoCFE.n113;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            idDoc.FmaPago = IdDoc_Fact_FmaPago.n1;

            Emisor emisor = cfe.EFact.Encabezado.Emisor;

            // datos del emisor: desde configuración
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = (BigInteger)empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "Montevideo";
            emisor.Departamento = "Montevideo";

            // datos de nuestro cliente
            cfe.EFact.Encabezado.Receptor = new Receptor_Fact();
            Receptor_Fact receptor = cfe.EFact.Encabezado.Receptor;

            receptor.TipoDocRecep = DocType.n3;
            receptor.CodPaisRecep = CodPaisType.UY;
            receptor.DocRecep = "21312947";
            receptor.RznSocRecep = "Juanito Perez";
            receptor.DirRecep = "Algun lugar 856 Apto 38";
            receptor.CiudadRecep = "Montevideo";

            return cfe;
        }

        /// <summary>
        /// Adds two basic-rate lines and one non-billable line. The totals are typed in by hand and
        /// not summed from the items, so changing any amount means redoing them: net 10000 + 10000
        /// = 20000, IVA at 22% of 20000 = 4400, MntTotal 20000 + 4400 = 24400, MntPagar 24400 +
        /// 5000 = 29400.
        /// </summary>
        private static void Caso1(CFE cfe)
        {
            // The Totales fields are overwritten one by one, so running two Caso methods on one
            // CFE keeps the later method's totals but the lines from both.
            Totales totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            // Every case sets both rates, a 10% minimum and a 22% basic rate, even when its lines
            // use only one of them.
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            // The counter is incremented before each line is added, so lines are numbered from 1
            // and the counter ends equal to the number of lines this method added. It starts at 0
            // whatever items Detalle.Item already holds.
            int nroLinDet = 0;

            // Item 1 - Producto gravado en tasa básica
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso1.item1",
                Cantidad = 10M,
                UniMed = "Unidad",
                PrecioUnitario = 1000M,
                MontoItem = 10000M
            });

            // Item 2 - Producto gravado en tasa básica
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso1.item2",
                Cantidad = 5M,
                UniMed = "Unidad",
                PrecioUnitario = 2000M,
                MontoItem = 10000M
            });

            // Each optional amount is written together with its IsValid flag set to true.
            totales.IsValidMntNetoIVATasaBasica = true;
            totales.MntNetoIVATasaBasica = 20000M;

            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 4400M;

            // Item 3 - Producto no facturable
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n6,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso1.item3",
                Cantidad = 1M,
                UniMed = "Unidad",
                PrecioUnitario = 5000M,
                MontoItem = 5000M
            });

            totales.IsValidMontoNF = true;
            totales.MontoNF = 5000M;

            // MntTotal is taxed net plus IVA only; the non-billable 5000 is left out here and
            // enters only MntPagar.
            totales.MntTotal = 24400M;

            // Three lines were added, so CantLinDet is 3.
            totales.CantLinDet = (BigInteger)nroLinDet;

            totales.MntPagar = 29400M;
        }

        /// <summary>
        /// Adds one minimum-rate line and two non-billable lines, one positive and one negative:
        /// net 50 × 1500 = 75000, IVA at 10% = 7500, MntTotal 82500.
        /// </summary>
        private static void Caso2(CFE cfe)
        {
            Totales totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            int nroLinDet = 0;

            // Item 1 - Producto gravado en tasa mínima
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso2.item1g",
                Cantidad = 50M,
                UniMed = "Unidad",
                PrecioUnitario = 1500M,
                MontoItem = 75000M
            });

            totales.IsValidMntNetoIvaTasaMin = true;
            totales.MntNetoIvaTasaMin = 75000M;

            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 7500M;

            // Item 2 - Producto no facturable
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n6,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso2.item2en",
                Cantidad = 1M,
                UniMed = "Unidad",
                PrecioUnitario = 2500M,
                MontoItem = 2500M
            });

            // Item 3 - Producto no facturable negativo
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n7,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso2.item2en",
                Cantidad = 1M,
                UniMed = "Unidad",
                PrecioUnitario = 1500M,
                MontoItem = 1500M
            });

            // MontoNF is the n6 line minus the n7 line, 2500 − 1500 = 1000. The n7 amount is
            // stored as a positive 1500 and is subtracted only in this total, which makes MntPagar
            // 82500 + 1000 = 83500.
            totales.IsValidMontoNF = true;
            totales.MontoNF = 1000M;

            totales.MntTotal = 82500M;

            totales.CantLinDet = (BigInteger)nroLinDet;

            totales.MntPagar = 83500M;
        }

        /// <summary>
        /// Mixes minimum-rate, basic-rate and untaxed lines: 8000 plus 800 IVA at 10%, 40000 plus
        /// 8800 IVA at 22%, and 200 × 2000 = 400000 untaxed, for a MntTotal of 8000 + 800 + 40000 +
        /// 8800 + 400000 = 457600.
        /// </summary>
        private static void Caso3(CFE cfe)
        {
            Totales totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            int nroLinDet = 0;

            // Item 1 - Producto gravado en tasa mínima
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso3.item1g",
                Cantidad = 8M,
                UniMed = "Unidad",
                PrecioUnitario = 1000M,
                MontoItem = 8000M
            });

            totales.IsValidMntNetoIvaTasaMin = true;
            totales.MntNetoIvaTasaMin = 8000M;

            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 800M;

            // Item 2 - Producto gravado en tasa básica
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso3.item2g",
                Cantidad = 10M,
                UniMed = "Unidad",
                PrecioUnitario = 4000M,
                MontoItem = 40000M
            });

            totales.IsValidMntNetoIVATasaBasica = true;
            totales.MntNetoIVATasaBasica = 40000M;

            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 8800M;

            // Item 3 - Producto no gravado por IVA
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n1,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso3.item3ne",
                Cantidad = 200M,
                UniMed = "Unidad",
                PrecioUnitario = 2000M,
                MontoItem = 400000M
            });

            // The untaxed amount goes into MntNoGrv and counts toward MntTotal, unlike the
            // non-billable MontoNF in the other cases.
            totales.IsValidMntNoGrv = true;
            totales.MntNoGrv = 400000M;

            totales.MntTotal = 457600M;

            totales.CantLinDet = (BigInteger)nroLinDet;

            // There is no non-billable amount here, so MntPagar equals MntTotal.
            totales.MntPagar = 457600M;
        }

        /// <summary>
        /// Two minimum-rate service lines, 10 × 400 = 4000 and 25 × 100000 = 2500000, share one net
        /// of 2504000 with IVA 250400, and a non-billable line of 8758 follows.
        /// </summary>
        private static void Caso4(CFE cfe)
        {
            Totales totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            int nroLinDet = 0;

            // Item 1 - Servicio gravado en tasa mínima
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso4.item1g",
                Cantidad = 10M,
                UniMed = "Unidad",
                PrecioUnitario = 400M,
                MontoItem = 4000M
            });

            // Item 2 - Servicio gravado en tasa mínima
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso4.item1g",
                Cantidad = 25M,
                UniMed = "Unidad",
                PrecioUnitario = 100000M,
                MontoItem = 2500000M
            });

            totales.IsValidMntNetoIvaTasaMin = true;
            totales.MntNetoIvaTasaMin = 2504000M;

            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 250400M;

            // Item 3 - Servicio no facturable por I.V.A.
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n6,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso4.item3en",
                Cantidad = 1M,
                UniMed = "Unidad",
                PrecioUnitario = 8758M,
                MontoItem = 8758M
            });

            totales.IsValidMontoNF = true;
            totales.MontoNF = 8758M;

            // 2504000 + 250400 = 2754400; MntPagar then adds the non-billable 8758 to give
            // 2763158.
            totales.MntTotal = 2754400M;

            totales.CantLinDet = (BigInteger)nroLinDet;

            totales.MntPagar = 2763158M;
        }

        /// <summary>
        /// Adds one basic-rate line and one minimum-rate line of one unit each: IVA is 22% of 9000
        /// = 1980 and 10% of 500 = 50, so MntTotal and MntPagar are both 9000 + 1980 + 500 + 50 =
        /// 11530.
        /// </summary>
        private static void Caso5(CFE cfe)
        {
            Totales totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            int nroLinDet = 0;

            // Item 1 - Producto gravado en tasa básica
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso5.item1g",
                Cantidad = 1M,
                UniMed = "Unidad",
                PrecioUnitario = 9000M,
                MontoItem = 9000M
            });

            totales.IsValidMntNetoIVATasaBasica = true;
            totales.MntNetoIVATasaBasica = 9000M;

            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 1980M;

            // Item 2 - Producto gravado en tasa mínima
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso5.item2g",
                Cantidad = 1M,
                UniMed = "Unidad",
                PrecioUnitario = 500M,
                MontoItem = 500M
            });

            totales.IsValidMntNetoIvaTasaMin = true;
            totales.MntNetoIvaTasaMin = 500M;

            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 50M;

            totales.MntTotal = 11530M;

            totales.CantLinDet = (BigInteger)nroLinDet;

            totales.MntPagar = 11530M;
        }

        /// <summary>
        /// Builds a single reference line that points to a CFE of type n111, series A, number 2,
        /// with each field paired with its IsValid flag. Assigning it replaces any Referencia
        /// already on the CFE, so when two reference methods run only the last one's reference
        /// stays.
        /// </summary>
        private static void CfeNotaCredito(CFE cfe)
        {
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = (BigInteger)1,
                TpoDocRef = CFEType.n111,
                IsValidTpoDocRef = true,
                Serie = "A",
                IsValidSerie = true,
                NroCFERef = (BigInteger)2,
                IsValidNroCFERef = true
            });

            cfe.EFact.Referencia = referencia;
        }

        /// <summary>
        /// A global reference (IndGlobal n1) that carries only a reason text; unlike CfeNotaCredito
        /// and CfeReferencia4 it names no document type, series or number.
        /// </summary>
        private static void CfeDevolucion(CFE cfe)
        {
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = (BigInteger)1,
                IndGlobal = ReferenciaA_IndGlobal.n1,
                IsValidIndGlobal = true,
                RazonRef = "Devolucion de parte de la mercaderia",
                IsValidRazonRef = true
            });

            cfe.EFact.Referencia = referencia;
        }

        /// <summary>
        /// Cfe N
        /// </summary>
        /// <param name="cfe">The cfe.</param>
        private static void CfeN(CFE cfe)
        {
            // Repeats only the first line of Caso2, with the same name, 50 × 1500 = 75000 and IVA
            // 7500, and leaves out its non-billable lines, so MntTotal and MntPagar are both 82500
            // and CantLinDet is 1.
            Totales totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            int nroLinDet = 0;

            // Item 1 - Producto gravado en tasa mínima
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso2.item1g",
                Cantidad = 50M,
                UniMed = "Unidad",
                PrecioUnitario = 1500M,
                MontoItem = 75000M
            });

            totales.IsValidMntNetoIvaTasaMin = true;
            totales.MntNetoIvaTasaMin = 75000M;

            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 7500M;

            totales.MntTotal = 82500M;

            totales.CantLinDet = (BigInteger)nroLinDet;

            totales.MntPagar = 82500M;
        }

        /// <summary>
        /// Adds one basic-rate line of 200 with IVA at 22% = 44, so MntTotal and MntPagar are 244
        /// and CantLinDet is 1.
        /// </summary>
        private static void Caso6(CFE cfe)
        {
            Totales totales = cfe.EFact.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;
            int nroLinDet = 0;

            // Item 1 - Producto gravado en tasa básica
            cfe.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = (BigInteger)(++nroLinDet),
                NomItem = "Caso6.item1g",
                Cantidad = 1M,
                UniMed = "Unidad",
                PrecioUnitario = 200M,
                MontoItem = 200M
            });

            totales.IsValidMntNetoIVATasaBasica = true;
            totales.MntNetoIVATasaBasica = 200M;

            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 44M;

            totales.MntTotal = 244M;

            totales.CantLinDet = (BigInteger)nroLinDet;

            totales.MntPagar = 244M;
        }

        /// <summary>
        /// Same as CfeNotaCredito except that the referenced CFE number is 4 instead of 2; this one
        /// also replaces any existing Referencia.
        /// </summary>
        private static void CfeReferencia4(CFE cfe)
        {
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = (BigInteger)1,
                TpoDocRef = CFEType.n111,
                IsValidTpoDocRef = true,
                Serie = "A",
                IsValidSerie = true,
                NroCFERef = (BigInteger)4,
                IsValidNroCFERef = true
            });

            cfe.EFact.Referencia = referencia;
        }
    }
}
