/*
 * Builds randomized test CFE documents for testing and homologation installations, and parses the
 * tab-separated test data that feeds them. The document kinds are e-tickets, e-invoices,
 * remittances, withholding receipts, export documents, third-party-account variants and purchase
 * slips, each with credit and debit notes. Each public generator checks the installation first,
 * then validates its inputs, then hands off to a private Impl method. That method fills the issuer
 * from Empresa and Sucursal, draws receivers and articles at random from the loaded lists and
 * accumulates totals. Note generators either rebuild an existing document under a note type, or
 * generate a fresh one and attach a global reference.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using LiquidTechnologies.Runtime.Net40;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace BelreVex.Cfe.Common.Homologacion
{
    /// <summary>
    /// Apart from the shared random generator and the tab separator, the class keeps no state
    /// between calls, so the public generators can be called in any order. The note builders that
    /// take a CFE read the header, totals and items of the section they expect (ETck, EFact,
    /// EFact_Exp or EBoleta). They therefore rely on receiving a document shaped like the ones the
    /// matching generator here returns.
    /// </summary>
    static public class GeneradorCasosTest
    {
        /// <summary>
        /// One Random instance serves every method, so consecutive documents draw from a single
        /// sequence. System.Random instances are not synchronized, so callers running generators on
        /// several threads at once share this generator without any locking.
        /// </summary>
        static private readonly Random _rnd = new Random();
        /// <summary>
        /// Field delimiter for ParsearDatosPruebas: each data line, after its two-character prefix,
        /// is split on tab characters only.
        /// </summary>
        static private readonly Char[] _separador = { '\t' };

        #region CasosGenericos

        /// <summary>
        /// Checks only the issuer company and branch, throwing ArgumentNullException with the
        /// parameter name. The ticket generators pair it with ValidarListasDePruebasCargadas; the
        /// other overloads fold the list checks in.
        /// </summary>
        static private void ValidarParametrosEntrantes(Entities.Empresa empresa, Entities.Sucursal sucursal)
        {
            if (empresa == null)
                throw new ArgumentNullException(nameof(empresa));

            if (sucursal == null)
                throw new ArgumentNullException(nameof(sucursal));
        }

        /// <summary>
        /// A list counts as not loaded when it is null or empty. Both lists fail with the same
        /// ApplicationException message, so the caller cannot tell from the message which list was
        /// missing.
        /// </summary>
        static private void ValidarListasDePruebasCargadas(List<ArticuloPruebas> articulos, List<CiPruebas> cedulas)
        {
            if ((articulos == null) || (articulos.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");

            if ((cedulas == null) || (cedulas.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");
        }

        /// <summary>
        /// Throws unless the installation reports itself as testing or homologation. Every public
        /// generator calls this before any argument check, so on other installations even a null
        /// argument yields this ApplicationException rather than ArgumentNullException.
        /// </summary>
        static private void ValidarInstalacion()
        {
            if (!Entities.ServiciosUcfe.EsInstalacionDeTesting() && !Entities.ServiciosUcfe.EsInstalacionDeHomologacion())
                throw new ApplicationException("Operación permitida solo en instalaciones de testing u homologación.");
        }

        /// <summary>
        /// Chooses a random quantity scaled inversely to the unit price, so each detail line adds a
        /// moderate amount to the running total. Random.Next excludes its upper bound, and any
        /// price of 10000 or more keeps the default quantity of one.
        /// </summary>
        static private decimal CalcularCantidad(decimal precio)
        {
            decimal cantidad = decimal.One;
            // Worked bands: a price of 5 gives 500 to 999 units, 50 gives 50 to 99, 500 gives 5 to
            // 999, 2000 gives 1 or 2, 7000 always gives 1 because Next(1, 2) can only return 1,
            // and 12000 keeps the default 1. Negative prices fall into the first band.
            if (precio < 10)
                cantidad = (decimal)_rnd.Next(500, 1000);
            else if (precio < 100)
                cantidad = (decimal)_rnd.Next(50, 100);
            else if (precio < 1000)
                cantidad = (decimal)_rnd.Next(5, 1000);
            else if (precio < 5000)
                cantidad = (decimal)_rnd.Next(1, 3);
            else if (precio < 10000)
                cantidad = (decimal)_rnd.Next(1, 2);
            return cantidad;
        }

        /// <summary>
        /// Maps an article's VAT percentage to the line's billing indicator, which CalcularTotales
        /// later uses to pick the exempt, minimum-rate or basic-rate bucket. Any rate other than 0
        /// or 10, such as 22, falls through to the default n3.
        /// </summary>
        static private Item_Det_Fact_IndFact ObtenerIndFact(decimal iva)
        {
            Item_Det_Fact_IndFact indFact = Item_Det_Fact_IndFact.n3;
            // Decimal equality ignores scale, so 0.00m counts as zero here and 10.0m matches the
            // check below.
            if (iva == decimal.Zero)
                indFact = Item_Det_Fact_IndFact.n1;

            // A rate of exactly 10 overrides the default; values such as 10.5 stay at n3.
            if (iva == 10)
                indFact = Item_Det_Fact_IndFact.n2;

            return indFact;
        }

        /// <summary>
        /// Splits the VAT-inclusive bucket totals into net amount and tax for the ticket and
        /// invoice totals block. It leaves MntTotal, CantLinDet and MntPagar for the caller to set.
        /// A bucket that is zero or negative leaves its fields untouched.
        /// </summary>
        static private void GenerarTotalesTicket(Totales totalesXml, decimal totalMtto, decimal totalMtnz, decimal totalMB)
        {
            totalesXml.TpoMoneda = TipMonType.UYU;
            if (totalMtto > decimal.Zero)
                totalesXml.MntNoGrv = totalMtto;

            if (totalMtnz > decimal.Zero)
            {
                // The net amount is rounded to two decimals and the tax is taken as the remainder,
                // so net plus tax equals the bucket total exactly. Example: 110 gives net 100.00
                // and tax 10.00; 55 gives 55/1.10 = 50.00 and tax 5.00.
                totalesXml.MntNetoIvaTasaMin = decimal.Round(totalMtnz / 1.10m, 2);
                totalesXml.MntIVATasaMin = totalMtnz - totalesXml.MntNetoIvaTasaMin;
            }

            if (totalMB > decimal.Zero)
            {
                // Same split at the basic rate. Example: 1000 gives 1000/1.22 = 819.672... rounded
                // to 819.67, and tax 1000 - 819.67 = 180.33.
                totalesXml.MntNetoIVATasaBasica = decimal.Round(totalMB / 1.22m, 2);
                totalesXml.MntIVATasaBasica = totalMB - totalesXml.MntNetoIVATasaBasica;
            }

            // Both rate fields are written on every call, even when no line used that rate.
            totalesXml.IVATasaMin = TasaIVAType.n10FullStop000;
            totalesXml.IVATasaBasica = TasaIVAType.n22FullStop000;
        }

        /// <summary>
        /// Copies a source document's totals block into a note's totals, used when a note
        /// reproduces an existing ticket or invoice. Only the amount pairs the source flags as
        /// present are copied. The count of lines, total and amount to pay are copied
        /// unconditionally.
        /// </summary>
        static private void GenerarTotalesTicket(Totales totalesXml, Totales totalesRefXml)
        {
            totalesXml.TpoMoneda = TipMonType.UYU;
            // The IsValid flags report whether the source had each optional amount set, so absent
            // amounts stay absent on the note instead of being copied as zero.
            if (totalesRefXml.IsValidMntNoGrv)
                totalesXml.MntNoGrv = totalesRefXml.MntNoGrv;
            if (totalesRefXml.IsValidMntNetoIvaTasaMin)
            {
                totalesXml.MntNetoIvaTasaMin = totalesRefXml.MntNetoIvaTasaMin;
                totalesXml.MntIVATasaMin = totalesRefXml.MntIVATasaMin;
            }
            if (totalesRefXml.IsValidMntNetoIVATasaBasica)
            {
                totalesXml.MntNetoIVATasaBasica = totalesRefXml.MntNetoIVATasaBasica;
                totalesXml.MntIVATasaBasica = totalesRefXml.MntIVATasaBasica;
            }
            // Total and line count are taken as-is, matching the items the caller copies one by
            // one afterwards.
            totalesXml.MntTotal = totalesRefXml.MntTotal;
            totalesXml.CantLinDet = totalesRefXml.CantLinDet;

            totalesXml.IVATasaMin = TasaIVAType.n10FullStop000;
            totalesXml.IVATasaBasica = TasaIVAType.n22FullStop000;
            totalesXml.MntPagar = totalesRefXml.MntPagar;
        }

        #endregion

        /// <summary>
        /// Adds one line's VAT-inclusive amount to the bucket selected by its billing indicator,
        /// and always to the grand total. The minimum-rate, basic-rate and grand totals are passed
        /// by reference and updated in place. The exempt total is passed by value and returned
        /// instead.
        /// </summary>
        static private decimal CalcularTotales(Item_Det_Fact_IndFact indFact, decimal totalMtto, decimal itemMonto, ref decimal totalMtnz, ref decimal totalMB, ref decimal total)
        {
            switch (indFact)
            {
                case Item_Det_Fact_IndFact.n1: // exento
                    totalMtto += itemMonto;
                    break;
                case Item_Det_Fact_IndFact.n2: // tasa minima
                    totalMtnz = totalMtnz + itemMonto;
                    break;
                case Item_Det_Fact_IndFact.n3: // tasa basica
                    totalMB = totalMB + itemMonto;
                    break;
            }

            // total iva incluido
            total = total + itemMonto;

            // Only the exempt bucket comes back through the return value, so callers must assign
            // the result to their own exempt total or that line's amount is lost from it.
            return totalMtto;
        }

        #region CasosET

        /// <summary>
        /// Builds a complete e-ticket. It fills the header and issuer, picks a random cedula as the
        /// receiver, and adds random article lines until the VAT-inclusive total reaches 15000
        /// times the UI value for the emission date. It then derives the VAT breakdown from the
        /// accumulated buckets.
        /// </summary>
        static private CFE ImplGenerarETicket(Entities.Empresa empresa, Entities.Sucursal sucursal, List<CiPruebas> cedulas, List<ArticuloPruebas> articulos, bool fechaDiferida)
        {
            CFE cfe = new CFE
            {
                ETck = new ETck()
            };
            // The header object comes from the new ETck, so its fields are filled in place rather
            // than assigned as a new IdDoc.
            IdDoc_Tck id = cfe.ETck.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Tck_TipoCFE.n101; //CFE_IdDocTipoCFEetck
            id.MntBruto = IdDoc_Tck_MntBruto.n1; //CFE_IdDoc_etck_indMntNeto
            // With fechaDiferida the emission date is the previous day, and the UI value lookup
            // below uses that same date.
            DateTime fechaEmisionTck = DateTime.Now;
            if(fechaDiferida)
                fechaEmisionTck = fechaEmisionTck.AddDays(-1);
            // SetDate takes the date parts separately; only the calendar date is stored, not the
            // time of day.
            id.FchEmis.SetDate((short)fechaEmisionTck.Year, (Byte)fechaEmisionTck.Month, (byte)fechaEmisionTck.Day);
            id.FmaPago = IdDoc_Tck_FmaPago.n1; 

            // Issuer data comes from the company (RUT, business name) and from the branch (DGI
            // code, address, city, department).
            Emisor empresaXml = cfe.ETck.Encabezado.Emisor;
            empresaXml.RUCEmisor = empresa.Rut; //CFE_EmisorRUCPais
            empresaXml.RznSoc = empresa.RazonSocial; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = (BigInteger)sucursal.CodigoCasaDgi; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = sucursal.Direccion;
            empresaXml.Ciudad = sucursal.Ciudad;
            empresaXml.Departamento = sucursal.Departamento;

            // The receiver is identified by a randomly chosen test cedula with document type n3
            // and country UY.
            Receptor_Tck receptor = new Receptor_Tck
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY, //CFE_CodPaisRecetck
                Receptor_Tck_Choice = new Receptor_Tck_Choice
                {
                    DocRecep = cedulas[_rnd.Next(0, cedulas.Count)].Cedula
                }
            };
            cfe.ETck.Encabezado.Receptor = receptor;

            decimal totalMtto = 0;
            decimal total = 0;

            decimal totalMtnz = 0;
            decimal totalMB = 0;

            // Looks up the UI value for the emission date, so a deferred ticket uses yesterday's
            // value; a missing value stops generation with ApplicationException.
            Entities.ValorUi valorUi = Entities.ValorUi.ObtenerValorUiParaFecha(fechaEmisionTck);
            if (valorUi == null)
                throw new ApplicationException("No hay valor actualizado de la UI.");

            // Cap on the ticket amount in pesos. Example: a UI value of 5.5 gives 5.5 * 15000 =
            // 82500.
            decimal maxTotal = valorUi.Valor * 15000;

            int detalleNumLin = 1;
            // The check runs before each new line, so the final total is the first one at or above
            // maxTotal and can exceed it by up to one line's amount.
            while (total < maxTotal)
            {
                // INICIA ARTICULO
                ArticuloPruebas articulo = articulos[_rnd.Next(0, articulos.Count)];

                // Indicator and quantity both depend on the article: its VAT rate picks the
                // bucket, its price picks the quantity band, and the line amount is quantity times
                // price.
                Item_Det_Fact_IndFact indFact = ObtenerIndFact(articulo.Iva);
                decimal cantidad = CalcularCantidad(articulo.Precio);
                decimal montoItem = cantidad * articulo.Precio;

                // Line numbers start at 1 and detalleNumLin is post-incremented, so after the loop
                // it stands one past the last line number.
                cfe.ETck.Detalle.Item.Add(new Item_Det_Fact()
                {
                    NroLinDet = new BigInteger((long)detalleNumLin++),
                    IndFact = indFact, // opcional
                    NomItem = articulo.Descripcion,
                    Cantidad = cantidad,
                    UniMed = articulo.Unidad,
                    PrecioUnitario = articulo.Precio,
                    MontoItem = montoItem,
                    //el atirbuto Compl_Fiscal es opcional solo para ETicket y EFactura

                });

                // The returned value replaces totalMtto, while the other three totals are updated
                // through their ref parameters.
                totalMtto = CalcularTotales(indFact, totalMtto, montoItem, ref totalMtnz, ref totalMB, ref total);
                // FIN ARTICULO
            }
            // The totals block is completed in two steps: GenerarTotalesTicket fills the currency
            // and VAT split, and the remaining amounts are set here.
            Totales totalesXml = cfe.ETck.Encabezado.Totales;
            GenerarTotalesTicket(totalesXml, totalMtto, totalMtnz, totalMB);
            totalesXml.MntTotal = total;
            // Subtracting one undoes the trailing post-increment. Example: three lines leave
            // detalleNumLin at 4, so CantLinDet is 3.
            totalesXml.CantLinDet = (BigInteger)(detalleNumLin - 1);
            totalesXml.MntPagar = total;
            return cfe;
        }

        /// <summary>
        /// Runs the installation check, the issuer check and the list check in that order before
        /// generating; fechaDiferida defaults to false, giving today's date.
        /// </summary>
        static public CFE GenerarETicket(Entities.Empresa empresa, Entities.Sucursal sucursal, List<CiPruebas> cedulas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal);
            ValidarListasDePruebasCargadas(articulos, cedulas);
            return ImplGenerarETicket(empresa, sucursal, cedulas, articulos, fechaDiferida);
        }

        /// <summary>
        /// Builds a note from an existing e-ticket. The note gets the requested CFE type, today's
        /// date, the source's payment form, issuer, receiver document, totals, detail lines and
        /// fiscal complement. The caller then attaches the reference to the source.
        /// </summary>
        static private CFE ImplGenerarNotaDebeCreditoETicket(CFE eTicketDoc, Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFE tipoCFE)
        {
            CFE cfe = new CFE
            {
                ETck = new ETck()
            };
            IdDoc_Tck id = cfe.ETck.Encabezado.IdDoc;
            id.TipoCFE = tipoCFE;
            id.MntBruto = IdDoc_Tck_MntBruto.n1; //CFE_IdDoc_etck_indMntNeto
            // The note is dated today regardless of the source's date; the source date is only
            // carried in the reference the caller adds.
            DateTime fechaEmisionTck = DateTime.Now;
            id.FchEmis.SetDate((short)fechaEmisionTck.Year, (Byte)fechaEmisionTck.Month, (byte)fechaEmisionTck.Day);
            // The payment form is taken from the source ticket, unlike the invoice note builder,
            // which sets n1.
            id.FmaPago = eTicketDoc.ETck.Encabezado.IdDoc.FmaPago;

            Emisor empresaXml = cfe.ETck.Encabezado.Emisor;
            empresaXml.RUCEmisor = eTicketDoc.ETck.Encabezado.Emisor.RUCEmisor; //CFE_EmisorRUCPais
            empresaXml.RznSoc = eTicketDoc.ETck.Encabezado.Emisor.RznSoc; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = eTicketDoc.ETck.Encabezado.Emisor.CdgDGISucur; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = eTicketDoc.ETck.Encabezado.Emisor.DomFiscal;
            empresaXml.Ciudad = eTicketDoc.ETck.Encabezado.Emisor.Ciudad;
            empresaXml.Departamento = eTicketDoc.ETck.Encabezado.Emisor.Departamento;

            // Only the receiver's document number is taken from the source; type n3 and country UY
            // are fixed, matching what ImplGenerarETicket writes.
            Receptor_Tck receptor = new Receptor_Tck
            {
                TipoDocRecep = DocType.n3,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Tck_Choice = new Receptor_Tck_Choice
                {
                    DocRecep = eTicketDoc.ETck.Encabezado.Receptor.Receptor_Tck_Choice.DocRecep
                }
            };
            cfe.ETck.Encabezado.Receptor = receptor;

            Totales totalesXml = cfe.ETck.Encabezado.Totales;
            // Totals are copied through the overload that respects the source's presence flags, so
            // the note repeats the source amounts.
            GenerarTotalesTicket(totalesXml, eTicketDoc.ETck.Encabezado.Totales);

            // Each detail line of the source is added to the note's list in the same order,
            // keeping the source's line numbers.
            foreach (Item_Det_Fact detalle in eTicketDoc.ETck.Detalle.Item)
            {
                Item_Det_Fact item = detalle;
                cfe.ETck.Detalle.Item.Add(item);
            }

            // Copying Compl_Fiscal lets third-party-account notes built here keep the source's
            // fiscal complement; for plain tickets it is whatever the source had.
            cfe.ETck.Compl_Fiscal = eTicketDoc.ETck.Compl_Fiscal;

            return cfe;
        }

        /// <summary>
        /// Produces a credit note (type n102) for a given e-ticket. The serie and numero identify
        /// the ticket being credited and go into the reference together with the ticket's emission
        /// date.
        /// </summary>
        static public CFE GenerarNotaCreditoETicket(CFE eTicket, string serie, int numero)
        {
            ValidarInstalacion();

            // Null ticket or null/empty serie throws ArgumentNullException; numero is passed
            // through to the reference unchanged.
            if (eTicket == null)
                throw new ArgumentNullException(nameof(eTicket));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            // The note body mirrors the ticket; only the type and the reference distinguish it.
            CFE cfeNotaCredito = ImplGenerarNotaDebeCreditoETicket(eTicket, IdDoc_Tck_TipoCFE.n102);
            cfeNotaCredito.ETck.Referencia = new Referencia();
            // A single reference line numbered 1 points to a document of type n101 by serie,
            // number and the ticket's own emission date.
            cfeNotaCredito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n101, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eTicket.ETck.Encabezado.IdDoc.FchEmis

                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Produces a credit note with a global reference. Rather than referring to a specific
        /// ticket, it generates a fresh random ticket body, retypes it as n102 and marks the
        /// reference as global with a fixed reason.
        /// </summary>
        static public CFE GenerarNotaCreditoETicketRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<CiPruebas> cedulas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal);
            ValidarListasDePruebasCargadas(articulos, cedulas);
            CFE cfeNotaCredito = ImplGenerarETicket(empresa, sucursal, cedulas, articulos, fechaDiferida);
            // The type is changed after generation; everything else in the body is the newly
            // generated ticket.
            cfeNotaCredito.ETck.Encabezado.IdDoc.TipoCFE = IdDoc_Tck_TipoCFE.n102;
            cfeNotaCredito.ETck.Referencia = new Referencia();
            // The global reference carries no serie or number; its date is the note's own emission
            // date, so fechaDiferida also moves the referenced date.
            cfeNotaCredito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n101, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaCredito.ETck.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Debit-note counterpart of GenerarNotaCreditoETicket. It follows the same validation,
        /// body copy and reference, but uses type n103.
        /// </summary>
        static public CFE GenerarNotaDebitoETicket(CFE eTicket, string serie, int numero)
        {
            ValidarInstalacion();

            if (eTicket == null)
                throw new ArgumentNullException(nameof(eTicket));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            // The same builder as the credit note, with only the CFE type differing.
            CFE cfeNotaDebito = ImplGenerarNotaDebeCreditoETicket(eTicket, IdDoc_Tck_TipoCFE.n103);
            cfeNotaDebito.ETck.Referencia = new Referencia();
            cfeNotaDebito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n101, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eTicket.ETck.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaDebito;
        }

        /// <summary>
        /// Debit-note counterpart of GenerarNotaCreditoETicketRefGlobal. It generates a fresh
        /// ticket, retypes it as n103 and attaches a global reference with the same fixed reason.
        /// </summary>
        static public CFE GenerarNotaDebitoETicketRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<CiPruebas> cedulas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal);
            ValidarListasDePruebasCargadas(articulos, cedulas);
            CFE cfeNotaDebito = ImplGenerarETicket(empresa, sucursal, cedulas, articulos, fechaDiferida);
            cfeNotaDebito.ETck.Encabezado.IdDoc.TipoCFE = IdDoc_Tck_TipoCFE.n103;
            cfeNotaDebito.ETck.Referencia = new Referencia();
            cfeNotaDebito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n101, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1, // Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaDebito.ETck.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaDebito;
        }

        #endregion

        #region CasosEF

        /// <summary>
        /// Overload for generators that pick a RUT receiver and articles. It checks the issuer
        /// first, then requires both lists to be non-null and non-empty, throwing the same
        /// ApplicationException message for either list.
        /// </summary>
        static private void ValidarParametrosEntrantes(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos)
        {
            if (empresa == null)
                throw new ArgumentNullException(nameof(empresa));

            if (sucursal == null)
                throw new ArgumentNullException(nameof(sucursal));

            if ((articulos == null) || (articulos.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");

            if ((rutsPruebas == null) || (rutsPruebas.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");
        }

        /// <summary>
        /// Builds a complete e-invoice. It works like ImplGenerarETicket, but with a RUT receiver
        /// drawn from the test list and a fixed cap of 100000 on the VAT-inclusive total instead of
        /// a UI-based one.
        /// </summary>
        static private CFE ImplGenerarEFactura(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida)
        {
            CFE cfe = new CFE
            {
                EFact = new EFact()
            };
            IdDoc_Fact id = cfe.EFact.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Fact_TipoCFE.n111; //CFE_IdDocTipoCFEet 
            id.MntBruto = IdDoc_Fact_MntBruto.n1; //CFE_IdDoc_eft_indMntNeto 
            DateTime fechaEmisionFctu = DateTime.Now;
            if(fechaDiferida)
                fechaEmisionFctu = fechaEmisionFctu.AddDays(-1);
            id.FchEmis.SetDate((short)fechaEmisionFctu.Year, (Byte)fechaEmisionFctu.Month, (byte)fechaEmisionFctu.Day);
            id.FmaPago = IdDoc_Fact_FmaPago.n1; 

            Emisor empresaXml = cfe.EFact.Encabezado.Emisor;
            empresaXml.RUCEmisor = empresa.Rut; //CFE_EmisorRUCPais
            empresaXml.RznSoc = empresa.RazonSocial; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = (BigInteger)sucursal.CodigoCasaDgi; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = sucursal.Direccion;
            empresaXml.Ciudad = sucursal.Ciudad;
            empresaXml.Departamento = sucursal.Departamento;

            // Receiver document type is n2 with country UY; the identifying fields are filled from
            // the chosen test RUT below.
            Receptor_Fact cliente = new Receptor_Fact
            {
                TipoDocRecep = DocType.n2,
                CodPaisRecep = CodPaisType.UY, //CFE_CodPaisRecet 
            };
            // A single random pick supplies RUT, business name, address and locality, so the
            // receiver fields always belong to the same test entry.
            RutPruebas rut = rutsPruebas[_rnd.Next(0, rutsPruebas.Count)];
            cliente.DocRecep = rut.Rut;
            cliente.RznSocRecep = rut.RazonSocial;
            cliente.DirRecep = rut.Direccion;
            cliente.CiudadRecep = rut.Localidad;
            cfe.EFact.Encabezado.Receptor = cliente;

            decimal totalMtto = 0;
            decimal total = 0;

            decimal totalMtnz = 0;
            decimal totalMB = 0;

            // Fixed cap in pesos; no UI lookup is made, so an invoice does not fail when the UI
            // value is missing.
            decimal maxTotal = 100000;

            int detalleNumLin = 1;
            // Same stopping rule as the ticket: the last line is the one that takes the total to
            // 100000 or more.
            while (total < maxTotal)
            {
                // INICIA ARTICULO
                ArticuloPruebas articulo = articulos[_rnd.Next(0, articulos.Count)];

                Item_Det_Fact_IndFact indFact = ObtenerIndFact(articulo.Iva);
                decimal cantidad = CalcularCantidad(articulo.Precio);
                decimal montoItem = cantidad * articulo.Precio;

                cfe.EFact.Detalle.Item.Add(new Item_Det_Fact()
                {
                    NroLinDet = new BigInteger((long)detalleNumLin++),
                    IndFact = indFact, // opcional
                    NomItem = articulo.Descripcion,
                    Cantidad = cantidad,
                    UniMed = articulo.Unidad,
                    PrecioUnitario = articulo.Precio,
                    MontoItem = montoItem,
                    //el atirbuto Compl_Fiscal es opcional solo para ETicket y EFactura
                });

                totalMtto = CalcularTotales(indFact, totalMtto, montoItem, ref totalMtnz, ref totalMB, ref total);
                // FIN ARTICULO
            }

            Totales totalesXml = cfe.EFact.Encabezado.Totales;
            // The ticket totals helper is reused because EFact shares the same Totales type.
            GenerarTotalesTicket(totalesXml, totalMtto, totalMtnz, totalMB);
            totalesXml.MntTotal = total;
            totalesXml.CantLinDet = (BigInteger)(detalleNumLin - 1);
            totalesXml.MntPagar = total;
            return cfe;
        }

        /// <summary>
        /// Installation check, then the combined issuer/list check, then generation.
        /// </summary>
        static public CFE GenerarEFactura(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);            
            return ImplGenerarEFactura(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
        }

        /// <summary>
        /// Builds a note from an existing e-invoice. Type, date and payment form are set fresh;
        /// issuer, receiver, totals, detail lines and fiscal complement come from the source
        /// invoice.
        /// </summary>
        static private CFE ImplGenerarNotaCreditoDebeEFactura(CFE eFacturaDoc, Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_TipoCFE tipoCFE)
        {
            CFE cfe = new CFE
            {
                EFact = new EFact()
            };
            IdDoc_Fact id = cfe.EFact.Encabezado.IdDoc;
            id.TipoCFE = tipoCFE;
            id.MntBruto = IdDoc_Fact_MntBruto.n1; //CFE_IdDoc_eft_indMntNeto
            DateTime fechaEmisionFctu = DateTime.Now;
            id.FchEmis.SetDate((short)fechaEmisionFctu.Year, (Byte)fechaEmisionFctu.Month, (byte)fechaEmisionFctu.Day);
            // Payment form is fixed at n1 here rather than copied from the source invoice.
            id.FmaPago = IdDoc_Fact_FmaPago.n1;

            Emisor empresaXml = cfe.EFact.Encabezado.Emisor;
            empresaXml.RUCEmisor = eFacturaDoc.EFact.Encabezado.Emisor.RUCEmisor; //CFE_EmisorRUCPais
            empresaXml.RznSoc = eFacturaDoc.EFact.Encabezado.Emisor.RznSoc; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = eFacturaDoc.EFact.Encabezado.Emisor.CdgDGISucur; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = eFacturaDoc.EFact.Encabezado.Emisor.DomFiscal;
            empresaXml.Ciudad = eFacturaDoc.EFact.Encabezado.Emisor.Ciudad;
            empresaXml.Departamento = eFacturaDoc.EFact.Encabezado.Emisor.Departamento;

            // The receiver keeps the source's document number, name, address and city; type n2 and
            // country UY are fixed.
            Receptor_Fact receptor = new Receptor_Fact
            {
                TipoDocRecep = DocType.n2,
                CodPaisRecep = CodPaisType.UY, //CFE_CodPaisRecet 
                DocRecep = eFacturaDoc.EFact.Encabezado.Receptor.DocRecep,
                RznSocRecep = eFacturaDoc.EFact.Encabezado.Receptor.RznSocRecep,
                DirRecep = eFacturaDoc.EFact.Encabezado.Receptor.DirRecep,
                CiudadRecep = eFacturaDoc.EFact.Encabezado.Receptor.CiudadRecep,
            };
            cfe.EFact.Encabezado.Receptor = receptor;

            Totales totalesXml = cfe.EFact.Encabezado.Totales;
            GenerarTotalesTicket(totalesXml, eFacturaDoc.EFact.Encabezado.Totales);

            foreach (Item_Det_Fact detalle in eFacturaDoc.EFact.Detalle.Item)
            {
                Item_Det_Fact item = detalle;
                cfe.EFact.Detalle.Item.Add(item);
            }

            // Carries the source's fiscal complement, which lets the third-party-account invoice
            // notes keep theirs.
            cfe.EFact.Compl_Fiscal = eFacturaDoc.EFact.Compl_Fiscal;

            return cfe;
        }

        /// <summary>
        /// Produces a credit note (type n112) for a given e-invoice, referring to it by serie,
        /// number and emission date with document type n111.
        /// </summary>
        static public CFE GenerarNotaCreditoEFactura(CFE eFactura, string serie, int numero)
        {
            ValidarInstalacion();

            if (eFactura == null)
                throw new ArgumentNullException(nameof(eFactura));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            // Body built from the invoice; the reference is attached afterwards.
            CFE cfeNotaCredito = ImplGenerarNotaCreditoDebeEFactura(eFactura, IdDoc_Fact_TipoCFE.n112);
            cfeNotaCredito.EFact.Referencia = new Referencia();
            cfeNotaCredito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n111, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eFactura.EFact.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Produces a global-reference credit note from a freshly generated invoice retyped as
        /// n112. The reference has no serie or number and carries the fixed reason and the note's
        /// own date.
        /// </summary>
        static public CFE GenerarNotaCreditoEFacturaRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfeNotaCredito = ImplGenerarEFactura(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfeNotaCredito.EFact.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_TipoCFE.n112;
            cfeNotaCredito.EFact.Referencia = new Referencia();
            cfeNotaCredito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n111, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaCredito.EFact.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Debit-note counterpart of GenerarNotaCreditoEFactura. It uses type n113 and the same
        /// reference layout pointing to an n111 document.
        /// </summary>
        static public CFE GenerarNotaDebitoEFactura(CFE eFactura, string serie, int numero)
        {
            ValidarInstalacion();

            if (eFactura == null)
                throw new ArgumentNullException(nameof(eFactura));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaDebito = ImplGenerarNotaCreditoDebeEFactura(eFactura, IdDoc_Fact_TipoCFE.n113);
            cfeNotaDebito.EFact.Referencia = new Referencia();
            cfeNotaDebito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n111, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eFactura.EFact.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaDebito;
        }

        /// <summary>
        /// Debit-note counterpart of the global-reference invoice credit note. It generates a fresh
        /// invoice and retypes it as n113.
        /// </summary>
        static public CFE GenerarNotaDebitoEFacturaRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfeNotaDebito = ImplGenerarEFactura(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfeNotaDebito.EFact.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_TipoCFE.n113;
            cfeNotaDebito.EFact.Referencia = new Referencia();
            cfeNotaDebito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n111, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1, // Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaDebito.EFact.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaDebito;
        }

        #endregion

        #region CasosER

        /// <summary>
        /// Overload for the withholding generator. Besides the issuer it requires non-empty
        /// retention and RUT lists, checking retentions first.
        /// </summary>
        static private void ValidarParametrosEntrantes(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<RetencionPruebas> retenciones)
        {
            if (empresa == null)
                throw new ArgumentNullException(nameof(empresa));

            if (sucursal == null)
                throw new ArgumentNullException(nameof(sucursal));

            if ((retenciones == null) || (retenciones.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");

            if ((rutsPruebas == null) || (rutsPruebas.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");
        }

        /// <summary>
        /// Builds an e-remittance (type n181). It has a random RUT receiver and an even number of
        /// detail lines with article name, quantity and unit, and carries no amounts. The only
        /// total is the line count.
        /// </summary>
        static private CFE ImplGenerarERemito(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida)
        {
            CFE cfe = new CFE
            {
                ERem = new ERem()
            };
            IdDoc_Rem id = cfe.ERem.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Rem_TipoCFE.n181; //CFE_IdDocTipoCFErem
            DateTime fechaEmisionRem = DateTime.Now;
            if(fechaDiferida)
                fechaEmisionRem = fechaEmisionRem.AddDays(-1);
            id.FchEmis.SetDate((short)fechaEmisionRem.Year, (Byte)fechaEmisionRem.Month, (byte)fechaEmisionRem.Day);

            Emisor empresaXml = cfe.ERem.Encabezado.Emisor;
            empresaXml.RUCEmisor = empresa.Rut; //CFE_EmisorRUCPais
            empresaXml.RznSoc = empresa.RazonSocial; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = (BigInteger)sucursal.CodigoCasaDgi; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = sucursal.Direccion;
            empresaXml.Ciudad = sucursal.Ciudad;
            empresaXml.Departamento = sucursal.Departamento;

            // Same receiver type and country as the invoice; the document number goes into the
            // remittance's choice element below.
            Receptor_Rem cliente = new Receptor_Rem
            {
                TipoDocRecep = DocType.n2,
                CodPaisRecep = CodPaisType.UY, //CFE_CodPaisRecet
            };
            RutPruebas rut = rutsPruebas[_rnd.Next(0, rutsPruebas.Count)];
            cliente.Receptor_Rem_Choice = new Receptor_Rem_Choice() { DocRecep = rut.Rut, };
            cliente.RznSocRecep = rut.RazonSocial;
            cliente.DirRecep = rut.Direccion;
            cliente.CiudadRecep = rut.Localidad;
            cfe.ERem.Encabezado.Receptor = cliente;

            int detalleNumLin = 1;

            // Random.Next excludes the upper bound and returns the lower bound when both are
            // equal, so the count is even and at least 2. Example: 5 articles give Next(1, 5) in
            // 1..4, hence 2 to 8 lines; a single article gives exactly 2.
            int cantLineasDetalle = _rnd.Next(1, articulos.Count)*2;
            // Runs until the line number passes the planned count, so exactly cantLineasDetalle
            // lines are added; articles may repeat.
            while (detalleNumLin <= cantLineasDetalle)
            {
                ArticuloPruebas articulo = articulos[_rnd.Next(0, articulos.Count)];
                // The price only selects the quantity band; no price or amount is written on
                // remittance lines.
                decimal cantidad = CalcularCantidad(articulo.Precio);
                cfe.ERem.Detalle.Item.Add(new Item_Rem()
                {
                    NroLinDet = new BigInteger((long)detalleNumLin++),
                    NomItem = articulo.Descripcion,
                    Cantidad = cantidad,
                    UniMed = articulo.Unidad,
                });
            }

            TotalesA totalesXml = cfe.ERem.Encabezado.Totales;
            totalesXml.CantLinDet = (BigInteger)(detalleNumLin - 1);
            return cfe;
        }

        /// <summary>
        /// With a RutPruebas list and an ArticuloPruebas list this call resolves to the invoice
        /// overload, so both lists must be non-null and non-empty before ImplGenerarERemito runs.
        /// </summary>
        static public CFE GenerarERemito(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            return ImplGenerarERemito(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
        }

        /// <summary>
        /// Builds an e-withholding receipt (type n182). It draws an even number of random retention
        /// lines for a random RUT receiver, sums the withheld amounts overall and per retention
        /// code, and adds a global reference with a fixed reason.
        /// </summary>
        static private CFE ImplGenerarEResguardo(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<RetencionPruebas> retenciones, bool fechaDiferida)
        {
            CFE cfe = new CFE
            {
                EResg = new EResg()
            };
            IdDoc_Resg id = cfe.EResg.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Resg_TipoCFE.n182; //CFE_IdDocTipoCFEresg
            DateTime fechaEmisionResg = DateTime.Now;
            if(fechaDiferida)
                fechaEmisionResg = fechaEmisionResg.AddDays(-1);
            id.FchEmis.SetDate((short)fechaEmisionResg.Year, (Byte)fechaEmisionResg.Month, (byte)fechaEmisionResg.Day);

            Emisor empresaXml = cfe.EResg.Encabezado.Emisor;
            empresaXml.RUCEmisor = empresa.Rut; //CFE_EmisorRUCPais
            empresaXml.RznSoc = empresa.RazonSocial; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = (BigInteger)sucursal.CodigoCasaDgi; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = sucursal.Direccion;
            empresaXml.Ciudad = sucursal.Ciudad;
            empresaXml.Departamento = sucursal.Departamento;

            Receptor_Resg cliente = new Receptor_Resg
            {
                TipoDocRecep = DocType.n2,
                CodPaisRecep = CodPaisType.UY, //CFE_CodPaisRecres
            };
            RutPruebas rut = rutsPruebas[_rnd.Next(0, rutsPruebas.Count)];
            cliente.Receptor_Resg_Choice = new Receptor_Resg_Choice() { DocRecep = rut.Rut, };
            cliente.RznSocRecep = rut.RazonSocial;
            cliente.DirRecep = rut.Direccion;
            cliente.CiudadRecep = rut.Localidad;
            cfe.EResg.Encabezado.Receptor = cliente;

            int detalleNumLin = 1;
            decimal montoTotal = 0;
            // Same even-count rule as the remittance, based on the retention list size: 3
            // retentions give 2 or 4 lines.
            int cantLineasDetalle = _rnd.Next(1, retenciones.Count) * 2;
            // Keyed by retention code so repeated codes across lines collapse into one total each.
            Dictionary<string, decimal> totalesPorTipo = new Dictionary<string, decimal>();
            while (detalleNumLin <= cantLineasDetalle)
            {
                RetencionPruebas retencion = retenciones[_rnd.Next(0, retenciones.Count)];

                // Subject amount is a whole number from 1 to 9999, since Next excludes 10000.
                decimal monto = _rnd.Next(1, 10000);
                // Withheld amount is the rate applied as a percentage. Example: 5000 at a rate of
                // 22 gives 5000 * 22 / 100 = 1100.
                decimal importe = monto * retencion.Tasa / 100;
                cfe.EResg.Detalle.Item.Add(new Item_Resg()
                {
                    NroLinDet = new BigInteger((long)detalleNumLin++),
                    RetencPercep =
                    {
                        new RetPerc_Resg
                        {
                            // Each line carries one retention entry with code, rate, subject
                            // amount and withheld amount; IsValidTasa is set alongside the rate as
                            // the presence flag for that optional field.
                            CodRet = retencion.Codigo,
                            Tasa = retencion.Tasa,
                            IsValidTasa = true,
                            MntSujetoaRet = monto,
                            ValRetPerc = importe
                        }
                    }
                });

                // The overall withheld total adds every line, including repeated codes.
                montoTotal += importe;

                // The first line with a code adds an entry and later lines with the same code add
                // to it. Example: codes A, B, A withholding 10, 20, 5 give A = 15 and B = 20.
                if (totalesPorTipo.ContainsKey(retencion.Codigo))
                    totalesPorTipo[retencion.Codigo] += importe;
                else
                    totalesPorTipo.Add(retencion.Codigo, importe);
            }

            // Currency, total withheld and line count; the line count again undoes the trailing
            // post-increment.
            Totales_Resg totalesXml = cfe.EResg.Encabezado.Totales;
            totalesXml.TpoMoneda = TipMonType.UYU; //CFE_TipoMonedaISOype
            totalesXml.MntTotRetenido = montoTotal;
            totalesXml.CantLinDet = (BigInteger)(detalleNumLin - 1);
            // One summary entry per distinct retention code, so the summary can have fewer entries
            // than detail lines.
            foreach (KeyValuePair<string, decimal> keyValuePair in totalesPorTipo)
            {
                totalesXml.RetencPercep.Add(new RetencPercepB()
                {
                    CodRet = keyValuePair.Key,
                    ValRetPerc = keyValuePair.Value,
                });
            }
            // The receipt references a document of type n111 globally, without serie or number,
            // using its own emission date.
            cfe.EResg.Referencia = new Referencia();
            cfe.EResg.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n111, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1, // Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Resguardo por IVA en compras",
                FechaCFEref = cfe.EResg.Encabezado.IdDoc.FchEmis
            });
            
            return cfe;
        }

        /// <summary>
        /// Installation check, then the issuer, retention and RUT checks, then generation.
        /// </summary>
        static public CFE GenerarEResguardo(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<RetencionPruebas> retenciones, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, retenciones);
            return ImplGenerarEResguardo(empresa, sucursal, rutsPruebas, retenciones, fechaDiferida);
        }

        #endregion

        #region CasosEF de exportación

        /// <summary>
        /// Overload for export documents. Besides the issuer, it requires non-empty article and
        /// foreign-receiver lists, checking articles first.
        /// </summary>
        static private void ValidarParametrosEntrantes(Entities.Empresa empresa, Entities.Sucursal sucursal, List<ReceptorExtPruebas> receptoresExtranjeros, List<ArticuloPruebas> articulos)
        {
            if (empresa == null)
                throw new ArgumentNullException(nameof(empresa));

            if (sucursal == null)
                throw new ArgumentNullException(nameof(sucursal));

            if ((articulos == null) || (articulos.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");

            if ((receptoresExtranjeros == null) || (receptoresExtranjeros.Count == 0))
                throw new ApplicationException("Debe cargar los casos de prueba antes de continuar.");
        }

        /// <summary>
        /// Builds an export e-invoice (type n121). It picks a random foreign receiver and adds
        /// random article lines until the total reaches 100000. Every line is marked with indicator
        /// n6, and the whole total is reported as the export amount with no VAT split.
        /// </summary>
        static private CFE ImplGenerarEFacturaExp(Entities.Empresa empresa, Entities.Sucursal sucursal, List<ReceptorExtPruebas> receptoresExtranjeros, List<ArticuloPruebas> articulos, bool fechaDiferida)
        {
            CFE cfe = new CFE
            {
                EFact_Exp = new EFact_Exp()
            };
            IdDoc_Fact_Exp id = cfe.EFact_Exp.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Fact_Exp_TipoCFE.n121; //CFE_IdDocTipoCFEetck 
            id.MntBruto = IdDoc_Fact_Exp_MntBruto.n1; //CFE_IdDoc_eft_indMntNeto
            DateTime fechaEmisionFctu = DateTime.Now;
            if(fechaDiferida)
                fechaEmisionFctu = fechaEmisionFctu.AddDays(-1);
            id.FchEmis.SetDate((short)fechaEmisionFctu.Year, (Byte)fechaEmisionFctu.Month, (byte)fechaEmisionFctu.Day);
            id.FmaPago = IdDoc_Fact_Exp_FmaPago.n1; //CFE_CompraPagoFMAType 
            // Sale clause is the literal "CIP" and sale mode n1 on every export invoice generated
            // here.
            id.ClauVenta = "CIP";
            id.ModVenta = ModVentaType.n1;
            // The transport mode is a random integer 0 to 4 cast to the enum, so only enum members
            // with underlying values 0 through 4 can appear.
            id.ViaTransp = (ViaTranspType)_rnd.Next(0, 5);

            Emisor empresaXml = cfe.EFact_Exp.Encabezado.Emisor;
            empresaXml.RUCEmisor = empresa.Rut; //CFE_EmisorRUCPais
            empresaXml.RznSoc = empresa.RazonSocial; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = (BigInteger)sucursal.CodigoCasaDgi; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = sucursal.Direccion;
            empresaXml.Ciudad = sucursal.Ciudad;
            empresaXml.Departamento = sucursal.Departamento;

            // Every receiver field, including country name, country code and department, comes
            // from the same randomly chosen foreign entry.
            Receptor_Fact_Exp cliente = new Receptor_Fact_Exp();
            ReceptorExtPruebas receptorExtranjero = receptoresExtranjeros[_rnd.Next(0, receptoresExtranjeros.Count)];
            cliente.Receptor_Fact_Exp_Choice = new Receptor_Fact_Exp_Choice() { DocRecepExt = receptorExtranjero.DocExt };
            cliente.RznSocRecep = receptorExtranjero.RazonSocial;
            cliente.DirRecep = receptorExtranjero.Direccion;
            cliente.CiudadRecep = receptorExtranjero.Localidad;
            cliente.PaisRecep = receptorExtranjero.Pais;
            cliente.CodPaisRecep = receptorExtranjero.CodPais;
            // Document type n4 is paired with DocRecepExt, the foreign document set in the choice
            // element above.
            cliente.TipoDocRecep = DocType.n4;
            cliente.DeptoRecep = receptorExtranjero.Departamento;
            cfe.EFact_Exp.Encabezado.Receptor = cliente;

            decimal total = 0;

            decimal maxTotal = 100000;

            int detalleNumLin = 1;
            // No VAT bucket accounting here: each line adds its amount straight to the total.
            while (total < maxTotal)
            {
                // INICIA ARTICULO
                ArticuloPruebas articulo = articulos[_rnd.Next(0, articulos.Count)];

                decimal cantidad = CalcularCantidad(articulo.Precio);
                decimal montoItem = cantidad * articulo.Precio;

                // Indicator n6 is set on every export line, so there are no exempt, minimum-rate
                // or basic-rate lines.
                cfe.EFact_Exp.Detalle.Item.Add(new Item_Det_Fact_Exp()
                {
                    NroLinDet = new BigInteger((long)detalleNumLin++),
                    IndFact = Item_Det_Fact_Exp_IndFact.n6,
                    NomItem = articulo.Descripcion,
                    Cantidad = cantidad,
                    UniMed = articulo.Unidad,
                    PrecioUnitario = articulo.Precio,
                    MontoItem = montoItem,
                    //el atirbuto Compl_Fiscal es opcional solo para ETicket y EFactura
                });

                total += montoItem;
                // FIN ARTICULO
            }

            // The totals use no VAT fields; total, export amount and amount to pay all equal the
            // same sum.
            Totales_Fact_Exp totalesXml = cfe.EFact_Exp.Encabezado.Totales;
            totalesXml.TpoMoneda = TipMonType.UYU;
            totalesXml.MntTotal = total;
            totalesXml.MntExpoyAsim = total;
            totalesXml.CantLinDet = (BigInteger)(detalleNumLin - 1);
            totalesXml.MntPagar = total;
            return cfe;
        }

        /// <summary>
        /// Installation check, then the export overload of the parameter check, then generation.
        /// </summary>
        static public CFE GenerarEFacturaExp(Entities.Empresa empresa, Entities.Sucursal sucursal, List<ReceptorExtPruebas> receptoresExtranjeros, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, receptoresExtranjeros, articulos);
            return ImplGenerarEFacturaExp(empresa, sucursal, receptoresExtranjeros, articulos, fechaDiferida);
        }

        /// <summary>
        /// Builds a note from an existing export invoice. It takes the sale clause, transport mode,
        /// issuer, every receiver field, the totals and the detail lines from the source, and sets
        /// type, date, gross flag, payment form and sale mode fresh.
        /// </summary>
        static private CFE ImplGenerarNotaCreditoDebeEFacturaExp(CFE eFacturaExportacionDoc, IdDoc_Fact_Exp_TipoCFE tipoCFE)
        {
            CFE cfe = new CFE
            {
                EFact_Exp = new EFact_Exp()
            };
            IdDoc_Fact_Exp id = cfe.EFact_Exp.Encabezado.IdDoc;
            id.TipoCFE = tipoCFE; //CFE_IdDocTipoCFEetck 
            id.MntBruto = IdDoc_Fact_Exp_MntBruto.n1; //CFE_IdDoc_eft_indMntNeto 
            DateTime fechaEmisionFctu = DateTime.Now;
            id.FchEmis.SetDate((short)fechaEmisionFctu.Year, (Byte)fechaEmisionFctu.Month, (byte)fechaEmisionFctu.Day);
            id.FmaPago = IdDoc_Fact_Exp_FmaPago.n1; //CFE_CompraPagoFMAType 
            // Sale clause and transport mode follow the source so the note matches the exported
            // operation; sale mode is fixed at n1.
            id.ClauVenta = eFacturaExportacionDoc.EFact_Exp.Encabezado.IdDoc.ClauVenta;
            id.ModVenta = ModVentaType.n1;
            id.ViaTransp = eFacturaExportacionDoc.EFact_Exp.Encabezado.IdDoc.ViaTransp;

            Emisor empresaXml = cfe.EFact_Exp.Encabezado.Emisor;
            empresaXml.RUCEmisor = eFacturaExportacionDoc.EFact_Exp.Encabezado.Emisor.RUCEmisor; //CFE_EmisorRUCPais
            empresaXml.RznSoc = eFacturaExportacionDoc.EFact_Exp.Encabezado.Emisor.RznSoc; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = eFacturaExportacionDoc.EFact_Exp.Encabezado.Emisor.CdgDGISucur; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = eFacturaExportacionDoc.EFact_Exp.Encabezado.Emisor.DomFiscal;
            empresaXml.Ciudad = eFacturaExportacionDoc.EFact_Exp.Encabezado.Emisor.Ciudad;
            empresaXml.Departamento = eFacturaExportacionDoc.EFact_Exp.Encabezado.Emisor.Departamento;

            // All receiver fields are taken from the source, including its choice element, so the
            // note names the same foreign receiver and document type.
            Receptor_Fact_Exp receptor = new Receptor_Fact_Exp
            {
                TipoDocRecep = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.TipoDocRecep,
                Receptor_Fact_Exp_Choice = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.Receptor_Fact_Exp_Choice,
                RznSocRecep = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.RznSocRecep,
                DirRecep = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.DirRecep,
                CiudadRecep = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.CiudadRecep,
                DeptoRecep = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.DeptoRecep,
                PaisRecep = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.PaisRecep,
                CodPaisRecep = eFacturaExportacionDoc.EFact_Exp.Encabezado.Receptor.CodPaisRecep
            };
            cfe.EFact_Exp.Encabezado.Receptor = receptor;

            // Totals are copied field by field without presence checks, since the export totals
            // carry no optional VAT amounts.
            Totales_Fact_Exp totalesXml = cfe.EFact_Exp.Encabezado.Totales;
            totalesXml.TpoMoneda = eFacturaExportacionDoc.EFact_Exp.Encabezado.Totales.TpoMoneda;
            totalesXml.MntTotal = eFacturaExportacionDoc.EFact_Exp.Encabezado.Totales.MntTotal;
            totalesXml.CantLinDet = eFacturaExportacionDoc.EFact_Exp.Encabezado.Totales.CantLinDet;
            totalesXml.MntPagar = eFacturaExportacionDoc.EFact_Exp.Encabezado.Totales.MntPagar;
            totalesXml.MntExpoyAsim = eFacturaExportacionDoc.EFact_Exp.Encabezado.Totales.MntExpoyAsim;

            // Source lines are added in order with their original line numbers and indicators.
            foreach (Item_Det_Fact_Exp detalle in eFacturaExportacionDoc.EFact_Exp.Detalle.Item)
            {
                Item_Det_Fact_Exp item = detalle;
                cfe.EFact_Exp.Detalle.Item.Add(item);
            }

            return cfe;
        }

        /// <summary>
        /// Produces a credit note (type n122) for an export invoice, referring to it as n121 by
        /// serie, number and its emission date.
        /// </summary>
        static public CFE GenerarNotaCreditoEFacturaExp(CFE eFacturaExp, string serie, int numero)
        {
            ValidarInstalacion();

            if (eFacturaExp == null)
                throw new ArgumentNullException(nameof(eFacturaExp));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaCredito = ImplGenerarNotaCreditoDebeEFacturaExp(eFacturaExp, IdDoc_Fact_Exp_TipoCFE.n122);
            cfeNotaCredito.EFact_Exp.Referencia = new Referencia();
            cfeNotaCredito.EFact_Exp.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n121, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eFacturaExp.EFact_Exp.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Global-reference export credit note. It generates a fresh export invoice, retypes it as
        /// n122 and references n121 globally with the fixed reason and its own date.
        /// </summary>
        static public CFE GenerarNotaCreditoEFacturaExpRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<ReceptorExtPruebas> receptoresExtranjeros, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, receptoresExtranjeros, articulos);
            CFE cfeNotaCredito = ImplGenerarEFacturaExp(empresa, sucursal, receptoresExtranjeros, articulos, fechaDiferida);
            cfeNotaCredito.EFact_Exp.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_Exp_TipoCFE.n122;
            cfeNotaCredito.EFact_Exp.Referencia = new Referencia();
            cfeNotaCredito.EFact_Exp.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n121, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaCredito.EFact_Exp.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Debit-note counterpart of GenerarNotaCreditoEFacturaExp, using type n123.
        /// </summary>
        static public CFE GenerarNotaDebitoEFacturaExp(CFE eFacturaExp, string serie, int numero)
        {
            ValidarInstalacion();

            if (eFacturaExp == null)
                throw new ArgumentNullException(nameof(eFacturaExp));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaDebito = ImplGenerarNotaCreditoDebeEFacturaExp(eFacturaExp, IdDoc_Fact_Exp_TipoCFE.n123);
            cfeNotaDebito.EFact_Exp.Referencia = new Referencia();
            cfeNotaDebito.EFact_Exp.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n121,
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eFacturaExp.EFact_Exp.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaDebito;
        }

        /// <summary>
        /// Debit-note counterpart of the global-reference export credit note. It generates a fresh
        /// export invoice and retypes it as n123.
        /// </summary>
        static public CFE GenerarNotaDebitoEFacturaExpRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<ReceptorExtPruebas> receptoresExtranjeros, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, receptoresExtranjeros, articulos);
            CFE cfeNotaDebito = ImplGenerarEFacturaExp(empresa, sucursal, receptoresExtranjeros, articulos, fechaDiferida);
            cfeNotaDebito.EFact_Exp.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_Exp_TipoCFE.n123;
            cfeNotaDebito.EFact_Exp.Referencia = new Referencia();
            cfeNotaDebito.EFact_Exp.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n121, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaDebito.EFact_Exp.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaDebito;
        }

        #endregion

        #region CasosER de exportación

        /// <summary>
        /// Builds an export e-remittance (type n124). Its receiver and transport are drawn like the
        /// export invoice, and it adds priced article lines until the total reaches 100000. The
        /// totals carry that sum as the total and as the export amount.
        /// </summary>
        static private CFE ImplGenerarERemitoExp(Entities.Empresa empresa, Entities.Sucursal sucursal, List<ReceptorExtPruebas> receptoresExtranjeros, List<ArticuloPruebas> articulos, bool fechaDiferida)
        {
            CFE cfe = new CFE
            {
                ERem_Exp = new ERem_Exp()
            };
            IdDoc_Rem_Exp id = cfe.ERem_Exp.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Rem_Exp_TipoCFE.n124; //CFE_IdDocTipoCFerem 
            DateTime fechaEmisionRemEx = DateTime.Now;
            if(fechaDiferida)
                fechaEmisionRemEx = fechaEmisionRemEx.AddDays(-1);
            id.FchEmis.SetDate((short)fechaEmisionRemEx.Year, (Byte)fechaEmisionRemEx.Month, (byte)fechaEmisionRemEx.Day);
            // Sale mode is fixed at n1 and transport mode is random in 0 to 4; unlike the export
            // invoice, no sale clause or payment form is set.
            id.ModVenta = ModVentaType.n1;
            id.ViaTransp = (ViaTranspType)_rnd.Next(0, 5);

            Emisor empresaXml = cfe.ERem_Exp.Encabezado.Emisor;
            empresaXml.RUCEmisor = empresa.Rut; //CFE_EmisorRUCPais
            empresaXml.RznSoc = empresa.RazonSocial; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = (BigInteger)sucursal.CodigoCasaDgi; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = sucursal.Direccion;
            empresaXml.Ciudad = sucursal.Ciudad;
            empresaXml.Departamento = sucursal.Departamento;

            Receptor_Rem_Exp cliente = new Receptor_Rem_Exp();
            ReceptorExtPruebas receptorExtranjero = receptoresExtranjeros[_rnd.Next(0, receptoresExtranjeros.Count)];
            cliente.Receptor_Rem_Exp_Choice = new Receptor_Rem_Exp_Choice() { DocRecepExt = receptorExtranjero.DocExt };
            cliente.RznSocRecep = receptorExtranjero.RazonSocial;
            cliente.DirRecep = receptorExtranjero.Direccion;
            cliente.CiudadRecep = receptorExtranjero.Localidad;
            cliente.PaisRecep = receptorExtranjero.Pais;
            cliente.CodPaisRecep = receptorExtranjero.CodPais;
            cliente.TipoDocRecep = DocType.n4;
            cliente.DeptoRecep = receptorExtranjero.Departamento;
            cfe.ERem_Exp.Encabezado.Receptor = cliente;

            decimal total = 0;

            decimal maxTotal = 100000;

            int detalleNumLin = 1;
            // Same stopping rule as the other capped loops: the last line pushes the total to
            // 100000 or beyond.
            while (total < maxTotal)
            {
                // INICIA ARTICULO
                ArticuloPruebas articulo = articulos[_rnd.Next(0, articulos.Count)];

                decimal cantidad = CalcularCantidad(articulo.Precio);
                decimal montoItem = cantidad * articulo.Precio;

                cfe.ERem_Exp.Detalle.Item.Add(new Item_Rem_Exp()
                {
                    NroLinDet = new BigInteger((long)detalleNumLin++),
                    NomItem = articulo.Descripcion,
                    Cantidad = cantidad,
                    UniMed = articulo.Unidad,
                    PrecioUnitario = articulo.Precio,
                    MontoItem = montoItem,
                    //el atirbuto Compl_Fiscal es opcional solo para ETicket y EFactura
                });

                total += montoItem;
                // FIN ARTICULO
            }

            // Currency, total, export amount and line count; no amount to pay is set on the
            // remittance totals.
            Totales_Rem_Exp totalesXml = cfe.ERem_Exp.Encabezado.Totales;
            totalesXml.TpoMoneda = TipMonType.UYU;
            totalesXml.MntTotal = total;
            totalesXml.MntExpoyAsim = total;
            totalesXml.CantLinDet = (BigInteger)(detalleNumLin - 1);
            return cfe;
        }

        /// <summary>
        /// Reuses the export overload of the parameter check, so both the foreign-receiver and
        /// article lists must be loaded.
        /// </summary>
        static public CFE GenerarERemitoExp(Entities.Empresa empresa, Entities.Sucursal sucursal, List<ReceptorExtPruebas> receptoresExtranjeros, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, receptoresExtranjeros, articulos);
            return ImplGenerarERemitoExp(empresa, sucursal, receptoresExtranjeros, articulos, fechaDiferida);
        }

        #endregion CasosER de exportación

        #region CasosETck Cta. Ajena

        /// <summary>
        /// Fills a fiscal complement for third-party-account documents. The issuer's RUT comes from
        /// the company, and the principal is a randomly chosen test RUT with document type n2 and
        /// country UY. The list is not checked here: an empty list makes the indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        static public void AgregarComplementoFiscal(Compl_Fiscal_DataType complementoFiscal, List<RutPruebas> rutsPruebas, Entities.Empresa empresa)
        {
            RutPruebas rut = rutsPruebas[_rnd.Next(0, rutsPruebas.Count)];
            complementoFiscal.RUCEmisor =empresa.Rut;
            complementoFiscal.TipoDocMdte = DocTypemasNIE.n2;
            complementoFiscal.Pais = CodPaisType.UY;
            complementoFiscal.DocMdte = rut.Rut;
            complementoFiscal.NombreMdte = rut.RazonSocial;
        }

        /// <summary>
        /// Third-party-account e-ticket. It generates a normal ticket, retypes it as n131 and
        /// attaches a new fiscal complement naming a random test RUT as principal. rutsPruebas is
        /// only read by AgregarComplementoFiscal, so it must hold at least one entry.
        /// </summary>
        static public CFE GenerarETicketCtaAj(Entities.Empresa empresa, Entities.Sucursal sucursal, List<CiPruebas> cedulas, List<ArticuloPruebas> articulos, List<RutPruebas> rutsPruebas, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal);
            ValidarListasDePruebasCargadas(articulos, cedulas);
            CFE cfe = ImplGenerarETicket(empresa, sucursal, cedulas, articulos, fechaDiferida);
            // The type is switched after ImplGenerarETicket set n101; the body and totals stay as
            // generated.
            cfe.ETck.Encabezado.IdDoc.TipoCFE = IdDoc_Tck_TipoCFE.n131; //CFE_IdDocTipoCFEetck
            // The complement and its data object are created before AgregarComplementoFiscal fills
            // them, because that method writes into an existing object.
            cfe.ETck.Compl_Fiscal = new Compl_FiscalType
            {
                Compl_Fiscal_Data = new Compl_Fiscal_DataType()
            };
            AgregarComplementoFiscal(cfe.ETck.Compl_Fiscal.Compl_Fiscal_Data, rutsPruebas, empresa);
            return cfe;
        }

        /// <summary>
        /// Credit note (type n132) for a third-party-account ticket, referencing it as n131 by
        /// serie, number and emission date.
        /// </summary>
        static public CFE GenerarNotaCreditoETicketCtaAj(CFE eTicketCtaAj, String serie, int numero)
        {
            ValidarInstalacion();

            if (eTicketCtaAj == null)
                throw new ArgumentNullException(nameof(eTicketCtaAj));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            // ImplGenerarNotaDebeCreditoETicket copies the source's Compl_Fiscal, so this note
            // keeps the original principal without drawing a new one.
            CFE cfeNotaCredito = ImplGenerarNotaDebeCreditoETicket(eTicketCtaAj, IdDoc_Tck_TipoCFE.n132); //CFE_IdDocTipoCFEetck
            cfeNotaCredito.ETck.Referencia = new Referencia();
            cfeNotaCredito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n131, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eTicketCtaAj.ETck.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Global-reference credit note for third-party-account tickets. It generates a fresh
        /// ticket, retypes it as n132, references n131 globally and then adds a freshly drawn
        /// fiscal complement.
        /// </summary>
        static public CFE GenerarNotaCreditoETicketCtaAjRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<CiPruebas> cedulas, List<ArticuloPruebas> articulos, List<RutPruebas> rutsPruebas, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal);
            ValidarListasDePruebasCargadas(articulos, cedulas);
            CFE cfeNotaCredito = ImplGenerarETicket(empresa, sucursal, cedulas, articulos, fechaDiferida);
            cfeNotaCredito.ETck.Encabezado.IdDoc.TipoCFE = IdDoc_Tck_TipoCFE.n132;
            cfeNotaCredito.ETck.Referencia = new Referencia();
            cfeNotaCredito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n131, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaCredito.ETck.Encabezado.IdDoc.FchEmis
            });
            // A fresh ticket has no complement, so one is created and filled here after the
            // reference is attached.
            cfeNotaCredito.ETck.Compl_Fiscal = new Compl_FiscalType
            {
                Compl_Fiscal_Data = new Compl_Fiscal_DataType()
            };
            AgregarComplementoFiscal(cfeNotaCredito.ETck.Compl_Fiscal.Compl_Fiscal_Data, rutsPruebas, empresa);
            return cfeNotaCredito;
        }

        /// <summary>
        /// Debit-note counterpart of GenerarNotaCreditoETicketCtaAj, using type n133 and keeping
        /// the source's complement through the shared builder.
        /// </summary>
        static public CFE GenerarNotaDebitoETicketCtaAj(CFE eTicketCtaAj, String serie, int numero)
        {
            ValidarInstalacion();

            if (eTicketCtaAj == null)
                throw new ArgumentNullException(nameof(eTicketCtaAj));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaDebito = ImplGenerarNotaDebeCreditoETicket(eTicketCtaAj, IdDoc_Tck_TipoCFE.n133);
            cfeNotaDebito.ETck.Referencia = new Referencia();
            cfeNotaDebito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n131, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eTicketCtaAj.ETck.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaDebito;
        }

        /// <summary>
        /// Debit-note counterpart of the global-reference third-party-account ticket credit note.
        /// It generates a fresh ticket, retypes it as n133 and draws a new complement.
        /// </summary>
        static public CFE GenerarNotaDebitoETicketCtaAjRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<CiPruebas> cedulas, List<ArticuloPruebas> articulos, List<RutPruebas> rutsPruebas, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal);
            ValidarListasDePruebasCargadas(articulos, cedulas);
            CFE cfeNotaDebito = ImplGenerarETicket(empresa, sucursal, cedulas, articulos, fechaDiferida);
            cfeNotaDebito.ETck.Encabezado.IdDoc.TipoCFE = IdDoc_Tck_TipoCFE.n133;
            cfeNotaDebito.ETck.Referencia = new Referencia();
            cfeNotaDebito.ETck.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n131, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1, // Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaDebito.ETck.Encabezado.IdDoc.FchEmis
            });
            cfeNotaDebito.ETck.Compl_Fiscal = new Compl_FiscalType
            {
                Compl_Fiscal_Data = new Compl_Fiscal_DataType()
            };
            AgregarComplementoFiscal(cfeNotaDebito.ETck.Compl_Fiscal.Compl_Fiscal_Data, rutsPruebas, empresa);
            return cfeNotaDebito;
        }

        #endregion

        #region CasosEF Cta. Ajena

        /// <summary>
        /// Third-party-account e-invoice. It generates a normal invoice, retypes it as n141 and
        /// adds a fiscal complement whose principal is drawn from the same RUT list used for the
        /// receiver, so receiver and principal can coincide.
        /// </summary>
        static public CFE GenerarEFacturaCtaAj(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfe = ImplGenerarEFactura(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfe.EFact.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_TipoCFE.n141; //CFE_IdDocTipoCFEet
            cfe.EFact.Compl_Fiscal = new Compl_FiscalType
            {
                Compl_Fiscal_Data = new Compl_Fiscal_DataType()
            };
            AgregarComplementoFiscal(cfe.EFact.Compl_Fiscal.Compl_Fiscal_Data, rutsPruebas, empresa);
            return cfe;
        }

        /// <summary>
        /// Credit note (type n142) for a third-party-account invoice; the shared invoice note
        /// builder carries the source's complement over.
        /// </summary>
        static public CFE GenerarNotaCreditoEFacturaCtaAj(CFE eFacturaCtaAj, String serie, int numero)
        {
            ValidarInstalacion();

            if (eFacturaCtaAj == null)
                throw new ArgumentNullException(nameof(eFacturaCtaAj));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaCredito = ImplGenerarNotaCreditoDebeEFactura(eFacturaCtaAj, IdDoc_Fact_TipoCFE.n142);
            cfeNotaCredito.EFact.Referencia = new Referencia();
            cfeNotaCredito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n141, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eFacturaCtaAj.EFact.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Global-reference credit note for third-party-account invoices. It generates a fresh
        /// invoice, retypes it as n142, references n141 globally and adds a new complement.
        /// </summary>
        static public CFE GenerarNotaCreditoEFacturaCtaAjRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfeNotaCredito = ImplGenerarEFactura(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfeNotaCredito.EFact.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_TipoCFE.n142;
            cfeNotaCredito.EFact.Referencia = new Referencia();
            cfeNotaCredito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n141, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaCredito.EFact.Encabezado.IdDoc.FchEmis
            });
            cfeNotaCredito.EFact.Compl_Fiscal = new Compl_FiscalType
            {
                Compl_Fiscal_Data = new Compl_Fiscal_DataType()
            };
            AgregarComplementoFiscal(cfeNotaCredito.EFact.Compl_Fiscal.Compl_Fiscal_Data, rutsPruebas, empresa);
            return cfeNotaCredito;
        }

        /// <summary>
        /// Debit-note counterpart of GenerarNotaCreditoEFacturaCtaAj, using type n143.
        /// </summary>
        static public CFE GenerarNotaDebitoEFacturaCtaAj(CFE eFacturaCtaAj, String serie, int numero)
        {
            ValidarInstalacion();

            if (eFacturaCtaAj == null)
                throw new ArgumentNullException(nameof(eFacturaCtaAj));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaDebito = ImplGenerarNotaCreditoDebeEFactura(eFacturaCtaAj, IdDoc_Fact_TipoCFE.n143);
            cfeNotaDebito.EFact.Referencia = new Referencia();
            cfeNotaDebito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n141, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eFacturaCtaAj.EFact.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaDebito;
        }

        /// <summary>
        /// Debit-note counterpart of the global-reference third-party-account invoice credit note.
        /// It generates a fresh invoice, retypes it as n143 and adds a new complement.
        /// </summary>
        static public CFE GenerarNotaDebitoEFacturaCtaAjRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfeNotaDebito = ImplGenerarEFactura(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfeNotaDebito.EFact.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_TipoCFE.n143;
            cfeNotaDebito.EFact.Referencia = new Referencia();
            cfeNotaDebito.EFact.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n141, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1, // Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaDebito.EFact.Encabezado.IdDoc.FchEmis
            });
            cfeNotaDebito.EFact.Compl_Fiscal = new Compl_FiscalType
            {
                Compl_Fiscal_Data = new Compl_Fiscal_DataType()
            };
            AgregarComplementoFiscal(cfeNotaDebito.EFact.Compl_Fiscal.Compl_Fiscal_Data, rutsPruebas, empresa);
            return cfeNotaDebito;
        }
        #endregion

        #region CasosEBoletaCompra

        /// <summary>
        /// Builds an e-purchase slip (type n151). It has a random RUT counterpart and adds priced
        /// article lines, each with indicator n12, until the total reaches 100000. The full total
        /// is also reported as VAT in suspense.
        /// </summary>
        static private CFE ImplGenerarEBoletaCompra(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida)
        {
            CFE cfe = new CFE
            {
                EBoleta = new EBoleta()
            };
            IdDoc_Boleta id = cfe.EBoleta.Encabezado.IdDoc;
            id.TipoCFE = IdDoc_Boleta_TipoCFE.n151; //CFE_IdDocTipoCFEboleta
            id.MntBruto = IdDoc_Boleta_MntBruto.n1; // 1 = todos los ítems del CFE vienen con IVA incluido 
            DateTime fechaEmisionBoleta = DateTime.Now;
            if(fechaDiferida)
                fechaEmisionBoleta = fechaEmisionBoleta.AddDays(-1);
            id.FchEmis.SetDate((short)fechaEmisionBoleta.Year, (Byte)fechaEmisionBoleta.Month, (byte)fechaEmisionBoleta.Day);
            id.FmaPago = IdDoc_Boleta_FmaPago.n1;

            Emisor empresaXml = cfe.EBoleta.Encabezado.Emisor;
            empresaXml.RUCEmisor = empresa.Rut; //CFE_EmisorRUCPais
            empresaXml.RznSoc = empresa.RazonSocial; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = (BigInteger)sucursal.CodigoCasaDgi; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = sucursal.Direccion;
            empresaXml.Ciudad = sucursal.Ciudad;
            empresaXml.Departamento = sucursal.Departamento;

            // Counterpart document type n2 with country UY; the test RUT goes into the choice
            // element below.
            Receptor_Boleta cliente = new Receptor_Boleta
            {
                TipoDocRecep = DocType.n2, //CFE_TipDocCodSimpOLrecep
                CodPaisRecep = CodPaisType.UY,
            };
            RutPruebas rut = rutsPruebas[_rnd.Next(0, rutsPruebas.Count)];
            cliente.Receptor_Boleta_Choice = new Receptor_Boleta_Choice() { DocRecep = rut.Rut };
            cliente.RznSocRecep = rut.RazonSocial; 
            cliente.DirRecep = rut.Direccion;
            cliente.CiudadRecep = rut.Localidad; 
            cfe.EBoleta.Encabezado.Receptor = cliente;

            decimal total = 0;

            decimal maxTotal = 100000;

            int detalleNumLin = 1;
            while (total < maxTotal)
            {
                // INICIA ARTICULO
                ArticuloPruebas articulo = articulos[_rnd.Next(0, articulos.Count)];

                decimal cantidad = CalcularCantidad(articulo.Precio);
                decimal montoItem = cantidad * articulo.Precio;

                // Indicator n12 is set on every purchase-slip line, so no VAT buckets are kept.
                cfe.EBoleta.Detalle.Item.Add(new Item_Det_Boleta()
                {
                    NroLinDet = new BigInteger((long)detalleNumLin++),
                    IndFact = Item_Det_Boleta_IndFact.n12,
                    NomItem = articulo.Descripcion,
                    Cantidad = cantidad,
                    UniMed = articulo.Unidad,
                    PrecioUnitario = articulo.Precio,
                    MontoItem = montoItem,
                    //el atirbuto Compl_Fiscal es opcional solo para ETicket y EFactura
                });

                total += montoItem;
                // FIN ARTICULO
            }

            // Total, line count and amount to pay all derive from the single running total.
            Totales_Boleta totalesXml = cfe.EBoleta.Encabezado.Totales;
            totalesXml.TpoMoneda = TipMonType.UYU;
            totalesXml.MntTotal = total;
            totalesXml.CantLinDet = (BigInteger)(detalleNumLin - 1);
            totalesXml.MntPagar = total;
            // The presence flag is set along with the amount so the suspended-VAT figure is
            // emitted; it equals the full total.
            totalesXml.IsValidMntIVaenSusp = true;
            totalesXml.MntIVaenSusp = total;
            return cfe;
        }

        /// <summary>
        /// Runs the RUT/article overload of the parameter check and generates the slip; the
        /// following assignment writes n151, the type ImplGenerarEBoletaCompra already set.
        /// </summary>
        static public CFE GenerarEBoletaCompra(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfe = ImplGenerarEBoletaCompra(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfe.EBoleta.Encabezado.IdDoc.TipoCFE = IdDoc_Boleta_TipoCFE.n151;
            return cfe;
        }

        /// <summary>
        /// Builds a note from an existing purchase slip. It takes the issuer, counterpart, totals
        /// (including suspended VAT) and detail lines from the source, and sets type, today's date,
        /// gross flag and payment form n1.
        /// </summary>
        static private CFE ImplGenerarNotaCreditoDebeEBoletaCompra(CFE eBoletaCompraDoc, Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Boleta_TipoCFE tipoCFE)
        {
            CFE cfe = new CFE
            {
                EBoleta = new EBoleta()
            };
            IdDoc_Boleta id = cfe.EBoleta.Encabezado.IdDoc;
            id.TipoCFE = tipoCFE;
            id.MntBruto = IdDoc_Boleta_MntBruto.n1; //CFE_IdDoc_eft_indMntNeto
            DateTime fechaEmisionFctu = DateTime.Now;
            id.FchEmis.SetDate((short)fechaEmisionFctu.Year, (Byte)fechaEmisionFctu.Month, (byte)fechaEmisionFctu.Day);
            // Payment form is fixed at n1, as in the invoice note builder.
            id.FmaPago = IdDoc_Boleta_FmaPago.n1;

            Emisor empresaXml = cfe.EBoleta.Encabezado.Emisor;
            empresaXml.RUCEmisor = eBoletaCompraDoc.EBoleta.Encabezado.Emisor.RUCEmisor; //CFE_EmisorRUCPais
            empresaXml.RznSoc = eBoletaCompraDoc.EBoleta.Encabezado.Emisor.RznSoc; //CFE_EmisorRznSocClass25
            empresaXml.CdgDGISucur = eBoletaCompraDoc.EBoleta.Encabezado.Emisor.CdgDGISucur; //CFE_DGIEmisorCdgDGISucur
            empresaXml.DomFiscal = eBoletaCompraDoc.EBoleta.Encabezado.Emisor.DomFiscal;
            empresaXml.Ciudad = eBoletaCompraDoc.EBoleta.Encabezado.Emisor.Ciudad;
            empresaXml.Departamento = eBoletaCompraDoc.EBoleta.Encabezado.Emisor.Departamento;

            // A new choice element is created holding only the source's document number, while the
            // type and country are fixed as in the generator.
            Receptor_Boleta receptor = new Receptor_Boleta
            {
                TipoDocRecep = DocType.n2,
                CodPaisRecep = CodPaisType.UY,
                Receptor_Boleta_Choice = new Receptor_Boleta_Choice() { DocRecep = eBoletaCompraDoc.EBoleta.Encabezado.Receptor.Receptor_Boleta_Choice.DocRecep },
                RznSocRecep = eBoletaCompraDoc.EBoleta.Encabezado.Receptor.RznSocRecep,
                DirRecep = eBoletaCompraDoc.EBoleta.Encabezado.Receptor.DirRecep,
                CiudadRecep = eBoletaCompraDoc.EBoleta.Encabezado.Receptor.CiudadRecep
            };
            cfe.EBoleta.Encabezado.Receptor = receptor;

            // The suspended-VAT presence flag is set before copying its amount, keeping the field
            // emitted on the note as on the source.
            Totales_Boleta totalesXml = cfe.EBoleta.Encabezado.Totales;
            totalesXml.IsValidMntIVaenSusp = true;
            totalesXml.MntIVaenSusp = eBoletaCompraDoc.EBoleta.Encabezado.Totales.MntIVaenSusp;
            totalesXml.TpoMoneda = eBoletaCompraDoc.EBoleta.Encabezado.Totales.TpoMoneda;
            totalesXml.MntTotal = eBoletaCompraDoc.EBoleta.Encabezado.Totales.MntTotal;
            totalesXml.MntPagar = eBoletaCompraDoc.EBoleta.Encabezado.Totales.MntPagar;
            totalesXml.TpoMoneda = eBoletaCompraDoc.EBoleta.Encabezado.Totales.TpoMoneda;
            totalesXml.CantLinDet = eBoletaCompraDoc.EBoleta.Encabezado.Totales.CantLinDet;

            // Source lines are added in order, keeping their numbers and n12 indicators.
            foreach (Item_Det_Boleta detalle in eBoletaCompraDoc.EBoleta.Detalle.Item)
            {
                Item_Det_Boleta item = detalle;
                cfe.EBoleta.Detalle.Item.Add(item);
            }

            return cfe;
        }

        /// <summary>
        /// Credit note (type n152) for a purchase slip, referencing it as n151 by serie, number and
        /// emission date.
        /// </summary>
        static public CFE GenerarNotaCreditoEBoletaCompra(CFE eBoletaCompra, string serie, int numero)
        {
            ValidarInstalacion();

            if (eBoletaCompra == null)
                throw new ArgumentNullException(nameof(eBoletaCompra));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaCredito = ImplGenerarNotaCreditoDebeEBoletaCompra(eBoletaCompra, IdDoc_Boleta_TipoCFE.n152);
            cfeNotaCredito.EBoleta.Referencia = new Referencia();
            cfeNotaCredito.EBoleta.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n151, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eBoletaCompra.EBoleta.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Global-reference credit note for purchase slips. It generates a fresh slip, retypes it
        /// as n152 and references n151 globally with the fixed reason and its own date.
        /// </summary>
        static public CFE GenerarNotaCreditoEBoletaCompraRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfeNotaCredito = ImplGenerarEBoletaCompra(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfeNotaCredito.EBoleta.Encabezado.IdDoc.TipoCFE = IdDoc_Boleta_TipoCFE.n152;
            cfeNotaCredito.EBoleta.Referencia = new Referencia();
            cfeNotaCredito.EBoleta.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n151, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaCredito.EBoleta.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaCredito;
        }

        /// <summary>
        /// Debit-note counterpart of GenerarNotaCreditoEBoletaCompra, using type n153.
        /// </summary>
        static public CFE GenerarNotaDebitoEBoletaCompra(CFE eBoletaCompra, string serie, int numero)
        {
            ValidarInstalacion();

            if (eBoletaCompra == null)
                throw new ArgumentNullException(nameof(eBoletaCompra));
            if (string.IsNullOrEmpty(serie))
                throw new ArgumentNullException(nameof(serie));

            CFE cfeNotaDebito = ImplGenerarNotaCreditoDebeEBoletaCompra(eBoletaCompra, IdDoc_Boleta_TipoCFE.n153);
            cfeNotaDebito.EBoleta.Referencia = new Referencia();
            cfeNotaDebito.EBoleta.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n151, //CFE_ReferenciaTpoCFEetck 
                Serie = serie, //CFE_ReferenciaSerieetck
                NroCFERef = (BigInteger)numero, //CFE_IdDoc_NumeroInt1_999999999
                FechaCFEref = eBoletaCompra.EBoleta.Encabezado.IdDoc.FchEmis
                //el atirbuto Global es opcional, pero cuando el documento de crédito o débito elec-trónico no se refiere a un CFE específico.
                //el atirbuto Razon es opcional, pero cuando el documento de crédito o débito electrónico no se refiere a un CFE específico.
            });

            return cfeNotaDebito;
        }

        /// <summary>
        /// Debit-note counterpart of the global-reference purchase-slip credit note. It generates a
        /// fresh slip and retypes it as n153.
        /// </summary>
        static public CFE GenerarNotaDebitoEBoletaCompraRefGlobal(Entities.Empresa empresa, Entities.Sucursal sucursal, List<RutPruebas> rutsPruebas, List<ArticuloPruebas> articulos, bool fechaDiferida = false)
        {
            ValidarInstalacion();
            ValidarParametrosEntrantes(empresa, sucursal, rutsPruebas, articulos);
            CFE cfeNotaDebito = ImplGenerarEBoletaCompra(empresa, sucursal, rutsPruebas, articulos, fechaDiferida);
            cfeNotaDebito.EBoleta.Encabezado.IdDoc.TipoCFE = IdDoc_Boleta_TipoCFE.n153;
            cfeNotaDebito.EBoleta.Referencia = new Referencia();
            cfeNotaDebito.EBoleta.Referencia.ReferenciaA.Add(new ReferenciaA()
            {
                NroLinRef = new BigInteger(1L), // Entero mayor a cero y Menor a 40
                TpoDocRef = CFEType.n151, //CFE_ReferenciaTpoCFEetck 
                IndGlobal = ReferenciaA_IndGlobal.n1,// Indica Comprobante Global 1 = Documento no referenciado en forma individual. Utilizado para notas correctivas globales
                RazonRef = "Modifica monto global de la operación",
                FechaCFEref = cfeNotaDebito.EBoleta.Encabezado.IdDoc.FchEmis
            });

            return cfeNotaDebito;
        }

        #endregion

        #region Parseo de formato MDF

        /// <summary>
        /// Turns a multi-line text into the test lists the generators consume. Each line's first
        /// two characters select the record kind (AR, RS, CI, RE or RT). The rest is split on tabs
        /// and handed to that kind's Parse method, and each non-null result is appended to the
        /// matching list.
        /// </summary>
        static public ListasPruebas ParsearDatosPruebas(string datos)
        {
            if (datos == null)
                throw new ArgumentNullException(nameof(datos));

            ListasPruebas lista = new ListasPruebas();
            // StringReader.ReadLine recognizes both "\n" and "\r\n" endings and returns null at
            // the end, which ends the loop.
            using (StringReader reader = new StringReader(datos))
            {
                while (true)
                {
                    string linea = reader.ReadLine();
                    if (linea == null)
                        break;

                    // Lines of two characters or fewer, including empty lines, are skipped, so a
                    // prefix with no data is ignored.
                    if (linea.Length > 2)
                    {
                        // The prefix match is case-sensitive and lines with any other prefix fall
                        // through the switch without effect.
                        switch (linea.Substring(0, 2))
                        {
                            case "AR":
                                // Fields start right after the prefix; a tab immediately after the
                                // prefix yields an empty first field, since Split keeps empty
                                // entries.
                                ArticuloPruebas articulo = ArticuloPruebas.Parse(linea.Substring(2).Split(_separador), true);
                                if (articulo != null)
                                {
                                    // Lists are created only on their first accepted record, so a
                                    // kind with no accepted lines stays null in the result.
                                    if (lista.Articulos == null)
                                        lista.Articulos = new List<ArticuloPruebas>();
                                    lista.Articulos.Add(articulo);
                                }
                                break;
                            case "RS":
                                RutPruebas rut = RutPruebas.Parse(linea.Substring(2).Split(_separador), true);
                                if (rut != null)
                                {
                                    if (lista.Ruts == null)
                                        lista.Ruts = new List<RutPruebas>();
                                    lista.Ruts.Add(rut);
                                }
                                break;
                            case "CI":
                                CiPruebas ci = CiPruebas.Parse(linea.Substring(2).Split(_separador), true);
                                if (ci != null)
                                {
                                    if (lista.Cedulas == null)
                                        lista.Cedulas = new List<CiPruebas>();
                                    lista.Cedulas.Add(ci);
                                }
                                break;
                            case "RE":
                                ReceptorExtPruebas receptorExt = ReceptorExtPruebas.Parse(linea.Substring(2).Split(_separador), true);
                                if (receptorExt != null)
                                {
                                    if (lista.ReceptoresExt == null)
                                        lista.ReceptoresExt = new List<ReceptorExtPruebas>();
                                    lista.ReceptoresExt.Add(receptorExt);
                                }
                                break;
                            case "RT":
                                RetencionPruebas retencion = RetencionPruebas.Parse(linea.Substring(2).Split(_separador), true);
                                if (retencion != null)
                                {
                                    if (lista.Retenciones == null)
                                        lista.Retenciones = new List<RetencionPruebas>();
                                    lista.Retenciones.Add(retencion);
                                }
                                break;
                        }
                    }
                }
            }

            // A kind absent from the input leaves its list null, which the generators' validation
            // then reports as test cases not loaded.
            return lista;
        }

        #endregion
    }
}
