/*
 * Reads account opening dates, exports customer lists, and opens a customer's current account from
 * an opening balance. The spreadsheet exports have the data layer build one table, have
 * ReportGenerator write it to a GUID-named file in the export directory, and return that file as
 * zlib-compressed Base64 text before deleting it. The flat export instead streams rows into a
 * writer supplied by CreateFlatExportResult. Account opening runs a fixed sequence in one
 * transaction descriptor, the caller's or its own. The sequence covers duplicate and prior-opening
 * checks, the opening movement and stored balance, on-account credit, pending comprobantes,
 * receipts, withholdings and note links, later comprobantes, then recalculation dates, followed by
 * a user-log entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Both lookups read through a descriptor created with false. A null result is what
        /// GetEstadoCuentaCliente rejects as an account without movements.
        /// </summary>
        public DateTime? GetFechaInicializacionCliente(long idCliente, string moneda)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetFechaBalanceInicialCliente(tdEmision, idCliente, moneda);
        }

        public DateTime? GetFechaInicializacionProveedor(long idCliente, string moneda)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetFechaBalanceInicialProveedor(tdEmision, idCliente, moneda);
        }

        public ResultadoExportacion ExportarClientesExcel(ClienteColumnasReporte columnas, ClientesFilter filter)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                    Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);

                // The file name is a fresh GUID with no extension, so simultaneous exports do not
                // share a file.
                var path = UcfeInfo.Settings.ExportExcelDirectory + "/" + Guid.NewGuid();
                int cnt;
                // The header comes from ObtenerCabezal(',', false), and cnt receives the row count
                // reported by the data layer. The table is wrapped as one list inside one list,
                // paired with one list of column widths, the nested shape
                // GenerarExportacionExcelXL takes.
                var ds = dalServices.ExportarClientesExcel(tdEmision, filter, columnas.ObtenerCabezal(',', false), out cnt);
                var datos = new List<List<DataTable>> { new List<DataTable> { ds } };
                var anchoCols = new List<List<int>> { columnas.ObtenerAnchosColumnas() };

                ReportGenerator.GenerarExportacionExcelXL(datos, path, anchoCols, null, null, null);
                // The file is Base64-encoded and then zlib-compressed, so a consumer decompresses
                // first and then decodes Base64 to get the spreadsheet bytes.
                var resultado = new ResultadoExportacionComprimidaExcel
                {
                    Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(path))),
                    CntRegistrosExportados = cnt,
                    ExportacionExitosa = true
                };

                File.Delete(path);
                return resultado;
            }
        }
        /// <summary>
        /// Same pipeline as ExportarClientesExcel, except that the rows are selected from
        /// idPlanificada instead of a ClientesFilter.
        /// </summary>
        public ResultadoExportacion ExportarClientesExcelByIdFacturacionRecurrentePlanificada(ClienteColumnasReporte columnas, int idPlanificada)
        {
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                    Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);

                var path = UcfeInfo.Settings.ExportExcelDirectory + "/" + Guid.NewGuid();
                int cnt;
                var ds = dalServices.ExportarClientesExcelByIdFacturacionRecurrentePlanificada(tdEmision, idPlanificada, columnas.ObtenerCabezal(',', false), out cnt);
                var datos = new List<List<DataTable>> { new List<DataTable> { ds } };
                var anchoCols = new List<List<int>> { columnas.ObtenerAnchosColumnas() };

                ReportGenerator.GenerarExportacionExcelXL(datos, path, anchoCols, null, null, null);
                var resultado = new ResultadoExportacionComprimidaExcel
                {
                    Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(path))),
                    CntRegistrosExportados = cnt,
                    ExportacionExitosa = true
                };

                File.Delete(path);
                return resultado;
            }
        }

        /// <summary>
        /// The header uses ObtenerCabezal(',', true), fields are separated by
        /// parametros.SeparadorCampos, and the data layer writes straight into the writer, with no
        /// temporary file here. The row count is set through an as-cast to
        /// ResultadoExportacionFinalizada.
        /// </summary>
        public ResultadoExportacion ExportarClientes(ParametrosExportacion parametros, ClientesFilter filter)
        {
            ClienteColumnasReporte columnas = new ClienteColumnasReporte();
            using (var tdEmision = dalServices.GetTransactionDescriptor(false))
            {
                TextWriter writer;
                var resultado = CreateFlatExportResult(parametros, columnas, out writer);

                int cnt;
                dalServices.ExportarClientes(tdEmision, filter, columnas.ObtenerCabezal(',', true), parametros.SeparadorCampos, out cnt, writer);

                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, cnt);
                return resultado;
            }
        }

        /// <summary>
        /// A positive saldoInicial is opening debt, and a zero or negative one is credit held on
        /// account. When td is null, a transaction is created, committed after every step succeeds
        /// and disposed in finally. A caller's td is neither committed nor disposed. The user-log
        /// entry is written after the try block, outside td.
        /// </summary>
        public void InicializarEstadoCuentaCliente(Cliente entity, List<long> idsComprobantesPendientes, List<long> idsCfnePendientes, string moneda,
                                                        Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito,
                                                        List<Recibo> recibos, List<ResguardoRecibido> resguardos,
                                                        DateTime fechaSaldoInicial, decimal saldoInicial, decimal saldoInicialNotasAsociadas,
                                                        List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas,
                                                        ITransactionDescriptor td = null, bool esEmision = false)
        {
            bool commit = false;
            if (td == null)
            {
                commit = true;
                td = dalServices.GetTransactionDescriptor(true);
            }

            try
            {
            var filter = new ClientesFilter() { NroDocumento = entity.NroDocumento, TipoDocumento = entity.TipoDocumento, IdEmpresa = entity.IdEmpresa };
            var lstClientes = dalServices.BuscarClientes(td, filter, false, false);
            // Matches are counted only when the search returns several customers. encontrados
            // starts at 1 and throws on the second exact match of TipoDocumento and NroDocumento,
            // so two such customers stop the opening.
            if (lstClientes.Count > 1)
            {
                var encontrados = 1;
                foreach (Cliente cli in lstClientes)
                {
                    if (cli.TipoDocumento == entity.TipoDocumento && cli.NroDocumento == entity.NroDocumento)
                    {
                        if (encontrados > 1)
                            throw new ApplicationException("Se encontró más de un cliente con los mismos datos de Nombre y Nro.Documento");

                        encontrados++;
                    }
                }
            }

            // Opening happens once per customer and currency: an existing opening-balance date
            // aborts before anything is written.
            var fechaBalanceInicial = dalServices.GetFechaBalanceInicialCliente(td, entity.Id, moneda);
            if (fechaBalanceInicial != null)
                throw new ApplicationException("El cliente ya tiene una fecha de balance inicial asignada");

            if (entity.LlevaCuentaCorriente != true)
            {
                entity.LlevaCuentaCorriente = true;
                dalServices.UpdateCliente(td, entity);
            }

            // Creo el movimiento de saldo inicial.
            var m = new MovimientoCuentaCliente();
            m.IdEmpresa = entity.IdEmpresa;
            m.Descripcion = "Saldo inicial";
            m.Fecha = fechaSaldoInicial;
            m.IdCliente = entity.Id;
            m.Moneda = moneda;

            // Zero takes the credit branch and gives MontoHaber 0. A negative amount becomes a
            // positive credit with NoImputaDeuda set.
            if (saldoInicial > 0)
                m.MontoDebe = saldoInicial;
            else
            {
                m.MontoHaber = -saldoInicial;
                m.NoImputaDeuda = true;
            }

            // Must precede UpdateSaldo below, which refers to this movement through m.Id. The
            // stored balance then records saldoInicial, sign included, in the debit slot and 0 in
            // the credit slot.
            InsertMovimientoCuentaCliente(m, td);

            // Creo un balance inicial para el cliente
            dalServices.InsertBalanceCuentaCliente(td, entity.Id, entity.IdEmpresa, moneda, saldoInicial, 0, fechaSaldoInicial);

            // Doy de alta el saldo a cuenta que tenía el cliente
            if (saldoInicial < 0)
            {
                // Example: saldoInicial -250 adds 250 to an existing on-account balance, or
                // creates one of 250.
                var saldoACuenta = SaldoACuentaCliente.Get(entity.Id, moneda);
                if (saldoACuenta == null)
                {
                    saldoACuenta = new SaldoACuentaCliente();
                    saldoACuenta.IdCliente = entity.Id;
                    saldoACuenta.Moneda = moneda;
                    saldoACuenta.Saldo = -saldoInicial;

                    dalServices.InsertSaldoACuentaCliente(td, saldoACuenta);
                }
                else
                {
                    saldoACuenta.Saldo += -saldoInicial;

                    dalServices.UpdateSaldoACuentaCliente(td, saldoACuenta);
                }
            }

            // Actualizo el saldo del movimiento de saldo inicial.
            if (saldoInicialNotasAsociadas > 0 && saldoInicialNotasAsociadas > saldoInicial)
                throw new ApplicationException("El monto asociado a notas de crédito es mayor al saldo inicial.");

            // The opening movement is marked fully settled only when the note-linked amount equals
            // saldoInicial; 400 linked to 1000 records 400 settled. The preceding check throws
            // when a positive linked amount exceeds saldoInicial.
            dalServices.UpdateSaldo(td, m.Id, saldoInicialNotasAsociadas == saldoInicial, saldoInicialNotasAsociadas, TipoReferencia.MovimientoCuentaCliente);

            // Obtengo todos los creados para hacer las actualizaciones necesarias
            var cfesEmitidosCobrados = dalServices.GetCfeEmitidosById(td, idsComprobantesPendientes);
            if (cfesEmitidosCobrados != null && cfesEmitidosCobrados.Count > 0)
            {
                // Cash comprobantes are set aside and removed after the loop, so the collection is
                // not changed while it is enumerated. With esEmision true, they are processed like
                // the rest.
                var lstRemove = new List<CfeEmitido>();
                foreach (CfeEmitido cfe in cfesEmitidosCobrados)
                {
                    // Si es un comprobante contado lo elimina de la lista ya que no debe generar reflejo en cuenta corriente
                    if (cfe.FormaPago == FormaPago.Contado && !esEmision)
                        lstRemove.Add(cfe);

                    else
                    {
                        // Each remaining comprobante must be dated after fechaSaldoInicial and be
                        // in moneda, otherwise the opening throws.
                        if (cfe.FechaComprobante <= fechaSaldoInicial)
                            throw new ApplicationException("El comprobante " + XmlUtils.DescripcionTipoCfe(cfe.TipoCfe) + " " + cfe.Serie + "-" + cfe.Numero + " no es de fecha posterior a fecha saldo.");

                        if (cfe.TipoMoneda != moneda)
                            throw new ApplicationException("El comprobante " + XmlUtils.DescripcionTipoCfe(cfe.TipoCfe) + " " + cfe.Serie + "-" + cfe.Numero + " tiene una moneda distinta a " + moneda);

                        // Only links from receipts and CfeEmitido references that are not annulled
                        // are added; other link types add nothing. Example: total 1000 with a live
                        // receipt of 600 and an annulled one of 200 gives 600, recorded as not
                        // fully settled.
                        var cobranzas = (decimal)0;
                        var movs = dalServices.GetMovimientosPorComprobante(td, cfe.Id, 0, true);
                        if (movs != null)
                        {
                            foreach (MovimientoPorComprobante mov in movs)
                            {
                                if (mov.TipoReferencia == TipoReferencia.Recibo)
                                {
                                    var r = dalServices.GetRecibo(td, (int)mov.IdReferencia);
                                    if (r.Anulado != true)
                                        cobranzas += mov.Monto;
                                }
                                else if (mov.TipoReferencia == TipoReferencia.CfeEmitido)
                                {
                                    var c = dalServices.GetCfeEmitido(td, mov.IdReferencia, false, false);
                                    if (!c.Anulado)
                                        cobranzas += mov.Monto;
                                }
                            }
                        }

                        // Si lo cobrado (posiblemente a través de Recibo) es mayor que el total del comprobante, lanzo excepción.
                        if (cobranzas > (decimal)cfe.MontoTotalAPagar)
                            throw new ApplicationException("El comprobante " + XmlUtils.DescripcionTipoCfe(cfe.TipoCfe) + " " + cfe.Serie + "-" + cfe.Numero + " tiene más dinero cobrado que su monto total.");

                        // Inserto el valor cobrado al saldo
                        dalServices.InsertSaldo(td, cfe.Id, cobranzas == cfe.MontoTotalAPagar, cobranzas, TipoReferencia.CfeEmitido);
                    }
                }

                foreach (CfeEmitido c in lstRemove)
                {
                    // Once dropped here, cash comprobantes are no longer found in this list by the
                    // later loop over cfesEmitidos.
                    var removed = cfesEmitidosCobrados.Remove(c);
                }
            }

            // Obtengo los recibos que pudieran existir del cliente
            if (recibos != null)
            {
                foreach (Recibo rec in recibos)
                {
                    // Each receipt is saved within td; the result of SaveRecibo is not inspected.
                    var res = SaveRecibo(td, rec);
                }
            }

            // Obtengo los resguardos que pudieran existir del cliente
            if (resguardos != null)
            {
                foreach (ResguardoRecibido res in resguardos)
                {
                    AltaSaldoInicialResguardo(td, res);
                }
            }

            // Obtengo las notas de crédito que pudieran existir del cliente
            if (notasCredito != null)
            {
                // Each key is a note's id, and each tuple gives the referenced id, the amount and
                // a reference type used as both TipoReferencia and TipoReferenciado. The note's
                // balance is then adjusted unless the note is cash.
                foreach (var nc in notasCredito)
                {
                    var idNcNd = nc.Key;
                    foreach (var item in nc.Value)
                    {
                        // Creo el monto imputado que existió en saldo inicial
                        var movimiento = new MovimientoPorComprobante();
                        movimiento.IdReferencia = item.Item1;
                        movimiento.TipoReferencia = item.Item3;
                        movimiento.IdComprobante = idNcNd;
                        movimiento.TipoReferenciado = item.Item3;
                        movimiento.Monto = item.Item2;

                        dalServices.InsertMovimientoPorComprobante(td, movimiento);

                        // Actualizo el saldo de la NC/ND correspondiente a dicho monto cobrado en saldo inicial.
                        var cfe = CfeEmitido.Get(idNcNd, false, false);
                        if(cfe.FormaPago != FormaPago.Contado)
                            ApplySaldoToComprobante(td, cfe, movimiento.Monto, item.Item3);
                    }
                }
            }

            // Obtengo las cobranzas pendientes que pudieran existir del cliente
            var cfesEmitidos = dalServices.GetComprobantesCuentaCliente(td, entity.Id, moneda, fechaSaldoInicial.AddDays(1), DateTime.Now.AddDays(60), true);
            // Covers comprobantes from the day after fechaSaldoInicial to 60 days past now. Those
            // that are not annulled, not observed by DGI (null counts as not observed), absent
            // from cfesEmitidosCobrados and not credit notes get a collection movement. Any other
            // credit note goes to AllocateClienteOpeningBalance, and the rest are skipped.
            if (cfesEmitidos != null)
            {
                foreach (CfeBase item in cfesEmitidos)
                {
                    var cfe = (CfeEmitido)item;
                    if (!cfe.Anulado && (cfe.ObservadoPorDgi == null || !(bool)cfe.ObservadoPorDgi) &&
                        (cfesEmitidosCobrados == null || !cfesEmitidosCobrados.Contains(cfe)) && !XmlUtils.EsNotaCredito(cfe.TipoCfe))
                    {
                        // Si no fue cobrado con saldo a favor, le creo un movimiento de cobranza como si lo cobrara en el momento
                        UpdateAccountBalance(td, cfe, TipoReferencia.CfeEmitido, entity.Id, "Cobranza de comprobante en saldo inicial", false);

                    }
                    else if (XmlUtils.EsNotaCredito(cfe.TipoCfe))
                    {
                        AllocateClienteOpeningBalance(td, cfe, entity, fechaSaldoInicial, TipoReferencia.CfeEmitido);
                    }
                }
            }

            // Obtengo saldo a favor existente al cierre de saldo inicial
            var totalAplicacionAnt = (decimal)0;
            // Each (id, amount, type) tuple sets MontoSaldoAFavor on every link found for that
            // comprobante and type, and the amounts are totalled. For example, 100 and 50 raise
            // the on-account balance by 150, creating it when missing.
            if (saldoAFavorNotas != null && saldoAFavorNotas.Count > 0)
            {
                foreach (var item in saldoAFavorNotas)
                {
                    // Actualizo los montos de saldo a favor de los movimientos existentes, ya que en el origen todavía no estaban
                    var movs = dalServices.GetMovimientosPorComprobante(td, item.Item1, (int)item.Item3, false);
                    if (movs != null && movs.Count > 0)
                    {
                        foreach (MovimientoPorComprobante mov in movs)
                        {
                            mov.MontoSaldoAFavor = item.Item2;
                            dalServices.UpdateMovimientoPorComprobante(td, mov);
                        }
                    }

                    totalAplicacionAnt += item.Item2;
                }

                // Actualizo el saldo a cuenta para el cliente
                var saldoACuenta = dalServices.GetSaldoACuentaCliente(td, entity.Id, moneda);
                if (saldoACuenta == null)
                {
                    saldoACuenta = new SaldoACuentaCliente();
                    saldoACuenta.IdCliente = entity.Id;
                    saldoACuenta.Moneda = moneda;
                    saldoACuenta.Saldo = totalAplicacionAnt;

                    dalServices.InsertSaldoACuentaCliente(td, saldoACuenta);
                }
                else
                {
                    saldoACuenta.Saldo += totalAplicacionAnt;

                    dalServices.UpdateSaldoACuentaCliente(td, saldoACuenta);
                }
            }

            // Each comprobante with collections after fechaSaldoInicial is rebuilt as a CFE from
            // its stored XML and passed to BuildRecibo with an empty string and the opening date.
            var lstCfeEmitidosCobranza = dalServices.GetCfeEmitidosCobranza(td,entity.Id, fechaSaldoInicial.AddDays(1), moneda, true);
            if (lstCfeEmitidosCobranza != null)
            {
                foreach (CfeEmitido cfeEmitido in lstCfeEmitidosCobranza)
                {
                    var ser = new XmlSerializer(typeof(CFE));
                    CFE cfe = Deserializar(cfeEmitido.Xml, ser);
                    BuildRecibo(td, cfe, cfeEmitido, entity, "", fechaSaldoInicial);
                }
            }


            // Recalculation dates are generated for both values of porVencimiento, for the
            // customer and for the supplier side with the same id, all within td.
            foreach (var porVencimiento in new[] { true, false })
            {
                GenerarFechaRecalculo(entity.IdEmpresa, entity.Id, new[] { moneda }.ToList(), porVencimiento, true, false, td);
                GenerarFechaRecalculoProveedor(entity.IdEmpresa, entity.Id, new[] { moneda }.ToList(), porVencimiento, true, false, td);
            }

            if (commit)
            {
                td.Transaction.Commit();
            }
            }
            finally
            {
                if (commit)
                    td.Dispose();
            }


            // The user falls back to 'Admin' when no session user exists, and RutEmpresa and
            // TipoUsuario are then null.
            var log = GetSessionUser();
            var login = log == null ? "Admin" : log.Login;
            var comentario = $"Se realiza carga de saldo inicial para el cliente {entity.Id} - {entity.RazonSocial}{ moneda}";

            // Agrego bitácora de usuario
            var servicesFactory = ServicesFactoryProvider.GetInstance();
            var securityService = servicesFactory.GetSecurityServices();
            var bu = new BitacoraUsuario
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.CFE,
                Comentario = comentario,
                Usuario = login,
                FechaEntrada = DateTime.Now,
                RutEmpresa = log?.RutEmpresa,
                TipoUsuario = log?.Tipo
            };

            securityService.InsertBitacoraUsuario(bu);
        }

    }
}
