/*
 * Deletes client or provider account statements for one currency, and applies amounts from
 * documents dated on or before a party's opening-balance date to that party's account movements.
 * Each deletion runs in its own transaction and re-reads the party after deleting. It clears the
 * running-account flag when no initialized currency remains, invalidates cached debt, commits, and
 * then writes a log entry. The allocation helpers each sum the linked amounts whose referenced
 * documents fall on or before the counterpart's opening date. They then pass the sum to
 * ApplyCreditToProveedorAccount for providers or to GenerarCobroUnicoRelacionado for clients.
 * CreateReciboProveedor creates a provider receipt for a document's unpaid remainder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using System.ServiceModel;
using Reports;
using Newtonsoft.Json;
using BelreVex.Cfe.Core;
using System.Security.Cryptography;
using BelreVex.Cfe.Common.Properties;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        public void EliminarEstadoCuentaCliente(Cliente entity, string moneda)
        {
            var td = dalServices.GetTransactionDescriptor();
            // On an exception the commit is skipped and the descriptor is only disposed.
            try
            {
            dalServices.EliminarEstadoCuentaCliente(td, entity.Id, entity.IdEmpresa, moneda);
            // The client is re-read after the deletion so the list of initialized currencies
            // reflects what remains.
            var cliAct = dalServices.GetCliente(td, entity.Id);
            //me fijo si no quedan movimientos de otras monedas, en ese caso puedo marcar llevaCuentaCorriente = false
            if (cliAct.MonedasEstadoCuentaInicializado == null || cliAct.MonedasEstadoCuentaInicializado.Count ==0)
                cliAct.LlevaCuentaCorriente = false;

            dalServices.UpdateCliente(td, cliAct);
            // Cached debt is invalidated inside the transaction, before the commit.
            InvalidateDebtors(td, entity.IdEmpresa, entity.Id,moneda);
            td.Transaction.Commit();
            }
            finally
            {
                td.Dispose();
            }
            
            // The log runs only after a successful commit, and names "Sistema" when there is no
            // session user.
            var u = GetSessionUser();
            var usuario = u == null ? "Sistema" : u.Login;
            var comentario = $"Eliminación de estado de cuenta de cliente: {entity.Id} {entity.RazonSocial} {moneda}";
            var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();

            var bu = new BitacoraUsuario
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.EliminacionEntidad,
                Comentario = comentario,
                Usuario = usuario,
                FechaEntrada = DateTime.Now,
                RutEmpresa = u?.RutEmpresa,
                TipoUsuario =u ==null? null: (TipoUsuario?)u.Tipo
            };
            var idBitacora = securityServices.InsertBitacoraUsuario(bu);
        }
        public void EliminarEstadoCuentaProveedor(Cliente entity, string moneda)
        {
            var td = dalServices.GetTransactionDescriptor();
            try
            {
            dalServices.EliminarEstadoCuentaProveedor(td, entity.Id, entity.IdEmpresa, moneda);
            // The client is re-read after the deletion so the provider currency list reflects what
            // remains.
            var cliAct = dalServices.GetCliente(td, entity.Id);
            //me fijo si no quedan movimientos de otras monedas, en ese caso puedo marcar llevaCuentaCorriente = false
            if (cliAct.MonedasEstadoCuentaInicializadoProv == null || cliAct.MonedasEstadoCuentaInicializadoProv.Count == 0)
                cliAct.LlevaCuentaCorrienteProveedor = false;

            dalServices.UpdateCliente(td, cliAct);
            InvalidateProviderDebtLocked(td, entity.IdEmpresa, entity.Id, moneda);
            td.Transaction.Commit();
            }
            finally
            {
                td.Dispose();
            }

            var u = GetSessionUser();
            var usuario = u == null ? "Sistema" : u.Login;
            var comentario = $"Eliminación de estado de cuenta de proveedor: {entity.Id} {entity.RazonSocial} {moneda}";
            var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();

            var bu = new BitacoraUsuario
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.EliminacionEntidad,
                Comentario = comentario,
                Usuario = usuario,
                FechaEntrada = DateTime.Now,
                RutEmpresa = u?.RutEmpresa,
                TipoUsuario = u == null ? null : (TipoUsuario?)u.Tipo
            };
            var idBitacora = securityServices.InsertBitacoraUsuario(bu);
        }

        /// <summary>
        /// For CfeRecibido the references are fetched with the first flag true, and otherwise
        /// false. Each referenced document's provider is found by its RUC: RucEmisor for
        /// CfeRecibido, DocEmisor for CfneRecibido. First() throws when no provider matches. Any
        /// other tipoRef contributes nothing.
        /// </summary>
        private void AllocateProveedorOpeningBalance(ITransactionDescriptor td, CfeBase comprobante, Cliente cli, DateTime dateComputed, TipoReferencia tipoRef)
        {
            var eventos = tipoRef == TipoReferencia.CfeRecibido? GetCfeReferenciados(td, comprobante, true, true, true): GetCfeReferenciados(td, comprobante, false, true, true);

            decimal montoRestar = 0;
            foreach (var evento in eventos)
            {
                Cliente cliAux;
                DateTime? fechaBIV;                
                if (tipoRef == TipoReferencia.CfeRecibido)
                {
                    cliAux = dalServices.BuscarClientes(td, new ClientesFilter { IdEmpresa = evento.IdEmpresa, TipoDocumento = (int)TiposDeDocumentoCliente.RucNacional, NroDocumento = ((CfeRecibido)evento).RucEmisor, Tipo = TipoCliente.Proveedor }, false, false).First();
                }
                else if (tipoRef == TipoReferencia.CfneRecibido)
                {
                    cliAux = dalServices.BuscarClientes(td, new ClientesFilter { IdEmpresa = evento.IdEmpresa, TipoDocumento = (int)TiposDeDocumentoCliente.RucNacional, NroDocumento = ((CfneRecibido)evento).DocEmisor, Tipo = TipoCliente.Proveedor }, false, false).First();
                }
                else
                    cliAux = null;

                if (cliAux != null)
                {
                    fechaBIV = dalServices.GetFechaBalanceInicialProveedor(td, cliAux.Id, evento.TipoMoneda);
                    // Only documents dated on or before the provider's opening date for that
                    // currency count. Example: with an opening date at month end, a document from
                    // earlier that month adds its linked amount.
                    if (fechaBIV.HasValue && evento.FechaComprobante <= fechaBIV.Value)
                    {
                        var movComp = dalServices.GetMovimientoPorComprobanteProv(td, comprobante.Id, evento.Id, tipoRef, tipoRef);
                        // A missing link adds 0.
                        montoRestar += movComp?.Monto ?? 0;
                    }
                }
            }
            // Only a positive sum is applied.
            if (montoRestar > 0)
            {
                ApplyCreditToProveedorAccount(td, comprobante, cli, dateComputed, montoRestar);
            }
        }

        private void AllocateRecibidoPaymentsToProveedor(ITransactionDescriptor td, CfeBase comprobante, Cliente cli, DateTime dateComputed)
        {
            // The 0 argument fetches references of every kind, but only CfeRecibido references are
            // used below.
            var lRelacionados = dalServices.GetMovimientosPorComprobanteProv(td, comprobante.Id, 0, false); //traigo todas las referencias

            if (lRelacionados == null || lRelacionados.Count == 0) return; //no tiene relacion con otro comprobante
            
            decimal montoRestar = 0;

            for (int i = 0; i < lRelacionados.Count; i++)
            {
                Cliente cliAux = null;
                DateTime? fechaBIV;
                if (lRelacionados[i].TipoReferenciado == TipoReferencia.CfeRecibido)
                {
                    var evento = dalServices.GetCfeRecibido(td, lRelacionados[i].IdComprobante, false, false, false);
                    // First() throws when no provider matches the emitter's RUC.
                    cliAux = dalServices.BuscarClientes(td, new ClientesFilter { IdEmpresa = evento.IdEmpresa, TipoDocumento = (int)TiposDeDocumentoCliente.RucNacional, NroDocumento = evento.RucEmisor, Tipo = TipoCliente.Proveedor}, false, false).First();
                    fechaBIV = dalServices.GetFechaBalanceInicialProveedor(td, cliAux.Id, evento.TipoMoneda);
                    if (fechaBIV.HasValue && evento.FechaComprobante <= fechaBIV.Value)
                    {
                        // Uses the reference's own amount instead of looking up a separate link.
                        montoRestar += lRelacionados[i]?.Monto ?? 0;
                    }
                }                
            }
            if (montoRestar > 0)
            {
                ApplyCreditToProveedorAccount(td, comprobante, cli, dateComputed, montoRestar);
            }
        }

        /// <summary>
        /// Consumes credit movements dated exactly on dateComputed (the from and to dates are
        /// equal), then records any remainder as a new movement. Example: 800 to apply with
        /// movements of 500 (none used) and 200 (100 used) applies 500 and then 100, and creates a
        /// new movement of 200.
        /// </summary>
        private void ApplyCreditToProveedorAccount(ITransactionDescriptor td, CfeBase cfeBase, Cliente cli, DateTime dateComputed, decimal montoRestar)
        {
            var movimientos = dalServices.GetMovimientosProveedor(td, cli.Id, cfeBase.TipoMoneda, dateComputed, dateComputed);
            if (movimientos != null)
            {
                foreach (var movimiento in movimientos)
                {
                    var saldoInfo = dalServices.GetSaldoProv(td, movimiento.Id, TipoReferencia.MovimientoCuentaProveedor);
                    var saldado = saldoInfo?.Item2 ?? 0;
                    var pendiente = movimiento.MontoHaber.GetValueOrDefault() - saldado;
                    // Takes the smaller of the remaining amount and the movement's open amount.
                    // Once the remaining amount reaches 0, later movements get 0 and are skipped.
                    var aplicar = montoRestar > pendiente ? pendiente : montoRestar;
                    if (aplicar != 0)
                    {
                        // The fully-used flag is set when the movement's covered amount reaches
                        // its MontoHaber.
                        dalServices.UpdateSaldoProv(td, movimiento.Id, aplicar + saldado == movimiento.MontoHaber, aplicar + saldado, TipoReferencia.MovimientoCuentaProveedor);
                        montoRestar -= aplicar;
                    }
                }
            }
            if (montoRestar > 0)
            {
                // The document label is chosen by runtime type: CfeEmitido, CfeRecibido, or any
                // other type.
                var tipoComprobante = cfeBase.GetType() == typeof(CfeEmitido) ? StringTable.GetString(276969) : cfeBase.GetType() == typeof(CfeRecibido) ? StringTable.GetString(276910) : StringTable.GetString(276821);
                // MontoSaldado equals MontoHaber, so the new movement is created already fully
                // used. Its number falls back to NumeroCfne when Numero is 0.
                var movimiento = new MovimientoCuentaProveedor
                {
                    Anulado = false,
                    Descripcion = StringTable.GetString(277010) + tipoComprobante + (cfeBase.Serie != null ? cfeBase.Serie + StringTable.GetString(6691) : "") + (cfeBase.Numero == 0 ? cfeBase.NumeroCfne : cfeBase.Numero.ToString()),
                    Fecha = dateComputed,
                    IdProveedor = cli.Id,
                    IdEmpresa = cli.IdEmpresa,
                    Moneda = cfeBase.TipoMoneda,
                    MontoDebe = 0,
                    MontoSaldado = montoRestar,
                    MontoHaber = montoRestar
                };
                InsertMovimientoCuentaProveedor(movimiento, td);
            }
        }

        /// <summary>
        /// Works like the receipt branch of UpdateAccountBalance but for providers. The paid-amount
        /// record is refreshed or generated only when origen equals a fixed text. The receipt
        /// amount is MontoTotalAPagar minus the amount already covered.
        /// </summary>
        private void CreateReciboProveedor(ITransactionDescriptor td, CfeBase cfeBase, TipoReferencia tipoRef, long idProveedor, string origen)
        {
            Tuple<bool?, decimal?> saldoInfo = null;
            saldoInfo = dalServices.GetSaldoProv(td, cfeBase.Id, tipoRef);
            if (origen == StringTable.GetString(275365))
            {
                if (saldoInfo != null)
                    dalServices.UpdateSaldoProv(td, cfeBase.Id, saldoInfo.Item1.Value, saldoInfo.Item2.Value, tipoRef);
                else
                {
                    // If no record can be generated, saldoInfo stays null and the receipt covers
                    // the full total.
                    saldoInfo = dalServices.GenerateSaldoFromMovimientosRelacionadosProv(td, cfeBase, tipoRef, false);
                    if (saldoInfo != null)
                        dalServices.InsertSaldoProv(td, cfeBase.Id, saldoInfo.Item1.Value, saldoInfo.Item2.Value, tipoRef);
                }
            }

            var recibo = new ReciboProveedor
            {
                IdEmpresa = cfeBase.IdEmpresa,
                Descripcion = "Generado automáticamente desde Pagado " + origen,
                Numero = 0,
                Fecha = cfeBase.FechaComprobante,
                IdProveedor = idProveedor,
                Moneda = cfeBase.TipoMoneda,
                Monto = cfeBase.MontoTotalAPagar.Value - (saldoInfo?.Item2 ?? 0),
                MediosPago = new List<MedioPagoReciboProveedor>() { },
                Referencias = new List<MovimientoPorComprobanteProv>
                            {
                                new MovimientoPorComprobanteProv
                                {
                                    IdComprobante = cfeBase.Id,
                                    TipoReferenciado = tipoRef,
                                    Monto = cfeBase.MontoTotalAPagar.Value - (saldoInfo?.Item2 ?? 0),
                                }
                            }
            };
            // A fully covered document gives 0, so no receipt is entered.
            if (recibo.Monto != 0)
            {
                DigitacionReciboProveedor(td, recibo, null, null);
            }
        }

        /// <summary>
        /// Only CfeEmitido references resolve a client, through the issued document, so any other
        /// tipoRef sums to 0 and nothing is generated.
        /// </summary>
        private void AllocateClienteOpeningBalance(ITransactionDescriptor td, CfeBase comprobante, Cliente cli, DateTime dateComputed, TipoReferencia tipoRef)
        {
            List<CfeBase> cfeBases = tipoRef == TipoReferencia.CfeEmitido
? GetCfeReferenciados(td, comprobante, true, true, false)
: GetCfeReferenciados(td, comprobante, false, true, false);

            decimal montoRestar = 0;

            foreach (var cfebase in cfeBases)
            {
                Cliente cliAux;
                if (tipoRef == TipoReferencia.CfeEmitido)
                {
                    cliAux = dalServices.GetClienteFromCfeEmitido(td, cfebase.Id);
                }
                else
                    cliAux = null;

                if (cliAux != null)
                {
                    var fechaBIV = dalServices.GetFechaBalanceInicialCliente(td, cliAux.Id, cfebase.TipoMoneda);
                    // Uses the client's opening-balance date for the referenced document's
                    // currency. A client with no such date contributes nothing.
                    if (fechaBIV.HasValue && cfebase.FechaComprobante <= fechaBIV.Value)
                    {
                        var movComp = dalServices.GetMovimientoPorComprobante(td, comprobante.Id, cfebase.Id, tipoRef, tipoRef);
                        montoRestar += movComp?.Monto ?? 0;
                    }
                }
            }
            if (montoRestar > 0)
            {
                // The positive sum is passed to GenerarCobroUnicoRelacionado with the same
                // document, client and date.
                GenerarCobroUnicoRelacionado(td, comprobante, cli, dateComputed, montoRestar);
            }
        }
    }
}
