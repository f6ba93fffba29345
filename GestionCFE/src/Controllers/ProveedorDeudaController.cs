/*
 * Exposes a supplier-debt screen as Web API actions: filtered and paged debt listings, balance
 * totals held in session, per-user screen preferences, and the steps that recalculate debt dates
 * and monthly balances. Company-scoped actions read the company id from session key PropietarioId,
 * and most also read the logged-in user from UsuarioCfe, rather than taking either from request
 * parameters. Each action is a thin wrapper that builds a ProveedorDeudaFilter or plain arguments
 * and delegates to static ProveedorDeuda methods. Preferences use ParametroNvDeUsuario, keyed by
 * login plus a fixed parameter name, in a get-then-insert-or-update pattern.
 */
#region Imports y Usings
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;


using DevExpress.Data;
using DevExpress.Data.Filtering;

using Ionic.Zip;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;

using Cylarix.GestionUcfe.Logging;

using BelreVex.Cfe.Common;
#endregion

namespace GestionCFE.Controllers
{
    [ValidateJsonAntiForgeryToken]
    [SessionExpireFilter]
    [ExceptionHandling]
    public class ProveedorDeudaController : ApiController
    {
        public ProveedorDeudaController()
        {
        }


        /// <summary>
        /// Request body for CalculoInicialDeuda; the single flag selects whether debt is computed
        /// by due date.
        /// </summary>
        public class WrapperCalculoInicialDeuda
        {
            public bool porVencimiento { get; set; }
        }

        /// <summary>
        /// Request body for GenerarFechaRecalculo, describing one supplier and its currencies;
        /// esElUltimo is passed through so the domain call can tell when a batch of suppliers ends.
        /// </summary>
        public class WrapperGenerarFechaRecalculo
        {
            public long idCliente { get; set; }
            public List<string> monedas { get; set; }
            public bool porVencimiento { get; set; }
            public bool seDebeRecalcular { get; set; }

            public bool esElUltimo { get; set; }
        }

        #region Tabla Proveedor Deuda

        /// <summary>
        /// Loads the first block of rows for the grid together with the full match count, so the
        /// client can size its pager before requesting further pages through GetProveedorDeuda.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public ListaVM<ProveedorDeuda> GetProveedorDeudaInicial(int tam, string razonSocial, string nroDocumento, int tipo, string moneda, int? antiguedad, int? orden, bool PorFechaVencimiento)
        {
            // Both session reads use casts: a missing UsuarioCfe makes usuario null and the log
            // line throws, and a missing PropietarioId throws when null is unboxed to int.
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info,"Ejecuta GetProveedorDeudaInicial " + usuario.NombreFantasiaEmpresa + ", razonSocial: " + razonSocial + ", Documento: " + nroDocumento + ". Usuario: " + usuario.Login);
	    int total;
            ListaVM<ProveedorDeuda> lista = new ListaVM<ProveedorDeuda>();
            // The int tipo is cast straight to TipoCliente without a range check, so any integer
            // becomes an enum value; a null orden stays null through the nullable cast.
            ProveedorDeudaFilter filter = new ProveedorDeudaFilter()
            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["PropietarioId"],
                NroDocumento = nroDocumento,
                RazonSocial = razonSocial,
                Tipo = (TipoCliente)tipo,
                Antiguedad = antiguedad,
                Moneda = moneda
            };
            filter.Order = (ProveedorDeudaOrder?)orden;
	    filter.PorVencimiento = PorFechaVencimiento ;
            // A null result becomes an empty list, so the client always receives a rows array;
            // total comes from the out parameter filled by the same query.
            lista.rows = ProveedorDeuda.GetProveedorDeudaWithFilterFirst(filter, tam, out total) ?? new List<ProveedorDeuda>();
            lista.total = total;

