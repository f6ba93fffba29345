/*
 * Builds a Recibo for a collection CFE and records how its amount is applied to the customer's
 * earlier documents. BuildRecibo reads the references and payment methods from the CFE XML, which
 * is an e-Factura or e-Ticket item. It then takes one of two paths. If the notes carry a <#CFE ...
 * #CFE> block, the receipt data comes from that block. Otherwise each reference to an
 * account-statement document is matched to an emitted CFE and turned into a
 * MovimientoPorComprobante, using per-reference amounts from <#COBRANZA ... #COBRANZA> blocks when
 * present. Several steps write through dalServices while the receipt is still being built, before
 * SaveRecibo stores it, and a corrected receipt is linked back only after that save.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common.Xml;
using System.Text.RegularExpressions;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices {

        /// <summary>
        /// Returns null when cfe is null; otherwise returns the receipt after SaveRecibo.
        /// cfeCobranza supplies the company, amount, currency, date and the Id stored as
        /// IdCfeCobranza. cliente supplies its Id and document, which decide which referenced
        /// documents belong to this customer. fechaInicialSaldos splits referenced documents in
        /// two: those dated after it are settled one by one against their saldo, and the rest are
        /// pooled in montoCobrado and applied to the client's account movements on that date.
        /// </summary>
        private Recibo BuildRecibo(ITransactionDescriptor descriptor, CFE cfe, CfeBase cfeCobranza, Cliente cliente, String notas, DateTime fechaInicialSaldos)
        {
            // The check comes first, so a null cfe saves nothing and updates nothing.
            if (cfe == null)
                return null;

            // Numero starts at 0, and Monto is the whole amount to pay of the collection CFE, even
            // if only part of it ends up assigned to references.
            Recibo recibo = new Recibo
            {
                IdEmpresa = cfeCobranza.IdEmpresa,
                IdCliente = cliente.Id,
                Monto = (decimal)cfeCobranza.MontoTotalAPagar,
                Moneda = cfeCobranza.TipoMoneda,
                Fecha = cfeCobranza.FechaComprobante,
                Numero = 0,
                IdCfeCobranza = cfeCobranza.Id
            };

            // Both arrays stay null when the item is neither an e-Factura nor an e-Ticket, which
            // skips reference processing and the payment-method step.
            ReferenciaReferencia[] refs = null;
            MediosPagoMedioPago[] mediosPago = null;
            CFEDefTypeEFact e = cfe.Item as CFEDefTypeEFact;
            if (e != null)
            {
                refs = e.Referencia;
                mediosPago = e.MediosPago;
            }
            else
            {
                CFEDefTypeETck t = cfe.Item as CFEDefTypeETck;
                if (t != null)
                {
                    refs = t.Referencia;
                    mediosPago = t.MediosPago;
                }
            }

            // A list copy is needed because the main loop below can append references read from
            // another CFE's XML while it iterates by index.
            List<ReferenciaReferencia> referencias = null;
            if (refs != null)
                referencias = new List<ReferenciaReferencia>(refs);

            Recibo reciboCorregido = null;
            // A <#CFE block in the notes takes priority: the CFE references are then ignored, and
            // the collector, references and description come wholly from the deserialized block.
            if (!String.IsNullOrEmpty(notas) && notas.Contains("<#CFE"))
            {
                // The pattern is greedy, so with several blocks it spans from the first opening
                // marker to the last closing one. Line breaks are removed first because '.' does
                // not match a newline in .NET regular expressions by default.
                Regex regEx = new Regex("<#CFE.*#CFE>");
                string dataReciboElectronico = regEx.Match(notas.Replace(Environment.NewLine, "")).Value;
                DatosReciboElectronico datos = DatosReciboElectronico.Deserialize(dataReciboElectronico);
                recibo.IdCobrador = datos.IdCobrador;
                recibo.Referencias = datos.Referencias;
                recibo.Descripcion = datos.Descripcion;
                // A correction id also loads the receipt being corrected, so it can be linked to
                // the new receipt after the save at the end.
                if (datos.IdCorreccion != null)
                {
                    recibo.IdCorreccion = datos.IdCorreccion;
                    // The cast to int assumes IdCorreccion holds a value, which the null check
                    // above ensures.
                    reciboCorregido = dalServices.GetRecibo(descriptor, (int)recibo.IdCorreccion);
                }
            }
            else if (referencias != null)
            {
                // cobranzasNotas holds the per-reference amounts taken from the notes, and
                // sumaImportesNotas holds their total. With no <#COBRANZA blocks they stay empty
                // and zero, and each reference is then settled for as much as it and the pending
                // amount allow.
                List<Cobranza> cobranzasNotas = new List<Cobranza>();
                decimal sumaImportesNotas = 0;
                //Añado notas de crédito relacionadas al recibo
                    if (!String.IsNullOrEmpty(notas) && notas.Contains("<#COBRANZA"))
                    {
                        // The lazy .*? makes each block its own match, so notes with three blocks
                        // give three Cobranza objects.
                        Regex regEx = new Regex("<#COBRANZA.*?#COBRANZA>");
                        MatchCollection cobranzas = regEx.Matches(notas.Replace(Environment.NewLine, ""));
                        if (cobranzas != null && cobranzas.Count > 0)
                        {
                            for (int i = 0; i < cobranzas.Count; i++)
                            {
                                String dataCobranzaElectronica = cobranzas[i].Value;
                                // Each block is deserialized independently, and its Importe is
                                // added to the running sum with its sign.
                                Cobranza c = Cobranza.Deserialize(dataCobranzaElectronica);
                                cobranzasNotas.Add(c);
                                sumaImportesNotas += c.Importe;
                            }
                        }
                    }
                    // generaRecibo is true whenever note amounts sum to something other than zero,
                    // positive or negative. The pre-check below can clear it, and it gates the
                    // credit-note block near the end.
                    bool generaRecibo = sumaImportesNotas != 0;
                    // Example: a collection of 1000 with note amounts of 600 and 500, which sum to
                    // 1100, is rejected here.
                    if (sumaImportesNotas != 0 && sumaImportesNotas > cfeCobranza.MontoTotalAPagar)
                    {

                        throw new CfeMessageException(CfeExceptionCode.TransactionError, $"El importe del parámetro montoNotasCredito({sumaImportesNotas}) debe ser menor o igual al importe del recibo ({cfeCobranza.MontoTotalAPagar}).");
                    }
                    // This check runs only for a positive sum. Every reference line in the CFE,
                    // not just those passing the filters below, must then have its own note
                    // amount.
                    if (sumaImportesNotas != 0 && sumaImportesNotas > 0 && cobranzasNotas.Count != referencias.Count())
                    {
                        throw new CfeMessageException(CfeExceptionCode.TransactionError, $"La cantidad de líneas de referencia del cfe({referencias.Count()}) debe coincidir con la cantidad de parámetros de montoNotasCredito({cobranzasNotas.Count}).");
                    }

                // This pass runs over the same references as the main loop. When a note amount
                // exceeds what is left to pay on its document, it logs a warning and zeroes
                // sumaImportesNotas, so the main loop falls back to computed amounts instead of
                // throwing.
                if (generaRecibo && sumaImportesNotas > 0)
                {
                    for (int idxReferencias = 0; idxReferencias < referencias.Count; ++idxReferencias)
                    {
                        // TpoDocRef is cast to CFEType, and the enum name with its first four
                        // characters removed is parsed as the numeric CfeTypes value. A reference
                        // without a type gets null and is excluded by the filter.
                        CfeTypes? tipoRef = referencias[idxReferencias].TpoDocRefSpecified
                            ? (CfeTypes?)int.Parse(((CFEType)referencias[idxReferencias].TpoDocRef).ToString().Substring(4))
                            : null;

                        // Only references that are not global, point to account-statement types
                        // that are not credit notes, and carry both serie and number are
                        // considered. NroCFERef is parsed with int.Parse.
                        if ((!referencias[idxReferencias].IndGlobalSpecified ||
                            referencias[idxReferencias].IndGlobal != ReferenciaReferenciaIndGlobal.ReferenciaGlobal) &&
                            tipoRef != null &&
                            XmlUtils.EsTipoEstadoCuenta((CfeTypes)tipoRef) &&
                            !XmlUtils.EsNotaCredito((CfeTypes)tipoRef) &&
                            !String.IsNullOrEmpty(referencias[idxReferencias].Serie) &&
                            !String.IsNullOrEmpty(referencias[idxReferencias].NroCFERef))
                        {
                            // The document is found by company, type, serie and number. Its
                            // receptor is loaded separately because the client match below needs
                            // it.
                            CfeEmitido cfeCobranzaEmitido = dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(descriptor, cfeCobranza.IdEmpresa, (CfeTypes)tipoRef, referencias[idxReferencias].Serie, int.Parse(referencias[idxReferencias].NroCFERef), false, false, false);
                            if (cfeCobranzaEmitido != null)
                                cfeCobranzaEmitido.Receptor = dalServices.GetCfeEmitidoReceptor(descriptor, cfeCobranzaEmitido.Id);

                            // A document counts only if it is not itself a collection, is not
                            // cancelled, and was issued to this client's document type and number.
                            // Any other document is skipped without error.
                            if (cfeCobranzaEmitido != null && cfeCobranzaEmitido.Cobranza != true &&
                                cfeCobranzaEmitido.Anulado == false &&
                                cfeCobranzaEmitido.Receptor?.TipoDocRecep == cliente.TipoDocumento && cfeCobranzaEmitido.Receptor?.DocRecep == cliente.NroDocumento)
                            {
                                // Documents dated after fechaInicialSaldos use their stored saldo.
                                // Older ones use a saldo generated from related movements.
                                if (cfeCobranzaEmitido.FechaComprobante > fechaInicialSaldos)
                                {
                                    Tuple<bool?, decimal?> saldoComprobante = dalServices.GetSaldo(descriptor, cfeCobranzaEmitido.Id, TipoReferencia.Ninguna);
                                    // For cash documents, or when the first saldo value is true,
                                    // the code looks for an unnumbered, unlinked, non-cancelled
                                    // receipt already applied to the document. Only the first
                                    // match is used.
                                    if (cfeCobranzaEmitido.FormaPago == FormaPago.Contado || (saldoComprobante != null && (bool)saldoComprobante.Item1))
                                    {
                                        //Busco recibos relacionados
                                        List<MovimientoPorComprobante> recibosRelacionados = dalServices.GetMovimientosPorComprobante(descriptor, cfeCobranzaEmitido.Id, 0, true);

                                        if (recibosRelacionados != null)
                                        {
                                            foreach (MovimientoPorComprobante movimientoRecibo in recibosRelacionados)
                                            {
                                                // Each related movement's IdReferencia is loaded as
                                                // a receipt before its TipoReferencia is checked.
                                                Recibo reciboCorregidoLoc = dalServices.GetRecibo(descriptor, (int)movimientoRecibo.IdReferencia);
                                                if (movimientoRecibo.TipoReferencia == TipoReferencia.Recibo && reciboCorregidoLoc.Numero == 0 && reciboCorregidoLoc.IdCfeCobranza == null &&
                                                    (reciboCorregidoLoc.Anulado == false || reciboCorregidoLoc.Anulado == null))
                                                {
                                                    // Lowering the second saldo value by that receipt's
                                                    // amount raises the amount computed below by the
                                                    // same figure. Example: total 1000, saldo 400 and an
                                                    // unnumbered receipt of 150 give 250, so 750 becomes
                                                    // payable.
                                                    saldoComprobante = new Tuple<bool?, decimal?>(false, (saldoComprobante == null ? (decimal?)0 : saldoComprobante.Item2 - movimientoRecibo.Monto));
                                                    break;
                                                }

                                            }
                                        }
                                    }

                                    // montoImpuesto is the document total minus the second saldo
                                    // value, or the whole total when there is no saldo. Example:
                                    // total 1000 and saldo 400 give 600, so a note amount of 700
                                    // triggers the warning.
                                    decimal montoImpuesto = (decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobante == null ? (decimal)0 : saldoComprobante.Item2.Value);

                                    // Once an earlier reference has zeroed the sum, later
                                    // documents in this branch skip the comparison.
                                    if (sumaImportesNotas > 0) {

                                        //Recorro las cobranzas en busca de la que haga referencia al cfe
                                        Cobranza cobranzaAux = cobranzasNotas.Find(c => c.NroLinRef == referencias[idxReferencias].NroLinRef);

                                        if (cobranzaAux != null && cobranzaAux.Importe > montoImpuesto) {
                                            // Clearing generaRecibo also keeps the credit-note
                                            // block at the end from replacing the references.
                                            generaRecibo = false;
                                            sumaImportesNotas = 0;
                                            Logger.Warn($"El monto de la cobranza ({cobranzaAux.Importe}) es mayor que el monto a pagar del cfe {cfeCobranzaEmitido.Serie}{cfeCobranzaEmitido.Numero} ({montoImpuesto})");
                                        }

                                    }


                                }
                                else
                                {
                                    #region Facturas del estado de cuenta de la empresa
                                    // The same comparison applies to documents dated on or before
                                    // fechaInicialSaldos. This branch does not check
                                    // sumaImportesNotas, so it still compares after the sum was
                                    // zeroed.
                                    Tuple<bool?, decimal?> saldoComprobanteFAux = dalServices.GenerateSaldoFromMovimientosRelacionados(descriptor, cfeCobranzaEmitido, TipoReferencia.Ninguna, false);
                                    // The note amount is matched to the reference by NroLinRef.
                                    Cobranza cob = cobranzasNotas.Find(c => c.NroLinRef == referencias[idxReferencias].NroLinRef);

                                    if (cob.Importe > ((decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobanteFAux == null ? (decimal)0 : (decimal)saldoComprobanteFAux.Item2)))
                                    {
                                        generaRecibo = false;
                                        sumaImportesNotas = 0;
                                        Logger.Warn($"El monto de la cobranza ({cob.Importe}) es mayor que el monto a pagar del cfe {cfeCobranzaEmitido.Serie}{cfeCobranzaEmitido.Numero} ({(decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobanteFAux == null ? (decimal)0 : (decimal)saldoComprobanteFAux.Item2)})");
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                }

                // montoPendiente is the part of the collection not yet assigned, and each movement
                // created for a document after fechaInicialSaldos reduces it. montoCobrado pools
                // the amounts of older documents and is applied after the loop. A negative total
                // switches each calculation to its negative variant.
                decimal montoPendiente = (decimal)cfeCobranza.MontoTotalAPagar;
                bool esCobranzaNegativa = montoPendiente < 0;
                decimal montoCobrado = 0;
                // Count is read on every iteration, so references appended from another CFE's XML
                // further down are processed in this same loop.
                for (int idxReferencia = 0; idxReferencia < referencias.Count; ++idxReferencia)
                {
                    ReferenciaReferencia referencia = referencias[idxReferencia];
                    CfeTypes? tipoRef = referencia.TpoDocRefSpecified
                       ? (CfeTypes?)int.Parse(((CFEType)referencia.TpoDocRef).ToString().Substring(4))
                       : null;

                    if ((!referencia.IndGlobalSpecified ||
                        referencia.IndGlobal != ReferenciaReferenciaIndGlobal.ReferenciaGlobal) &&
                        tipoRef != null &&
                        XmlUtils.EsTipoEstadoCuenta((CfeTypes)tipoRef) &&
                        !XmlUtils.EsNotaCredito((CfeTypes)tipoRef) &&
                        !String.IsNullOrEmpty(referencia.Serie) &&
                        !String.IsNullOrEmpty(referencia.NroCFERef))
                    {
                        // This is the same lookup as in the pre-check. Here a document in another
                        // currency is handled before the client match.
                        CfeEmitido cfeCobranzaEmitido = dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(descriptor, cfeCobranza.IdEmpresa, (CfeTypes)tipoRef, referencia.Serie, int.Parse(referencia.NroCFERef), false, false, false);

                        // A document in another currency is still linked, through a zero-amount
                        // movement, and leaves montoPendiente unchanged.
                        if (cfeCobranzaEmitido != null && cfeCobranzaEmitido.TipoMoneda != cfeCobranza.TipoMoneda)
                        {
                            //Contemplando el caso de que el comprobante fiscal tenga varias referencias a comprobantes de distintas monedas.
                            MovimientoPorComprobante movimientoRef = new MovimientoPorComprobante();
                            // In this movement, IdReferencia holds the collection CFE's Id rather
                            // than a receipt Id.
                            movimientoRef.IdReferencia = cfeCobranza.Id;
                            movimientoRef.TipoReferencia = TipoReferencia.Recibo;
                            movimientoRef.IdComprobante = cfeCobranzaEmitido.Id;
                            movimientoRef.TipoReferenciado = TipoReferencia.Ninguna;
                            movimientoRef.Monto = 0;

                            if (recibo.Referencias == null)
                            {
                                recibo.Referencias = new List<MovimientoPorComprobante>();
                            }
                            recibo.Referencias.Add(movimientoRef);
                        }
                        else if (cfeCobranzaEmitido != null && (decimal)cfeCobranza.MontoTotalAPagar < 0 && cfeCobranzaEmitido.Cobranza == true)
                        {
                            CfeEmitido cfeFacturado = CfeEmitido.Get(cfeCobranzaEmitido.Id, false, true, false, false);
                            XmlSerializer serializer = new XmlSerializer(typeof(CFE));
                            CFE xmlFacturado = Deserializar(cfeFacturado.Xml, serializer);
                            e = xmlFacturado.Item as CFEDefTypeEFact;
                            if (e != null && e.Referencia != null)
                                referencias.AddRange(e.Referencia);
                            else
                            {
                                CFEDefTypeETck t = xmlFacturado.Item as CFEDefTypeETck;
                                if (t != null && t.Referencia != null)
                                    referencias.AddRange(t.Referencia);
                            }

                            // If no receipt was built from that collection, the description and
                            // IdCorreccion stay unset, and nothing is linked after saving.
                            reciboCorregido = dalServices.GetReciboByIdCfeCobranza(descriptor, cfeFacturado.Id);
                            if (reciboCorregido != null)
                            {
                                recibo.Descripcion = "Corrección de Recibo " + reciboCorregido.SerieCob + "-" + reciboCorregido.NumeroCob;
                                recibo.IdCorreccion = reciboCorregido.Id;
                            }
                        }
                        else
                        {
                            // The receptor is loaded here, after the currency and correction
                            // branches, because only this branch compares it with the client.
                            if (cfeCobranzaEmitido != null)
                                cfeCobranzaEmitido.Receptor = dalServices.GetCfeEmitidoReceptor(descriptor, cfeCobranzaEmitido.Id);

                            if (cfeCobranzaEmitido != null &&
                                cfeCobranzaEmitido.Cobranza != true &&
                                cfeCobranzaEmitido.Anulado == false &&
                                cfeCobranzaEmitido.Receptor?.TipoDocRecep == cliente.TipoDocumento && cfeCobranzaEmitido.Receptor?.DocRecep == cliente.NroDocumento)
                            {
                                if (cfeCobranzaEmitido.FechaComprobante > fechaInicialSaldos)
                                {
                                    Tuple<bool?, decimal?> saldoComprobante = dalServices.GetSaldo(descriptor, cfeCobranzaEmitido.Id, TipoReferencia.Ninguna);

                                    MovimientoPorComprobante movimiento = null;
                                    Recibo reciboSinNumero = null;
                                    // The search for an unnumbered receipt is skipped for negative
                                    // collections.
                                    if (!esCobranzaNegativa && (cfeCobranzaEmitido.FormaPago == FormaPago.Contado || (saldoComprobante != null && (bool)saldoComprobante.Item1)))
                                    {
                                        List<MovimientoPorComprobante> recibosRelacionados = dalServices.GetMovimientosPorComprobante(descriptor, cfeCobranzaEmitido.Id, 0, true);

                                        if (recibosRelacionados != null)
                                        {
                                            foreach (MovimientoPorComprobante movimientoRecibo in recibosRelacionados)
                                            {
                                                Recibo reciboCorregidoLoc = dalServices.GetRecibo(descriptor, (int)movimientoRecibo.IdReferencia);
                                                if (movimientoRecibo.TipoReferencia == TipoReferencia.Recibo && reciboCorregidoLoc.Numero == 0 && reciboCorregidoLoc.IdCfeCobranza == null &&
                                                    (reciboCorregidoLoc.Anulado == false || reciboCorregidoLoc.Anulado == null))
                                                {
                                                    saldoComprobante = new Tuple<bool?, decimal?>(false, (saldoComprobante == null ? (decimal?)0 : saldoComprobante.Item2 - movimientoRecibo.Monto));
                                                    // The matched movement and receipt are kept so they
                                                    // can be reduced by the amount assigned to this
                                                    // receipt.
                                                    movimiento = movimientoRecibo;
                                                    reciboSinNumero = reciboCorregidoLoc;
                                                    break;
                                                }

                                            }
                                        }
                                    }

                                    MovimientoPorComprobante movimientoRef = null;
                                    if (!esCobranzaNegativa)
                                    {
                                        // For a positive collection, the amount is the smaller of
                                        // what is pending and what is left on the document.
                                        // Example: pending 500 with 600 left gives 500; pending
                                        // 800 gives 600 and leaves 200 pending for later
                                        // references.
                                        decimal montoImpuesto = (decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobante == null ? (decimal)0 : saldoComprobante.Item2.Value);
                                        decimal montoCalculado = montoPendiente > montoImpuesto ? montoImpuesto : montoPendiente;
                                        // When note amounts are in use, the one whose NroLinRef
                                        // matches this reference replaces the computed amount. A
                                        // missing or too large note amount throws here, since the
                                        // pre-check did not zero the sum.
                                        if (sumaImportesNotas > 0)
                                        {
                                            //Recorro las cobranzas en busca de la que haga referencia al cfe
                                            Cobranza cobranzaAux = cobranzasNotas.Find(c => c.NroLinRef == referencias[idxReferencia].NroLinRef);
                                            if (cobranzaAux == null)
                                            {
                                                throw new CfeMessageException(CfeExceptionCode.TransactionError, "Falta referencia " + referencia.NroLinRef + " con tipo de CFE y serie");
                                            }

                                            if (cobranzaAux.Importe > montoImpuesto)
                                            {
                                                throw new CfeMessageException(CfeExceptionCode.TransactionError, $"El monto de la cobranza({cobranzaAux.Importe}) es mayor que el monto a pagar del cfe {cfeCobranzaEmitido.Serie}{ cfeCobranzaEmitido.Numero} ({montoImpuesto}).");
                                            }
                                            montoCalculado = cobranzaAux.Importe;
                                        }
                                        movimientoRef = new MovimientoPorComprobante { Monto = montoCalculado, TipoReferenciado = TipoReferencia.Ninguna, TipoReferencia = TipoReferencia.Recibo, IdComprobante = cfeCobranzaEmitido.Id };
                                    }
                                    else
                                    {
                                        // For a negative collection, the amount is the pending
                                        // amount with its size capped at the second saldo value.
                                        // Example: pending -300 with saldo 200 gives -200; pending
                                        // -150 gives -150.
                                        decimal montoCalculado = montoPendiente * -1;
                                        montoCalculado = montoCalculado > (decimal)saldoComprobante.Item2 ? ((decimal)saldoComprobante.Item2) * -1 : montoPendiente;
                                        movimientoRef = new MovimientoPorComprobante { Monto = montoCalculado, TipoReferenciado = TipoReferencia.Ninguna, TipoReferencia = TipoReferencia.Recibo, IdComprobante = cfeCobranzaEmitido.Id };
                                    }
                                    // One subtraction serves both signs: 500 - 500 leaves 0, and
                                    // -300 - (-200) leaves -100.
                                    montoPendiente -= movimientoRef.Monto;

                                    if (recibo.Referencias == null)
                                    {
                                        recibo.Referencias = new List<MovimientoPorComprobante>();
                                    }
                                    recibo.Referencias.Add(movimientoRef);

                                    // When an unnumbered receipt was found, its amount, its
                                    // movement on the document, the document's saldo and the
                                    // client's balance are each reduced by the amount assigned
                                    // here. These updates run during the loop, before later
                                    // references are checked and before SaveRecibo.
                                    if (movimiento != null)
                                    {
                                        reciboSinNumero.Monto -= movimientoRef.Monto;
                                        dalServices.UpdateRecibo(descriptor, reciboSinNumero);

                                        movimiento.Monto -= movimientoRef.Monto;
                                        dalServices.UpdateMovimientoPorComprobante(descriptor, movimiento);

                                        // The saldo is written as false with the document total
                                        // minus this amount, for example 1000 - 600 = 400, rather
                                        // than adjusted from its previous value.
                                        dalServices.UpdateSaldo(descriptor, cfeCobranzaEmitido.Id, false, (decimal)cfeCobranzaEmitido.MontoTotalAPagar - movimientoRef.Monto, TipoReferencia.Ninguna);

                                        // The client balance change uses the unnumbered receipt's
                                        // client, company, currency and date, not those of the
                                        // collection.
                                        dalServices.UpdateBalanceCuentaCliente(descriptor, reciboSinNumero.IdCliente, reciboSinNumero.IdEmpresa, reciboSinNumero.Moneda, 0, -movimientoRef.Monto, reciboSinNumero.Fecha);
                                    }
                                }
                                else
                                {
                                    // Documents dated on or before fechaInicialSaldos get no
                                    // movement of their own. Their remaining amount, or their note
                                    // amount, only goes into montoCobrado, and montoPendiente is
                                    // not reduced.
                                    Tuple<bool?, decimal?> saldoComprobante = dalServices.GenerateSaldoFromMovimientosRelacionados(descriptor, cfeCobranzaEmitido, TipoReferencia.Ninguna, false);
                                    if (!esCobranzaNegativa)
                                    {
                                        if (sumaImportesNotas > 0)
                                        {
                                            //Recorro las cobranzas en busca de la que haga referencia al cfe
                                            Cobranza cobranzaAux = cobranzasNotas.Find(c => c.NroLinRef == referencias[idxReferencia].NroLinRef);
                                            // Example: total 1000 with a generated saldo of 700
                                            // leaves 300. A note amount of 350 throws, and one of
                                            // 250 adds 250 to montoCobrado.
                                            if (cobranzaAux.Importe > (decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobante == null ? (decimal)0 : (decimal)saldoComprobante.Item2))
                                                throw new CfeMessageException(CfeExceptionCode.TransactionError, $"El monto de la cobranza({cobranzaAux.Importe}) es mayor que el monto a pagar del cfe {cfeCobranzaEmitido.Serie}{ cfeCobranzaEmitido.Numero} ({(decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobante == null ? (decimal)0 : (decimal)saldoComprobante.Item2)}).");
                                            montoCobrado += cobranzaAux.Importe;
                                        }
                                        else
                                            montoCobrado += ((decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobante == null ? (decimal)0 : (decimal)saldoComprobante.Item2));
                                    }
                                    else {

                                        // For a negative collection the remaining amount is
                                        // subtracted, so montoCobrado goes negative.
                                        montoCobrado -= ((decimal)cfeCobranzaEmitido.MontoTotalAPagar - (saldoComprobante == null ? (decimal)0 : (decimal)saldoComprobante.Item2));
                                    }
                                }
                            }
                        }
                    }
                }

                // The pooled amount is used only when it and the pending amount have the same
                // sign. If later-dated references already used up the pending amount, the older
                // documents' amounts are not recorded.
                if (montoPendiente > 0 && montoCobrado > 0) //Cobranza de CFE Crédito
                {
                    // The pooled amount is capped at what is pending. Example: pending 300 and
                    // pooled 450 give 300.
                    montoCobrado = montoCobrado > montoPendiente ? montoPendiente : montoCobrado; //Cobranza positiva

                    // Only the client's movements in the collection currency on fechaInicialSaldos
                    // are fetched. If the call returns null, nothing from the pooled amount
                    // reaches the receipt.
                    List<MovimientoCuentaCliente> movimientos = dalServices.GetMovimientosCliente(descriptor, cliente.Id, cfeCobranza.TipoMoneda, fechaInicialSaldos, fechaInicialSaldos);

                    decimal montoRestante = montoCobrado;
                    if (movimientos != null)
                    {
                        foreach (MovimientoCuentaCliente movimiento in movimientos)
                        {
                            Tuple<bool?, decimal?> saldoFactura = dalServices.GetSaldo(descriptor, movimiento.Id, TipoReferencia.MovimientoCuentaCliente);
                            // Each movement absorbs its debit minus its second saldo value, with
                            // missing values counted as zero. Example: 300 collected against open
                            // amounts of 120 and 100 leaves 80.
                            decimal montoFactura = movimiento.MontoDebe.GetValueOrDefault() - (saldoFactura?.Item2).GetValueOrDefault();  //Es el monto sobrante de la factura
                            montoRestante = montoRestante - montoFactura;

                            if (montoRestante <= 0)
                            {
                                break;
                            }

                        }

                        // The leftover, 80 in the example, gets its own account movement on
                        // fechaInicialSaldos so the period's statement shows the whole collection.
                        if (montoRestante > 0) {
                            //Inserto movimiento MovimientoCuentaCliente para que el detalle de la cobranza me quede bien en el estado de cuenta del período
                            //Esto es necesario en este caso porque no tengo una factura para liquidar el monto de la cobranza
                            MovimientoCuentaCliente movimientoAux = new MovimientoCuentaCliente
                            {
                                Anulado = false,
                                Descripcion = "Cobranza de Contado " + cfeCobranza.Serie + "-" + cfeCobranza.Numero,
                                Fecha = fechaInicialSaldos,
                                IdCliente = cliente.Id,
                                IdEmpresa = cliente.IdEmpresa,
                                Moneda = cfeCobranza.TipoMoneda,
                                MontoDebe = montoRestante,
                                MontoHaber = 0

                            };

                            int idMovimiento= InsertMovimientoCuentaCliente(movimientoAux, descriptor);

                        }

                        // The pooled amount is linked as a single movement of type
                        // MovimientoCuentaCliente with no document id, whether or not a leftover
                        // movement was inserted.
                        MovimientoPorComprobante movRefAux = new MovimientoPorComprobante
                        {
                            Monto = montoCobrado,
                            TipoReferenciado = TipoReferencia.MovimientoCuentaCliente,
                            TipoReferencia = TipoReferencia.Recibo
                        };

                        if (recibo.Referencias == null)
                        {
                            recibo.Referencias = new List<MovimientoPorComprobante>();
                        }
                        recibo.Referencias.Add(movRefAux);


                    }
                }
                else if (montoPendiente < 0 && montoCobrado < 0) //Cobranza de CFE Crédito
                {
                    // For negative amounts the larger value has the smaller size. Example: pooled
                    // -500 and pending -300 give -300.
                    montoCobrado = montoCobrado < montoPendiente ? montoPendiente : montoCobrado; //Cobranza negativa

                    List<MovimientoCuentaCliente> movimientos = dalServices.GetMovimientosCliente(descriptor, cliente.Id, cfeCobranza.TipoMoneda, fechaInicialSaldos, fechaInicialSaldos);

                    decimal montoRestante = montoCobrado;
                    if (movimientos != null)
                    {
                        foreach (MovimientoCuentaCliente movimiento in movimientos)
                        {

                            Tuple<bool?, decimal?> saldoFactura = dalServices.GetSaldo(descriptor, movimiento.Id, TipoReferencia.MovimientoCuentaCliente);

                            // Each movement's second saldo value is added until the remainder
                            // reaches zero. Example: -300 with saldo values 100 and 150 leaves
                            // -50.
                            montoRestante = montoRestante + (saldoFactura?.Item2).GetValueOrDefault();

                            if (montoRestante >= 0)
                            {
                                break;
                            }

                        }

                        // The negative leftover is inserted with MontoDebe and MontoSaldado both
                        // set to it, whereas the positive case leaves MontoSaldado unset.
                        if (montoRestante < 0)
                        {
                            //Inserto movimiento MovimientoCuentaCliente para que el detalle de la cobranza me quede bien en el estado de cuenta del período
                            //Esto es necesario en este caso porque no tengo una factura para liquidar el monto de la cobranza
                            MovimientoCuentaCliente movimientoAux = new MovimientoCuentaCliente
                            {
                                Anulado = false,
                                Descripcion = "Cobranza de Contado " + cfeCobranza.Serie + "-" + cfeCobranza.Numero,
                                Fecha = fechaInicialSaldos,
                                IdCliente = cliente.Id,
                                IdEmpresa = cliente.IdEmpresa,
                                Moneda = cfeCobranza.TipoMoneda,
                                MontoDebe = montoRestante,
                                MontoSaldado = montoRestante,
                                MontoHaber = 0
                            };

                            int idMovimiento = InsertMovimientoCuentaCliente(movimientoAux, descriptor);

                        }

                        MovimientoPorComprobante movRefAux = new MovimientoPorComprobante
                        {
                            Monto = montoCobrado,
                            TipoReferenciado = TipoReferencia.MovimientoCuentaCliente,
                            TipoReferencia = TipoReferencia.Recibo
                        };

                        if (recibo.Referencias == null)
                        {
                            recibo.Referencias = new List<MovimientoPorComprobante>();
                        }
                        recibo.Referencias.Add(movRefAux);


                    }
                }


                // This block applies to a negative collection flagged as cobranza whose note
                // amounts survived the pre-check. It replaces the references built above with one
                // movement per note, each pointing at the credit note named by that note's type,
                // serie and number.
                if (generaRecibo && cobranzasNotas != null && cobranzasNotas.Count > 0 && cfeCobranza.MontoTotalAPagar < 0 && (bool)cfeCobranza.Cobranza)
                {
                    // The earlier references are kept so the catch below can restore them.
                    List<MovimientoPorComprobante> referenciasBackup = recibo.Referencias;
                    try
                    {
                        recibo.Referencias = new List<MovimientoPorComprobante>();
                        foreach (Cobranza c in cobranzasNotas)
                        {
                            // Each note must name its CFE fully. A missing part throws before any
                            // lookup.
                            if (c.TipoCfe == null || c.Numero == null || string.IsNullOrEmpty(c.Serie))
                            {
                                throw new CfeMessageException(CfeExceptionCode.TransactionError, "Falta referencia con tipo de CFE y serie");
                            }

                            // This lookup goes through CfeEmitido directly rather than
                            // dalServices.
                            CfeEmitido cfeNC = CfeEmitido.GetByEmpresaTipoSerieYNumero(
                                                        (int)cfeCobranza.IdEmpresa,
                                                        (CfeTypes)c.TipoCfe,
                                                        c.Serie,
                                                        (int)c.Numero,
                                                        false,
                                                        false,
                                                        false);

                            if (cfeNC == null)
                                throw new CfeMessageException(CfeExceptionCode.TransactionError,
                                                              string.Format("No existe Nota de Crédito asociada a la cobranza del CFE {0}", c.TipoCfe) +
                                                              string.Format(", serie {0} nro {1}.", c.Serie, c.Numero));

                            Tuple<bool?, decimal?> saldoComprobante = dalServices.GetSaldo(descriptor, cfeNC.Id, TipoReferencia.Ninguna);

                            // The note amount is negated before it is compared with the credit
                            // note's saldo. Example: an amount of -200 against a saldo of 150 is
                            // rejected, while -100 passes. A missing saldo is rejected as well.
                            if (saldoComprobante == null || saldoComprobante.Item2 == null || c.Importe * -1 > saldoComprobante.Item2)
                                throw new CfeMessageException(CfeExceptionCode.TransactionError,
                                                              "El monto de la nota de crédito es mayor que el saldo de la misma " +
                                                              string.Format("con importe {0} ", c.Importe) +
                                                              string.Format("y referencia a cfe tipo = {0}, serie= {1}, nro= {2}.",
                                                                            c.TipoCfe, c.Serie, c.Numero));

                            // The movement keeps the note amount with its sign, so negative notes
                            // give negative movements.
                            recibo.Referencias.Add(new MovimientoPorComprobante
                            {
                                Monto = c.Importe,
                                TipoReferenciado = TipoReferencia.Ninguna,
                                TipoReferencia = TipoReferencia.Recibo,
                                IdComprobante = cfeNC.Id
                            });

                        }
                    }
                    catch (CfeMessageException ex)
                    {
                        // Only an exception whose message contains this phrase restores the
                        // earlier references and logs the message from its seventh character
                        // onward. Any other exception propagates, leaving the earlier writes in
                        // this method as they were.
                        if (ex.Message.Contains("El monto de la cobranza es mayor que el monto a pagar del cfe"))
                        {
                            recibo.Referencias = referenciasBackup;
                            Logger.Warn(ex.Message.Substring(6));
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }




            // Payment methods are processed on both paths, including when a <#CFE block supplied
            // the receipt data.
            if (mediosPago != null)
            {
                List<MedioPagoRecibo> mp = dalServices.GetMediosPago(descriptor, cliente.IdEmpresa);

                foreach (MediosPagoMedioPago m in mediosPago)
                {
                    //Nombre:Descripcion
                    string[] aMedioPago = m.GlosaMP.Split(new char[] { ':' });
                    // GlosaMP is split on ':' into name and description. Text after a second ':'
                    // is dropped, and a glosa with no ':' gets a null description. Example:
                    // "Cheque:Diferido" gives name Cheque and description Diferido.
                    string nombre = aMedioPago[0];
                    string descr = aMedioPago.Length > 1 ? aMedioPago[1] : null;

                    MedioPagoRecibo medioPago = new MedioPagoRecibo { Nombre = nombre, Descripcion = descr, IdEmpresa = cfeCobranza.IdEmpresa, Monto = m.ValorPago };

                    // A company payment method is reused only when its name, description and
                    // amount all match, so a different amount inserts a new row. mp is read once
                    // before the loop, so two identical entries in the same CFE are both inserted.
                    MedioPagoRecibo existente = mp.Find(mprec => mprec.Nombre == medioPago.Nombre && mprec.Descripcion == medioPago.Descripcion && mprec.Monto == medioPago.Monto);
                    if (existente != null)
                    {
                        // Reusing the existing Id lets the receipt point at the stored row instead
                        // of a duplicate.
                        medioPago.Id = existente.Id;
                    }
                    else
                    {
                        dalServices.InsertMedioPago(descriptor, medioPago);
                    }

                    // MediosPago is created lazily, so a CFE without payment methods leaves it
                    // null.
                    if (recibo.MediosPago == null)
                    {
                        recibo.MediosPago = new List<MedioPagoRecibo>();
                    }

                    recibo.MediosPago.Add(medioPago);

                }
            }

            // The correction link is written after SaveRecibo and uses the Id the new receipt has
            // at that point, so the corrected receipt's IdCorregido points at the new receipt.
            SaveRecibo(descriptor, recibo);
            if (((int?)recibo.IdCorreccion != null))
            {
                reciboCorregido.IdCorregido = recibo.Id;
                dalServices.UpdateRecibo(descriptor, reciboCorregido);
            }

            return recibo;
        }
    }

}
