/*
 * Serves a customer's account statement over Web API: it lists movements for a date range and
 * currency together with the customer's credit balance, reads, creates, updates and deletes single
 * movements, emails the statement, removes a statement for a currency, and stores a per-user
 * switch value. Most actions first read the logged-in Usuario from the ASP.NET session and log the
 * attempt. Company access goes through Autorizador by company id and, if that throws, by the
 * company's Rut; AutorizarEmpresaDeMovimiento wraps this for one movement. Most actions catch
 * failures and return null, an empty string or a message string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Services.Wcf;
using System.Net.Http;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class EstadoCuentaController : ApiController
    {
        /// <summary>Name of the user parameter holding the customer account screen's switch.</summary>
        private const string CADENA_CUENTA_CLIENTE_SWITCH = "ESTADO_SWITCH_CUENTA_CLIENTE";
        /// <summary>
        /// Does no setup; each action reads its user and company from the session of the current
        /// request.
        /// </summary>
        public EstadoCuentaController()
        {

        }


        /// <summary>
        /// Returns null when authorization fails, when the service gives back null, or on any
        /// service error other than the no-movements message. That message gives an empty result
        /// with total -2. Otherwise it returns the movements, their count and the credit balance.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public ListaMovimientosYsaldoAFavor GetMovimientosInicial(string fechaDesde, string fechaHasta, string moneda, long idCliente, int idEmpresa)
        {


            // Convert.ToDateTime parses with the current culture and throws on text it cannot
            // read. That exception is not caught here.
            DateTime pfechaDesde = Convert.ToDateTime(fechaDesde);
            DateTime pfechaHasta = Convert.ToDateTime(fechaHasta);


            // Needs a Usuario stored under the "Usuario" session key, because Login is read on the
            // next line.
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("El usuario {0} intenta consultar los datos con las fechas: fecha Desde {1} y fecha Hasta {2}, moneda {3} e idCliente {4}", usuario.Login, fechaDesde, fechaHasta, moneda, idCliente));

            var votReturn = new ListaVM<MovimientoCuentaCliente>();

            List<MovimientoCuentaCliente> listMovCuentaYf = null;
            ListaMovimientosYsaldoAFavor listaMovimientosYsaldoAFavor = null;
            try
            {
                // The inner try checks access by id and falls back to the Rut. The outer catch
                // turns any failure of either path, including Empresa.Get, into a null result.
                try
                {
                    Autorizador.autorizarEmpresa(idEmpresa);
                }
                catch (Exception)
                {
                    //Si no tenía permiso por id, pruebo por rut de la empresa
                    var empresa = Empresa.Get(idEmpresa);
                    Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                }
            }
            catch (Exception)
            {
                return null;
            }
            try
            {
                listMovCuentaYf = MovimientoCuentaCliente.GetEstadoCuentaCliente(idCliente, idEmpresa, moneda, pfechaDesde, pfechaHasta);

            }
            catch (Exception ex)
            {
                string msg = $"Ocurrió un error al invocar servicio GetEstadoCuentaCliente. Cliente {idCliente}, Moneda {moneda},Rango {fechaDesde}-{fechaHasta}";
                Logger.Instance.Log(LogType.Error, msg, ex);
                // Only this exact message text is treated as an empty result rather than an error.
                if (ex.Message.Equals("La base de datos no contiene ningún movimiento que cumpla los requisitos solicitados"))
                {
                    // The client gets rows null and total -2 as the "no movements" signal.
                    // saldoAFavor stays at the decimal default of 0 and no balance is looked up.
                    listaMovimientosYsaldoAFavor = new ListaMovimientosYsaldoAFavor();
                    votReturn.rows = null;
                    votReturn.total = -2;
                    listaMovimientosYsaldoAFavor.listaMovimientos = votReturn;
                }
                // For every other error listaMovimientosYsaldoAFavor is still null, so the caller
                // receives null.
                return listaMovimientosYsaldoAFavor;
            }

            var listMovDummy = new List<MovimientoCuentaCliente>();
            if (listMovCuentaYf == null) return null;
            foreach (var mov in listMovCuentaYf)
            {
                // For contingency movements, matched case-insensitively, the text between the
                // first and second double quote replaces Id. For example, CONTINGENCIA "123"
                // splits into three parts and Id becomes 123. Text there that is not an integer
                // throws FormatException, which is not caught.
                if (mov.Descripcion.ToUpper().Contains("CONTINGENCIA") && mov.Descripcion.Split('"').Length > 1)
                {
                    string dat = mov.Descripcion.Split('"')[1];
                    mov.Id = Convert.ToInt32(dat);
                }
            }

            foreach (var m in listMovDummy)
            {
                bool result = listMovCuentaYf.Remove(m);
            }

            // total is the number of rows after the Id rewrite, with no paging applied.
            votReturn.rows = listMovCuentaYf;
            votReturn.total = listMovCuentaYf.Count;

            listaMovimientosYsaldoAFavor = new ListaMovimientosYsaldoAFavor();
            listaMovimientosYsaldoAFavor.listaMovimientos = votReturn;

            // Falls back to 0 when GetSaldoAFavorCliente returns null.
            listaMovimientosYsaldoAFavor.saldoAFavor = new ClientController().GetSaldoAFavorCliente(idCliente, moneda)?.Saldo ?? 0;


            return listaMovimientosYsaldoAFavor;
        }


        /// <summary>
        /// Has no logic and always returns true.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public bool GetMovimientoDummy()
        {
            return true;
        }



        /// <summary>
        /// The company comes from the session's IdEmpresa, not from a parameter. Returns "OK" on
        /// success; any failure, including a missing IdEmpresa, is logged and answered with a fixed
        /// message.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeUser(feature = Features.FEATURE_ENVIAR_ESTADO_CUENTA)]
        [HttpGet]
        public string EnviarEstadoCuenta(long idCliente, string moneda, DateTime FechaDesde, DateTime FechaHasta, string mailEnvio)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Se intenta Enviar estado de cuenta con los valores: idCliente:{0}, moneda:{1}, mailEnvio:{2}, usuario: {3}", idCliente, moneda, mailEnvio, usuario.Login));


            try
            {
                MovimientoCuentaCliente.EnvioCorreoEstadoCuenta(idCliente, (int)System.Web.HttpContext.Current.Session["IdEmpresa"], moneda, FechaDesde, FechaHasta, mailEnvio);
                return "OK";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                return "Error al enviar el mail de estado de cuenta";
            }
        }

        /// <summary>
        /// An id of 0 yields a new movement dated today at 12:00, used as a blank one. Any other id
        /// yields the stored movement, or null when it is not found. A found movement is first
        /// checked against the user's company access, and null is returned if that check throws.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public MovimientoCuentaCliente GetMovimiento(int id)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("El usuario {1} busca el movimiento {0}", id, usuario.Login));

            MovimientoCuentaCliente cadenaCuentaClinete = MovimientoCuentaCliente.Get(id);
            if (cadenaCuentaClinete != null)
            {
                try
                {
                    try
                    {
                        Autorizador.autorizarEmpresa(cadenaCuentaClinete.IdEmpresa);
                    }
                    catch (Exception)
                    {
                        //Si no tenía permiso por id, pruebo por rut de la empresa
                        var empresa = Empresa.Get(cadenaCuentaClinete.IdEmpresa);
                        Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }


            // The id 0 branch applies even if Get(0) returned nothing, because the null check
            // above only guards authorization.
            return id == 0 ? new MovimientoCuentaCliente() { Fecha = DateTime.Today.AddHours(12) } : cadenaCuentaClinete;
        }


        /// <summary>
        /// Returns "OK" when the delete succeeds. An ApplicationFault from the service returns its
        /// own message. Any other error, including a missing movement or denied access, returns the
        /// generic text.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string DeleteMovimiento(int id)
        {
            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("El usuario {1} intenta eliminar el movimiento {0}", id, usuario.Login));

                var movimiento = MovimientoCuentaCliente.Get(id);
                // Must come before Delete, so that a movement of a company the user cannot access
                // is never removed.
                AutorizarEmpresaDeMovimiento(movimiento);
                movimiento.Delete();
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Debug, "PostDelete", ex);
                return ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo guardar las notas di credito en la base, por favor reintente mas tarde.", ex);
                return "No se pudo guardar las notas di credito en la base, por favor reintente mas tarde.";
            }

            return "OK";
        }

        /// <summary>
        /// Returns null on success or an error message otherwise. Whatever company the client sent
        /// is overwritten with the session's IdEmpresa before insert.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.FEATURE_EDITAR_ESTADO_CUENTA)]
        public string PostMovimiento(MovimientoVm movimientoVM)
        {

            try
            {
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("El usuario {2} intenta crear el movimiento {0} de la empresa {1}", movimientoVM.Movimiento.Id, usuario.NombreFantasiaEmpresa, usuario.Login));


                movimientoVM.Movimiento.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
                // A missing Fecha throws here and ends in the generic message. Otherwise only the
                // date is kept: 15:30 on any day becomes 00:00 of that day.
                var fechaActual = movimientoVM.Movimiento.Fecha.Value;
                var fechaSinHoras = new DateTime(fechaActual.Year, fechaActual.Month, fechaActual.Day);
                movimientoVM.Movimiento.Fecha = fechaSinHoras;
                movimientoVM.Movimiento.Insert();
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Debug, "PostInsert", ex);
                return ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo guardar movimiento en la base, por favor reintente mas tarde.", ex);
                return "No se pudo guardar movimiento en la base, por favor reintente mas tarde.";
            }
            return null;

        }

        /// <summary>
        /// Returns null on success or an error message, like PostMovimiento. The user is read and
        /// logged outside the try, so a missing session user is not caught here.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Authorize]
        public string PutMovimiento(MovimientoVm movimientoVM)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("El usuario {2} intenta modificar los datos del movimiento {0} de la empresa {1}", movimientoVM.Movimiento.Id, usuario.NombreFantasiaEmpresa, usuario.Login));

            try
            {
                //cuando se seleciona no definida la combobox me llega un string vacio 
                if (movimientoVM.Movimiento.Moneda == "")
                {
                    // Stores an unset currency as null instead of an empty string.
                    movimientoVM.Movimiento.Moneda = null;
                }


                var fechaActual = movimientoVM.Movimiento.Fecha.Value;
                var fechaSinHoras = new DateTime(fechaActual.Year, fechaActual.Month, fechaActual.Day);
                movimientoVM.Movimiento.Fecha = fechaSinHoras;
                // Both the stored movement and the incoming one are authorized. This stops a user
                // from editing another company's movement and from moving one of their own into a
                // company they cannot access.
                var movimientoActual = MovimientoCuentaCliente.Get((int)movimientoVM.Movimiento.Id);
                AutorizarEmpresaDeMovimiento(movimientoActual);
                AutorizarEmpresaDeMovimiento(movimientoVM.Movimiento);
                movimientoVM.Movimiento.Update();
            }
            catch (FaultException<ApplicationFault> ex)
            {
                Logger.Instance.Log(LogType.Debug, "PostUpdate", ex);
                return ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "No se pudo actualizar el movimiento en la base, por favor reintente mas tarde.", ex);
                return "No se pudo actualizar el movimiento en la base, por favor reintente mas tarde.";
            }
            return null;

        }

        /// <summary>
        /// Returns the stored switch value for the current login, or "" when none exists or the
        /// lookup fails.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string LoadEstadoSwitchEstadoCuenta()
        {

            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Se intenta cargar cuadro de estado cuenta del usuario {0}", usuario.Login));

            try
            {
                var resultado = ParametroNvDeUsuario.Get(usuario.Login, CADENA_CUENTA_CLIENTE_SWITCH);

                return resultado?.Valor ?? "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return "";
            }

        }

        /// <summary>
        /// The lookup runs outside the try, so its exceptions leave the action. Insert and update
        /// errors are only logged and the caller is not told.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public void SaveEstadoSwitchEstadoCuenta(string estado)
        {

            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Se intenta salvar el estado: {0} del cuadro del estado cuenta del usuario: {1}", estado, usuario.Login));

            var switchEstado = ParametroNvDeUsuario.Get(usuario.Login, CADENA_CUENTA_CLIENTE_SWITCH);
            try
            {
                // The first save for a login creates the parameter row; later saves overwrite
                // Valor.
                if (switchEstado == null)
                {
                    switchEstado = new ParametroNvDeUsuario();
                    switchEstado.Login = usuario.Login;
                    switchEstado.Nombre = CADENA_CUENTA_CLIENTE_SWITCH;
                    switchEstado.Valor = estado;
                    switchEstado.Insert();
                }
                else
                {
                    switchEstado.Valor = estado;
                    switchEstado.Update();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
            }

        }

        /// <summary>
        /// Nothing here is caught, so any exception leaves the action. Access is checked only by
        /// the client's company id, with no Rut fallback.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeUser(feature = Features.FEATURE_EDITAR_ESTADO_CUENTA)]
        [HttpGet]
        public void EliminarEstadoCuenta(long idCliente, string moneda)
        {

            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Se intenta eliminar el cuadro de estado cuenta de la moneda:{0} del cliente:{1} con el usuario:{2}", moneda, idCliente, usuario.Login));

            var cliente = Cliente.Get(idCliente, false);
            Autorizador.autorizarEmpresa(cliente.IdEmpresa);
            cliente.EliminarEstadoCuentaCliente(moneda);
        }

        /// <summary>
        /// Throws when both the id check and the Rut check fail, or when Empresa.Get fails. Callers
        /// rely on that exception to stop before changing data. A null movement throws as well.
        /// </summary>
        private static void AutorizarEmpresaDeMovimiento(MovimientoCuentaCliente movimiento)
        {
            try
            {
                Autorizador.autorizarEmpresa(movimiento.IdEmpresa);
            }
            catch (Exception)
            {
                //Si no tenía permiso por id, pruebo por rut de la empresa
                var empresa = Empresa.Get(movimiento.IdEmpresa);
                Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
            }
        }



    }




    /// <summary>
    /// Request body of the create and update actions; only Movimiento is read.
    /// </summary>
    public class MovimientoVm
    {
        public MovimientoCuentaCliente Movimiento { get; set; }
    }
    /// <summary>
    /// Response of GetMovimientosInicial. listaMovimientos carries the rows and the total, which is
    /// -2 when there are no movements, and saldoAFavor is 0 in that case.
    /// </summary>
    public class ListaMovimientosYsaldoAFavor
    {
        public ListaVM<MovimientoCuentaCliente> listaMovimientos { get; set; }
        public decimal saldoAFavor { get; set; }
    }



}