            return lista;
        }
        /// <summary>
        /// Returns one further page for the same filter as GetProveedorDeudaInicial; tam and page
        /// are passed to the domain call, and lista.total is left at its default.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public ListaVM<ProveedorDeuda> GetProveedorDeuda(int rows, string sidx, string sord, int tam, string razonSocial, string nroDocumento, int tipo, string moneda, int? antiguedad, int page, int? orden, bool PorFechaVencimiento)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, string.Format("Ejecuta GetProveedorDeuda para cliente {0}, razonSocial: {1}, Documento: {2},Pagina: {3}. Usuario: {4}", usuario.NombreFantasiaEmpresa, razonSocial, nroDocumento, page, usuario.Login));

            ListaVM<ProveedorDeuda> lista = new ListaVM<ProveedorDeuda>();
            ProveedorDeudaFilter filter = new ProveedorDeudaFilter()

            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["PropietarioId"],
                NroDocumento = nroDocumento,
                RazonSocial = razonSocial,
                Tipo = (TipoCliente)tipo,
                Antiguedad = antiguedad,
                Moneda = moneda
            };
            filter.Order = (ProveedorDeudaOrder?)orden;
	    filter.PorVencimiento = PorFechaVencimiento ;
            lista.rows = ProveedorDeuda.GetProveedorDeudaWithFilterPage(filter, tam, page) ?? new List<ProveedorDeuda>();
            return lista;
        }





        /// <summary>
        /// Returns four totals in a fixed order: general, UI, UA and E, matching the session key
        /// suffixes. All four keys must already hold decimals; if any is absent, unboxing null
        /// throws.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public List<decimal> GetSaldos()
        {
            List<decimal> lista = new List<decimal>() {
                (decimal)System.Web.HttpContext.Current.Session["SaldoTotalProveedorDeuda"],
                (decimal)System.Web.HttpContext.Current.Session["SaldoTotalProveedorDeudaUI"],
                (decimal)System.Web.HttpContext.Current.Session["SaldoTotalProveedorDeudaUA"],
                (decimal)System.Web.HttpContext.Current.Session["SaldoTotalProveedorDeudaE"]
            };
            return lista;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string LoadOrderUsuario()
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, string.Format("Ejecuta LoadOrderUsuario, usuario login: {0}", usuario.Login));

            // Preferences are stored per login, not per company, under this fixed name.
            ParametroNvDeUsuario parametro = ParametroNvDeUsuario.Get(usuario.Login, "ORDENAMIENTO_COLUMNAS_PROVEEDOR_DEUDA");
            // An empty string means no saved column order, both when the row is missing and when
            // its value is null.
            return parametro?.Valor ?? "";
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string LoadEstadoSwitch()
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, string.Format("Ejecuta LoadEstadoSwitch, usuario login: {0}", usuario.Login));

            try
            {
                ParametroNvDeUsuario param = ParametroNvDeUsuario.Get(usuario.Login, "ESTADO_SWITCH_VER_DEUDA_POR_FECHA");
                return "Ok-" + (param?.Valor ?? "");
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return "Ok-";
            }

        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public void SaveEstadoSwitchVerDeudaPorFecha(string estado)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, string.Format("Ejecuta SaveEstadoSwitchVerDeudaPorFecha, estado {0}, usuario login: {1}", estado, usuario.Login));

            // The lookup sits outside the try, so a failure here propagates, while insert or
            // update failures below are only logged and the call still returns normally.
            ParametroNvDeUsuario param = ParametroNvDeUsuario.Get(usuario.Login, "ESTADO_SWITCH_VER_DEUDA_POR_FECHA");
            try
            {
                if (param == null)
                {
                    param = new ParametroNvDeUsuario();
                    param.Login = usuario.Login;
                    param.Nombre = "ESTADO_SWITCH_VER_DEUDA_POR_FECHA";
                    param.Valor = estado;
                    param.Insert();
                }
                else
                {
                    param.Valor = estado;
                    param.Update();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
            }

        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public void SaveOrderUsuario(string ordenColumnasSave, int? ordenColumnasInt)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, string.Format("Ejecuta SaveOrderUsuario, ordenColumnasSave {0}, usuario login: {1}", ordenColumnasSave, usuario.Login));

            // Same get-then-insert-or-update pattern as the switch state, but with no try, so
            // persistence errors reach the ExceptionHandling filter.
            ParametroNvDeUsuario param = ParametroNvDeUsuario.Get(usuario.Login, "ORDENAMIENTO_COLUMNAS_PROVEEDOR_DEUDA");
            if (param == null)
            {
                param = new ParametroNvDeUsuario();
                param.Login = usuario.Login;
                param.Nombre = "ORDENAMIENTO_COLUMNAS_PROVEEDOR_DEUDA";
                // On first save a supplied ordenColumnasInt is prefixed with a dash, e.g. 3 and
                // "a,b" store "3-a,b"; without it the string is stored as given.
                param.Valor = (ordenColumnasInt.HasValue) ? $"{ordenColumnasInt}-{ordenColumnasSave}" : ordenColumnasSave;
                param.Insert();
            }
            else
            {
                // An existing row is overwritten with ordenColumnasSave alone; ordenColumnasInt is
                // not used in this branch.
                param.Valor = ordenColumnasSave;
                param.Update();
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public bool TablaProveedorDeudaVacia(bool porVencimiento)
        {
            int idEmpresa = (int)System.Web.HttpContext.Current.Session["PropietarioId"];
            return ProveedorDeuda.TablaProveedorDeudaVacia(idEmpresa, porVencimiento);
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public List<Tuple<long, string, List<string>>> ObtenerListaProveedorDeudaRecalcularFecha(string razonSocial, string nroDocumento, int tipo, string moneda, int? antiguedad, int? orden, bool PorFechaVencimiento, bool tablaVacia)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, "Ejecuta GetProveedorDeudaInicial " + usuario.NombreFantasiaEmpresa + ", razonSocial: " + razonSocial + ", Documento: " + nroDocumento + ". Usuario: " + usuario.Login);

            ProveedorDeudaFilter filter = new ProveedorDeudaFilter()
            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["PropietarioId"],
                NroDocumento = nroDocumento,
                RazonSocial = razonSocial,
                Tipo = (TipoCliente)tipo,
                Antiguedad = antiguedad,
                Moneda = moneda,
                Order = (ProveedorDeudaOrder?)orden,
                PorVencimiento = PorFechaVencimiento
            };
            // The filter is built in one initializer here, including Order and PorVencimiento,
            // with the same values the listing actions use.
            return ProveedorDeuda.ObtenerListaProveedorDeudaRecalcularFecha(filter, tablaVacia);
        }


        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Authorize]
        public string CalculoInicialDeuda(WrapperCalculoInicialDeuda wrapper)
        {
            int idEmpresa = (int)System.Web.HttpContext.Current.Session["PropietarioId"];
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, string.Format("Ejecuta CalculoInicialDeuda, idEmpresa: {0}, usuario: {1}", usuario.NombreFantasiaEmpresa, usuario.Login));

            // Runs synchronously for the whole company; any exception propagates to the
            // ExceptionHandling filter instead of returning a message.
            ProveedorDeuda.CalculoInicialDeuda(idEmpresa, wrapper.porVencimiento);
            return "Ok";
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Authorize]
        public string GenerarFechaRecalculo(WrapperGenerarFechaRecalculo data)
        {
            int idEmpresa = (int)System.Web.HttpContext.Current.Session["PropietarioId"];
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, $"Ejecuta GenerarFechaRecalculo, Proveedor {data.idCliente}, empresa: {usuario.NombreFantasiaEmpresa}, usuario: {usuario.Login}");

            try
            {
                ProveedorDeuda.GenerarFechaRecalculo(idEmpresa, data.idCliente, data.monedas, data.porVencimiento, data.seDebeRecalcular, data.esElUltimo);
                return "Ok";
            }
            catch(Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
            
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public List<Tuple<long, string>> ObtenerProveedoresBalanceDesactualizado(DateTime fecha)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, $"Ejecuta ObtenerProveedoresBalanceDesactualizado, usuario: {usuario.Login}");

            try
            {
                // Any day in the month is moved to that month's last day, e.g. any day of February
                // in a leap year gives day 29, so one comparison date stands for the whole month.
                DateTime ultimoDiaMes = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

                // A null domain result becomes an empty list; a null reply from this action
                // therefore means the query failed and was logged.
                return ProveedorDeuda.ObtenerConBalanceDesactualizado((int)System.Web.HttpContext.Current.Session["PropietarioId"], ultimoDiaMes) ?? new List<Tuple<long, string>>();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return null;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string ActualizarBalanceProveedor(long idProveedor, DateTime fecha)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioCfe"];
            Logger.Instance.Log(LogType.Info, $"Ejecuta ObtenerProveedoresBalanceDesactualizado, proveedor: {idProveedor}, usuario: {usuario.Login}");

            try
            {
                DateTime ultimoDiaMes = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

                ProveedorDeuda.ActualizarBalance(idProveedor, ultimoDiaMes);
                return "Ok";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return ex.Message;
            }
        }

        #endregion


    }
}
