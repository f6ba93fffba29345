/*
 * Builds the list of account movements tied to one document and pairs each movement with the
 * allocation rows stored under its own source document. There is a customer version over issued
 * documents and a supplier version over received ones. Each public query opens one DAL transaction
 * descriptor and passes it to every DAL call and to the shared movement builders, so all reads in
 * a call go through the same descriptor. The path splits on whether the referenced document is a
 * credit note. A regular document collects the receipts, withholdings, credit notes and payments
 * that point at it; a credit note collects the documents it settled. The private helpers gather
 * all movements of a customer or supplier account for one currency and period, and they skip null
 * DAL lists instead of failing on them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core.Services.Wcf;
using System.Drawing.Printing;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Appends one tuple per related movement, in this order: receipts, received withholdings,
        /// credit notes, then payments on account. Item1 is the movement to display. Item2 holds
        /// the allocation rows recorded under that movement's own source document, or null for the
        /// documents a credit note settled. Lists the DAL returns as null add nothing, so an id
        /// with no relations gives an empty list.
        /// </summary>
        public List<Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>>
            GetMovimientosRelacionados(TipoReferencia tipoReferenciado, long idComprobante)
        {
            // One descriptor serves every read below and is disposed when the using block ends;
            // nothing in this method commits it.
            using (var t = dalServices.GetTransactionDescriptor())
            {
                var movsRelacionados =
                    new List<Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>>();

                MovimientoCuentaCliente movimiento;

                CfeBase comprobante = null;
                // Only issued documents and their versioned returns are loaded. For any other
                // reference type comprobante stays null, so esNotaDeCredito is false and the call
                // takes the regular-document branch.
                switch (tipoReferenciado)
                {
                case TipoReferencia.Emitido:
                    comprobante = dalServices.GetCfeEmitido(t, idComprobante, false, false, false, false);
                    break;
                case TipoReferencia.Devolucion:
                    // A return is read from the versioned issued-document store under the same id
                    // that the caller passed.
                    comprobante = dalServices.GetCfeEmitidoVersionado(t, idComprobante, false, false);
                    break;
                }

                // The null check comes first, so an id that loads nothing is treated as a regular
                // document instead of throwing on TipoCfe.
                bool esNotaDeCredito = (comprobante != null && comprobante.TipoCfe.EsNotaCredito());

                if (!esNotaDeCredito)
                {
                    // Receipts related to the document; each becomes a movement through
                    // CreateCustomerMovementFromReceipt, and a receipt whose movement comes back
                    // null is left out entirely.
                    List<Recibo> recibos = dalServices.GetRecibosRelacionados(t, tipoReferenciado,
                        idComprobante, null);
                    if (recibos != null)
                    {
                        foreach (Recibo recibo in recibos)
                        {
                            movimiento = CreateCustomerMovementFromReceipt(t, recibo);
                            if (movimiento != null)
                            {
                                // The rows are keyed by the receipt's own id and the Recibo
                                // reference type, so Item2 holds what is recorded under the
                                // receipt rather than under the requested document.
                                List<MovimientoPorComprobante> movxcomp =
                                    dalServices.GetMovimientosPorComprobante(t, recibo.Id,
                                        (int)TipoReferencia.Recibo, false);
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>(movimiento,
                                        movxcomp));
                            }
                        }
                    }

                    // Received withholding certificates follow the same pattern: a builder
                    // produces the movement, and their allocation rows are read under the
                    // ResguardoRecibido reference type.
                    List<ResguardoRecibido> resguardosRecibidos =
                        dalServices.GetResguardosRecibidosRelacionados(t, tipoReferenciado, idComprobante, null);
                    if (resguardosRecibidos != null)
                    {
                        foreach (ResguardoRecibido resguardo in resguardosRecibidos)
                        {
                            movimiento = CreateCustomerMovementFromReceivedReserve(t, resguardo);
                            if (movimiento != null)
                            {
                                List<MovimientoPorComprobante> movxcomp =
                                    dalServices.GetMovimientosPorComprobante(t, resguardo.Id,
                                        (int)TipoReferencia.ResguardoRecibido, false);
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>(movimiento,
                                        movxcomp));
                            }
                        }
                    }

                    // Credit notes related to the document are turned into movements by the shared
                    // document builder.
                    List<CfeBase> notasDeCredito =
                        dalServices.GetNotasCreditoRelacionadas(t, tipoReferenciado, idComprobante);
                    if (notasDeCredito != null)
                    {
                        foreach (CfeBase nota in notasDeCredito)
                        {
                            // Credit notes here are issued documents, so their allocation rows are
                            // always read with the Emitido reference type.
                            TipoReferencia tipoComp = TipoReferencia.Emitido;
                            // The true flag is passed for credit notes in this branch; the settled
                            // documents in the credit-note branch below pass false to the same
                            // builder.
                            movimiento =
                                BuildCustomerAccountMovement(t, nota, true);
                            if (movimiento != null)
                            {
                                List<MovimientoPorComprobante> movxcomp =
                                    dalServices.GetMovimientosPorComprobante(t, nota.Id, (int) tipoComp, false);
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>(movimiento,
                                        movxcomp));
                            }
                        }
                    }

                    // Payments on account have no builder, so the movement is assembled inline.
                    // The amount goes to MontoHaber, and the description fills the resource format
                    // with the payment id and, when there is one, the comment on a new line after
                    // a CR LF.
                    List<PagoACuentaCliente> pagosACuenta =
                        dalServices.GetPagosACuentaClienteRelacionados(t, tipoReferenciado, idComprobante);
                    if (pagosACuenta != null)
                    {
                        foreach (PagoACuentaCliente pago in pagosACuenta)
                        {
                            movimiento = new MovimientoCuentaCliente
                            {
                                Descripcion = string.Format(global::BelreVex.Cfe.Common.Resources.Strings_Cfe.MovimientoCliente_Pago_a_cuenta,
                                    pago.Id,
                                    pago.Comentario != null ? "\r\n" + pago.Comentario : ""),
                                Fecha = pago.Fecha,
                                IdCliente = pago.IdCliente,
                                Moneda = pago.Moneda,
                                MontoHaber = pago.Monto,
                                Id = (int) pago.Id, // igualamos el Id del pago a cuenta con el Id del movimiento
                                IdEmpresa = 0
                            };
                            // Unlike the other branches, this one has no null check on the
                            // movement, because the movement is always constructed just above.
                            List<MovimientoPorComprobante> movxcomp =
                                dalServices.GetMovimientosPorComprobante(t, pago.Id,
                                    (int)TipoReferencia.PagoACuentaCliente, false);
                            movsRelacionados.Add(
                                new Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>(movimiento,
                                    movxcomp));
                        }
                    }
                }
                else
                {
                    // For a credit note the relation runs the other way: the documents it settled
                    // are listed, and each is paired with a null Item2 because no allocation rows
                    // are loaded for them.
                    List<CfeBase> comprobantes =
                        dalServices.GetComprobantesRelacionadosNotaCredito(t, tipoReferenciado, idComprobante);
                    if (comprobantes != null)
                    {
                        foreach (CfeBase comp in comprobantes)
                        {
                            movimiento = BuildCustomerAccountMovement(t, comp, false);
                            if (movimiento != null)
                            {
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>(movimiento,null));
                            }
                        }
                    }
                }

                return movsRelacionados;
            }
        }

        /// <summary>
        /// Supplier counterpart over received documents, with the same two branches. The regular
        /// branch collects supplier receipts, issued withholdings, credit notes and manual supplier
        /// movements. Unlike the customer version, the credit-note branch also adds the manual
        /// movements tied to the note, with the DAL flags set to true.
        /// </summary>
        public List<Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>>
            GetMovimientosRelacionadosProveedor(TipoReferencia tipoReferenciado, long idComprobante)
        {
            using (var t = dalServices.GetTransactionDescriptor())
            {
                var movsRelacionados =
                    new List<Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>>();

                MovimientoCuentaProveedor movimientoProv;

                CfeBase comprobante = null;
                // Only received CFE and received returns are loaded; any other reference type
                // leaves comprobante null and selects the regular branch.
                switch (tipoReferenciado)
                {
                    case TipoReferencia.CfeRecibido:
                        comprobante = dalServices.GetCfeRecibido(t, idComprobante, false, false, false);
                        break;
                    case TipoReferencia.DevolucionRecibido:
                        comprobante = dalServices.GetCfneRecibido(t, idComprobante, false);
                        break;
                }

                bool esNotaDeCredito = (comprobante != null && comprobante.TipoCfe.EsNotaCredito());

                if (!esNotaDeCredito)
                {
                    List<ReciboProveedor> recibosProveedor = dalServices.GetRecibosProveedorRelacionados(t, tipoReferenciado,
                        idComprobante, null);
                    if (recibosProveedor != null)
                    {
                        foreach (ReciboProveedor recibo in recibosProveedor)
                        {
                            movimientoProv = CreateSupplierMovementFromReceipt(t, recibo);
                            if (movimientoProv != null)
                            {
                                // Supplier receipts have their allocation rows read under the same
                                // Recibo reference type that the customer side uses.
                                List<MovimientoPorComprobanteProv> movxcomp =
                                     dalServices.GetMovimientosPorComprobanteProv(t, recibo.Id,
                                         (int)TipoReferencia.Recibo, false);
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>(movimientoProv,
                                        movxcomp));
                            }
                        }
                    }

                    List<ResguardoEmitido> resguardosEmitidos =
                        dalServices.GetResguardosEmitidosRelacionados(t, tipoReferenciado, idComprobante, null);
                    if (resguardosEmitidos != null)
                    {
                        foreach (ResguardoEmitido resguardo in resguardosEmitidos)
                        {
                            movimientoProv = CreateSupplierMovementFromIssuedReserve(t, resguardo);
                            if (movimientoProv != null)
                            {
                                List<MovimientoPorComprobanteProv> movxcomp =
                                    dalServices.GetMovimientosPorComprobanteProv(t, resguardo.Id,
                                        (int)TipoReferencia.ResguardoEmitido, false);
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>(movimientoProv,
                                        movxcomp));
                            }
                        }
                    }

                    List<CfeBase> notasDeCredito =
                        dalServices.GetNotasCreditoRelacionadasProveedor(t, tipoReferenciado, idComprobante);
                    if (notasDeCredito != null)
                    {
                        foreach (CfeBase nota in notasDeCredito)
                        {
                            // The reference type used for each note's allocation rows depends on
                            // its string form. When it equals the NotaDevolucion resource text,
                            // the rows are read as CfeRecibido; otherwise they are read as
                            // DevolucionRecibido.
                            TipoReferencia tipoRef = (Convert.ToString(nota) == global::BelreVex.Cfe.Common.Resources.Strings_Cfe.NotaDevolucion) ?
                                TipoReferencia.CfeRecibido : TipoReferencia.DevolucionRecibido;


                            movimientoProv =
                                BuildSupplierAccountMovement(t, nota, true);
                            if (movimientoProv != null)
                            {
                                List<MovimientoPorComprobanteProv> movxcomp =
                                    dalServices.GetMovimientosPorComprobanteProv(t, nota.Id, (int)tipoRef, false);
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>(movimientoProv,
                                        movxcomp));
                            }
                        }
                    }

                    // Manual supplier movements come from the DAL already built. The false flag
                    // selects the regular-document lookup, while the credit-note branch passes
                    // true.
                    List<MovimientoCuentaProveedor> movimientos =
                        dalServices.GetMovimientosRelacionadosProveedor(t, tipoReferenciado, idComprobante, false);
                    if (movimientos != null)
                    {
                        foreach (MovimientoCuentaProveedor movimiento in movimientos)
                        {
                            // The description is rewritten in place with the generic supplier
                            // format: the payment-to-supplier label, the movement id and the old
                            // description. The object returned by the DAL is therefore changed
                            // before it is added.
                            movimiento.Descripcion = String.Format(
                                global::BelreVex.Cfe.Common.Resources.Strings_Cfe.MovimientoProveedorGenerica,
                                global::BelreVex.Cfe.Common.Resources.Strings_Cfe.PagoAProveedor, movimiento.Id, movimiento.Descripcion);
                            // The allocation rows of a manual movement are keyed by its id with
                            // the Movimiento reference type.
                            List<MovimientoPorComprobanteProv> movimientosComprobante =
                                    dalServices.GetMovimientosPorComprobanteProv(t, movimiento.Id,
                                        (int)TipoReferencia.Movimiento, false);
                            movsRelacionados.Add(
                                new Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>(movimiento, movimientosComprobante));
                        }
                    }
                }
                else
                {
                    // These are the documents the credit note settled, each paired with null
                    // allocations, as in the customer method.
                    List<CfeBase> comprobantes =
                        dalServices.GetComprobantesRelacionadosNotaCreditoProveedor(t, tipoReferenciado, idComprobante);
                    if (comprobantes != null)
                    {
                        foreach (CfeBase comp in comprobantes)
                        {
                            movimientoProv = BuildSupplierAccountMovement(t, comp, false);
                            if (movimientoProv != null)
                            {
                                movsRelacionados.Add(
                                    new Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>(movimientoProv, null));
                            }
                        }
                    }

                    //Se deben ver los movimientos relacionados a una Nota de Credito
                    List<MovimientoCuentaProveedor> movimientos =
                        dalServices.GetMovimientosRelacionadosProveedor(t, tipoReferenciado, idComprobante, true);
                    if (movimientos != null)
                    {
                        foreach (MovimientoCuentaProveedor movimiento in movimientos)
                        {
                            // This is the same in-place description rewrite as in the regular
                            // branch, so both branches show manual movements identically.
                            movimiento.Descripcion = String.Format(
                                global::BelreVex.Cfe.Common.Resources.Strings_Cfe.MovimientoProveedorGenerica,
                                global::BelreVex.Cfe.Common.Resources.Strings_Cfe.PagoAProveedor, movimiento.Id, movimiento.Descripcion);
                            // The last flag is true here and false in the regular branch, matching
                            // the flag passed to GetMovimientosRelacionadosProveedor just above.
                            List<MovimientoPorComprobanteProv> movimientosComprobante =
                                    dalServices.GetMovimientosPorComprobanteProv(t, movimiento.Id,
                                        (int)TipoReferencia.Movimiento, true);
                            movsRelacionados.Add(
                                new Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>(movimiento, movimientosComprobante));
                        }
                    }
                }

                return movsRelacionados;
            }
        }

        /// <summary>
        /// Gathers the movements of a customer account for one currency and period. Documents,
        /// receipts and received withholdings are turned into movements by BuildAccountMovements,
        /// and then the DAL's manual movements are appended after them. The list is not sorted
        /// here, and it is never null.
        /// </summary>
        private List<MovimientoCuentaCliente> GetClientAccountMovements(ITransactionDescriptor t,
            long idCreditoAFavor,
            string moneda, DateTime fechaDesde, DateTime fechaHasta, bool? IndActivo = null)
        {
            var res = new List<MovimientoCuentaCliente>();

            // obtenemos comprobantes que impactan a cuenta

            List<CfeBase> comprobantes = dalServices.GetComprobantesCuentaCliente(t, idCreditoAFavor, moneda,
                fechaDesde, fechaHasta, true, IndActivo);

            // The second query passes false and no IndActivo filter. The two document lists are
            // merged, the second appended to the first DAL list when both exist, otherwise
            // whichever one is not null is kept.
            List<CfeBase> comprobantesDeCredito = dalServices.GetComprobantesCuentaCliente(t, idCreditoAFavor, moneda,
                fechaDesde, fechaHasta, false, null);

            if (comprobantesDeCredito != null)
            {
                if (comprobantes != null)
                    comprobantes.AddRange(comprobantesDeCredito);
                else
                    comprobantes = comprobantesDeCredito;
            }


            // Receipts and withholdings honour IndActivo like the first document query; the manual
            // movements below take no such filter.
            var recibos = dalServices.GetRecibosCliente(t, idCreditoAFavor, moneda, fechaDesde, fechaHasta, null, IndActivo);

            var resguardos =
                dalServices.GetResguardosRecibidosCliente(t, idCreditoAFavor, moneda, fechaDesde, fechaHasta, null, IndActivo);

            List<MovimientoCuentaCliente> movimientos = dalServices.GetMovimientosCliente(t, idCreditoAFavor,
                moneda, fechaDesde, fechaHasta);

            // BuildAccountMovements takes receipts, withholdings and documents in that argument
            // order; a null result is skipped.
            List<MovimientoCuentaCliente> movs = BuildAccountMovements(t, recibos, resguardos, comprobantes);
            if (movs != null) res.AddRange(movs);

            if (movimientos != null)
            {
                res.AddRange(movimientos);
            }

            return res;
        }

        /// <summary>
        /// Supplier counterpart with the same merge and append order. The helper below takes
        /// receipts, documents and withholdings, an argument order different from the customer
        /// builder's.
        /// </summary>
        private List<MovimientoCuentaProveedor> GetSupplierAccountMovements(ITransactionDescriptor t,
            long idProveedor,
            string moneda, DateTime fechaDesde, DateTime fechaHasta, bool? IndActivo = null)
        {
            var res = new List<MovimientoCuentaProveedor>();

            // obtenemos comprobantes que impactan a cuenta
            List<CfeBase> comprobantesCredito = dalServices.GetComprobantesCuentaProveedor(t, idProveedor, moneda,
                fechaDesde, fechaHasta, true, IndActivo);

            // This second document query passes no IndActivo argument at all, unlike the first.
            List<CfeBase> comprobantesDeCredito = dalServices.GetComprobantesCuentaProveedor(t, idProveedor, moneda,
                fechaDesde, fechaHasta, false);

            if (comprobantesDeCredito != null)
            {
                if (comprobantesCredito != null)
                    comprobantesCredito.AddRange(comprobantesDeCredito);
                else
                    comprobantesCredito = comprobantesDeCredito;
            }

            var recibos = dalServices.GetRecibosProveedor(t, idProveedor, moneda, fechaDesde, fechaHasta, null, IndActivo);

            var resguardos =
                dalServices.GetResguardosEmitidosProveedor(t, idProveedor, moneda, fechaDesde, fechaHasta, null, IndActivo);

            List<MovimientoCuentaProveedor> movimientos = dalServices.GetMovimientosProveedor(t, idProveedor,
                moneda, fechaDesde, fechaHasta);

            List<MovimientoCuentaProveedor> movs = CollectSupplierDocumentMovements(t, recibos, comprobantesCredito, resguardos);
            if (movs != null) res.AddRange(movs);


            if (movimientos != null)
            {
                res.AddRange(movimientos);
            }

            return res;
        }

        /// <summary>
        /// Turns documents, receipts and issued withholdings into supplier movements, in that
        /// order. Null input lists and items whose builder returns null are skipped, and the
        /// returned list is never null.
        /// </summary>
        private List<MovimientoCuentaProveedor> CollectSupplierDocumentMovements(ITransactionDescriptor t,
            List<ReciboProveedor> recibos, List<CfeBase> comprobantes, List<ResguardoEmitido> resguardosEmitidos)
        {
            var movimientos = new List<MovimientoCuentaProveedor>();
            MovimientoCuentaProveedor mov;

            if (comprobantes != null)
            {
                foreach (CfeBase comprobante in comprobantes)
                {
                    mov = BuildSupplierAccountMovement(t, comprobante, false);
                    if (mov != null) movimientos.Add(mov);
                }
            }
            if (recibos != null)
            {
                foreach (ReciboProveedor recibo in recibos)
                {
                    mov = CreateSupplierMovementFromReceipt(t, recibo);
                    if (mov != null) movimientos.Add(mov);
                }
            }
            if (resguardosEmitidos != null)
            {
                foreach (ResguardoEmitido resguardo in resguardosEmitidos)
                {
                    mov = CreateSupplierMovementFromIssuedReserve(t, resguardo);
                    if (mov != null) movimientos.Add(mov);
                }
            }
            return movimientos;
        }
    }
}
