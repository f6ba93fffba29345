/*
 * Builds fixed homologation test documents as CFE objects: e-Ticket credit and debit notes, an
 * e-Ticket contingency ticket and an e-Factura header. Each case is split across methods that
 * share one CFE. A GenerarXmlCfe method creates the ETck or EFact and fills the identification,
 * the issuer from the Empresa and a fixed receiver. A GenLinDetalle method adds detail lines and
 * writes the matching Totales, and a GenReferencia method attaches the Referencia section; these
 * read cfe.ETck directly, so they need a CFE whose ETck is already set.
 */
using System;
using BelreVex.Cfe.Common.Entities;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using LiquidTechnologies.Runtime.Net40;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        #region Casos e-TICKET

        /// <summary>
        /// Caso 1: Nota de crédito de e-Ticket
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarXmlCfeHa001(BelreVex.Cfe.Common.Entities.Empresa empresa)
        {
            // Only the date part of the local current time is used, in FchEmis below.
            DateTime fecActual = DateTime.Now;

            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE
            {
                ETck = new ETck()
            };

            // This code does not create Encabezado, IdDoc or Emisor; it fills the ones reached
            // through the new ETck.
            IdDoc_Tck iddoc = cfe.ETck.Encabezado.IdDoc;
            iddoc.TipoCFE = IdDoc_Tck_TipoCFE.n102; // Nota de Crédito
            // Year is narrowed to short and month and day to byte, which fit for any DateTime
            // value.
            iddoc.FchEmis.SetDate((short)fecActual.Year, (byte)fecActual.Month, (byte)fecActual.Day);
            iddoc.MntBruto = IdDoc_Tck_MntBruto.n1;
            iddoc.FmaPago = IdDoc_Tck_FmaPago.n1;

            Emisor emisor = cfe.ETck.Encabezado.Emisor;
            // Rut and RazonSocial are trimmed, so they must not be null; DomFiscal is copied as
            // is, untrimmed.
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = (BigInteger)empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            // City and department are fixed values and are not taken from the Empresa.
            emisor.Ciudad = "Montevideo";
            emisor.Departamento = "Montevideo";

            // The receiver is the same fixed person document in all three e-Ticket headers, with
            // the name's IsValid flag set alongside it.
            cfe.ETck.Encabezado.Receptor = new Receptor_Tck()
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Tck_Choice = new Receptor_Tck_Choice()
                {
                    DocRecep = "126543210012"
                },
                RznSocRecep = "Persona Física",
                IsValidRznSocRecep = true
            };

            return cfe;
        }

        /// <summary>
        /// Expects an empty Detalle on a CFE whose ETck exists; items are appended, so a second
        /// call would add another line while CantLinDet stays 1.
        /// </summary>
        private static void GenLinDetalleTck1_HA001(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Totales totales = cfe.ETck.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            // Both rates are set even though only the minimum rate is used by this case's single
            // line.
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;

            // MontoItem is Cantidad times PrecioUnitario: 500 × 1650 = 825000.
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2, // Tasa mínima
                NroLinDet = (BigInteger)1,
                NomItem = "Producto exento de IVA",
                Cantidad = 500,
                UniMed = "N/D",
                PrecioUnitario = 1650,
                MontoItem = 825000
            });

            // Totales
            totales.IsValidMntNetoIvaTasaMin = true;
            // The line amount includes tax at the 10% minimum rate: 825000 / 1.10 = 750000 net,
            // and 825000 − 750000 = 75000 IVA.
            totales.MntNetoIvaTasaMin = 750000;
            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 75000;
            // With a single line, MntTotal and MntPagar both equal the line amount, since nothing
            // is added or withheld.
            totales.MntTotal = 825000;
            totales.CantLinDet = (BigInteger)1;
            totales.MntPagar = 825000;
        }

        /// <summary>
        /// Points to an earlier document of type n101, series BD, number 2; a new Referencia
        /// replaces any existing one on the ETck.
        /// </summary>
        private static void GenReferenciaTck1_HA001(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            // Sección de Referencia
            Referencia referencia = new Referencia();
            // Each of TpoDocRef, Serie and NroCFERef is paired with its IsValid flag set to true.
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = (BigInteger)1,
                TpoDocRef = CFEType.n101,
                IsValidTpoDocRef = true,
                Serie = "BD",
                IsValidSerie = true,
                NroCFERef = (BigInteger)2,
                IsValidNroCFERef = true
            });
            cfe.ETck.Referencia = referencia;
        }

        /// <summary>
        /// Two lines at different rates; each rate's net and IVA are set right after its line, and
        /// the totals sum both lines.
        /// </summary>
        private static void GenLinDetalleTck2_HA002(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Totales totales = cfe.ETck.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;

            // Línea 1: Producto gravado tasa básica
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3, // Tasa básica
                NroLinDet = (BigInteger)1,
                NomItem = "Arroz Grano 1kg",
                Cantidad = 1,
                UniMed = "Ud",
                PrecioUnitario = 160950,
                MontoItem = 160950
            });

            totales.IsValidMntNetoIVATasaBasica = true;
            // 160950 / 1.22 = 131926.229…, rounded to 131926.23; IVA is the remainder 160950 −
            // 131926.23 = 29023.77, so net and tax add back exactly.
            totales.MntNetoIVATasaBasica = 131926.23M;
            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 29023.77M;

            // Línea 2: Producto gravado tasa mínima
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2, // Tasa mínima
                NroLinDet = (BigInteger)2,
                NomItem = "Aceite de Girasol 1lt",
                Cantidad = 1,
                UniMed = "Ud",
                PrecioUnitario = 550,
                MontoItem = 550
            });

            // Totales
            totales.IsValidMntNetoIvaTasaMin = true;
            // The 550 line at 10% splits into 550 / 1.10 = 500 net and 50 IVA.
            totales.MntNetoIvaTasaMin = 500;
            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 50;
            // 160950 + 550 = 161500, with both detail lines counted in CantLinDet.
            totales.MntTotal = 161500;
            totales.CantLinDet = (BigInteger)2;
            totales.MntPagar = 161500;
        }

        /// <summary>
        /// A global reference names no specific document; it carries IndGlobal n1 and a reason text
        /// instead, each flagged valid.
        /// </summary>
        private static void GenReferenciaGlobalTck2_HA002(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            // Sección de Referencia (global)
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = (BigInteger)1,
                IndGlobal = ReferenciaA_IndGlobal.n1,
                IsValidIndGlobal = true,
                RazonRef = "Devolución mal estado",
                IsValidRazonRef = true
            });
            cfe.ETck.Referencia = referencia;
        }

        /// <summary>
        /// Caso 3: Nota de débito de e-Ticket
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarXmlCfeHa003(BelreVex.Cfe.Common.Entities.Empresa empresa)
        {
            DateTime fecActual = DateTime.Now;

            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE
            {
                ETck = new ETck()
            };

            IdDoc_Tck iddoc = cfe.ETck.Encabezado.IdDoc;
            // Differs from the case 1 header only in TipoCFE n103; no series or number is set
            // here.
            iddoc.TipoCFE = IdDoc_Tck_TipoCFE.n103; // Nota de Débito
            iddoc.FchEmis.SetDate((short)fecActual.Year, (byte)fecActual.Month, (byte)fecActual.Day);
            iddoc.MntBruto = IdDoc_Tck_MntBruto.n1;
            iddoc.FmaPago = IdDoc_Tck_FmaPago.n1;

            Emisor emisor = cfe.ETck.Encabezado.Emisor;
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = (BigInteger)empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "Montevideo";
            emisor.Departamento = "Montevideo";

            cfe.ETck.Encabezado.Receptor = new Receptor_Tck()
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Tck_Choice = new Receptor_Tck_Choice()
                {
                    DocRecep = "126543210012"
                },
                RznSocRecep = "Persona Física",
                IsValidRznSocRecep = true
            };

            return cfe;
        }

        private static void GenLinDetalleTck3_HA003(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Totales totales = cfe.ETck.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;

            // Línea 1: Producto gravado tasa básica
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3, // Tasa básica
                NroLinDet = (BigInteger)1,
                NomItem = "Arroz Grano 1 Kg",
                Cantidad = 1,
                UniMed = "Ud",
                PrecioUnitario = 130244,
                MontoItem = 130244
            });

            // Totales
            totales.IsValidMntNetoIVATasaBasica = true;
            // 130244 / 1.22 = 106757.377…, rounded to 106757.38; IVA is 130244 − 106757.38 =
            // 23486.62.
            totales.MntNetoIVATasaBasica = 106757.38M;
            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 23486.62M;
            totales.MntTotal = 130244;
            totales.CantLinDet = (BigInteger)1;
            totales.MntPagar = 130244;
        }

        /// <summary>
        /// Same shape as case 1's reference but to number 4 of series BD.
        /// </summary>
        private static void GenReferenciaTck3_HA003(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            // Sección de Referencia
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = (BigInteger)1,
                TpoDocRef = CFEType.n101,
                IsValidTpoDocRef = true,
                Serie = "BD",
                IsValidSerie = true,
                NroCFERef = (BigInteger)4,
                IsValidNroCFERef = true
            });
            cfe.ETck.Referencia = referencia;
        }

        private static void GenLinDetalleTck4_HA004(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Totales totales = cfe.ETck.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;

            // Línea 1: Producto gravado tasa básica
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3, // Tasa básica
                NroLinDet = (BigInteger)1,
                NomItem = "Arroz Grano 1 Kg",
                Cantidad = 1,
                UniMed = "Ud",
                PrecioUnitario = 230222,
                MontoItem = 230222
            });

            // Totales
            totales.IsValidMntNetoIVATasaBasica = true;
            // 230222 / 1.22 = 188706.557…, rounded to 188706.56; IVA is 230222 − 188706.56 =
            // 41515.44.
            totales.MntNetoIVATasaBasica = 188706.56M;
            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 41515.44M;
            totales.MntTotal = 230222;
            totales.CantLinDet = (BigInteger)1;
            totales.MntPagar = 230222;
        }

        /// <summary>
        /// Global like case 2's reference, differing only in the reason text.
        /// </summary>
        private static void GenReferenciaGlobalTck4_HA004(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            // Sección de Referencia (global)
            Referencia referencia = new Referencia();
            referencia.ReferenciaA.Add(new ReferenciaA
            {
                NroLinRef = (BigInteger)1,
                IndGlobal = ReferenciaA_IndGlobal.n1,
                IsValidIndGlobal = true,
                RazonRef = "Ajuste de precio",
                IsValidRazonRef = true
            });
            cfe.ETck.Referencia = referencia;
        }

        /// <summary>
        /// Caso 7: e-Ticket de contingencia con líneas exentas y gravadas a tasa mínima y básica
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarXmlCfeHa007(BelreVex.Cfe.Common.Entities.Empresa empresa)
        {
            DateTime fecActual = DateTime.Now;

            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE
            {
                ETck = new ETck()
            };

            IdDoc_Tck iddoc = cfe.ETck.Encabezado.IdDoc;
            iddoc.TipoCFE = IdDoc_Tck_TipoCFE.n201; // Contingencia
            // Unlike the note headers, the contingency ticket carries its own series and number,
            // each with its IsValid flag set.
            iddoc.Serie = "BD";
            iddoc.IsValidSerie = true;
            iddoc.Nro = (BigInteger)951001; // Número de contingencia
            iddoc.IsValidNro = true;
            iddoc.FchEmis.SetDate((short)fecActual.Year, (byte)fecActual.Month, (byte)fecActual.Day);
            iddoc.MntBruto = IdDoc_Tck_MntBruto.n1;
            iddoc.FmaPago = IdDoc_Tck_FmaPago.n1;

            Emisor emisor = cfe.ETck.Encabezado.Emisor;
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = (BigInteger)empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "Montevideo";
            emisor.Departamento = "Montevideo";

            cfe.ETck.Encabezado.Receptor = new Receptor_Tck()
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Tck_Choice = new Receptor_Tck_Choice()
                {
                    DocRecep = "126543210012"
                },
                RznSocRecep = "Persona Física",
                IsValidRznSocRecep = true
            };

            return cfe;
        }

        /// <summary>
        /// Three lines, one per IVA category (minimum, basic, exempt), with each category's totals
        /// set right after its line.
        /// </summary>
        private static void GenLinDetalleTck7_HA007(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Totales totales = cfe.ETck.Encabezado.Totales;
            totales.TpoMoneda = TipMonType.UYU;
            totales.IVATasaMin = TasaIVAType.n10FullStop000;
            totales.IVATasaBasica = TasaIVAType.n22FullStop000;

            // Línea 1: Producto gravado tasa mínima
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n2, // Tasa mínima
                NroLinDet = (BigInteger)1,
                NomItem = "Jabón en Polvo Sacha",
                Cantidad = 15.75M,
                UniMed = "N/D",
                PrecioUnitario = 22750,
                MontoItem = 358312.5M
            });

            totales.IsValidMntNetoIvaTasaMin = true;
            // 15.75 × 22750 = 358312.5; 358312.5 / 1.10 = 325738.636…, rounded to 325738.64,
            // leaving 32573.86 IVA.
            totales.MntNetoIvaTasaMin = 325738.64M;
            totales.IsValidMntIVATasaMin = true;
            totales.MntIVATasaMin = 32573.86M;

            // Línea 2: Producto gravado tasa básica
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n3, // Tasa básica
                NroLinDet = (BigInteger)2,
                NomItem = "Pasta Dental",
                Cantidad = 400.8M,
                UniMed = "N/D",
                PrecioUnitario = 14720.75M,
                MontoItem = 5900076.6M
            });

            totales.IsValidMntNetoIVATasaBasica = true;
            // 400.8 × 14720.75 = 5900076.6; dividing by 1.22 gives 4836128.36 net after rounding,
            // and the remainder 1063948.24 is IVA.
            totales.MntNetoIVATasaBasica = 4836128.36M;
            totales.IsValidMntIVATasaBasica = true;
            totales.MntIVATasaBasica = 1063948.24M;

            // Línea 3: Producto exento
            cfe.ETck.Detalle.Item.Add(new Item_Det_Fact
            {
                IndFact = Item_Det_Fact_IndFact.n1, // Exento
                NroLinDet = (BigInteger)3,
                NomItem = "Conserva de Atún",
                Cantidad = 7.5M,
                UniMed = "N/D",
                PrecioUnitario = 3750,
                MontoItem = 28125
            });

            // Totales
            totales.IsValidMntNoGrv = true;
            // The exempt line, 7.5 × 3750 = 28125, goes to MntNoGrv with no net and tax split.
            totales.MntNoGrv = 28125;
            // 358312.5 + 5900076.6 + 28125 = 6286514.1, the sum of all three line amounts.
            totales.MntTotal = 6286514.1M;
            totales.CantLinDet = (BigInteger)3;
            totales.MntPagar = 6286514.1M;
        }

        #endregion

        #region Casos e-FACTURA

        /// <summary>
        /// Caso 1: Encabezado de e-Factura
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarXmlCfeFa001(BelreVex.Cfe.Common.Entities.Empresa empresa, bool modoConSabado = false)
        {
            // Builds only the e-Factura header; no detail lines, totals or references are added
            // here.
            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE
            {
                EFact = new EFact()
            };

            IdDoc_Fact iddoc = cfe.EFact.Encabezado.IdDoc;
            iddoc.TipoCFE = IdDoc_Fact_TipoCFE.n111; // e-Factura
            DateTime fecActual = DateTime.Now;
            // modoConSabado moves the issue date back one day; for example, a run on a Sunday gets
            // Saturday's date.
            if (modoConSabado) fecActual = fecActual.AddDays(-1);
            iddoc.FchEmis.SetDate((short)fecActual.Year, (byte)fecActual.Month, (byte)fecActual.Day);
            // No MntBruto is set here, unlike the e-Ticket headers.
            iddoc.FmaPago = IdDoc_Fact_FmaPago.n1;

            Emisor emisor = cfe.EFact.Encabezado.Emisor;
            emisor.RUCEmisor = empresa.Rut.Trim();
            emisor.RznSoc = empresa.RazonSocial.Trim();
            emisor.CdgDGISucur = (BigInteger)empresa.CodigoCasaDgiPorDefecto;
            emisor.DomFiscal = empresa.DomicilioFiscal;
            emisor.Ciudad = "Montevideo";
            emisor.Departamento = "Montevideo";

            // The receiver is created explicitly before its fields are filled, because the fields
            // are set through the property afterwards. The receiver is a fixed company-type
            // document (DocType.n2) in Uruguay.
            cfe.EFact.Encabezado.Receptor = new Receptor_Fact();
            Receptor_Fact receptor = cfe.EFact.Encabezado.Receptor;
            receptor.TipoDocRecep = DocType.n2;
            receptor.CodPaisRecep = CodPaisType.UY;
            receptor.DocRecep = "213177370011";
            receptor.RznSocRecep = "Republica Federativa Del Brasil";
            receptor.DirRecep = "Calle 26861";
            receptor.CiudadRecep = "Montevideo";

            return cfe;
        }

        #endregion
    }
}
