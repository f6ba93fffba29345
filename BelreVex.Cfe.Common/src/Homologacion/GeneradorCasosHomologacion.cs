/*
 * Defines the identifiers of a set of numbered test cases and builds sample e-ticket CFE objects
 * from the Cylarix.LibUcfe XML model. ObtenerCFEXmlStandard creates an e-ticket header with
 * today's date, the issuer's data taken from an Empresa, and a fixed receiver, but no lines or
 * totals. One complementarETicketN method is then applied to that object to add the detail lines
 * and their precomputed totals. The case identifier strings are public static fields shared by the
 * whole partial class. No complement method checks what is already present in the request, so the
 * base must be built first and completed only once.
 */
using System;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Identifiers are dotted strings whose first number groups a document family. The third
        /// part numbers the case within the group, and a two-part identifier ending in "Con" closes
        /// each group. Callers compare these exact strings, so changing a value changes which case
        /// is selected.
        /// </summary>
        public static String CasoETicket1 = "1.1.1";
        public static String CasoETicket2 = "1.1.2";
        public static String CasoETicket3 = "1.1.3";
        public static String CasoETicket4 = "1.1.4";
        public static String CasoETicket5 = "1.1.5";
        public static String CasoNcETicket1 = "1.2.1";
        public static String CasoNcETicket2 = "1.2.2";
        public static String CasoNcETicket3 = "1.2.3";
        public static String CasoNdETicket1 = "1.3.1";
        public static String CasoNdETicket2 = "1.3.2";
        public static String CasoNdETicket3 = "1.3.3";
        /// <summary>
        /// The "Con" fields carry two-part identifiers such as "1.4", unlike the three-part ones
        /// above them.
        /// </summary>
        public static String CasoETicketCon = "1.4";

        public static String CasoEFactura1 = "2.1.1";
        public static String CasoEFactura2 = "2.1.2";
        public static String CasoEFactura3 = "2.1.3";
        public static String CasoEFactura4 = "2.1.4";
        public static String CasoEFactura5 = "2.1.5";
        public static String CasoNcEFactura1 = "2.2.1";
        public static String CasoNcEFactura2 = "2.2.2";
        public static String CasoNcEFactura3 = "2.2.3";
        public static String CasoNdEFactura1 = "2.3.1";
        public static String CasoNdEFactura2 = "2.3.2";
        public static String CasoNdEFactura3 = "2.3.3";
        public static String CasoEFacturaCon = "2.4";

        public static String CasoERemito1 = "3.1.1";
        public static String CasoERemito2 = "3.1.2";
        public static String CasoERemito3 = "3.1.3";
        public static String CasoERemito4 = "3.1.4";
        public static String CasoERemito5 = "3.1.5";
        public static String CasoERemitoCon = "3.2";

        public static String CasoEResguardo1 = "4.1.1";
        public static String CasoEResguardo2 = "4.1.2";
        public static String CasoEResguardo3 = "4.1.3";
        public static String CasoEResguardo4 = "4.1.4";
        public static String CasoEResguardo5 = "4.1.5";
        public static String CasoEResguardoCon = "4.2";

        /// <summary>
        /// In this group the field suffixes 1 to 5 map to "5.1.2", "5.1.7", "5.1.8", "5.1.9" and
        /// "5.1.35". The identifier cannot be derived from the numeral in the field name.
        /// </summary>
        public static String CasoEFacturaExp1 = "5.1.2";
        public static String CasoEFacturaExp2 = "5.1.7";
        public static String CasoEFacturaExp3 = "5.1.8";
        public static String CasoEFacturaExp4 = "5.1.9";
        public static String CasoEFacturaExp5 = "5.1.35";
        public static String CasoNcEFacturaExp1 = "5.2.1";
        public static String CasoNcEFacturaExp2 = "5.2.2";
        public static String CasoNcEFacturaExp3 = "5.2.3";
        public static String CasoNdEFacturaExp1 = "5.3.1";
        public static String CasoNdEFacturaExp2 = "5.3.2";
        public static String CasoNdEFacturaExp3 = "5.3.3";
        public static String CasoEFacturaExpCon = "5.4";

        public static String CasoERemitoExp1 = "6.1.1";
        public static String CasoERemitoExp2 = "6.1.2";
        public static String CasoERemitoExp3 = "6.1.3";
        public static String CasoERemitoExp4 = "6.1.4";
        public static String CasoERemitoExp5 = "6.1.5";
        public static String CasoERemitoExpCon = "6.2";

        /// <summary>
        /// CasoReporte and CasoEnsobrar further down are single-part identifiers ("7" and "10")
        /// with no sub-cases.
        /// </summary>
        public static String CasoReporte = "7";

        public static String CasoETicketCtaAj1 = "8.1.1";
        public static String CasoETicketCtaAj2 = "8.1.2";
        public static String CasoETicketCtaAj3 = "8.1.3";
        public static String CasoETicketCtaAj4 = "8.1.4";
        public static String CasoETicketCtaAj5 = "8.1.5";
        public static String CasoNcETicketCtaAj1 = "8.2.1";
        public static String CasoNcETicketCtaAj2 = "8.2.2";
        public static String CasoNcETicketCtaAj3 = "8.2.3";
        public static String CasoNdETicketCtaAj1 = "8.3.1";
        public static String CasoNdETicketCtaAj2 = "8.3.2";
        public static String CasoNdETicketCtaAj3 = "8.3.3";
        public static String CasoETicketCtaAjCon = "8.4";

        public static String CasoEFacturaCtaAj1 = "9.1.1";
        public static String CasoEFacturaCtaAj2 = "9.1.2";
        public static String CasoEFacturaCtaAj3 = "9.1.3";
        public static String CasoEFacturaCtaAj4 = "9.1.4";
        public static String CasoEFacturaCtaAj5 = "9.1.5";
        public static String CasoNcEFacturaCtaAj1 = "9.2.1";
        public static String CasoNcEFacturaCtaAj2 = "9.2.2";
        public static String CasoNcEFacturaCtaAj3 = "9.2.3";
        public static String CasoNdEFacturaCtaAj1 = "9.3.1";
        public static String CasoNdEFacturaCtaAj2 = "9.3.2";
        public static String CasoNdEFacturaCtaAj3 = "9.3.3";
        public static String CasoEFacturaCtaAjCon = "9.4";

        public static String CasoEnsobrar = "10";

        public static String CasoEBoletaCompra1 = "11.1.1";
        public static String CasoEBoletaCompra2 = "11.1.2";
        public static String CasoEBoletaCompra3 = "11.1.3";
        public static String CasoEBoletaCompra4 = "11.1.4";
        public static String CasoEBoletaCompra5 = "11.1.5";
        public static String CasoNcEBoletaCompra1 = "11.2.1";
        public static String CasoNcEBoletaCompra2 = "11.2.2";
        public static String CasoNcEBoletaCompra3 = "11.2.3";
        public static String CasoNdEBoletaCompra1 = "11.3.1";
        public static String CasoNdEBoletaCompra2 = "11.3.2";
        public static String CasoNdEBoletaCompra3 = "11.3.3";
        public static String CasoEBoletaCompraCon = "11.4";

        /// <summary>
        /// Returns a new CFE holding only an ETck header, with no detail lines and no totals. The
        /// caller must pass it to one of the complement methods before it is a complete document.
        /// empresa must be non-null, and its Rut and RazonSocial must be non-null because Trim is
        /// called on them.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE ObtenerCFEXmlStandard(Entities.Empresa empresa)
        {
            {
                // DateTime.Now is local machine time, so the issue date follows the host's clock
                // and time zone. Year is cast to short, and month and day to byte, to match the
                // SetDate signature.
                var date = DateTime.Now;
                var cfeXml = new Cylarix.LibUcfe.Xml.CFE();
                cfeXml.ETck = new Cylarix.LibUcfe.Xml.ETck();
                // Encabezado, IdDoc and Emisor are read straight off the newly created ETck and
                // filled in place. Receptor, by contrast, is replaced with a fresh instance below.
                Cylarix.LibUcfe.Xml.IdDoc_Tck encabezadoXmlIdDoc = cfeXml.ETck.Encabezado.IdDoc;
                encabezadoXmlIdDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFE.n101;
                encabezadoXmlIdDoc.FchEmis.SetDate((short)date.Year, (byte)date.Month, (byte)date.Day);
                encabezadoXmlIdDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_MntBruto.n1;
                encabezadoXmlIdDoc.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_FmaPago.n1;
                Cylarix.LibUcfe.Xml.Emisor encabezadoXmlEmisor = cfeXml.ETck.Encabezado.Emisor;
                // Rut and RazonSocial are trimmed, but DomicilioFiscal is copied as is.
                // Surrounding spaces in the address therefore reach the XML.
                encabezadoXmlEmisor.RUCEmisor = empresa.Rut.Trim();
                encabezadoXmlEmisor.RznSoc = empresa.RazonSocial.Trim();
                encabezadoXmlEmisor.CdgDGISucur = empresa.CodigoCasaDgiPorDefecto;
                encabezadoXmlEmisor.DomFiscal = empresa.DomicilioFiscal;
                // City and department are fixed literals and do not come from the Empresa, so
                // every generated document carries them regardless of the issuer's address.
                encabezadoXmlEmisor.Ciudad = "MONTEVIDEO";
                encabezadoXmlEmisor.Departamento = "MONTEVIDEO";
                // The receiver is the same for every case: a fixed document type, a fixed country
                // code, and a fixed document number and name held in a newly created choice
                // object.
                cfeXml.ETck.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Tck();
                cfeXml.ETck.Encabezado.Receptor.TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocType.n7;
                cfeXml.ETck.Encabezado.Receptor.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.AF;
                cfeXml.ETck.Encabezado.Receptor.Receptor_Tck_Choice = new Cylarix.LibUcfe.Xml.Receptor_Tck_Choice();
                cfeXml.ETck.Encabezado.Receptor.Receptor_Tck_Choice.DocRecep = "132012300";
                cfeXml.ETck.Encabezado.Receptor.RznSocRecep = "Receptor Pais1";
                // The IsValid flag is set next to the value. The complement methods below follow
                // the same pairing for each optional amount, setting the flag alongside the
                // figure.
                cfeXml.ETck.Encabezado.Receptor.IsValidRznSocRecep = true;
                return cfeXml;
            }
        }

        /// <summary>
        /// Adds three lines, one at the basic rate, one at the minimum rate and one not taxed, and
        /// fills the matching totals. Line amounts are tax-included. Each net figure is the amount
        /// divided by (1 + rate), and the tax is the remainder. It appends to
        /// request.ETck.Detalle.Item, so a second call would duplicate lines while CantLinDet stays
        /// 3.
        /// </summary>
        private static void complementarETicket1(Cylarix.LibUcfe.Xml.CFE request)
        {
            {
                // Totales is taken from the existing header and modified in place; the method
                // creates no totals object.
                Cylarix.LibUcfe.Xml.Totales totalesXml = request.ETck.Encabezado.Totales;
                totalesXml.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
                // Both rates are declared even when a case uses only one of them.
                totalesXml.IVATasaMin = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n10FullStop000;
                totalesXml.IVATasaBasica = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n22FullStop000;
                // MontoItem equals Cantidad times PrecioUnitario: 400 × 4200 = 1680000. The
                // amounts are literals, so changing a quantity or price requires changing
                // MontoItem and the totals by hand.
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n3,
                    NroLinDet = 1,
                    NomItem = "Item e-ticket tasa basica",
                    Cantidad = 400,
                    UniMed = "1",
                    PrecioUnitario = 4200,
                    MontoItem = 1680000
                });
                // 1680000 / 1.22 = 1377049.18 net, and 1680000 − 1377049.18 = 302950.82 tax. The
                // two figures add back to the line amount exactly.
                totalesXml.IsValidMntNetoIVATasaBasica = true;
                totalesXml.MntNetoIVATasaBasica = 1377049.18M;
                totalesXml.IsValidMntIVATasaBasica = true;
                totalesXml.MntIVATasaBasica = 302950.82M;
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n2,
                    NroLinDet = 2,
                    NomItem = "Item e-ticket tasa mínima",
                    Cantidad = 180,
                    UniMed = "1",
                    PrecioUnitario = 22,
                    MontoItem = 3960
                });
                // 180 × 22 = 3960. 3960 / 1.10 = 3600 net and 360 tax.
                totalesXml.IsValidMntNetoIvaTasaMin = true;
                totalesXml.MntNetoIvaTasaMin = 3600M;
                totalesXml.IsValidMntIVATasaMin = true;
                totalesXml.MntIVATasaMin = 360M;
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n1,
                    NroLinDet = 3,
                    NomItem = "Item del e-ticket no gravado",
                    Cantidad = 120,
                    UniMed = "1",
                    PrecioUnitario = 35,
                    MontoItem = 4200
                });
                // The not-taxed line (120 × 35 = 4200) goes to MntNoGrv with no tax split.
                totalesXml.IsValidMntNoGrv = true;
                totalesXml.MntNoGrv = 4200M;
                // 1680000 + 3960 + 4200 = 1688160. MntPagar equals MntTotal because this case has
                // no other adjustments.
                totalesXml.MntTotal = 1688160M;
                totalesXml.CantLinDet = 3;
                totalesXml.MntPagar = 1688160M;
            }
        }

        /// <summary>
        /// Adds one minimum-rate line and two further lines of other indicator kinds, then sets the
        /// totals. Here MntPagar differs from MntTotal.
        /// </summary>
        private static void complementarETicket2(Cylarix.LibUcfe.Xml.CFE request)
        {
            {
                Cylarix.LibUcfe.Xml.Totales totalesXml = request.ETck.Encabezado.Totales;
                totalesXml.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
                totalesXml.IVATasaMin = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n10FullStop000;
                totalesXml.IVATasaBasica = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n22FullStop000;
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n2,
                    NroLinDet = 1,
                    NomItem = "Item e-ticket tasa mínima",
                    Cantidad = 500,
                    UniMed = "1",
                    PrecioUnitario = 1650,
                    MontoItem = 825000
                });
                totalesXml.IsValidMntNetoIvaTasaMin = true;
                totalesXml.MntNetoIvaTasaMin = 750000M;
                totalesXml.IsValidMntIVATasaMin = true;
                totalesXml.MntIVATasaMin = 75000M;
                // Neither of the next two lines gets a net or tax split. Their amounts are 100 ×
                // 2500 = 250000 and 1 × 2500 = 2500.
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n6,
                    NroLinDet = 2,
                    NomItem = "Item e-ticket  exento",
                    Cantidad = 100,
                    UniMed = "Unidad",
                    PrecioUnitario = 2500,
                    MontoItem = 250000
                });
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n7,
                    NroLinDet = 3,
                    NomItem = "Item e-ticket  exento",
                    Cantidad = 1,
                    UniMed = "Unidad",
                    PrecioUnitario = 2500,
                    MontoItem = 2500
                });
                // 247500 equals the second line's 250000 less the third line's 2500.
                totalesXml.IsValidMontoNF = true;
                totalesXml.MontoNF = 247500M;
                // MntTotal covers only the minimum-rate line: 825000, which is 750000 net plus
                // 75000 tax. MntPagar is 825000 + 247500 = 1072500.
                totalesXml.MntTotal = 825000M;
                totalesXml.CantLinDet = 3;
                totalesXml.MntPagar = 1072500M;
            }
        }

        /// <summary>
        /// Adds two lines, one at the minimum rate and one at the basic rate, and sets the totals.
        /// Line amounts are tax-included, so each is split by dividing by (1 + rate). Nothing is
        /// rounded at runtime; the two-decimal figures are literals.
        /// </summary>
        private static void complementarETicket3(Cylarix.LibUcfe.Xml.CFE request)
        {
            {
                Cylarix.LibUcfe.Xml.Totales totalesXml = request.ETck.Encabezado.Totales;
                totalesXml.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
                totalesXml.IVATasaMin = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n10FullStop000;
                totalesXml.IVATasaBasica = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n22FullStop000;
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n2,
                    NroLinDet = 1,
                    NomItem = "Item e-ticket tasa mínima",
                    Cantidad = 800,
                    UniMed = "1",
                    PrecioUnitario = 1500,
                    MontoItem = 1200000
                });
                totalesXml.IsValidMntNetoIvaTasaMin = true;
                // 800 × 1500 = 1200000. 1200000 / 1.10 = 1090909.09 net, and the remainder,
                // 109090.91, is tax.
                totalesXml.MntNetoIvaTasaMin = 1090909.09M;
                totalesXml.IsValidMntIVATasaMin = true;
                totalesXml.MntIVATasaMin = 109090.91M;
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n3,
                    NroLinDet = 2,
                    NomItem = "Item e-ticket tasa básica",
                    Cantidad = 100,
                    UniMed = "1",
                    PrecioUnitario = 3600,
                    MontoItem = 360000
                });
                totalesXml.IsValidMntNetoIVATasaBasica = true;
                // 100 × 3600 = 360000. 360000 / 1.22 = 295081.97 net and 64918.03 tax.
                totalesXml.MntNetoIVATasaBasica = 295081.97M;
                totalesXml.IsValidMntIVATasaBasica = true;
                totalesXml.MntIVATasaBasica = 64918.03M;
                // 1200000 + 360000 = 1560000. CantLinDet is 2 because this case adds two lines.
                totalesXml.MntTotal = 1560000M;
                totalesXml.CantLinDet = 2;
                totalesXml.MntPagar = 1560000M;
            }
        }

        /// <summary>
        /// Adds a single minimum-rate line and sets its totals. The basic rate is still declared,
        /// although no basic-rate amounts are filled.
        /// </summary>
        private static void complementarETicket4(Cylarix.LibUcfe.Xml.CFE request)
        {
            {
                Cylarix.LibUcfe.Xml.Totales totalesXml = request.ETck.Encabezado.Totales;
                totalesXml.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU;
                totalesXml.IVATasaMin = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n10FullStop000;
                totalesXml.IVATasaBasica = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n22FullStop000;
                request.ETck.Detalle.Item.Add(new Cylarix.LibUcfe.Xml.Item_Det_Fact()
                {
                    IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n2,
                    NroLinDet = 1,
                    NomItem = "Item e-ticket tasa mínima",
                    Cantidad = 1000,
                    UniMed = "1",
                    PrecioUnitario = 4400,
                    MontoItem = 4400000
                });
                totalesXml.IsValidMntNetoIvaTasaMin = true;
                // 1000 × 4400 = 4400000. 4400000 / 1.10 = 4000000 net, leaving 400000 tax.
                totalesXml.MntNetoIvaTasaMin = 4000000M;
                totalesXml.IsValidMntIVATasaMin = true;
                totalesXml.MntIVATasaMin = 400000M;
                // With one line and no other amounts, MntTotal, MntPagar and the line amount are
                // all 4400000.
                totalesXml.MntTotal = 4400000M;
                totalesXml.CantLinDet = 1;
                totalesXml.MntPagar = 4400000M;
            }
        }
    }
}
