/*
 * Two Web API actions query BitacoraUsuario entries with the same filter-building steps. Each
 * reads the session user, logs the call, and authorizes an explicit rutEmpresa. Otherwise it may
 * fill rutEmpresa from the session user. It then turns optional "HH:mm" strings into a time
 * window, builds a BitacoraUsuarioFiltroFecha, and sends it to BitacoraUsuario. GetBitacoraInicial
 * also returns a total count, while GetBitacoras returns one page by number without setting the
 * total.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandlingAttribute]
    [SessionExpireFilter]
    public class BitacoraController : ApiController
    {
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [AuthorizeApiAttribute(feature = Features.Bitacora)]
        public ListaVM<BitacoraUsuario> GetBitacoraInicial(int tam, int? tipo, string usuario, string rutEmpresa, DateTime fechaFrom, DateTime fechaTo, string HoraDesde, string HoraHasta, int tipoUsuario, string usuarioModificado)
        {
            // The log line below reads globalUser.Login, so the session must hold the user at this
            // point or the call throws before any query runs.
            var globalUser = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[SessionHelper.Usuario];

            Logger.Instance.Log(LogType.Info, string.Format("Entrando en GetBitacoraInicial tipo: '{0}', usuario: '{1}', rutEmpresa: '{2}', fechas desde {3} hasta {4}. usuarioModificado: {5}. Usuario: {6}", tipo, usuario, rutEmpresa, fechaFrom, fechaTo, usuarioModificado, globalUser.Login));
            if (!string.IsNullOrWhiteSpace(rutEmpresa))
            {
                // Only a rutEmpresa supplied by the caller goes through
                // Autorizador.autorizarEmpresas; a value copied from the session below skips this
                // call.
                Autorizador.autorizarEmpresas(rutEmpresa);
            }

            ///// AGREGO CONTROLES DE AUTORIZADOR PARA SACAR EL RUT DE LA EMPRESA DE LA SESIÓN
            if (globalUser.Tipo != TipoUsuario.SISTEMA_INTERNO && string.IsNullOrWhiteSpace(rutEmpresa) && ((bool?)System.Web.HttpContext.Current.Session[SessionHelper.Etiqueta]).GetValueOrDefault())
            {
                // Reached only when the user is not SISTEMA_INTERNO, no rutEmpresa was given and
                // the session's Etiqueta flag is true; a missing flag counts as false, and the
                // blank rutEmpresa then goes into the filter as passed.
                rutEmpresa = globalUser.RutEmpresa;
            }
            int count;
            ListaVM<BitacoraUsuario> result = new ListaVM<BitacoraUsuario>();
            TimeSpan? HoraD = null; TimeSpan? HoraH = null;
            // The window is applied unless it is exactly "00:00" to "23:59"; for example "08:30"
            // with "23:59" still qualifies because one side differs. If either string is null,
            // both bounds stay null.
            if (HoraDesde != "00:00" || HoraHasta != "23:59")
            {
                if (HoraDesde != null && HoraHasta != null)
                {
                    // "08:30" splits into hora 8 and min 30, giving 08:30:00; seconds are always
                    // zero. Non-numeric parts throw FormatException, and a string without ':'
                    // throws IndexOutOfRangeException.
                    int hora = int.Parse(HoraDesde.Split(':')[0]);
                    int min = int.Parse(HoraDesde.Split(':')[1]);
                    HoraD = new TimeSpan(hora, min, 0);

                    hora = int.Parse(HoraHasta.Split(':')[0]);
                    min = int.Parse(HoraHasta.Split(':')[1]);
                    HoraH = new TimeSpan(hora, min, 0);
                }
            }
            // Dates, company and hours are always set; the optional criteria below are added only
            // when supplied, otherwise the filter keeps its defaults.
            var filtrofecha = new BitacoraUsuarioFiltroFecha
            {
                FechaEntradaDesde = fechaFrom,
                FechaEntradaHasta = fechaTo,
                RutEmpresa = rutEmpresa,
                HoraDesde = HoraD,
                HoraHasta = HoraH
            };
            if (!String.IsNullOrEmpty(usuario))
            {
                filtrofecha.Usuario = usuario;
            }            
            if (!String.IsNullOrEmpty(usuarioModificado))
            {
                filtrofecha.UsuarioModificado = usuarioModificado;
            }
            if (tipo.HasValue)
            {
                // The int is cast straight to BitacoraUsuarioTiposEntrada, so the client's numeric
                // values must match that enum's values.
                filtrofecha.TipoEntrada = (BitacoraUsuarioTiposEntrada)tipo.Value;
            }
            
            // Zero means no user-type criterion, so a TipoUsuario member with value 0 cannot be
            // selected through this parameter.
            if (tipoUsuario != 0)
                filtrofecha.TipoUsuario = (TipoUsuario)tipoUsuario;

            // The out count becomes result.total, letting the client know the full size of the
            // match alongside the first rows.
            result.rows = BitacoraUsuario.GetWithFilterByFechaFirst(filtrofecha, tam, out count);
            // A null result is replaced by an empty list so the response always carries a list.
            if (result.rows == null)
                result.rows = new List<BitacoraUsuario>();
            result.total = count;
            return result;
        }

        /// <summary>
        /// Repeats the steps of GetBitacoraInicial, but asks for one page instead of a count, so
        /// result.total keeps the default of ListaVM.
        /// </summary>
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [AuthorizeApiAttribute(feature = Features.Bitacora)]
        public ListaVM<BitacoraUsuario> GetBitacoras(int tam, int? tipo, string usuario, int page, string rutEmpresa, DateTime fechaFrom, DateTime fechaTo, string HoraDesde, string HoraHasta, int tipoUsuario, string usuarioModificado)
        {
            var globalUser = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[SessionHelper.Usuario];

            Logger.Instance.Log(LogType.Info, string.Format("Entrando en GetBitacoras tipo: '{0}', usuario: '{1}', rutEmpresa: '{2}', fechas desde {3} hasta {4}. usuarioModificado: {5} page: {6} Usuario: {7}", tipo, usuario, rutEmpresa, fechaFrom, fechaTo, usuarioModificado, page, globalUser.Login));
            if (!string.IsNullOrWhiteSpace(rutEmpresa))
            {
                Autorizador.autorizarEmpresas(rutEmpresa);
            }
            ///// AGREGO CONTROLES DE AUTORIZADOR PARA SACAR EL RUT DE LA EMPRESA DE LA SESIÓN
            if (globalUser.Tipo != TipoUsuario.SISTEMA_INTERNO && string.IsNullOrWhiteSpace(rutEmpresa) && ((bool?)System.Web.HttpContext.Current.Session[SessionHelper.Etiqueta]).GetValueOrDefault())
            {
                rutEmpresa = globalUser.RutEmpresa;
            }
            ListaVM<BitacoraUsuario> result = new ListaVM<BitacoraUsuario>();
            TimeSpan? HoraD = null; TimeSpan? HoraH = null;
            if (HoraDesde != "00:00" || HoraHasta != "23:59")
            {
                if (HoraDesde != null && HoraHasta != null)
                {
                    int hora = int.Parse(HoraDesde.Split(':')[0]);
                    int min = int.Parse(HoraDesde.Split(':')[1]);
                    HoraD = new TimeSpan(hora, min, 0);

                    hora = int.Parse(HoraHasta.Split(':')[0]);
                    min = int.Parse(HoraHasta.Split(':')[1]);
                    HoraH = new TimeSpan(hora, min, 0);
                }
            }
            var filtrofecha = new BitacoraUsuarioFiltroFecha
            {
                FechaEntradaDesde = fechaFrom,
                FechaEntradaHasta = fechaTo,
                RutEmpresa = rutEmpresa,
                HoraDesde = HoraD,
                HoraHasta = HoraH
            };
            if (!String.IsNullOrEmpty(usuario))
            {
                filtrofecha.Usuario = usuario;
            }
            if (!String.IsNullOrEmpty(usuarioModificado))
            {
                filtrofecha.UsuarioModificado = usuarioModificado;
            }
            if (tipo.HasValue)
            {
                filtrofecha.TipoEntrada = (BitacoraUsuarioTiposEntrada)tipo.Value;
            }
            
            if (tipoUsuario != 0)
                filtrofecha.TipoUsuario = (TipoUsuario)tipoUsuario;

            // tam and page are passed through unchanged; no total is requested here.
            result.rows = BitacoraUsuario.GetWithFilterByFechaPage(filtrofecha, tam, page);

            if (result.rows == null)
                result.rows = new List<BitacoraUsuario>();
            return result;
        }

    }
}
