/*
 * Builds fixed CFE test documents, either e-invoices (EFact) or e-tickets (EBoleta), with
 * hard-coded receiver data, line items, VAT totals and references. The Crear builders create a new
 * CFE, stamp today's local date, copy the issuer's identity from an Empresa, fill a fixed receiver
 * and return the document. The Completar methods add detail lines to doc.EFact and write matching
 * totals, and the Armar methods attach one reference line to doc.EFact. Both kinds touch only
 * doc.EFact, so they fit documents from CrearCFEBase or CrearEFactExentoConIndFact, not the
 * EBoleta builders. Amounts are decimal literals rather than computed values, so changing a
 * quantity or price means editing every dependent total by hand.
 */
using System;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Adds one basic-rate line and its totals, kept consistent by hand: 50 units × 2200.00 =
        /// 110000.00 net, 22% of that is 24200.00 VAT, and 110000.00 + 24200.00 = 134200.00 for
        /// both MntTotal and MntPagar.
        /// </summary>
        private static void CompletarTotalesEFactTasaBasica(CFE doc)
        {
            Totales tot = doc.EFact.Encabezado.Totales;
            tot.TpoMoneda = TipMonType.UYU;
            // The rate enum only declares the basic rate; the VAT amount below is not derived from
            // it, so changing one does not change the other.
            tot.IVATasaBasica = TasaIVAType.n22FullStop000;
            // IndFact n3 marks every basic-rate line in this file and n2 every minimum-rate line.
            doc.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Servicio de conectividad de fibra óptica Banda Ancha",
                Cantidad = 50,
                UniMed = "Unidad",
                PrecioUnitario = 2200.00M,
                MontoItem = 110000.00M
            });

            // Each optional amount is set together with its IsValid flag set to true, the same
            // pairing used for every optional field in this file.
            tot.IsValidMntNetoIVATasaBasica = true;
            tot.MntNetoIVATasaBasica = 110000.00M;
            tot.IsValidMntIVATasaBasica = true;
            tot.MntIVATasaBasica = 24200.00M;
            tot.MntTotal = 134200.00M;
            // CantLinDet is written by hand and not counted from Detalle; calling this method
            // twice on one document adds a second item while the totals still describe one line.
            tot.CantLinDet = 1;
            tot.MntPagar = 134200.00M;
        }

        /// <summary>
        /// Replaces any existing Referencia with one holding a single specific reference: a CFE of
        /// type n111, series A, number 2, each field paired with its IsValid flag.
        /// </summary>
        private static void ArmarEFactBasicaConNotaCredito(CFE doc)
        {
            Referencia refe = new Referencia();
            refe.ReferenciaA.Add(new ReferenciaA 
            { 
                NroLinRef = 1, 
                TpoDocRef = CFEType.n111, 
                IsValidTpoDocRef = true,
                Serie = "A", 
                IsValidSerie = true,
                NroCFERef = 2, 
                IsValidNroCFERef = true
            });
            // This is an assignment, not a merge, so a later Armar call on the same document
            // discards this reference.
            doc.EFact.Referencia = refe;
        }

        /// <summary>
        /// Mixes one basic-rate and one minimum-rate line: 15000.00 × 22% = 3300.00 and 1200.00 ×
        /// 10% = 120.00, so the total is 15000.00 + 3300.00 + 1200.00 + 120.00 = 19620.00.
        /// </summary>
        private static void CompletarTotalesEFactTasaMinimaYBasica(CFE doc)
        {
            Totales tot = doc.EFact.Encabezado.Totales;
            tot.TpoMoneda = TipMonType.UYU;
            // Both rate fields are set because the document carries a line at each rate.
            tot.IVATasaMin = TasaIVAType.n10FullStop000;
            tot.IVATasaBasica = TasaIVAType.n22FullStop000;

            doc.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Mantenimiento de repuestos varios", 
                Cantidad = 1, 
                UniMed = "Unidad", 
                PrecioUnitario = 15000.00M, 
                MontoItem = 15000.00M
            });

            tot.IsValidMntNetoIVATasaBasica = true;
            tot.MntNetoIVATasaBasica = 15000.00M;
            tot.IsValidMntIVATasaBasica = true;
            tot.MntIVATasaBasica = 3300.00M;

            // NroLinDet follows insertion order, 1 then 2, and CantLinDet = 2 below must match the
            // number of lines added.
            doc.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = 2,
                NomItem = "Servicio de depósito de repuestos sin necesidad de reparación",
                Cantidad = 1,
                UniMed = "Unidad",
                PrecioUnitario = 1200.00M,
                MontoItem = 1200.00M
            });

            tot.IsValidMntNetoIvaTasaMin = true;
            tot.MntNetoIvaTasaMin = 1200.00M;
            tot.IsValidMntIVATasaMin = true;
            tot.MntIVATasaMin = 120.00M;

            tot.MntTotal = 19620.00M;
            tot.CantLinDet = 2;
            tot.MntPagar = 19620.00M;
        }

        /// <summary>
        /// A reference with no document type, series or number: IndGlobal n1 plus the reason text
        /// "DEVOLUCIÓN TOTAL", each with its IsValid flag.
        /// </summary>
        private static void ArmarEFactMinimaYBasicaConNotaCredito(CFE doc)
        {
            Referencia refe = new Referencia();
            refe.ReferenciaA.Add(new ReferenciaA 
            { 
                NroLinRef = 1, 
                IndGlobal = ReferenciaA_IndGlobal.n1, 
                IsValidIndGlobal = true,
                RazonRef = "DEVOLUCIÓN TOTAL",
                IsValidRazonRef = true
            });
            doc.EFact.Referencia = refe;
        }

        /// <summary>
        /// Builds an EFact with TipoCFE n111, payment form n1 and no series or number; the emission
        /// date comes from DateTime.Now, so it is the local date at call time.
        /// </summary>
        private static CFE CrearCFEBase(Entities.Empresa empresa)
        {
            DateTime now = DateTime.Now;
            CFE doc = new CFE();
            doc.EFact = new EFact();

            IdDoc_Fact id = doc.EFact.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Fact_TipoCFE.n111;
            // Year is narrowed to short and month and day to byte; DateTime keeps them within
            // range (year up to 9999, month 1 to 12, day 1 to 31).
            id.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            id.FmaPago = IdDoc_Fact_FmaPago.n1;

            // Emisor is filled on the instance the new EFact already holds, while the receiver
            // below is first replaced with a new Receptor_Fact.
            Emisor emisor = doc.EFact.Encabezado.Emisor;
            // Rut and RazonSocial are trimmed, so a null value throws NullReferenceException;
            // DomicilioFiscal and CodigoCasaDgiPorDefecto are copied unchanged.
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            doc.EFact.Encabezado.Receptor = new Receptor_Fact();
            Receptor_Fact recep = doc.EFact.Encabezado.Receptor;
            // These receiver values are repeated in CrearEFactExentoConIndFact, so an edit here
            // needs the same edit there.
            recep.TipoDocRecep = DocType.n2;
            recep.CodPaisRecep = CodPaisType.UY;
            recep.DocRecep = "210000000017";
            recep.RznSocRecep = "Empresa Homologacion S.A.";
            recep.DirRecep = "Av. General Rivera 3850";
            recep.CiudadRecep = "MONTEVIDEO";

            return doc;
        }

        /// <summary>
        /// Single basic-rate line: 2000.00 × 22% = 440.00 VAT and 2000.00 + 440.00 = 2440.00; the
        /// shape matches CompletarTotalesEFactExentoConIndFact with a different price.
        /// </summary>
        private static void CompletarTotalesEFactExentoSinIndFact(CFE doc)
        {
            Totales tot = doc.EFact.Encabezado.Totales;
            tot.TpoMoneda = TipMonType.UYU;
            tot.IVATasaBasica = TasaIVAType.n22FullStop000;

            doc.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Mesa plástica",
                Cantidad = 1,
                UniMed = "Unidad",
                PrecioUnitario = 2000.00M,
                MontoItem = 2000.00M
            });

            tot.IsValidMntNetoIVATasaBasica = true;
            tot.MntNetoIVATasaBasica = 2000.00M;
            tot.IsValidMntIVATasaBasica = true;
            tot.MntIVATasaBasica = 440.00M;
            
            tot.MntTotal = 2440.00M;
            tot.CantLinDet = 1;
            tot.MntPagar = 2440.00M;
        }

        /// <summary>
        /// Same shape as ArmarEFactBasicaConNotaCredito, but the referenced number is 4 instead of
        /// 2.
        /// </summary>
        private static void ArmarEFactExentaConNotaCredito(CFE doc)
        {
            Referencia refe = new Referencia();
            refe.ReferenciaA.Add(new ReferenciaA 
            { 
                NroLinRef = 1, 
                TpoDocRef = CFEType.n111, 
                IsValidTpoDocRef = true,
                Serie = "A", 
                IsValidSerie = true,
                NroCFERef = 4, 
                IsValidNroCFERef = true
            });
            doc.EFact.Referencia = refe;
        }

        /// <summary>
        /// Single basic-rate line: 1500.00 × 22% = 330.00 VAT and 1500.00 + 330.00 = 1830.00.
        /// </summary>
        private static void CompletarTotalesEFactExentoConIndFact(CFE doc)
        {
            Totales tot = doc.EFact.Encabezado.Totales;
            tot.TpoMoneda = TipMonType.UYU;
            tot.IVATasaBasica = TasaIVAType.n22FullStop000;

            doc.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Mesa plástica",
                Cantidad = 1,
                UniMed = "Unidad",
                PrecioUnitario = 1500.00M,
                MontoItem = 1500.00M
            });

            tot.IsValidMntNetoIVATasaBasica = true;
            tot.MntNetoIVATasaBasica = 1500.00M;
            tot.IsValidMntIVATasaBasica = true;
            tot.MntIVATasaBasica = 330.00M;

            tot.MntTotal = 1830.00M;
            tot.CantLinDet = 1;
            tot.MntPagar = 1830.00M;
        }

        /// <summary>
        /// Same content as ArmarEFactMinimaYBasicaConNotaCredito: one global reference with reason
        /// "DEVOLUCIÓN TOTAL".
        /// </summary>
        private static void ArmarEFactGravadaMasExentaConNotaCredito(CFE doc)
        {
            Referencia refe = new Referencia();
            refe.ReferenciaA.Add(new ReferenciaA 
            { 
                NroLinRef = 1, 
                IndGlobal = ReferenciaA_IndGlobal.n1, 
                IsValidIndGlobal = true,
                RazonRef = "DEVOLUCIÓN TOTAL",
                IsValidRazonRef = true
            });
            doc.EFact.Referencia = refe;
        }

        /// <summary>
        /// Fills issuer and receiver exactly as CrearCFEBase does, but uses TipoCFE n211, payment
        /// form n2 and an explicit series and number flagged valid.
        /// </summary>
        private static CFE CrearEFactExentoConIndFact(Entities.Empresa empresa)
        {
            DateTime now = DateTime.Now;
            CFE doc = new CFE();
            doc.EFact = new EFact();

            IdDoc_Fact id = doc.EFact.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Fact_TipoCFE.n211;
            id.Serie = "A";
            id.IsValidSerie = true;
            // The number is a constant, so every document from this builder carries series A,
            // number 957001.
            id.Nro = 957001;
            id.IsValidNro = true;
            id.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            id.FmaPago = IdDoc_Fact_FmaPago.n2;

            Emisor emisor = doc.EFact.Encabezado.Emisor;
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            doc.EFact.Encabezado.Receptor = new Receptor_Fact();
            Receptor_Fact recep = doc.EFact.Encabezado.Receptor;
            recep.TipoDocRecep = DocType.n2;
            recep.CodPaisRecep = CodPaisType.UY;
            recep.DocRecep = "210000000017";
            recep.RznSocRecep = "Empresa Homologacion S.A.";
            recep.DirRecep = "Av. General Rivera 3850";
            recep.CiudadRecep = "MONTEVIDEO";

            return doc;
        }

        /// <summary>
        /// Traced totals: 20 × 25000.00 = 500000.00 basic net, 22% gives 110000.00; 300 × 180.00 =
        /// 54000.00 minimum net, 10% gives 5400.00; the sum is 669400.00.
        /// </summary>
        private static void CompletarTotalesEFactGravadoMasExento(CFE doc)
        {
            Totales tot = doc.EFact.Encabezado.Totales;
            tot.TpoMoneda = TipMonType.UYU;
            tot.IVATasaMin = TasaIVAType.n10FullStop000;
            tot.IVATasaBasica = TasaIVAType.n22FullStop000;

            doc.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3,
                NroLinDet = 1,
                NomItem = "Reloj de cuarzo",
                Cantidad = 20,
                UniMed = "Horas",
                PrecioUnitario = 25000.00M,
                MontoItem = 500000.00M
            });

            tot.IsValidMntNetoIVATasaBasica = true;
            tot.MntNetoIVATasaBasica = 500000.00M;
            tot.IsValidMntIVATasaBasica = true;
            tot.MntIVATasaBasica = 110000.00M;

            doc.EFact.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2,
                NroLinDet = 2,
                NomItem = "Reloj de agua",
                Cantidad = 300,
                UniMed = "Horas",
                PrecioUnitario = 180.00M,
                MontoItem = 54000.00M
            });

            tot.IsValidMntNetoIvaTasaMin = true;
            tot.MntNetoIvaTasaMin = 54000.00M;
            tot.IsValidMntIVATasaMin = true;
            tot.MntIVATasaMin = 5400.00M;

            tot.MntTotal = 669400.00M;
            tot.CantLinDet = 2;
            tot.MntPagar = 669400.00M;
        }

        /// <summary>
        /// Ticket builder with TipoCFE n151, MntBruto n1 and payment form n2; unlike the
        /// mixed-ticket builders it sets MntBruto and uses receiver document type n2 with an
        /// eight-digit DocRecep.
        /// </summary>
        private static CFE CrearEBoleta(Entities.Empresa empresa)
        {
            DateTime now = DateTime.Now;
            CFE doc = new CFE();
            // Only EBoleta is set on this document, so the EFact helpers in this file do not apply
            // to it.
            doc.EBoleta = new EBoleta();

            IdDoc_Boleta id = doc.EBoleta.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Boleta_TipoCFE.n151;
            id.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            id.MntBruto = IdDoc_Boleta_MntBruto.n1;
            id.FmaPago = IdDoc_Boleta_FmaPago.n2;

            Emisor emisor = doc.EBoleta.Encabezado.Emisor;
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            // The receiver is built by object initializer, and DocRecep sits inside
            // Receptor_Boleta_Choice rather than directly on Receptor_Boleta.
            doc.EBoleta.Encabezado.Receptor = new Receptor_Boleta
            {
                TipoDocRecep = DocType.n2,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Boleta_Choice = new Receptor_Boleta_Choice { DocRecep = "12345678" },
                RznSocRecep = "Empresa Homologacion S.A.",
                DirRecep = "Av. General Rivera 3850",
                CiudadRecep = "MONTEVIDEO"
            };

            return doc;
        }

        /// <summary>
        /// Ticket builder with TipoCFE n151, payment form n1 and no MntBruto, series or number; the
        /// receiver uses document type n3, the twelve-digit DocRecep of the EFact builders and a
        /// different address.
        /// </summary>
        private static CFE CrearEBoletaMixtaSinIndFact(Entities.Empresa empresa)
        {
            DateTime now = DateTime.Now;
            CFE doc = new CFE();
            doc.EBoleta = new EBoleta();

            IdDoc_Boleta id = doc.EBoleta.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Boleta_TipoCFE.n151;
            id.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            id.FmaPago = IdDoc_Boleta_FmaPago.n1;

            Emisor emisor = doc.EBoleta.Encabezado.Emisor;
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            doc.EBoleta.Encabezado.Receptor = new Receptor_Boleta
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Boleta_Choice = new Receptor_Boleta_Choice { DocRecep = "210000000017" },
                RznSocRecep = "Empresa Homologacion S.A.",
                DirRecep = "Av. 19 de Abril 1234",
                CiudadRecep = "MONTEVIDEO"
            };

            return doc;
        }

        /// <summary>
        /// Shares issuer, receiver and payment form with CrearEBoletaMixtaSinIndFact.
        /// </summary>
        private static CFE CrearEBoletaMixtaConIndFact(Entities.Empresa empresa)
        {
            DateTime now = DateTime.Now;
            CFE doc = new CFE();
            doc.EBoleta = new EBoleta();

            IdDoc_Boleta id = doc.EBoleta.Encabezado.IdDoc;
            // This builder differs from CrearEBoletaMixtaSinIndFact by using TipoCFE n251 and
            // an explicit series and number flagged valid.
            id.TipoCFE = IdDoc_Boleta_TipoCFE.n251;
            id.Serie = "A";
            id.IsValidSerie = true;
            // A fixed number, so repeated calls produce documents with the same series and number.
            id.Nro = 958001;
            id.IsValidNro = true;
            id.FchEmis.SetDate((short)now.Year, (byte)now.Month, (byte)now.Day);
            id.FmaPago = IdDoc_Boleta_FmaPago.n1;

            Emisor emisor = doc.EBoleta.Encabezado.Emisor;
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "MONTEVIDEO";
            emisor.Departamento = "MONTEVIDEO";

            doc.EBoleta.Encabezado.Receptor = new Receptor_Boleta
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Boleta_Choice = new Receptor_Boleta_Choice { DocRecep = "210000000017" },
                RznSocRecep = "Empresa Homologacion S.A.",
                DirRecep = "Av. 19 de Abril 1234",
                CiudadRecep = "MONTEVIDEO"
            };

            return doc;
        }
    }
}
