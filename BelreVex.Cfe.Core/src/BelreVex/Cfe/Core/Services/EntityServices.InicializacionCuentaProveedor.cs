/*
 * Opens a supplier current account for one client in one currency, all inside a single transaction
 * descriptor. It first checks that the document number is unique and that no opening balance
 * exists yet. It then records the opening-balance movement and balance row, the paid state of each
 * pending received CFE and CFNE, the given receipts, withholdings and credit notes, receipts for
 * later documents, credit-balance adjustments and receipts for PagoUR documents. It then
 * regenerates the recalculation dates. It commits only a transaction it opened itself, and
 * afterwards writes an audit-log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common.Services;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Resources;
using Reports;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Each notasCredito key is a comprobante id, and each tuple in its list is (note id,
        /// amount, reference type). saldoAFavorNotas tuples use the same layout. A positive
        /// saldoInicial is booked as haber and a zero or negative one as debe. When esEmision is
        /// false, documents paid with FormaPago.PagoUR are left out of the pending-document checks.
        /// </summary>
        public void InicializarEstadoCuentaProveedor(Cliente entity, List<long> idsComprobantesPendientes,
            List<long> idsCfnePendientes, string moneda, Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito,
            List<ReciboProveedor> recibos, List<ResguardoEmitido> resguardos, DateTime fechaSaldoInicial, Decimal saldoInicial,
            decimal saldoInicialNotasAsociadas, List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas,
            ITransactionDescriptor td = null, bool esEmision = false)
        {
            // Records whether this call owns the transaction, so that only a transaction created
            // here is committed and disposed here.
            bool hasLocalTransaction = false;
            if (td == null)
            {
                hasLocalTransaction = true;
                td = dalServices.GetTransactionDescriptor(true);
            }

            // Inicializo el estado de cuenta del cliente
            try
            {
                // Verificar que no haya varios clientes con el mismo número de documento
                ClientesFilter f = new ClientesFilter { NroDocumento = entity.NroDocumento, TipoDocumento = entity.TipoDocumento, IdEmpresa = entity.IdEmpresa };
                // The filter may return more than the exact match, so the loop below re-checks
                // both document type and number.
                List<Cliente> clientes = dalServices.BuscarClientes(td, f, false, false);
                // Throws on the second exact match. For example, if three clients come back and
                // two match type and number exactly, i goes from 1 to 2 on the first match and the
                // second match throws.
                if (clientes.Count > 1)
                {
                    int i = 1;
                    foreach (Cliente cliente in clientes)
                        if (cliente.TipoDocumento == entity.TipoDocumento && cliente.NroDocumento == entity.NroDocumento)
                        {
                            if (i > 1)
                                throw new ApplicationException(Resources.IdClienteDuplicado);

                            i++;
                        }
                }

                // Verifica que la empresa no tenga seteado una fecha Saldo Inicial
                DateTime? fechaInicial = dalServices.GetFechaBalanceInicialProveedor(td, entity.Id, moneda);
                // Any existing opening-balance date for this supplier and currency blocks a second
                // initialization.
                if (fechaInicial != null)
                    throw new ApplicationException(Resources.EmpresaTieneSaldoInicialInicializado);

                // The flag is set and the client persisted only when the flag is not already true.
                if (entity.LlevaCuentaCorrienteProveedor != true)
                {
                    entity.LlevaCuentaCorrienteProveedor = true;
                    dalServices.UpdateCliente(td, entity);
                }

                MovimientoCuentaProveedor movimiento = new MovimientoCuentaProveedor();
                movimiento.IdEmpresa = entity.IdEmpresa;
                movimiento.Descripcion = "Saldo Inicial";
                movimiento.Fecha = fechaSaldoInicial;
                movimiento.IdProveedor = entity.Id;
                movimiento.Moneda = moneda;
                // Sign convention: 250 gives MontoHaber 250, and -500 gives MontoDebe 500. Zero
                // goes to the debe branch as 0.
                if (saldoInicial > 0)
                    movimiento.MontoHaber = saldoInicial;
                else
                    movimiento.MontoDebe = -saldoInicial;

                // Later steps link rows to movimiento.Id, so this insert has to run before them.
                InsertMovimientoCuentaProveedor(movimiento, td);

                // Uses the same debe/haber split as the movement: 250 gives (0, 250) and -500
                // gives (500, 0).
                dalServices.InsertBalanceCuentaProveedor(td, entity.Id, entity.IdEmpresa, moneda, saldoInicial > 0 ? 0 : -saldoInicial, saldoInicial > 0 ? saldoInicial : 0, fechaSaldoInicial);


                // A negative opening balance is a credit in the client's favor. It gets a
                // self-referencing link row carrying MontoSaldoAFavor and is added to the
                // supplier's running credit balance.
                if (saldoInicial < 0)
                {
                    MovimientoPorComprobanteProv movimientoPorComprobanteProv = new MovimientoPorComprobanteProv
                    {
                        IdComprobante = movimiento.Id,
                        IdReferencia = movimiento.Id,
                        Monto = 0,
                        MontoSaldoAFavor = -saldoInicial,
                        TipoReferencia = TipoReferencia.Movimiento,
                        TipoReferenciado = TipoReferencia.SaldoACuentaProveedor
                    };
                    dalServices.InsertMovimientoPorComprobanteProv(td, movimientoPorComprobanteProv);

                    // This lookup is by supplier and currency and does not take td. If no row is
                    // found, a new one holds the credit. Otherwise the credit is added, so an
                    // existing 100 plus an opening balance of -500 becomes 600.
                    SaldoACuentaProveedor saldoACuentaProveedor = SaldoACuentaProveedor.Get(entity.Id, moneda);
                    if (saldoACuentaProveedor == null)
                    {
                        saldoACuentaProveedor = new SaldoACuentaProveedor();
                        saldoACuentaProveedor.IdProveedor = entity.Id;
                        saldoACuentaProveedor.Moneda = moneda;
                        saldoACuentaProveedor.Saldo = -saldoInicial;
                        dalServices.InsertSaldoACuentaProveedor(td, saldoACuentaProveedor, entity.IdEmpresa);
                    }
                    else
                    {
                        saldoACuentaProveedor.Saldo += -saldoInicial;
                        dalServices.UpdateSaldoACuentaProveedor(td, saldoACuentaProveedor, entity.IdEmpresa);
                    }
                }

                // Credit-note amounts tied to the opening balance may not exceed a positive
                // opening balance. For example, with saldoInicial 1000, notes of 1200 throw, while
                // notes of exactly 1000 mark the movement settled below.
                decimal saldoTemp = saldoInicialNotasAsociadas;
                if (saldoTemp > 0 && saldoTemp > saldoInicial)
                    throw new ApplicationException(Resources.Inicializacion_NC_AsociacionInvalida);

                // The boolean is true only when the associated amount equals the opening balance
                // exactly.
                dalServices.UpdateSaldoProv(td, movimiento.Id, saldoTemp == saldoInicial, saldoTemp, TipoReferencia.Movimiento);


                // Registro todos los saldos de los cfe's involucrados
                List<CfeRecibido> cfesRecibidos = dalServices.GetCfeRecibidosById(td, idsComprobantesPendientes);
                // Each pending CFE must be dated strictly after the opening date and be in the
                // account currency. Its non-voided payments are then summed and stored as its paid
                // amount.
                if (cfesRecibidos != null && cfesRecibidos.Count > 0)
                {
                    List<CfeRecibido> cfesAPagoUrDespuesEmision = new List<CfeRecibido>();
                    foreach (CfeRecibido cfe in cfesRecibidos)
                    {
                        // PagoUR documents are set aside here and removed from cfesRecibidos after
                        // the loop.
                        if (cfe.FormaPago == FormaPago.PagoUR && !esEmision)
                            cfesAPagoUrDespuesEmision.Add(cfe);
                        else
                        {
                            // A document dated on the opening date itself is also rejected,
                            // because the comparison is <=.
                            if (cfe.FechaComprobante <= fechaSaldoInicial)
                                throw new ApplicationException("El " + cfe.TipoCfe.DescripcionTipoCfe()
                                    + " Serie:" + cfe.Serie + " Número:" + cfe.Numero + " es anterior a la Fecha del Saldo inicial");
                            if (cfe.TipoMoneda != moneda)
                                throw new ApplicationException("El " + cfe.TipoCfe.DescripcionTipoCfe()
                                    + " Serie:" + cfe.Serie + " Número:" + cfe.Numero + " no es en " + moneda);
                            // Only the movements of this document are summed. Receipts marked
                            // Anulado and notes voided by report, by either the report id or the
                            // state, add nothing.
                            decimal montoCobrado = 0;
                            List<MovimientoPorComprobanteProv> movimientosCfe = dalServices.GetMovimientosPorComprobanteProv(td, cfe.Id,
                                (int)TipoReferencia.CfeRecibido, true);
                            if (movimientosCfe != null)
                            {
                                foreach (MovimientoPorComprobanteProv movimientoCfe in movimientosCfe)
                                {
                                    if (movimientoCfe.TipoReferencia == TipoReferencia.ReciboProveedor)
                                    {
                                        // The receipt id is cast to int for this lookup.
                                        ReciboProveedor recibo = dalServices.GetReciboProveedor(td, (int)movimientoCfe.IdReferencia);
                                        if (recibo.Anulado != true)
                                            montoCobrado += movimientoCfe.Monto;
                                    }
                                    else if (movimientoCfe.TipoReferencia == TipoReferencia.CfeRecibido)
                                    {
                                        CfeRecibido nota = dalServices.GetCfeRecibido(td, movimientoCfe.IdReferencia, false, false, false);
                                        if (nota.IdReporteCfeAnulado == null && nota.Estado != EstadoCfeRecibido.AnuladoXReporte)
                                            montoCobrado += movimientoCfe.Monto;
                                    }
                                }
                            }

                            // For example, with a total of 1000, a receipt of 600 and a voided
                            // receipt of 300, the paid amount is 600. That does not throw, and the
                            // document is stored as not fully paid.
                            if (montoCobrado > cfe.MontoTotalAPagar.Value)
                                throw new ApplicationException("Hay un " + cfe.TipoCfe.DescripcionTipoCfe()
                                    + " Serie:" + cfe.Serie + " Número:" + cfe.Numero + " que está cobrado en exceso");

                            // The paid flag is set only when the paid amount equals
                            // MontoTotalAPagar exactly.
                            dalServices.InsertSaldoProv(td, cfe.Id, montoCobrado == cfe.MontoTotalAPagar.Value, montoCobrado, TipoReferencia.CfeRecibido);
                        }
                    }

                    // Removing deferred documents means the "already registered" test in the later
                    // CFE loop does not count them.
                    foreach (CfeRecibido cfe in cfesAPagoUrDespuesEmision)
                        cfesRecibidos.Remove(cfe);
                }

                // This block mirrors the CFE block for CFNE documents. The differences are that
                // FormaPago is checked for a value first, voiding is read from Anulado, and the
                // excess message drops the series label when Serie is empty.
                List<CfneRecibido> cfnes = dalServices.GetCfneRecibidosById(td, idsCfnePendientes);
                if (cfnes != null && cfnes.Count > 0)
                {
                    List<CfneRecibido> cfnesAPagoUrDespuesEmision = new List<CfneRecibido>();
                    foreach (CfneRecibido cfe in cfnes)
                    {

                        // A CFNE with no FormaPago is never deferred.
                        if (cfe.FormaPago.HasValue && cfe.FormaPago.Value == FormaPago.PagoUR && !esEmision)
                            cfnesAPagoUrDespuesEmision.Add(cfe);
                        else
                        {
                            if (cfe.FechaComprobante <= fechaSaldoInicial)
                                throw new ApplicationException("El " + cfe.TipoCfe.DescripcionTipoCfne()
                                    + " Serie:" + cfe.Serie + " Número:" + cfe.Numero + " es anterior a la Fecha del Saldo inicial");
                            if (cfe.TipoMoneda != moneda)
                                throw new ApplicationException("El " + cfe.TipoCfe.DescripcionTipoCfne()
                                    + " Serie:" + cfe.Serie + " Número:" + cfe.Numero + " no es en " + moneda);
                            decimal montoCobrado = 0;
                            List<MovimientoPorComprobanteProv> movimientosCfe = dalServices.GetMovimientosPorComprobanteProv(td, cfe.Id,
                                (int)TipoReferencia.CfneRecibido, true);
                            if (movimientosCfe != null)
                            {
                                foreach (MovimientoPorComprobanteProv movimientoCfe in movimientosCfe)
                                {
                                    if (movimientoCfe.TipoReferencia == TipoReferencia.ReciboProveedor)
                                    {
                                        ReciboProveedor recibo = dalServices.GetReciboProveedor(td, (int)movimientoCfe.IdReferencia);
                                        if (recibo.Anulado != true)
                                            montoCobrado += movimientoCfe.Monto;
                                    }
                                    else if (movimientoCfe.TipoReferencia == TipoReferencia.CfneRecibido)
                                    {
                                        CfneRecibido nota = dalServices.GetCfneRecibido(td, movimientoCfe.IdReferencia, false);
                                        if (!nota.Anulado)
                                            montoCobrado += movimientoCfe.Monto;
                                    }
                                }
                            }

                            if (montoCobrado > cfe.MontoTotalAPagar.Value)
                                throw new ApplicationException("Hay un " + cfe.TipoCfe.DescripcionTipoCfne()
                                    + " Serie:" + (!string.IsNullOrEmpty(cfe.Serie) ? cfe.Serie + " Número:" : "") + cfe.NumeroCfne + " que está cobrado en exceso");

                            // As with CFEs, this stores the paid amount and a fully-paid flag set
                            // only on an exact match.
                            dalServices.InsertSaldoProv(td, cfe.Id, montoCobrado == cfe.MontoTotalAPagar.Value, montoCobrado, TipoReferencia.CfneRecibido);
                        }
                    }

                    foreach (CfneRecibido cfe in cfnesAPagoUrDespuesEmision)
                        cfnes.Remove(cfe);
                }

                // Each given receipt is registered through the normal receipt path, sharing td.
                if (recibos != null)
                {
                    foreach (ReciboProveedor recibo in recibos)
                        RegistrarReciboProveedor(td, recibo, null, null);
                }

                // Each given withholding is confirmed within the same transaction.
                if (resguardos != null)
                    foreach (ResguardoEmitido resguardo in resguardos)
                        ConfirmarResguardoEmitido(td, resguardo);

                // Registro las notas de crédito
                if (notasCredito != null)
                {
                    // For each comprobante and note pair, any existing link row is updated to the
                    // new amount; otherwise a new row is inserted. Only the difference is applied
                    // to the comprobante's paid amount.
                    MovimientoPorComprobanteProv movNcPreviaPorComp = null;
                    foreach (KeyValuePair<long, List<Tuple<long, decimal, TipoReferencia>>> entryNc in notasCredito)
                    {
                        long idComp = entryNc.Key;
                        foreach (Tuple<long, decimal, TipoReferencia> notaCredito in entryNc.Value)
                        {
                            // Inserto/Actualizo el MovimientoPorComprobanteProv
                            decimal montoNcDiff = notaCredito.Item2;
                            // The note's reference type is passed as both the referencing and the
                            // referenced type.
                            movNcPreviaPorComp = dalServices.GetMovimientoPorComprobanteProv(td, notaCredito.Item1, idComp, notaCredito.Item3, notaCredito.Item3);
                            if (movNcPreviaPorComp != null)
                            {
                                // For example, an existing link of 200 updated to 350 gives a
                                // difference of 150. A new link applies its full amount.
                                montoNcDiff = notaCredito.Item2 - movNcPreviaPorComp.Monto;
                                movNcPreviaPorComp.Monto = notaCredito.Item2;
                                dalServices.UpdateMovimientoPorComprobanteProv(td, movNcPreviaPorComp);
                            }
                            else
                            {
                                movNcPreviaPorComp = new MovimientoPorComprobanteProv
                                {
                                    IdReferencia = notaCredito.Item1,
                                    TipoReferencia = notaCredito.Item3,
                                    IdComprobante = idComp,
                                    TipoReferenciado = notaCredito.Item3,
                                    Monto = notaCredito.Item2
                                };
                                dalServices.InsertMovimientoPorComprobanteProv(td, movNcPreviaPorComp);
                            }

                            // The comprobante is loaded as a CFE or a CFNE according to the note's
                            // reference type. This load does not take td.
                            CfeBase cfe;
                            if (notaCredito.Item3 == TipoReferencia.CfeRecibido)
                                cfe = CfeRecibido.Get(idComp, false, false);
                            else
                                cfe = CfneRecibido.Get(idComp);

                            // PagoUR comprobantes do not get their paid amount adjusted.
                            if (cfe.FormaPago != FormaPago.PagoUR)
                                UpdateMontoCobradoCfeProv(td, cfe, montoNcDiff, notaCredito.Item3);
                        }
                    }
                }

                // Busco todos los comprobantes para ese saldo inicial y registro los saldos
                List<CfeBase> cfes = dalServices.GetComprobantesCuentaProveedor(td, entity.Id, moneda, fechaSaldoInicial.AddDays(1),
                    DateTime.Now.AddDays(60), true);
                // The foreach casts each element to CfeRecibido. Documents that are not voided,
                // not already handled and not credit notes get an "Inicialización" receipt. Credit
                // notes are allocated against the opening balance whether or not they are voided.
                if (cfes != null)
                    foreach (CfeRecibido cfe in cfes)
                    {
                        // Verificar que no es un Comprobante ya registrado y que no es una NC
                        if (cfe.IdReporteCfeAnulado == null
                            && cfe.Estado != EstadoCfeRecibido.AnuladoXReporte
                            && (cfesRecibidos == null || !cfesRecibidos.Contains(cfe))
                            && !XmlUtils.EsNotaCredito(cfe.TipoCfe))
                        {
                            // cfesRecibidos.Contains decides "already registered", so the deferred
                            // PagoUR documents removed above can reach this branch.
                            CreateReciboProveedor(td, cfe, TipoReferencia.CfeRecibido, entity.Id, "Inicialización");
                        }
                        else if (XmlUtils.EsNotaCredito(cfe.TipoCfe))
                        {
                            AllocateProveedorOpeningBalance(td, cfe, entity, fechaSaldoInicial, TipoReferencia.CfeRecibido);
                        }
                    }

                List<CfeBase> cfnesList = dalServices.GetComprobantesCuentaProveedor(td, entity.Id, moneda, fechaSaldoInicial.AddDays(1),
                    DateTime.Now.AddDays(60), false);
                // Follows the same rule for CFNE documents, with voiding read from Anulado and the
                // registered set taken from cfnes.
                if (cfnesList != null)
                    foreach (CfneRecibido cfe in cfnesList)
                    {
                        // Verificar que no es una NC y que no es un Comprobante ya registrado
                        if (!cfe.Anulado && (cfnes == null || !cfnes.Contains(cfe)) && !XmlUtils.EsNotaCredito(cfe.TipoCfe))
                        {
                            CreateReciboProveedor(td, cfe, TipoReferencia.CfneRecibido, entity.Id, "Inicialización");
                        }
                        else if (XmlUtils.EsNotaCredito(cfe.TipoCfe))
                        {
                            AllocateProveedorOpeningBalance(td, cfe, entity, fechaSaldoInicial, TipoReferencia.CfneRecibido);
                        }
                    }

                // Each tuple is (document id, credit amount, reference type), and tuples with
                // TipoReferencia.Ninguno are skipped and not totaled. Existing link rows for the
                // document have MontoSaldoAFavor overwritten. Otherwise a self-referencing row is
                // created.
                decimal saldoAFavorNotasTotalCalc = 0;
                if (saldoAFavorNotas != null && saldoAFavorNotas.Count > 0)
                {
                    foreach (var sistuple in saldoAFavorNotas)
                    {
                        if (sistuple.Item3 == TipoReferencia.Ninguno)
                            continue;

                        // The false argument differs from the pending-document lookups above,
                        // which pass true.
                        var lsMv = dalServices.GetMovimientosPorComprobanteProv(td, sistuple.Item1, (int)sistuple.Item3, false);

                        if (lsMv != null && lsMv.Count > 0)
                        {
                            foreach (var mv in lsMv)
                            {
                                mv.MontoSaldoAFavor = sistuple.Item2;
                                dalServices.UpdateMovimientoPorComprobanteProv(td, mv);
                            }
                        }
                        else
                        {
                            MovimientoPorComprobanteProv movimientoPorComprobanteProv = new MovimientoPorComprobanteProv
                            {
                                IdComprobante = sistuple.Item1,
                                IdReferencia = sistuple.Item1,
                                Monto = 0,
                                MontoSaldoAFavor = sistuple.Item2,
                                TipoReferencia = sistuple.Item3,
                                TipoReferenciado = TipoReferencia.SaldoACuentaProveedor
                            };
                            dalServices.InsertMovimientoPorComprobanteProv(td, movimientoPorComprobanteProv);
                        }

                        // For example, notes of 100 and 50 give a total of 150, which is added to
                        // the running credit below.
                        saldoAFavorNotasTotalCalc += sistuple.Item2;
                    }

                    // Unlike the opening-balance branch, this lookup passes td. A missing row is
                    // created with the total, and an existing one is increased by it.
                    SaldoACuentaProveedor saldoACuentaProveedor = dalServices.GetSaldoACuentaProveedor(td, entity.Id, moneda);
                    if (saldoACuentaProveedor == null)
                    {
                        saldoACuentaProveedor = new SaldoACuentaProveedor();
                        saldoACuentaProveedor.IdProveedor = entity.Id;
                        saldoACuentaProveedor.Moneda = moneda;
                        saldoACuentaProveedor.Saldo = saldoAFavorNotasTotalCalc;
                        dalServices.InsertSaldoACuentaProveedor(td, saldoACuentaProveedor, entity.IdEmpresa);
                    }
                    else
                    {
                        saldoACuentaProveedor.Saldo += saldoAFavorNotasTotalCalc;
                        dalServices.UpdateSaldoACuentaProveedor(td, saldoACuentaProveedor, entity.IdEmpresa);
                    }
                }

                // Creo un recibo para cada pago tipo Ur para la empresa
                var cfesPU = dalServices.GetCfeRecibidosCobranza(td, entity.Id, fechaSaldoInicial.AddDays(1), moneda, true);
                if (cfesPU != null)
                {
                    foreach (var eToCreate in cfesPU)
                    {
                        // Rows without XML are skipped. Otherwise the XML is deserialized into a
                        // CFE, and a receipt is built from it together with the stored row.
                        if (eToCreate.Xml != null)
                        {
                            var serializer = new XmlSerializer(typeof(CFE));
                            CFE cfe = Deserializar(eToCreate.Xml, serializer);
                            ReciboProveedor recibo = CreateReciboProveedor(td, cfe, eToCreate, entity, fechaSaldoInicial);
                        }
                    }
                }

                // Actualizo el FechaRecalculo de la empresa
                GenerarFechaRecalculoProveedor(entity.IdEmpresa, entity.Id, new List<string> { moneda }, true, true, false, td);
                GenerarFechaRecalculoProveedor(entity.IdEmpresa, entity.Id, new List<string> { moneda }, false, true, false, td);

                // A caller-supplied transaction is left open for the caller to commit.
                if (hasLocalTransaction)
                {
                    td.Transaction.Commit();
                }

                // The audit entry is written after the commit and outside td. When no session user
                // exists, the user is recorded as "<<EXTERNO>>" and the company and user type stay
                // null.
                var userCreator = GetSessionUser();
                // Inserto en la bitácora
                string user = userCreator == null ? "<<EXTERNO>>" : userCreator.Login;
                // The format string is given the supplier id and business name, and the currency
                // is appended after formatting.
                string comment = string.Format(StringTable.Get(276267), entity.Id, entity.RazonSocial) + moneda;
                ISecurityServices svc = ServicesFactoryProvider.GetInstance().GetSecurityServices();
                BitacoraUsuario entrada = new BitacoraUsuario { TipoEntrada = BitacoraUsuarioTiposEntrada.ModificadoEmpresa, Comentario = comment, Usuario = user };
                entrada.FechaEntrada = DateTime.Now;
                entrada.RutEmpresa = userCreator?.RutEmpresa;
                entrada.TipoUsuario = userCreator?.Tipo;
                svc.InsertBitacoraUsuario(entrada);
            }
            finally
            {
                // Only a transaction created by this call is disposed. If an exception is thrown
                // before the commit, the local transaction is disposed without having been
                // committed.
                if (hasLocalTransaction)
                {
                    ((IDisposable)td).Dispose();
                }
            }
        }
    }
}
