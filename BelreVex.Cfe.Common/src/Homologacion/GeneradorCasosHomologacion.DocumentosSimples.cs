/*
 * Builds fixed sample CFE documents for homologation cases. Two kinds of creator return a new CFE:
 * one with an ETck header (TipoCFE n101), and two with an EFact header (n111 or n112). Each fills
 * the issuer from an Empresa and the receiver from hard-coded values. The Add methods then fill
 * that same object in place. Each AddTotales variant appends lines to Detalle.Item and writes
 * matching amounts to Encabezado.Totales, so every hard-coded total has to equal the line amounts
 * plus their VAT. AddTotales0001, AddTotales0002 and AddReferencias0001 read ETck, while the
 * others read EFact, so each needs a CFE from the matching creator.
 */
using System;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using BelreVex.Cfe.Common.Entities;
using Trx.Messaging.Iso8583;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Returns an e-ticket with a fixed series and number, today's local date and a receiver
        /// given by document type n2 and a fixed document string. Rut and RazonSocial must not be
        /// null, because Trim is called on them. The other Empresa fields are copied as they are.
        /// </summary>
        private static CFE CreateSimpleDocument(Empresa emisor)
        {
            DateTime now = DateTime.Now;
            CFE cfeOriginal = new CFE();
            // The ETck must be assigned before Encabezado is used, because the lines below read
            // Encabezado.IdDoc and Encabezado.Emisor from it without creating them.
            cfeOriginal.ETck = new ETck(); // 101
            IdDoc_Tck idDoc = cfeOriginal.ETck.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Tck_TipoCFE.n101;
            idDoc.Serie = "UCFE977";
            idDoc.IsValidSerie = true;
            idDoc.Nro = 956001; // 956001 eTck nro
            idDoc.IsValidNro = true;
            // Only the date part of the local clock is used. The casts always fit, since a year is
            // at most 9999 and a month or day at most 31.
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            // Only the ticket sets MntBruto. The ticket totals in AddTotales0001 and
            // AddTotales0002 treat each line amount as already including VAT, while the factura
            // totals add VAT on top of the line amount.
            idDoc.MntBruto = IdDoc_Tck_MntBruto.n1;
            idDoc.FmaPago = IdDoc_Tck_FmaPago.n1;
            Emisor emisorXML = cfeOriginal.ETck.Encabezado.Emisor;
            emisorXML.RUCEmisor = emisor.Rut.Trim();
            emisorXML.RznSoc = emisor.RazonSocial.Trim();
            emisorXML.CdgDGISucur = emisor.CodigoCasaDgiPorDefecto;
            emisorXML.DomFiscal = emisor.DomicilioFiscal;
            emisorXML.Ciudad = "Montevideo";
            emisorXML.Departamento = "Montevideo";
            // The receiver's document number goes inside Receptor_Tck_Choice, whereas the factura
            // creators set DocRecep directly on Receptor_Fact.
            cfeOriginal.ETck.Encabezado.Receptor = new Receptor_Tck()
            {
                TipoDocRecep = DocType.n2,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Tck_Choice = new Receptor_Tck_Choice() { DocRecep = "219999990011" },
                RznSocRecep = "Razon Social",
                IsValidRznSocRecep = true
            };
            return cfeOriginal;
        }

        /// <summary>
        /// Adds one basic-rate line (IndFact n3) to a ticket and fills its totals. It reads ETck,
        /// so it needs a CFE from CreateSimpleDocument. A second call would append another line
        /// while CantLinDet stays 1.
        /// </summary>
        private static void AddTotales0001(CFE cfeOriginal)
        {
            Totales detalleSubtotalesYTotales = cfeOriginal.ETck.Encabezado.Totales;
            detalleSubtotalesYTotales.TpoMoneda = TipMonType.UYU;
            detalleSubtotalesYTotales.IVATasaBasica = TasaIVAType.n22FullStop000;
            cfeOriginal.ETck.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Servicio de urubody corporal nivel 1",
                Cantidad = 1,
                UniMed = "Unidad",
                PrecioUnitario = 150000,
                MontoItem = 150000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIVATasaBasica = true;
            // 150000 / 1.22 = 122950.819..., rounded to 122950.82. The VAT of 27049.18 is the
            // remainder, so net plus VAT gives back exactly 150000.
            detalleSubtotalesYTotales.MntNetoIVATasaBasica = 122950.82M;
            detalleSubtotalesYTotales.IsValidMntIVATasaBasica = true;
            detalleSubtotalesYTotales.MntIVATasaBasica = 27049.18M;
            // MntTotal and MntPagar both equal the single MontoItem, because that amount already
            // contains the VAT.
            detalleSubtotalesYTotales.MntTotal = 150000;
            detalleSubtotalesYTotales.CantLinDet = 1;
            detalleSubtotalesYTotales.MntPagar = 150000;
        }

        /// <summary>
        /// Attaches one global reference (IndGlobal n1) that sets only a line number and a text
        /// reason. It assigns ETck.Referencia, replacing any Referencia already there.
        /// </summary>
        private static void AddReferencias0001(CFE cfeOriginal)
        {
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = 1,
                IndGlobal = ReferenciaA_IndGlobal.n1,
                IsValidIndGlobal = true,
                RazonRef = "Factura nro. 1234",
                IsValidRazonRef = true
            });
            cfeOriginal.ETck.Referencia = referencia;
        }

        /// <summary>
        /// Builds a three-line ticket mixing a minimum-rate line (IndFact n2), a basic-rate line
        /// (n3) and a non-taxed line (n1). Each block adds its line and then writes the subtotal
        /// for that rate. As in AddTotales0001, the amounts include VAT.
        /// </summary>
        private static void AddTotales0002(CFE cfeOriginal)
        {
            Totales detalleSubtotalesYTotales = cfeOriginal.ETck.Encabezado.Totales;
            detalleSubtotalesYTotales.TpoMoneda = TipMonType.UYU;
            detalleSubtotalesYTotales.IVATasaMin = TasaIVAType.n10FullStop000;
            detalleSubtotalesYTotales.IVATasaBasica = TasaIVAType.n22FullStop000;
            cfeOriginal.ETck.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = 1,
                NomItem = "Horas instructor de kickboxing obesos a mierda",
                Cantidad = 180,
                UniMed = "Horas",
                PrecioUnitario = 1890,
                MontoItem = 340200
            });
            detalleSubtotalesYTotales.IsValidMntNetoIvaTasaMin = true;
            // 180 x 1890 = 340200, and 340200 / 1.10 = 309272.727..., rounded to 309272.73. That
            // leaves 30927.27 of VAT, so the two add back to 340200.
            detalleSubtotalesYTotales.MntNetoIvaTasaMin = 309272.73M;
            detalleSubtotalesYTotales.IsValidMntIVATasaMin = true;
            detalleSubtotalesYTotales.MntIVATasaMin = 30927.27M;

            // The quantity here is fractional: 250.5 x 640 = 160320, which exercises decimal
            // quantities.
            cfeOriginal.ETck.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 2,
                NomItem = "Dieta mimada para obeso de complicado",
                Cantidad = 250.5M,
                UniMed = "unidades",
                PrecioUnitario = 640,
                MontoItem = 160320
            });

            detalleSubtotalesYTotales.IsValidMntNetoIVATasaBasica = true;
            // 160320 / 1.22 = 131409.836..., rounded to 131409.84. The VAT of 28910.16 is the
            // remainder.
            detalleSubtotalesYTotales.MntNetoIVATasaBasica = 131409.84M;
            detalleSubtotalesYTotales.IsValidMntIVATasaBasica = true;
            detalleSubtotalesYTotales.MntIVATasaBasica = 28910.16M;

            cfeOriginal.ETck.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n1,
                NroLinDet = 3,
                NomItem = "Presolar bayer para obeso",
                Cantidad = 15,
                UniMed = "Unidades",
                PrecioUnitario = 2650,
                MontoItem = 39750
            });
            detalleSubtotalesYTotales.IsValidMntNoGrv = true;
            // A non-taxed line carries no VAT, so MntNoGrv is simply 15 x 2650 = 39750.
            detalleSubtotalesYTotales.MntNoGrv = 39750;
            // 540270 = 340200 + 160320 + 39750, the sum of the VAT-inclusive line amounts.
            // CantLinDet has to match the three lines added above.
            detalleSubtotalesYTotales.MntTotal = 540270;
            detalleSubtotalesYTotales.CantLinDet = 3;
            detalleSubtotalesYTotales.MntPagar = 540270;
        }

        /// <summary>
        /// Returns an e-factura (TipoCFE n111) with today's date and a receiver given by document,
        /// name, address and city. The issuer is filled as in CreateSimpleDocument, so Rut and
        /// RazonSocial must again not be null.
        /// </summary>
        private static CFE CreateSimpleDocumentFactura(Empresa emisor)
        {
            DateTime now = DateTime.Now;
            CFE cfeOriginal = new CFE();
            cfeOriginal.EFact = new EFact();
            IdDoc_Fact idDoc = cfeOriginal.EFact.Encabezado.IdDoc;
            idDoc.TipoCFE = IdDoc_Fact_TipoCFE.n111;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            idDoc.FmaPago = IdDoc_Fact_FmaPago.n1;
            Emisor emisorXML = cfeOriginal.EFact.Encabezado.Emisor;
            emisorXML.RUCEmisor = emisor.Rut.Trim();
            emisorXML.RznSoc = emisor.RazonSocial.Trim();
            emisorXML.CdgDGISucur = emisor.CodigoCasaDgiPorDefecto;
            emisorXML.DomFiscal = emisor.DomicilioFiscal;
            emisorXML.Ciudad = "Montevideo";
            emisorXML.Departamento = "Montevideo";
            cfeOriginal.EFact.Encabezado.Receptor = new Receptor_Fact();
            cfeOriginal.EFact.Encabezado.Receptor.TipoDocRecep = DocType.n2;
            cfeOriginal.EFact.Encabezado.Receptor.CodPaisRecep = CodPaisType.UY;
            cfeOriginal.EFact.Encabezado.Receptor.DocRecep = "211234560014";
            cfeOriginal.EFact.Encabezado.Receptor.RznSocRecep = "Cliente Ejemplo";
            cfeOriginal.EFact.Encabezado.Receptor.DirRecep = "Sarandi 1234";
            cfeOriginal.EFact.Encabezado.Receptor.CiudadRecep = "Montevideo";
            return cfeOriginal;
        }

        /// <summary>
        /// Fills a three-line factura using net prices, with VAT added on top of each taxed line.
        /// It reads EFact, so it needs a CFE from CreateSimpleDocumentFactura or
        /// CreateSimpleDocumentCreditoFactura. Only one AddTotales variant should be applied per
        /// document, or the lines pile up while CantLinDet and the totals are overwritten.
        /// </summary>
        private static void AddTotales0101(CFE cfeOriginal)
        {
            Totales detalleSubtotalesYTotales = cfeOriginal.EFact.Encabezado.Totales;
            detalleSubtotalesYTotales.TpoMoneda = TipMonType.UYU;
            detalleSubtotalesYTotales.IVATasaMin = TasaIVAType.n10FullStop000;
            detalleSubtotalesYTotales.IVATasaBasica = TasaIVAType.n22FullStop000;
            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Servicio de obesidad nivel 1",
                Cantidad = 15,
                UniMed = "unidades",
                PrecioUnitario = 800,
                MontoItem = 12000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIVATasaBasica = true;
            detalleSubtotalesYTotales.MntNetoIVATasaBasica = 12000;
            detalleSubtotalesYTotales.IsValidMntIVATasaBasica = true;
            // 15 x 800 = 12000 net, and 22% of 12000 = 2640.
            detalleSubtotalesYTotales.MntIVATasaBasica = 2640;

            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n1,
                NroLinDet = 2,
                NomItem = "Cilindro para medir sobrepeso corporal",
                Cantidad = 5,
                UniMed = "unidades",
                PrecioUnitario = 2000,
                MontoItem = 10000
            });
            detalleSubtotalesYTotales.IsValidMntNoGrv = true;
            // 5 x 2000 = 10000 goes to MntNoGrv with no VAT.
            detalleSubtotalesYTotales.MntNoGrv = 10000;

            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = 3,
                NomItem = "Carpa peso gordo",
                Cantidad = 1,
                UniMed = "Unidad",
                PrecioUnitario = 10000,
                MontoItem = 10000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIvaTasaMin = true;
            detalleSubtotalesYTotales.MntNetoIvaTasaMin = 10000;
            detalleSubtotalesYTotales.IsValidMntIVATasaMin = true;
            // 10% of 10000 = 1000.
            detalleSubtotalesYTotales.MntIVATasaMin = 1000;
            // 35640 = 12000 + 2640 + 10000 + 10000 + 1000, the net amounts plus both VAT amounts.
            // MntPagar repeats the same figure.
            detalleSubtotalesYTotales.MntTotal = 35640;
            detalleSubtotalesYTotales.CantLinDet = 3;
            detalleSubtotalesYTotales.MntPagar = 35640;
        }

        /// <summary>
        /// Builds a two-line factura with a basic-rate line and a minimum-rate line and no
        /// non-taxed amount. The totals are net plus VAT, as in AddTotales0101.
        /// </summary>
        private static void AddTotales0102(CFE cfeOriginal)
        {
            Totales detalleSubtotalesYTotales = cfeOriginal.EFact.Encabezado.Totales;
            detalleSubtotalesYTotales.TpoMoneda = TipMonType.UYU;
            detalleSubtotalesYTotales.IVATasaMin = TasaIVAType.n10FullStop000;
            detalleSubtotalesYTotales.IVATasaBasica = TasaIVAType.n22FullStop000;
            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Vigilancia de fronteras para gorditos",
                Cantidad = 100,
                UniMed = "Horas",
                PrecioUnitario = 2200,
                MontoItem = 220000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIVATasaBasica = true;
            detalleSubtotalesYTotales.MntNetoIVATasaBasica = 220000;
            detalleSubtotalesYTotales.IsValidMntIVATasaBasica = true;
            // 100 x 2200 = 220000, and 22% of it is 48400.
            detalleSubtotalesYTotales.MntIVATasaBasica = 48400;

            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = 2,
                NomItem = "Papel higienico doble hoja que no toque cuando me cago. Gritar 1800 para comprar",
                Cantidad = 1,
                UniMed = "Horas",
                PrecioUnitario = 18000,
                MontoItem = 18000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIvaTasaMin = true;
            detalleSubtotalesYTotales.MntNetoIvaTasaMin = 18000;
            detalleSubtotalesYTotales.IsValidMntIVATasaMin = true;
            // 10% of 18000 = 1800.
            detalleSubtotalesYTotales.MntIVATasaMin = 1800;
            // 288200 = 220000 + 48400 + 18000 + 1800. CantLinDet is 2 because only two lines are
            // added.
            detalleSubtotalesYTotales.MntTotal = 288200;
            detalleSubtotalesYTotales.CantLinDet = 2;
            detalleSubtotalesYTotales.MntPagar = 288200;
        }

        /// <summary>
        /// Builds a three-line factura with a non-taxed line, then a basic-rate line, then a
        /// minimum-rate line. The totals are built as net plus VAT.
        /// </summary>
        private static void AddTotales(CFE cfeOriginal)
        {
            Totales detalleSubtotalesYTotales = cfeOriginal.EFact.Encabezado.Totales;
            detalleSubtotalesYTotales.TpoMoneda = TipMonType.UYU;
            detalleSubtotalesYTotales.IVATasaMin = TasaIVAType.n10FullStop000;
            detalleSubtotalesYTotales.IVATasaBasica = TasaIVAType.n22FullStop000;
            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n1,
                NroLinDet = 1,
                NomItem = "Pizza de mortadela jamon rallado piña y cereza para 5 sudakos",
                Cantidad = 20,
                UniMed = "unidades",
                PrecioUnitario = 850,
                MontoItem = 17000
            });
            detalleSubtotalesYTotales.IsValidMntNoGrv = true;
            // 20 x 850 = 17000, recorded with no VAT.
            detalleSubtotalesYTotales.MntNoGrv = 17000;

            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 2,
                NomItem = "Etiquetas Vamo la Trillaa para vajilla",
                Cantidad = 40,
                UniMed = "Unidades",
                PrecioUnitario = 2400,
                MontoItem = 96000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIVATasaBasica = true;
            detalleSubtotalesYTotales.MntNetoIVATasaBasica = 96000;
            detalleSubtotalesYTotales.IsValidMntIVATasaBasica = true;
            // 40 x 2400 = 96000, and 22% of it is 21120.
            detalleSubtotalesYTotales.MntIVATasaBasica = 21120;

            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = 3,
                NomItem = "Arena para barrer",
                Cantidad = 150,
                UniMed = "unidades",
                PrecioUnitario = 1800,
                MontoItem = 270000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIvaTasaMin = true;
            detalleSubtotalesYTotales.MntNetoIvaTasaMin = 270000;
            detalleSubtotalesYTotales.IsValidMntIVATasaMin = true;
            // 150 x 1800 = 270000, and 10% of it is 27000.
            detalleSubtotalesYTotales.MntIVATasaMin = 27000;
            // 431120 = 17000 + 96000 + 21120 + 270000 + 27000.
            detalleSubtotalesYTotales.MntTotal = 431120;
            detalleSubtotalesYTotales.CantLinDet = 3;
            detalleSubtotalesYTotales.MntPagar = 431120;
        }

        /// <summary>
        /// Builds a two-line factura with the minimum-rate line first and the basic-rate line
        /// second, the reverse of AddTotales0102. The totals are net plus VAT.
        /// </summary>
        private static void AddTotales0103(CFE cfeOriginal)
        {
            Totales detalleSubtotalesYTotales = cfeOriginal.EFact.Encabezado.Totales;
            detalleSubtotalesYTotales.TpoMoneda = TipMonType.UYU;
            detalleSubtotalesYTotales.IVATasaMin = TasaIVAType.n10FullStop000;
            detalleSubtotalesYTotales.IVATasaBasica = TasaIVAType.n22FullStop000;
            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = 1,
                NomItem = "Vigilancia de fronteras",
                Cantidad = 50,
                UniMed = "Horas",
                PrecioUnitario = 1500,
                MontoItem = 75000
            });
            detalleSubtotalesYTotales.IsValidMntNetoIvaTasaMin = true;
            detalleSubtotalesYTotales.MntNetoIvaTasaMin = 75000;
            detalleSubtotalesYTotales.IsValidMntIVATasaMin = true;
            // 50 x 1500 = 75000, and 10% of it is 7500.
            detalleSubtotalesYTotales.MntIVATasaMin = 7500;

            cfeOriginal.EFact.Detalle.Item.Add(new Item_Det_Fact()
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 2,
                NomItem = "Repasador cocina etiqueta vendedor",
                Cantidad = 10,
                UniMed = "unidades",
                PrecioUnitario = 450,
                MontoItem = 4500
            });
            detalleSubtotalesYTotales.IsValidMntNetoIVATasaBasica = true;
            detalleSubtotalesYTotales.MntNetoIVATasaBasica = 4500;
            detalleSubtotalesYTotales.IsValidMntIVATasaBasica = true;
            // 10 x 450 = 4500, and 22% of it is 990.
            detalleSubtotalesYTotales.MntIVATasaBasica = 990;
            // 87990 = 75000 + 7500 + 4500 + 990.
            detalleSubtotalesYTotales.MntTotal = 87990;
            detalleSubtotalesYTotales.CantLinDet = 2;
            detalleSubtotalesYTotales.MntPagar = 87990;
        }

        /// <summary>
        /// Builds a Compl_FiscalType holding the issuer's trimmed Rut plus a fixed DocMdte,
        /// NombreMdte, document type n2 and country UY. It assigns EFact.Compl_Fiscal, so it needs
        /// a factura CFE and replaces any value already set.
        /// </summary>
        private static void AddMdte(Empresa emisor, CFE cfeOriginal)
        {
            Compl_FiscalType Compl_Fiscal = new Compl_FiscalType();
            Compl_Fiscal.Compl_Fiscal_Data = new Compl_Fiscal_DataType();
            Compl_Fiscal.Compl_Fiscal_Data.RUCEmisor = emisor.Rut.Trim();
            Compl_Fiscal.Compl_Fiscal_Data.TipoDocMdte = DocTypemasNIE.n2;
            Compl_Fiscal.Compl_Fiscal_Data.Pais = CodPaisType.UY;
            Compl_Fiscal.Compl_Fiscal_Data.DocMdte = "219999990011";
            Compl_Fiscal.Compl_Fiscal_Data.NombreMdte = "Razon Social";
            cfeOriginal.EFact.Compl_Fiscal = Compl_Fiscal;
        }

        /// <summary>
        /// Returns a factura like CreateSimpleDocumentFactura, but with TipoCFE n112. The
        /// EFact-based AddTotales methods and AddMdte therefore work on its result too.
        /// </summary>
        private static CFE CreateSimpleDocumentCreditoFactura(Empresa emisor)
        {
            DateTime now = DateTime.Now;
            CFE cfeOriginal = new CFE();
            cfeOriginal.EFact = new EFact();
            IdDoc_Fact idDoc = cfeOriginal.EFact.Encabezado.IdDoc;
            // This is the only field that differs from CreateSimpleDocumentFactura. The issuer and
            // receiver code is repeated line for line, so a change to one creator needs the same
            // change in the other.
            idDoc.TipoCFE = IdDoc_Fact_TipoCFE.n112;
            idDoc.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            idDoc.FmaPago = IdDoc_Fact_FmaPago.n1;
            Emisor emisorXML = cfeOriginal.EFact.Encabezado.Emisor;
            emisorXML.RUCEmisor = emisor.Rut.Trim();
            emisorXML.RznSoc = emisor.RazonSocial.Trim();
            emisorXML.CdgDGISucur = emisor.CodigoCasaDgiPorDefecto;
            emisorXML.DomFiscal = emisor.DomicilioFiscal;
            emisorXML.Ciudad = "Montevideo";
            emisorXML.Departamento = "Montevideo";
            cfeOriginal.EFact.Encabezado.Receptor = new Receptor_Fact();
            cfeOriginal.EFact.Encabezado.Receptor.TipoDocRecep = DocType.n2;
            cfeOriginal.EFact.Encabezado.Receptor.CodPaisRecep = CodPaisType.UY;
            cfeOriginal.EFact.Encabezado.Receptor.DocRecep = "211234560014";
            cfeOriginal.EFact.Encabezado.Receptor.RznSocRecep = "Cliente Ejemplo";
            cfeOriginal.EFact.Encabezado.Receptor.DirRecep = "Sarandi 1234";
            cfeOriginal.EFact.Encabezado.Receptor.CiudadRecep = "Montevideo";
            return cfeOriginal;
        }
    }
}
