/*
 * Web API controller for a supplier account statement. It lists movements together with a credit
 * balance, reads, creates, updates and deletes single movements, marks a received document as
 * rejected, stores a per-user switch as a user parameter, deletes a whole statement and lists
 * items pending payment. Most actions read the Usuario from session for logging. Actions that take
 * a movement or client check access to its company through Autorizador, and the helper retries by
 * the company's RUT when the id check throws. Write actions report failure as text: a service
 * fault message or a generic Spanish message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.ServiceModel;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Every action also goes through the ExceptionHandling and SessionExpireFilter attributes, so
    /// exceptions not caught inside an action are left to them.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class EstadoCuentaProveedorController : ApiController
    {
        /// <summary>
        /// Dates are parsed with Convert.ToDateTime before the try, so an unparsable date throws
        /// out of the method rather than into the catch below. Authorization and the fetch share
        /// one try. Any failure there ends the call early.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public ListaMovimientosYsaldoAFavorProveedor GetMovimientosInicial(string fechaDesde, string fechaHasta, string moneda, long idProveedor, int idEmpresa)
        {
            DateTime dtFechaDesde;
            DateTime dtFechaHasta;
            dtFechaDesde = Convert.ToDateTime(fechaDesde);
            dtFechaHasta = Convert.ToDateTime(fechaHasta);
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, string.Format("GestionCFE >> EstadoCuentaProveedorController.GetMovimientosInicial() - User:{0} FechaDesde:{1} FechaHasta:{2} Moneda:{3} IdProveedor:{4}", usuario.Login, fechaDesde, fechaHasta, moneda, idProveedor));
            ListaVM<MovimientoCuentaProveedor> list = new ListaVM<MovimientoCuentaProveedor>();
            List<MovimientoCuentaProveedor> cliente = null;
            ListaMovimientosYsaldoAFavorProveedor listaMovimientosYsaldoAFavor = null;

            try
            {
                AutorizarEmpresaMovimiento(idEmpresa);
                cliente = MovimientoCuentaProveedor.GetEstadoCuentaProveedor(idProveedor, idEmpresa, moneda, dtFechaDesde, dtFechaHasta);
            }
            catch (Exception ex)
            {
                var txt = "Excepción en GetEstadoCuentaProveedor.-";
                Logger.Instance.Log(LogType.Error, txt, ex);
                // Only the service's exact 5000-line message gets a reply: a wrapper with rows
                // null and total -2, so the caller can tell "too many results" apart from a plain
                // failure. Any other exception returns null.
                if (ex.Message.Equals("Se han excedido las 5000 líneas de resultado. Por Favor ajuste su búsqueda."))
                {
                    listaMovimientosYsaldoAFavor = new ListaMovimientosYsaldoAFavorProveedor();
                    list.rows = null;
                    list.total = -2;
                    listaMovimientosYsaldoAFavor.listaMovimientos = list;
                }

                return listaMovimientosYsaldoAFavor;
            }
            List<MovimientoCuentaProveedor> movimientos = new List<MovimientoCuentaProveedor>();
            if (cliente == null)
                return null;

            foreach (MovimientoCuentaProveedor item in cliente)
            {
                // A movement whose description contains "SALDO INICIAL", checked
                // case-insensitively through ToUpper, must carry a quoted number. The text after
                // the first double quote becomes its Id, e.g. `Saldo inicial "42"` gives Id 42. A
                // description with no double quote makes the index [1] throw here, outside the
                // try.
                if (item.Descripcion.ToUpper().Contains("SALDO INICIAL"))
                {
                    var idSaldoInicial = item.Descripcion.Split('"')[1];
                    item.Id = Convert.ToInt32(idSaldoInicial);
                }

            }
            foreach (MovimientoCuentaProveedor item in movimientos)
            {
                bool removed = cliente.Remove(item);
            }
            // total mirrors the row count. -2 is reserved for the result-limit case above.
            list.rows = cliente;
            list.total = cliente.Count;
            listaMovimientosYsaldoAFavor = new ListaMovimientosYsaldoAFavorProveedor();
            listaMovimientosYsaldoAFavor.listaMovimientos = list;
            // The credit balance comes from ClientController. A null result or a null Saldo
            // becomes 0 through GetValueOrDefault.
            listaMovimientosYsaldoAFavor.saldoAFavor = (new ClientController().GetSaldoAFavorProveedor(idProveedor, moneda)?.Saldo).GetValueOrDefault();

            return listaMovimientosYsaldoAFavor;
        }

        /// <summary>
        /// Has no effect beyond passing the token and Authorize checks, and returns true for any
        /// call that reaches it.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public Boolean GetMovimientoDummy()
        {
            return true;
        }

        /// <summary>
        /// Authorized by feature rather than by company. Returns false when
        /// CfeRecibido.MarcarRechazoEstadoCuenta throws, after logging; the exception is not
        /// rethrown.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeUser(feature = Features.CFEEstadoCuentaProveedor)]
        [HttpGet]
        public Boolean MarcarComoRechazado(long id, Boolean esRechazo)
        {
            var bRes = true;
            try
            {
                CfeRecibido.MarcarRechazoEstadoCuenta(id, esRechazo);
            }
            catch (Exception ex)
            {
                bRes = false;
                Logger.Instance.Log(LogType.Error, ex);
            }

            return bRes;
        }

        /// <summary>
        /// Looks the movement up first. If it exists, its company must pass the id check or,
        /// failing that, the RUT check. If both throw, the method returns null instead of the
        /// movement.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public MovimientoCuentaProveedor GetMovimiento(int id)
        {
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, $"GestionCFE >> EstadoCuentaProveedorController.GetMovimiento() - Id:{id} User:{usuario.Login}");
            MovimientoCuentaProveedor movimientoIn;
            movimientoIn = MovimientoCuentaProveedor.Get(id);

            if (movimientoIn != null)
            {
                try
                {
                    try
                    {
                        Autorizador.autorizarEmpresa(movimientoIn.IdEmpresa);
                    }
                    catch (Exception)
                    {
                        var e = Empresa.Get(movimientoIn.IdEmpresa);
                        Autorizador.autorizarEmpresas(new string[] { e.Rut });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // For id 0, unless the authorization above returned null, the reply is a new unsaved
            // movement dated today at 12:00, whatever Get returned.
            return id == 0 ? new MovimientoCuentaProveedor { Fecha = DateTime.Today.AddHours(12) } : movimientoIn;
        }

        /// <summary>
        /// Returns "OK" on success, the fault message for service faults, or a generic message for
        /// anything else. A missing movement fails at movimiento.IdEmpresa and ends in the generic
        /// branch.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string DeleteMovimiento(int id)
        {
            try
            {
                var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
                Logger.Instance.Log(LogType.Info, $"GestionCFE >> EstadoCuentaProveedorController.DeleteMovimiento() - Id:{id} User:{usuario.Login}");
                MovimientoCuentaProveedor movimiento = MovimientoCuentaProveedor.Get(id);
                AutorizarEmpresaMovimiento(movimiento.IdEmpresa);
                // Deletion is refused when Referencias has any entry whose TipoReferenciado is
                // other than Saldado. A null Referencias list allows deletion.
                if (movimiento.Referencias != null && movimiento.Referencias.Find(x => x.TipoReferenciado != TipoReferencia.Saldado) != null)
                {
                    return "No puede borrar un movimiento que ha sido saldado";
                }
                movimiento.Delete();
            }
            catch (FaultException<ApplicationFault> bfe)
            {
                Logger.Instance.Log(LogType.Debug, "GestionCFE >> EstadoCuentaProveedorController.DeleteMovimiento()", bfe);
                return bfe.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Error al borrar movimiento", ex);
                return "Error al borrar movimiento";
            }
            return "OK";
        }

        /// <summary>
        /// Returns null on success, otherwise the error text. The company is not taken from the
        /// request: IdEmpresa is overwritten with the session's IdEmpresa, and the cast throws into
        /// the generic branch if that session value is missing.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.CFEEstadoCuentaProveedor)]
        public string PostMovimiento(MovimientoProveedorVm movimientoVM)
        {
            try
            {
                var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
                Logger.Instance.Log(LogType.Info, $"GestionCFE >> EstadoCuentaProveedorController.PostMovimiento() - Id:{movimientoVM.Movimiento.Id}  Empresa:{usuario.NombreFantasiaEmpresa} User:{usuario.Login}");
                movimientoVM.Movimiento.IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
                // The time part is dropped before insert, e.g. 15:30 on a given day becomes 00:00
                // of that same day. A null Fecha makes the cast throw into the generic branch.
                DateTime dt = ((DateTime)movimientoVM.Movimiento.Fecha);
                var dateFechaSF = new DateTime(dt.Year, dt.Month, dt.Day);
                movimientoVM.Movimiento.Fecha = dateFechaSF;
                movimientoVM.Movimiento.Insert();

            }
            catch (FaultException<ApplicationFault> bfe)
            {
                Logger.Instance.Log(LogType.Debug, "GestionCFE >> EstadoCuentaProveedorController.PostMovimiento()", bfe);
                return bfe.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Error al crear movimiento", ex);
                return "Error al crear movimiento";
            }

            return null;
        }

        /// <summary>
        /// Shared company check. It tries the id first; if that throws, it loads the Empresa and
        /// checks by its RUT. Exceptions from the second attempt, including a null Empresa,
        /// propagate to the caller's catch.
        /// </summary>
        private static void AutorizarEmpresaMovimiento(int idEmpresa)
        {
            try
            {
                Autorizador.autorizarEmpresa(idEmpresa);
            }
            catch (Exception)
            {
                var e = Empresa.Get(idEmpresa);
                Autorizador.autorizarEmpresas(new string[] { e.Rut });
            }
        }

        /// <summary>
        /// Request body wrapper used by PostMovimiento and PutMovimiento.
        /// </summary>
        public class MovimientoProveedorVm
        {
            public MovimientoCuentaProveedor Movimiento { get; set; }
        }

        /// <summary>
        /// Reply of GetMovimientosInicial. listaMovimientos.total is the row count, or -2 when the
        /// service's result limit was hit.
        /// </summary>
        public class ListaMovimientosYsaldoAFavorProveedor
        {
            public ListaVM<MovimientoCuentaProveedor> listaMovimientos { get; set; }

            public decimal saldoAFavor { get; set; }
        }

        /// <summary>
        /// The session read and log line sit outside the try, so a missing session user throws past
        /// the string replies.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Authorize]
        public string PutMovimiento(MovimientoProveedorVm movimientoVM)
        {
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, $"GestionCFE >> EstadoCuentaProveedorController.PutMovimiento() - Id:{movimientoVM.Movimiento.Id}  Empresa:{usuario.NombreFantasiaEmpresa} User:{usuario.Login}");
            try
            {

                // Both the stored movement's company, when the movement exists, and the company
                // sent in the request must pass AutorizarEmpresaMovimiento before the update runs.
                var movimientoActual = MovimientoCuentaProveedor.Get(movimientoVM.Movimiento.Id);
                if (movimientoActual != null)
                    AutorizarEmpresaMovimiento(movimientoActual.IdEmpresa);
                AutorizarEmpresaMovimiento(movimientoVM.Movimiento.IdEmpresa);

                // An empty currency is stored as null rather than as an empty string.
                if (movimientoVM.Movimiento.Moneda == "")
                    movimientoVM.Movimiento.Moneda = null;

                // Same date truncation as PostMovimiento, so updated movements also carry a
                // midnight time.
                DateTime dt = ((DateTime)movimientoVM.Movimiento.Fecha);
                var dateFechaSF = new DateTime(dt.Year, dt.Month, dt.Day);
                movimientoVM.Movimiento.Fecha = dateFechaSF;

                movimientoVM.Movimiento.Update();

            }
            catch (FaultException<ApplicationFault> bfe)
            {
                Logger.Instance.Log(LogType.Debug, "GestionCFE >> EstadoCuentaProveedorController.PutMovimiento()", bfe);
                return bfe.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Error al actualizar movimiento", ex);
                return "Error al actualizar movimiento";
            }

            return null;

        }

        /// <summary>
        /// Reads the user's ESTADO_CUENTA_PROVEEDORES parameter. Returns its Valor, or an empty
        /// string when the parameter is missing, its value is null, or the lookup throws.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string LoadEstadoSwitchEstadoCuenta()
        {
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, $"GestionCFE >> EstadoCuentaProveedorController.LoadEstadoSwitchEstadoCuenta() - User:{usuario.Login}");
            try
            {
                var retVal = ParametroNvDeUsuario.Get(usuario.Login, "ESTADO_CUENTA_PROVEEDORES");
                return retVal?.Valor ?? "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// The lookup sits outside the try, so its failures propagate. Insert or update failures
        /// are only logged, and the caller gets no signal either way.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public void SaveEstadoSwitchEstadoCuenta(string estado)
        {
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, $"GestionCFE >> EstadoCuentaProveedorController.SaveEstadoSwitchEstadoCuenta() - Estado:{estado} User:{usuario.Login}");
            var retVal = ParametroNvDeUsuario.Get(usuario.Login, "ESTADO_CUENTA_PROVEEDORES");

            try
            {
                // The first save creates the parameter row for this login. Later saves update the
                // value in place.
                if (retVal == null)
                {
                    retVal = new ParametroNvDeUsuario();
                    retVal.Login = usuario.Login;
                    retVal.Nombre = "ESTADO_CUENTA_PROVEEDORES";
                    retVal.Valor = estado;
                    retVal.Insert();
                }
                else
                {
                    retVal.Valor = estado;
                    retVal.Update();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
            }
        }

        /// <summary>
        /// Has no try, and checks only by company id without the RUT fallback, so any failure goes
        /// to the class-level exception handling.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeUser(feature = Features.CFEEstadoCuentaProveedor)]
        [HttpGet]
        public void EliminarEstadoCuenta(long idCliente, string moneda)
        {
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, $"GestionCFE >> EstadoCuentaProveedorController.EliminarEstadoCuenta() - Moneda:{moneda} IdCliente:{idCliente} User:{usuario.Login}");

            var cliente = Cliente.Get(idCliente, false);
            Autorizador.autorizarEmpresa(cliente.IdEmpresa);
            cliente.EliminarEstadoCuentaProveedor(moneda);
        }

        /// <summary>
        /// Merges three sources of unpaid items for the client up to fecha in one currency. A
        /// failure in the try is logged and processing continues with whatever lists were filled
        /// before it. If authorization throws, all three stay null and the method returns null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.CFEEstadoCuentaProveedor)]
        [HttpGet]
        public List<MovimientoCuentaProveedor> GetPendientes(long id, DateTime fecha, string moneda)
        {
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, "GestionCFE >> EstadoCentaProveedorController.GetPendientes() - Empresa:" + usuario.NombreFantasiaEmpresa + " User:" + usuario.Login);

            List<MovimientoCuentaProveedor> retVal = null;
            List<CfeRecibido> pendientesCfe = null;
            List<CfneRecibido> pendientesCfne = null;

            string txt;
            try
            {
                Autorizador.autorizarEmpresa(Cliente.Get(id).IdEmpresa);
                retVal = MovimientoCuentaProveedor.GetMovimientosPendientesDePago(id, fecha, moneda);
                pendientesCfe = CfeRecibido.GetCfeRecibidosPendientesDePago(id, fecha, moneda);
                pendientesCfne = CfneRecibido.GetCfneRecibidosPendientesDePago(id, fecha, moneda);
            }
            catch (Exception ex)
            {
                txt = "GestionCFE >> EstadoCentaProveedorController.GetPendientes().- Excepción retrieving pendientes!";
                Logger.Instance.Log(LogType.Error, txt, ex);
            }

            MovimientoCuentaProveedor debe;
            if (pendientesCfe != null)
            {
                foreach (CfeRecibido item in pendientesCfe)
                {
                    // Each pending CFE becomes an unsaved movement with Id 0. Its description
                    // packs document id, numeric type, series and number, e.g. Id 7, type 101,
                    // series A, number 15 gives "7--101-A-15".
                    debe = new MovimientoCuentaProveedor
                    {
                        Id = 0,
                        MontoDebe = item.MontoTotalAPagar,
                        Moneda = item.TipoMoneda,
                        MontoSaldado = item.MontoSaldado,
                        Fecha = item.FechaComprobante,
                        Descripcion = $"{item.Id}--{((int)item.TipoCfe).ToString()}-{item.Serie}-{item.Numero.ToString()}"
                    };
                    if (retVal == null)
                        retVal = new List<MovimientoCuentaProveedor>();
                    retVal.Add(debe);
                }
            }

            if (pendientesCfne != null)
            {
                foreach (CfneRecibido item in pendientesCfne)
                {
                    // CFNE documents are converted the same way, using NumeroCfne as the last part
                    // of the description.
                    debe = new MovimientoCuentaProveedor
                    {
                        Id = 0,
                        MontoDebe = item.MontoTotalAPagar,
                        Moneda = item.TipoMoneda,
                        MontoSaldado = item.MontoSaldado,
                        Fecha = item.FechaComprobante,
                        Descripcion = $"{item.Id}--{((int)item.TipoCfe).ToString()}-{item.Serie}-{item.NumeroCfne}",
                    };
                    if (retVal == null)
                        retVal = new List<MovimientoCuentaProveedor>();
                    retVal.Add(debe);
                }
            }
            // Sorted by Fecha ascending. OrderBy is stable, so items with equal dates keep the
            // order movements, CFE, CFNE. The result is null only when no source produced a list;
            // empty source lists give an empty result.
            var ordenados = retVal != null ? retVal.OrderBy(e => e.Fecha) : null;
            return ordenados !=null ?  ordenados.ToList<MovimientoCuentaProveedor>() : null;
        }
    }
}
