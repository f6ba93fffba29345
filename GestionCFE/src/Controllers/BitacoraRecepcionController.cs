/*
 * Web API actions over the reception log (BitacoraDeRecepcion), all gated by the anti-forgery
 * token, the BitacoraRecepcion feature and the class's exception and session filters. Each action
 * reads the session user only to name it in an info log line, then calls
 * Autorizador.autorizarEmpresa before returning data. Listing is split in two calls: the initial
 * call returns the first page with a total count, and later page calls return rows only, with the
 * same filter. The other three actions load one record by id, authorize against the company stored
 * on that record, and return its received file, its error text or a reprocessing result.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// These filters apply to every action below, so each action runs with the exception and
    /// session-expiry handling without repeating it.
    /// </summary>
    [ExceptionHandlingAttribute]
    [SessionExpireFilter]
    public class BitacoraRecepcionController : ApiController
    {
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [AuthorizeApiAttribute(feature = Features.BitacoraRecepcion)]
        public ListaVM<BitacoraDeRecepcion> GetBitacoraRecepcionInicial(int tam, string rutRemitente, string emailRemitente, int? idEmpresa, DateTime fechaFrom, DateTime fechaTo, bool? tipoRegistro, string comentario, ModoDeRecepcionBitacoraRecepcion? modoDeRecepcion)
        {
            // Cast from the session entry; its only use here is the Login written to the log.
            var globalUser = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[SessionHelper.Usuario];

            Logger.Instance.Log(LogType.Info, string.Format("Entrando en GetBitacoraRecepcionInicial rutRemitente : '{0}', emailRemitente: '{1}', rut empresa: '{2}', fechas desde {3} hasta {4}, Error {5}. Usuario: {6}", rutRemitente, emailRemitente, idEmpresa, fechaFrom, fechaTo, tipoRegistro, globalUser.Login));

            // Checked before querying so a caller cannot read another company's receptions by
            // passing its id.
            Autorizador.autorizarEmpresa(idEmpresa);
            // Filled only through the out parameter of the first-page query and copied into
            // result.total.
            int count;
            ListaVM<BitacoraDeRecepcion> result = new ListaVM<BitacoraDeRecepcion>();
            var filtrofecha = new BitacoraDeRecepcionFiltroFecha
            {
                IdEmpresa = idEmpresa,
                FechaEntradaDesde = fechaFrom,
                FechaEntradaHasta = fechaTo,
                Comentario = comentario
            };


            // Blank or null strings leave the sender fields unset, so an empty form field does not
            // become a filter on an empty value.
            if (!String.IsNullOrEmpty(emailRemitente))
            {
                filtrofecha.EmailRemitente = emailRemitente;
            }

            if (!String.IsNullOrEmpty(rutRemitente))
            {
                filtrofecha.RutRemitente = rutRemitente;
            }

            // Passed through even when null, which leaves the error state unfiltered.
            filtrofecha.Errores = tipoRegistro;

            filtrofecha.ModoDeRecepcion = modoDeRecepcion;

            // Only the first page reports the total count; later pages rely on the client keeping
            // it.
            result.rows = BitacoraDeRecepcion.GetWithFilterByFechaFirst(filtrofecha, tam, out count);
            // A null from the query becomes an empty list, so the client always receives a rows
            // collection.
            if (result.rows == null)
                result.rows = new List<BitacoraDeRecepcion>();
            // The count comes from the query, not from rows.Count, so it can be larger than the
            // page of at most tam rows requested.
            result.total = count;
            return result;
        }

        /// <summary>
        /// Builds the same filter as the initial call, so the filters sent for later pages must
        /// match the first call for the pages to line up with its total.
        /// </summary>
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [AuthorizeApiAttribute(feature = Features.BitacoraRecepcion)]
        public ListaVM<BitacoraDeRecepcion> GetBitacorasRecepcion(int tam, string rutRemitente, string emailRemitente, int page, int? idEmpresa, DateTime fechaFrom, DateTime fechaTo, bool? tipoRegistro, string comentario, ModoDeRecepcionBitacoraRecepcion? modoDeRecepcion)
        {

            // Used only for the Login in the log line.
            var globalUser = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[SessionHelper.Usuario];


            Logger.Instance.Log(LogType.Info, string.Format("Entrando en GetBitacorasRecepcion rutRemitente : '{0}', emailRemitente: '{1}', rut empresa: '{2}', fechas desde {3} hasta {4}, Error {5},  page: {6}. Usuario: {7}", rutRemitente, emailRemitente, idEmpresa, fechaFrom, fechaTo, tipoRegistro, page, globalUser.Login));

            // Checked before the filter is built, as in the initial call.
            Autorizador.autorizarEmpresa(idEmpresa);

            ListaVM<BitacoraDeRecepcion> result = new ListaVM<BitacoraDeRecepcion>();
            var filtrofecha = new BitacoraDeRecepcionFiltroFecha
            {
                IdEmpresa = idEmpresa,
                FechaEntradaDesde = fechaFrom,
                FechaEntradaHasta = fechaTo, 
                Comentario=comentario
            };
            // Same blank-string rule as the initial call; here the sender RUT is checked before
            // the email, which does not change the filter.
            if (!String.IsNullOrEmpty(rutRemitente))
            {
                filtrofecha.RutRemitente = rutRemitente;
            }
            if (!String.IsNullOrEmpty(emailRemitente))
            {
                filtrofecha.EmailRemitente = emailRemitente;
            }
            filtrofecha.Errores = tipoRegistro;
            filtrofecha.ModoDeRecepcion = modoDeRecepcion;
            // Only tam and page select the slice; no count is returned, and result.total is left
            // at its default.
            result.rows = BitacoraDeRecepcion.GetWithFilterByFechaPage(filtrofecha, tam, page);
            if (result.rows == null)
                result.rows = new List<BitacoraDeRecepcion>();
            // The caller is expected to keep the total from the initial call.
            return result;
        }


        /// <summary>
        /// Returns an HTML fragment with the received file's name and contents, or an empty string
        /// when the id is not found.
        /// </summary>
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [AuthorizeApiAttribute(feature = Features.BitacoraRecepcion)]
        [HttpGet]
        public string ObtenerArchivoBitacora(int idBitacora)
        {
            var globalUser = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[SessionHelper.Usuario];

            Logger.Instance.Log(LogType.Info, string.Format("Entrando en ObtenerArchivoBitacora idBitacora: '{0}'. Usuario: {1}", idBitacora, globalUser.Login));
            // The flags ask for the received file contents; permission can only be checked after
            // loading, since the company comes from the record.
            var result = BitacoraDeRecepcion.Get((long)idBitacora,true,false);
            // An unknown id yields an empty string rather than an error, so no authorization check
            // runs for it.
            if (result != null)
            {
                Autorizador.autorizarEmpresa(result.IdEmpresa);
                // Both name and text are HTML-encoded because the string is shown as HTML with
                // line breaks; the name is placed first through argument {1}.
                return String.Format("Nombre: {1}  </br>Texto: </br>{0}", HttpUtility.HtmlEncode(result.ArchivoRecibido), HttpUtility.HtmlEncode(result.NombreArchivoRecibido));
            }
            else
                return "";
        }
        
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [AuthorizeApiAttribute(feature = Features.BitacoraRecepcion)]
        [HttpGet]
        public string ObtenerErrorBitacora(int idBitacora)
        {
            // Used only for the Login in the log line.
            var globalUser = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[SessionHelper.Usuario];

            Logger.Instance.Log(LogType.Info, string.Format("Entrando en ObtenerErrorBitacora idBitacora: '{0}'. Usuario: {1}", idBitacora, globalUser.Login));

            // Unlike the file lookup there is no null check, so a missing id fails when reading
            // the company.
            var result = BitacoraDeRecepcion.Get((long)idBitacora, false, true);
            Autorizador.autorizarEmpresa(result.IdEmpresa);
            // Returns the record's Error text, which the third flag of Get asks to be loaded.
            return result.Error;
        }

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [AuthorizeApiAttribute(feature = Features.BitacoraRecepcion)]
        [HttpGet]
        public ResultadoReprocesamientoBitacora ReprocesarError(int idBitacora)
        {
            // Used only for the Login in the log line.
            var globalUser = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[SessionHelper.Usuario];

            Logger.Instance.Log(LogType.Info, string.Format("Entrando en ReprocesarError idBitacora: '{0}'. Usuario: {1}", idBitacora,globalUser.Login));

            // Both content flags are false, unlike the file and error lookups, since only the
            // record itself is needed to reprocess it.
            var result = BitacoraDeRecepcion.Get((long)idBitacora, false, false);
            // Reprocessing runs only after the record's company is authorized.
            Autorizador.autorizarEmpresa(result.IdEmpresa);
            // The result type comes from the entity's own ReprocesarError and is returned to the
            // client unchanged.
            return result.ReprocesarError();
        }
    }
}
