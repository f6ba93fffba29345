/*
 * Exposes Web API actions for the customer and supplier records of the session's company:
 * searching, paging, reading, creating, updating, importing and deleting them, querying a RUT
 * through Empresa.ConsultarRutDgi, and building records from issued or received CFE. A second
 * group runs the opening-balance setup of current accounts in several steps. The Post* actions
 * store the chosen CFE ids, receipts, withholdings and credit-note strings in the ASP.NET session.
 * InicializarEstadoCuentaCliente or InicializarEstadoCuentaProveedor then reads those keys, parses
 * the underscore-separated note strings through the private helpers, calls the Cliente domain
 * object and clears the keys. The session also supplies the logged-in Usuario and the current
 * company id used by most filters and log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Net.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.GestionLib.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Xml.Linq;
using BelreVex.Cfe.Common.Xml;
using GestionCFE.Utils;
using System.Web.Script.Serialization;

namespace GestionCFE.Controllers
{
    // Implementacion del controlador de MVC Api

    [SessionExpireFilter]
    [ExceptionHandling]
    public class ClientController : ApiController
    {
        public ClientController()
        {
        }

        /// <summary>
        /// View model bound from the request body of PutCliente, PostCliente and ImportarCliente;
        /// those actions read only its cliente property.
        /// </summary>
        public class ClienteVM
        {
            public Cliente cliente { get; set; }

            public Pais CodigoPais { get; set; }
        }

        /// <summary>
        /// Final step of a customer's opening-balance setup. It depends on session keys filled
        /// earlier by PostIdsInicializacionCfe, PostRecibosString, PostResguardosString,
        /// PostNotasCreditoInicializacion and PostSaldoAFavorNotasInicializacion. It returns null
        /// when the Cliente call succeeds, and otherwise a message for the user: the exception text
        /// for validation errors, or the generic server error for anything else.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public string InicializarEstadoCuentaCliente(long idCliente, string moneda, string fechaIni, decimal monto, decimal montoNotasAsociadas)
        {
            string msj = null;
            // usuario.Login on the next line needs the Login session entry to be set; the user is
            // read only for logging.
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format("Consultando cliente con Id {0} para {1} en {2}...", idCliente, usuario.Login, moneda));
            // Cliente.Get supplies the domain object whose InicializarEstadoCuentaCliente does the
            // work; a missing record only fails when that call runs inside the try, and then
            // yields the generic error message.
            var obj = Cliente.Get(idCliente);
            var cfeStr = (string)HttpContext.Current.Session["ListaCFE"];
            var cfneStr = (string)HttpContext.Current.Session["ListaCFNE"];
            // fechaIni is read as day, month and year separated by slashes: the third part becomes
            // the year, the second the month and the first the day. Text with fewer than three
            // parts or with non-numeric parts throws here, outside the try block, so the exception
            // reaches the filter and the session lists are not cleared.
            var fIni = new DateTime(Convert.ToInt32(fechaIni.Split('/')[2]), Convert.ToInt32(fechaIni.Split('/')[1]), Convert.ToInt32(fechaIni.Split('/')[0]));
            var recibos = (List<Recibo>)HttpContext.Current.Session["ListaRecibos"];
            var resguardosRec = (List<ResguardoRecibido>)HttpContext.Current.Session["ListaResguardosRecibidos"];
            // Both helpers parse underscore-separated strings stored by the Post* actions. They
            // run before the try, so a malformed entry propagates instead of becoming a returned
            // message.
            var facsCFEConNC = getFacturasCFEConNotaCredito(); // facturas que fueron emitidas con nota asociada
            // en cuenta corriente
            var idsNcCobranzaCFE = getIdsNotasCreditoCobranzaCFE();
            // Receipts posted with number 0 are handed on with number -1; the change is made on
            // the objects of the list read from session.
            if (recibos != null)
            {
                foreach (var recibo in recibos)
                {
                    if (recibo.Numero == 0)
                        recibo.Numero = -1;
                }
            }
            try
            {
                // When neither id list was posted, only the opening amount is configured. After
                // PostIdsInicializacionCfe has run, both keys hold strings, because concatenating
                // a null session value with a null argument yields an empty string. Both keys are
                // also cleared together below, so the else branch finds both.
                if (cfeStr == null && cfneStr == null)
                {
                    // solo configurado el saldo inicial
                    if (moneda == "T")
                    {
                        // Moneda "T" initializes both UYU and USD with the same monto and
                        // montoNotasAsociadas, one call per currency; if the UYU call throws, the
                        // USD call does not run.
                        obj.InicializarEstadoCuentaCliente(null, null, "UYU", facsCFEConNC, recibos, resguardosRec, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE);
                        obj.InicializarEstadoCuentaCliente(null, null, "USD", facsCFEConNC, recibos, resguardosRec, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE);
                    }
                    else
                    {
                        obj.InicializarEstadoCuentaCliente(null, null, moneda, facsCFEConNC, recibos, resguardosRec, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE);
                    }
                }
                else
                {
                    // The posted text uses single quotes, which JSON does not accept; swapping
                    // them for double quotes lets JavaScriptSerializer read each string as a
                    // List<long>. In this branch moneda is passed unchanged, so "T" is not split
                    // into two currencies.
                    cfeStr = cfeStr.Replace("'", "\"");
                    cfneStr = cfneStr.Replace("'", "\"");
                    var jsonSerialized = new JavaScriptSerializer();
                    var cfeList = jsonSerialized.Deserialize<List<long>>(cfeStr);
                    var cfneList = jsonSerialized.Deserialize<List<long>>(cfneStr);
                    obj.InicializarEstadoCuentaCliente(cfeList, cfneList, moneda, facsCFEConNC, recibos, resguardosRec, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE);
                }
            }
            catch (Exception ex)
            {
                // The test compares text: it matches when the thrown type's full name contains the
                // simple name of ValidacionException, so that exception's message reaches the user
                // while other types get the generic text.
                if (ex.GetType().FullName.Contains(typeof(ValidacionException).Name))
                {
                    msj = ex.Message;
                    Logger.Instance.Log(LogType.Error, msj, ex);
                }
                else
                {
                    msj = Textos.ErrorServidor;
                    Logger.Instance.Log(LogType.Error, msj, ex);
                }
            }
            // Cleanup runs after success and after a caught failure alike, so each attempt
            // consumes the posted lists and a retry needs them posted again.
            HttpContext.Current.Session["ListaCFE"] = null;
            HttpContext.Current.Session["ListaCFNE"] = null;
            HttpContext.Current.Session["ListaRecibos"] = null;
            HttpContext.Current.Session["ListaIniNotasCreditoCtasCobrarACliente"] = null;
            HttpContext.Current.Session["ListaIniNotasCreditoSaldoAFavorCliente"] = null;
            HttpContext.Current.Session["ListaResguardosRecibidos"] = null;
            return msj;
        }

        /// <summary>
        /// Supplier counterpart of InicializarEstadoCuentaCliente, fed by
        /// PostIdsInicializacionCfeProv, PostRecibosProveedorString, PostResguardosEmitidosString,
        /// PostNotasCreditoInicializacionProveedor and PostSaldoAFavorNotasInicializacionProveedor.
        /// It returns the same null-or-message result, and the supplier is loaded through
        /// Cliente.Get, as customers are.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public string InicializarEstadoCuentaProveedor(long idProveedor, string moneda, string fechaIni, decimal monto, decimal montoNotasAsociadas)
        {
            string msj = null;
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format("Consultando proveedor con Id {0} para {1} en {2}...", idProveedor, usuario.Login, moneda));
            var obj = Cliente.Get(idProveedor);
            var cfeStr = (string)HttpContext.Current.Session["ListaCFEProv"];
            var cfneStr = (string)HttpContext.Current.Session["ListaCFNEProv"];
            // Same day/month/year parsing as the customer path, also outside the try block.
            var fIni = new DateTime(Convert.ToInt32(fechaIni.Split('/')[2]), Convert.ToInt32(fechaIni.Split('/')[1]), Convert.ToInt32(fechaIni.Split('/')[0]));
            var recibos = (List<ReciboProveedor>)HttpContext.Current.Session["ListaRecibosProveedor"];
            // Supplier notes are grouped by note id through getNotasReferenciadas, which produces
            // the same dictionary shape as getFacturasCFEConNotaCredito on the customer side.
            var notasRef = getNotasReferenciadas("ListaIniNotasCreditoCtasCobrarAProv"); // notas de CFE que amortizan documentos
            var idsNcCobranzaCFE = getIdsNotasCreditoCobranza("ListaIniNotasCreditoSaldoAFavorProv");
            var resguardosEmit = (List<ResguardoEmitido>)HttpContext.Current.Session["ListaResguardosEmitidos"];
            if (recibos != null)
            {
                foreach (var recibo in recibos)
                {
                    if (recibo.Numero == 0)
                        recibo.Numero = -1;
                }
            }
            try
            {
                // Same rule as the customer path: PostIdsInicializacionCfeProv sets both Prov keys
                // together and they are cleared together below.
                if (cfeStr == null && cfneStr == null)
                {
                    // solo configurado el saldo inicial
                    if (moneda == "T")
                    {
                        // Moneda "T" again becomes two calls, UYU then USD. On every call in this
                        // method the last two arguments are fixed to null and false.
                        obj.InicializarEstadoCuentaProveedor(null, null, "UYU", notasRef, recibos, resguardosEmit, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE, null, false);
                        obj.InicializarEstadoCuentaProveedor(null, null, "USD", notasRef, recibos, resguardosEmit, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE, null, false);
                    }
                    else
                    {
                        obj.InicializarEstadoCuentaProveedor(null, null, moneda, notasRef, recibos, resguardosEmit, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE, null, false);
                    }
                }
                else
                {
                    cfeStr = cfeStr.Replace("'", "\"");
                    cfneStr = cfneStr.Replace("'", "\"");
                    var jsonSerialized = new JavaScriptSerializer();
                    var cfeList = jsonSerialized.Deserialize<List<long>>(cfeStr);
                    var cfneList = jsonSerialized.Deserialize<List<long>>(cfneStr);
                    obj.InicializarEstadoCuentaProveedor(cfeList, cfneList, moneda, notasRef, recibos, resguardosEmit, fIni, monto
                                                    , montoNotasAsociadas, idsNcCobranzaCFE, null, false);
                }
            }
            catch (Exception ex)
            {
                // Same text-based check as the customer path: a matching type gives its own
                // message, and any other type gives the generic server error.
                if (ex.GetType().FullName.Contains(typeof(ValidacionException).Name))
                {
                    msj = ex.Message;
                    Logger.Instance.Log(LogType.Error, msj, ex);
                }
                else
                {
                    msj = Textos.ErrorServidor;
                    Logger.Instance.Log(LogType.Error, msj, ex);
                }
            }
            // As with customers, these keys are cleared after success and after a caught failure.
            HttpContext.Current.Session["ListaCFEProv"] = null;
            HttpContext.Current.Session["ListaCFNEProv"] = null;
            HttpContext.Current.Session["ListaRecibosProveedor"] = null;
            HttpContext.Current.Session["ListaIniNotasCreditoCtasCobrarAProv"] = null;
            HttpContext.Current.Session["ListaIniNotasCreditoCtasCobrarAProvConReferencia"] = null;
            HttpContext.Current.Session["ListaIniNotasCreditoSaldoAFavorProv"] = null;
            HttpContext.Current.Session["ListaResguardosEmitidos"] = null;
            return msj;
        }

        /// <summary>
        /// Turns session strings of the form idNota_idDocumento_monto_tipo into a map from note id
        /// to the documents that note settles. For example, "12_34_100_1" and "12_35_50_1" yield
        /// {12: [(34, 100, type 1), (35, 50, type 1)]}. It returns null, not an empty map, when the
        /// key is missing or its list is empty, and the caller passes that null on.
        /// </summary>
        private Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> getNotasReferenciadas(string session)
        {
            Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> retVal = null;
            var cfesStr = (List<string>)HttpContext.Current.Session[session];
            if (cfesStr != null && cfesStr.Count > 0)
            {
                retVal = new Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>>();
                foreach (var cfeStr in cfesStr)
            {
                    // Each part is read by index after splitting on underscores. Fewer than four
                    // parts throws IndexOutOfRangeException, and text that Convert cannot parse
                    // throws FormatException. The last part is an integer cast directly to
                    // TipoReferencia.
                    var idNota = Convert.ToInt64(cfeStr.Split('_')[0]);
                    var idDoc = Convert.ToInt64(cfeStr.Split('_')[1]);
                    var montoADescontar = Convert.ToDecimal(cfeStr.Split('_')[2]);
                    var tipoRef = (TipoReferencia)Convert.ToInt32(cfeStr.Split('_')[3]);
                    // A repeated note id appends to that note's existing list, keeping the order
                    // in which the strings were posted.
                    if (retVal.ContainsKey(idNota))
                    {
                        retVal[idNota].Add(new Tuple<long, decimal, TipoReferencia>(idDoc, montoADescontar, tipoRef));
                    }
                    else
                    {
                        var lista = new List<Tuple<long, decimal, TipoReferencia>>();
                        lista.Add(new Tuple<long, decimal, TipoReferencia>(idDoc, montoADescontar, tipoRef));
                        retVal.Add(idNota, lista);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the customer's saldo-a-favor strings, idNota_monto_tipo, into a flat list, so
        /// "7_200_1" becomes (7, 200, type 1). The parsing matches getIdsNotasCreditoCobranza with
        /// the key fixed, and the result is null when the key is missing or its list is empty.
        /// </summary>
        private List<Tuple<long, decimal, TipoReferencia>> getIdsNotasCreditoCobranzaCFE()
        {
            List<Tuple<long, decimal, TipoReferencia>> retVal = null;
            var idsNcStr = (List<string>)HttpContext.Current.Session["ListaIniNotasCreditoSaldoAFavorCliente"];
            if (idsNcStr != null && idsNcStr.Count > 0)
            {
                retVal = new List<Tuple<long, decimal, TipoReferencia>>();
                foreach (var idNcStr in idsNcStr)
                {
                    var idNota = Convert.ToInt64(idNcStr.Split('_')[0]);
                    var montoSaldoAFavor = Convert.ToDecimal(idNcStr.Split('_')[1]);
                    var tipoRef = (TipoReferencia)Convert.ToInt32(idNcStr.Split('_')[2]);
                    retVal.Add(new Tuple<long, decimal, TipoReferencia>(idNota, montoSaldoAFavor, tipoRef));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Version of the same parser that takes the session key, used by the supplier path.
        /// Nothing is grouped, so a repeated note id stays as separate entries.
        /// </summary>
        private List<Tuple<long, decimal, TipoReferencia>> getIdsNotasCreditoCobranza(string session)
        {
            List<Tuple<long, decimal, TipoReferencia>> retVal = null;
            var idsNcStr = (List<string>)HttpContext.Current.Session[session];
            if (idsNcStr != null && idsNcStr.Count > 0)
            {
                retVal = new List<Tuple<long, decimal, TipoReferencia>>();
                foreach (var idNcStr in idsNcStr)
                {
                    var idNota = Convert.ToInt64(idNcStr.Split('_')[0]);
                    var montoSaldoAFavor = Convert.ToDecimal(idNcStr.Split('_')[1]);
                    var tipoRef = (TipoReferencia)Convert.ToInt32(idNcStr.Split('_')[2]);
                    retVal.Add(new Tuple<long, decimal, TipoReferencia>(idNota, montoSaldoAFavor, tipoRef));
                }
            }
            return retVal;
        }

        // exponer los CFE a los cuales la NC amortiza
        private Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> getFacturasCFEConNotaCredito()
        {
            // Same format and grouping as getNotasReferenciadas, read from
            // ListaIniNotasCreditoCtasCobrarACliente. The second part is the id of the referenced
            // document, so one note can map to several documents.
            Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> retVal = null;
            var idsFacsStr = (List<string>)HttpContext.Current.Session["ListaIniNotasCreditoCtasCobrarACliente"];
            if (idsFacsStr != null && idsFacsStr.Count > 0)
            {
                retVal = new Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>>();
                foreach (var idFacStr in idsFacsStr)
                {
                    var idNota = Convert.ToInt64(idFacStr.Split('_')[0]);
                    var idRef = Convert.ToInt64(idFacStr.Split('_')[1]);
                    var montoADescontar = Convert.ToDecimal(idFacStr.Split('_')[2]);
                    var tipoRef = (TipoReferencia)Convert.ToInt32(idFacStr.Split('_')[3]);
                    if (retVal.ContainsKey(idNota))
                    {
                        retVal[idNota].Add(new Tuple<long, decimal, TipoReferencia>(idRef, montoADescontar, tipoRef));
                    }
                    else
                    {
                        var lista = new List<Tuple<long, decimal, TipoReferencia>>();
                        lista.Add(new Tuple<long, decimal, TipoReferencia>(idRef, montoADescontar, tipoRef));
                        retVal.Add(idNota, lista);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the customer's initialization date for one currency. The result is null both
        /// when no date is set and when any step throws, so callers cannot tell the two apart.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public DateTime? GetFechaInicializacionByClientId(int id, string moneda)
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
                Logger.Instance.Log(LogType.Info, string.Format(Textos.GET_CLIENT_ID_TEXT, id, usuario.Login));
                var cliente = Cliente.Get(id);
                return cliente.GetFechaInicializacionCliente(moneda);
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
                return null;
            }
        }

        /// <summary>
        /// Supplier variant: it loads the same kind of Cliente record and asks it for the
        /// supplier-side date.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public DateTime? GetFechaInicializacionByProveedorId(int id, string moneda)
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
                Logger.Instance.Log(LogType.Info, string.Format(Textos.GET_prov_ID_TEXT, id, usuario.Login));
                var prov = Cliente.Get(id);
                return prov.GetFechaInicializacionProveedor(moneda);
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the earliest initialization date across a comma-separated currency list, taking
        /// customer or supplier dates according to esCliente; a null monedas gives null.
        /// </summary>
        [HttpGet, Authorize]
        public DateTime? GetMenorFechaInicializacionByClientId(int id, string monedas, bool esCliente)
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
                Logger.Instance.Log(LogType.Info, string.Format(Textos.GET_CLIENT_ID_TEXT, id, usuario.Login, esCliente ? "CLIENTE" : "PROVEEDOR"));
                var cliente = Cliente.Get(id);
                if (monedas != null)
                {
                    if (monedas.Contains(","))
                    {
                        var monedasArr = monedas.Split(',');
                        // The running minimum starts at the current time, so only dates earlier
                        // than now replace it. For "UYU,USD" with past dates d1 < d2, d1 is
                        // returned. When every currency has a missing or later date, the result is
                        // the current time, not null.
                        DateTime? fechaMenor = DateTime.Now;
                        DateTime? resultado = DateTime.Now;
                        foreach (var moneda in monedasArr)
                        {
                            resultado = esCliente ? cliente.GetFechaInicializacionCliente(moneda) : cliente.GetFechaInicializacionProveedor(moneda);
                            if (resultado.HasValue && resultado < fechaMenor)
                            {
                                fechaMenor = resultado;
                            }
                        }
                        return fechaMenor;
                    }
                    else
                    {
                        // A single currency is passed straight through, so here a missing date
                        // does come back as null.
                        return esCliente ? cliente.GetFechaInicializacionCliente(monedas) : cliente.GetFechaInicializacionProveedor(monedas); ;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the additional addresses stored for idCliente, as given by
        /// Cliente.SelectDireccionesAdicionalesCliente.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public List<DireccionAdicionalCliente> SelectDireccionesAdicionales(long idCliente)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CONSULTANDO_DOMICILIOS, idCliente, usuario.NombreFantasiaEmpresa, usuario.Login));
            return Cliente.SelectDireccionesAdicionalesCliente(idCliente);
        }

        /// <summary>
        /// Searches receptors for a document being issued. The CFE type code decides which document
        /// types are allowed, and type decides whether filterValue is matched as a document number
        /// or as a name. The company comes from idEmpresa after authorization, or else from the
        /// session.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public List<Cliente> FindReceptores(string filterValue, int type, int tipoCfe, int tipoCliente = 2, bool esCFNE = false, int? idEmpresa = null, bool cargarMonedas = false)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, String.Format(Textos.CLIENTSEARCH_TEXT, usuario.NombreFantasiaEmpresa, tipoCfe, filterValue, usuario.Login));
            List<int> tiposDocumento = new List<int>();
            // Codes 101–103, 121–124, 131–133, 181 and 182 allow document types 1 to 7. For codes
            // 111–113 and 141–143: esCFNE with tipoCliente 1 allows 1 to 7, esCFNE with
            // tipoCliente 0 allows 1, 2, 4 and 7, and any other combination allows only 2. For
            // example, tipoCfe 112 with esCFNE false gives [2]. Any other code leaves the list
            // empty.
            if ((tipoCfe >= 101 && tipoCfe <= 103) || (tipoCfe >= 121 && tipoCfe <= 124) || (tipoCfe >= 131 && tipoCfe <= 133) || tipoCfe == 181 || tipoCfe == 182)
            {
                tiposDocumento.AddRange(new[] { 1, 2, 3, 4, 5, 6, 7 });
            }
            if ((tipoCfe >= 111 && tipoCfe <= 113) || (tipoCfe >= 141 && tipoCfe <= 143))
            {
                if (esCFNE && tipoCliente == 1)
                    tiposDocumento.AddRange(new[] { 1, 2, 3, 4, 5, 6, 7 });
                else if (esCFNE && tipoCliente == 0)
                    tiposDocumento.AddRange(new[] { 1, 2, 4, 7 });
                else tiposDocumento.AddRange(new[] { 2 });
            }
            string filterNumeroDocumento = null;
            string filterRazonSocial = null;
            long tmp;
            // Type 1 filters by number and type 2 by name. Type 3 decides from the text: "12345"
            // parses as a long and becomes a number filter, while "abc" does not and becomes a
            // name filter. Any other type leaves both filters null.
            if (type == 1 || (type == 3 && long.TryParse(filterValue, out tmp)))
            {
                filterNumeroDocumento = filterValue;
            }
            if (type == 2 || (type == 3 && long.TryParse(filterValue, out tmp) == false))
            {
                filterRazonSocial = filterValue;
            }
            // An explicit idEmpresa goes through Autorizador.autorizarEmpresa before use; without
            // one, the session's company is used.
            if (!idEmpresa.HasValue) idEmpresa = ((int)HttpContext.Current.Session[ValoresSesion.Empresa]);
            else Autorizador.autorizarEmpresa(idEmpresa);

            var filter = new ClientesFilter
            {
                IdEmpresa = idEmpresa.Value,
                NroDocumento = filterNumeroDocumento,
                RazonSocial = filterRazonSocial,
                ColeccionTipoDocumento = tiposDocumento.ToArray(),
                Tipo = (TipoCliente)tipoCliente
            };

            var users = Cliente.BuscarClientes(filter, cargarMonedas, false);
            // A null search result becomes an empty list; otherwise the rows are ordered by
            // RazonSocial.
            return users == null ? new List<Cliente>() : users.OrderBy(x => x.RazonSocial).ToList();
        }

        /// <summary>
        /// Returns "NroDocumento RazonSocial" strings for every record of one document type and
        /// kind in the given company, after that company is authorized and the feature attribute is
        /// checked.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(features = new Features[] { (Features.UC_MENTENIMIENTODOCCOMP), (Features.UC_MENTENIMIENTODOCKOLNDKOLND) })]
        public List<string> FindReceptoresFilter(int idEmpresa, int tipoDocumento, TipoCliente tipo = TipoCliente.CLIENTE)
        {
            Autorizador.autorizarEmpresa(idEmpresa);
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CLIENTSEARCH_TEXT2, idEmpresa, tipoDocumento, usuario.Login));
            var tiposDocumento = new List<int> { tipoDocumento };
            var filter = new ClientesFilter
            {
                IdEmpresa = idEmpresa,
                ColeccionTipoDocumento = tiposDocumento.ToArray(),
                Tipo = tipo
            };
            // Page 1 with a page size of Int32.MaxValue - 1 makes a single page hold every match.
            var users = Cliente.GetWithFilterPage(filter, Int32.MaxValue - 1, 1, false);
            var proveedoresStr = new List<string>();
            if (users != null)
                proveedoresStr = users.Select(x => x.NroDocumento + " " + x.RazonSocial).ToList();
            return proveedoresStr;
        }


        /// <summary>
        /// First page of the customer grid for the session's company. It also returns the total
        /// match count, which the out parameter provides.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public ListaVM<Cliente> GetClientesInicial(int tam, string razonSocial, string nroDocumento, int tipo)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.GET_CLIENTS_FILTRADOS_TEXT, usuario.NombreFantasiaEmpresa, razonSocial, nroDocumento, usuario.Login));
            int total;
            var retVal = new ListaVM<Cliente>();
            var filter = new ClientesFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa],
                NroDocumento = nroDocumento,
                RazonSocial = razonSocial,
                Tipo = (TipoCliente)tipo
            };
            // Up to tam rows come back with the full count; a null list becomes empty, while total
            // is still copied.
            retVal.rows = Cliente.GetWithFilterFirst(filter, tam, out total) ?? new List<Cliente>();
            retVal.total = total;
            return retVal;
        }

        /// <summary>
        /// Later pages of the same grid. Only rows are filled; total stays at its default, because
        /// only GetClientesInicial sets it.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public ListaVM<Cliente> GetClientes(int tam, string razonSocial, string nroDocumento, int tipo, int page)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.GET_CLIENTS__FILTRADOS_TEXT, usuario.NombreFantasiaEmpresa, razonSocial, nroDocumento, page, usuario.Login));
            var retVal = new ListaVM<Cliente>();
            var filter = new ClientesFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa],
                NroDocumento = nroDocumento,
                RazonSocial = razonSocial,
                Tipo = (TipoCliente)tipo
            };
            retVal.rows = Cliente.GetWithFilterPage(filter, tam, page, true) ?? new List<Cliente>();
            return retVal;
        }

        /// <summary>
        /// Finds records of the session's company by document number and document type for a
        /// receipt, with no kind filter; total is the number of rows returned.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public ListaVM<Cliente> GetClientesForRecibo(int tam, string nroDocumento, int tipo, int tipoDocRecep)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.GetClientsForRecibo, (int)HttpContext.Current.Session[ValoresSesion.Empresa], nroDocumento, tipoDocRecep, usuario.Login));
            var retVal = new ListaVM<Cliente>();
            var filter = new ClientesFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa],
                NroDocumento = nroDocumento,
                TipoDocumento = tipoDocRecep
            };
            
            var clientes = Cliente.BuscarClientes(filter, false, false);
            retVal.total = clientes == null ? 0 : clientes.Count;
            retVal.rows = clientes ?? new List<Cliente>();
            return retVal;
        }

        /// <summary>
        /// Loads every CLIENTE record of the session's company as one page. Errors are logged and
        /// give null instead of an empty list.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public ListaVM<Cliente> GetClientesForAsignacionPlantilla() { 
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.GetClientsForGet, (int)HttpContext.Current.Session[ValoresSesion.Empresa], usuario.Login));
            var retVal = new ListaVM<Cliente>();
            var filter = new ClientesFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa],
                Tipo = TipoCliente.CLIENTE
            };
            try
            {
                var clientes = Cliente.GetWithFilterPage(filter, Int32.MaxValue - 1, 1, false);
                retVal.total = clientes == null ? 0 : clientes.Count;
            
                retVal.rows = clientes ?? new List<Cliente>();
                return retVal;
            }
            catch (Exception ex)
            {
                string message = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, message, ex);
                return null;
            } 
        }

        /// <summary>
        /// Reports whether the session's company issued any CFE to the given receptor within a
        /// window. The window runs from the last day of the year two years back to 60 days ahead:
        /// if the current year is Y, it starts on the last day of year Y − 2. A failed query is
        /// logged and reported as false.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public bool GetCfeCfnePendientesDePago(int tipoDoc, string documento)
        {
            List<CfeEmitido> cfesEncontradasPend = null;
            int tmp = 0;
            try
            {
                var filterCfesPend = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByReceptor()
                {
                    IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa],
                    TipoDocRecep = tipoDoc,
                    DocRecep = documento,
                    FechaFirmaFrom = new DateTime((DateTime.Now.Year - 2), 12, 31),
                    FechaFirmaTo = DateTime.Now.AddDays(60)
                };
                // Page size 1: the count in tmp is ignored, and only whether a row exists matters.
                cfesEncontradasPend = BelreVex.Cfe.Common.Entities.CfeEmitido.GetWithFilterByReceptorFirst(filterCfesPend, 1, out tmp);
            }
            catch (Exception exCFE)
            {
                string errorCFE = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorCFE, exCFE);
            }
            return cfesEncontradasPend != null && cfesEncontradasPend.Count > 0;
        }

        /// <summary>
        /// Supplier variant with two queries for the same RUT and window: received CFE by
        /// registration date, and received CFNE by document date. Each query has its own try, so a
        /// failure in one still lets the other count. The result is true when either query returns
        /// a row.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public bool GetCfeCfnePendientesDePagoProveedor(int tipoDoc, string documento)
        {
            List<CfeBase> cfesEncontradasPend = new List<CfeBase>();
            int tmp = 0;
            try
            {
                var filterCfesPend = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByFechaAlta()
                {
                    IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa],
                    RutEmisor = documento,
                    FechaAltaFrom = new DateTime((DateTime.Now.Year - 2), 12, 31),
                    FechaAltaTo = DateTime.Now.AddDays(60)
                };
                // If the query throws, or AddRange receives null, the catch below logs it and the
                // CFNE query still runs.
                cfesEncontradasPend.AddRange(BelreVex.Cfe.Common.Entities.CfeRecibido.GetWithFilterByFechaAltaFirst(filterCfesPend, 1, out tmp));
            }
            catch (Exception exCFE)
            {
                string errorCFE = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorCFE, exCFE);
            }
            try
            {
                var filterCFnesPend = new BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByFechaComprobante()
                {
                    IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa],
                    RutEmisor = documento,
                    FechaComprobanteDesde = new DateTime((DateTime.Now.Year - 2), 12, 31),
                    FechaComprobanteHasta = DateTime.Now.AddDays(60)
                };
                cfesEncontradasPend.AddRange(BelreVex.Cfe.Common.Entities.CfneRecibido.GetWithFilterByFechaComprobanteFirst(filterCFnesPend, 1, out tmp));
            }
            catch (Exception exCFNE)
            {
                string errorCFNE = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorCFNE, exCFNE);
            }
            return cfesEncontradasPend != null && cfesEncontradasPend.Count > 0;
        }

        /// <summary>
        /// Tells whether any collection CFE was issued to the customer from fechaDesdeStr on in the
        /// given currency. The date is parsed outside the try, so malformed text throws to the
        /// exception filter, while a failed query returns false.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public bool HayCfeCobranzaEmitidos(long idCliente, string fechaDesdeStr, string moneda)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CONSULTANDO_CFE_EMITIDOS_COBRANZA, usuario.NombreFantasiaEmpresa, usuario.Login));
            var fechaDesde = new DateTime(Convert.ToInt32(fechaDesdeStr.Split('/')[2]), Convert.ToInt32(fechaDesdeStr.Split('/')[1]), Convert.ToInt32(fechaDesdeStr.Split('/')[0]));
            try
            {
                var cfes = CfeEmitido.GetCfeEmitidosCobranza(idCliente, fechaDesde, moneda);
                return cfes != null && cfes.Count > 0;
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
                return false;
            }
        }

        /// <summary>
        /// Same check on received CFE for a supplier, with the same split between date errors and
        /// query errors.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public bool HayCfeCobranzaRecibidos(long idProveedor, string fechaDesdeStr, string moneda)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CONSULTANDO_CFE_REC_COBRANZA, usuario.NombreFantasiaEmpresa, usuario.Login));
            var fechaDesde = new DateTime(Convert.ToInt32(fechaDesdeStr.Split('/')[2]), Convert.ToInt32(fechaDesdeStr.Split('/')[1]), Convert.ToInt32(fechaDesdeStr.Split('/')[0]));
            try
            {
                var cfes = CfeRecibido.GetCfeRecibidosCobranza(idProveedor, fechaDesde, moneda);
                return cfes != null && cfes.Count > 0;
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
                return false;
            }
        }

        /// <summary>
        /// Looks up an issued CFE of the session's company by type, series and number for the
        /// initialization screen. Only TipoReferencia.CFE is handled. Any other type throws inside
        /// the try, is logged, and returns null, the same result as not found.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public CfeBase GetPendientesInicializacion(CfeTypes tipoCfe, string serieCfe, int numeroCfe, TipoReferencia tipo)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CONSULTANDO_PENDIENTES_INICIALIZACION, usuario.NombreFantasiaEmpresa, usuario.Login));
            int idEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa];
            CfeBase cfe = null;
            try
            {   
                if (tipo == TipoReferencia.CFE)
                {
                    //Busco en cfes factura y tiquet, no voy a encontrar notas de credito en cfe
                    cfe = CfeEmitido.GetByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, serieCfe, numeroCfe, false, false,true);
                }
                else
                {
                    throw new Exception(Textos.TIPO_NO_IMPLEMENTADO);
                }
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
            }
            return cfe;
        }

        /// <summary>
        /// Supplier lookup within the session's company. Received CFE are read by issuer RUT, type,
        /// series and number. numeroCfe goes through int.Parse, so non-numeric text throws, is
        /// logged and gives null. A tipo other than the two handled leaves cfe null without logging
        /// anything.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public CfeBase GetPendientesInicializacionProveedor(CfeTypes tipoCfe, string serieCfe, string numeroCfe, TipoReferencia tipo, string rutEmisor)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CONSULTANDO_PENDIENTES_INICIALIZACION, usuario.NombreFantasiaEmpresa, usuario.Login));
            int idEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa];
            CfeBase cfe = null;
            try
            {
                if (tipo == TipoReferencia.CFERECIBIDO)
                {
                    cfe = CfeRecibido.Get(idEmpresa, rutEmisor, tipoCfe, serieCfe,int.Parse(numeroCfe), false, false, true);
                }
                else if (tipo == TipoReferencia.FACTURACOMPRARESGEMITIDO)
                {
                    // The document is expected to be a purchase invoice: EFacturaCompra by
                    // default, or eFacturaExportacionCompra when the requested type is
                    // EFacturaExp.
                    CfeTypes tipoCompra = CfeTypes.EFacturaCompra;
                    if (tipoCfe == CfeTypes.EFacturaExp)
                    {
                        tipoCompra = CfeTypes.eFacturaExportacionCompra;
                    }
                    // The lookup uses series, number, RUT and company but not type, so a document
                    // of another type is found and then discarded to null below.
                    cfe = CfneRecibido.GetByEmpresaSerieYNumero(serieCfe, numeroCfe, rutEmisor,idEmpresa, false, true);
                    if (cfe != null && cfe.TipoCfe != tipoCompra)
                    {
                        cfe = null;
                    }
                }
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
            }
            return cfe;
        }

        /// <summary>
        /// Returns credit notes issued to the customer that are pending cancellation from
        /// fechaDesdeStr on, each with its amount as returned and tagged TipoReferencia.CFE. A
        /// failed query gives null, while an empty query result gives an empty list.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public List<Tuple<CfeBase, decimal?, TipoReferencia>> GetNotasCreditoPendientesInicializacion(long idCliente, string fechaDesdeStr, string moneda)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CONSULTANDO_CFE_PEND_CANCEL, idCliente, usuario.Login));
            int idEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa];
            var fechaDesde = new DateTime(Convert.ToInt32(fechaDesdeStr.Split('/')[2]), Convert.ToInt32(fechaDesdeStr.Split('/')[1]), Convert.ToInt32(fechaDesdeStr.Split('/')[0]));
            List<Tuple<CfeEmitido, decimal?>> notas = null;
            List<Tuple<CfeBase, decimal?, TipoReferencia>> retVal = null;
            try
            {
                notas = CfeEmitido.GetNotasCreditoPendientesDeCancelacion(idCliente, fechaDesde, moneda);
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
            }
            if(notas != null)
            {
                retVal = new List<Tuple<CfeBase, decimal?, TipoReferencia>>();
                foreach (var note in notas)
                { 
                    retVal.Add(new Tuple<CfeBase, decimal?,TipoReferencia>(note.Item1, note.Item2,TipoReferencia.CFE));
            }
            }
            return retVal;
        }

        /// <summary>
        /// Supplier version. The source list can mix document classes, so each tuple's reference
        /// type comes from the runtime type of its document.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public List<Tuple<CfeBase, decimal?, TipoReferencia>> GetNotasCreditoPendientesInicializacionProveedor(long idProveedor, string fechaDesdeStr, string moneda)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format("Consultando CFE con nota de crédito pendientes de cancelar para el proveedor {0}. Usuario:{1}", idProveedor, usuario.Login));
            int idEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa];
            var fechaDesde = new DateTime(Convert.ToInt32(fechaDesdeStr.Split('/')[2]), Convert.ToInt32(fechaDesdeStr.Split('/')[1]), Convert.ToInt32(fechaDesdeStr.Split('/')[0]));
            List<Tuple<CfeBase, decimal?>> notas = null;
            List<Tuple<CfeBase, decimal?, TipoReferencia>> retVal = null;
            try
            {
                notas = CfeRecibido.GetNotasCreditoPendientesDeCancelacion(idProveedor, fechaDesde, moneda);
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
            }
            if (notas != null)
            {
                retVal = new List<Tuple<CfeBase, decimal?, TipoReferencia>>();
                foreach (var note in notas)
                {
                    // GetType compares exact types: exactly CfeEmitido maps to CFE, and exactly
                    // CfeRecibido maps to CFERECIBIDO. Every other class, including subclasses of
                    // those two, maps to FACTURACOMPRARESGEMITIDO.
                    retVal.Add(new Tuple<CfeBase, decimal?, TipoReferencia>(note.Item1, note.Item2, note.Item1.GetType() == typeof(CfeEmitido)
                                                                                                    ? TipoReferencia.CFE
                                                                                                    : note.Item1.GetType() == typeof(CfeRecibido)
                                                                                                            ? TipoReferencia.CFERECIBIDO
                                                                                                            : TipoReferencia.FACTURACOMPRARESGEMITIDO));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Accumulates the CFE and CFNE id text across calls. Each call appends to what is already
        /// stored, so the stored text is the concatenation of every piece sent since
        /// InicializarEstadoCuentaCliente last cleared it. Both keys are written on every call,
        /// even when an argument is null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public HttpResponseMessage PostIdsInicializacionCfe(string listaCfe, string listaCfne)
        {
            try
            {
                // object + string concatenation treats a null session value as empty, and the
                // second line gets the same result through ?. and string concatenation. For
                // example, sending "[1," and then "2]" leaves "[1,2]".
                HttpContext.Current.Session["ListaCFE"] = HttpContext.Current.Session["ListaCFE"] + listaCfe;
                HttpContext.Current.Session["ListaCFNE"] = HttpContext.Current.Session["ListaCFNE"]?.ToString() + listaCfne;
            }
            catch (Exception ex)
            {
                string message = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, message, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, message);
            }
            return Request.CreateResponse(HttpStatusCode.OK, "");
        }

        /// <summary>
        /// Stores the customer receipts for the next initialization, replacing any list stored
        /// before rather than adding to it. The boolean only reports whether the session write
        /// threw.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostRecibosString(List<Recibo> listaIniRecibos)
        {
            try
            {
                HttpContext.Current.Session["ListaRecibos"] = listaIniRecibos;
            }
            catch (Exception ex)
            {
                string message = Textos.CreError0;
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the received withholdings stored under ListaResguardosRecibidos, which
        /// InicializarEstadoCuentaCliente reads.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostResguardosString(List<ResguardoRecibido> listaIniResguardos)
        {
            var jsonSerialized = new JavaScriptSerializer();
            try
            {
                HttpContext.Current.Session["ListaResguardosRecibidos"] = listaIniResguardos;
            }
            catch (Exception ex)
            {
                string message = Textos.CreError0; 
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores customer credit-note strings of the form idNota_idDocumento_monto_tipo.
        /// getFacturasCFEConNotaCredito parses them only when the initialization runs, so format
        /// errors surface then, not here.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostNotasCreditoInicializacion(List<string> listaIniNotas)
        {
            var jsonSerialized = new JavaScriptSerializer();
            try
            {
                HttpContext.Current.Session["ListaIniNotasCreditoCtasCobrarACliente"] = listaIniNotas;
            }
            catch (Exception ex)
            {
                string message = Textos.InitializationError; 
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores customer saldo-a-favor strings of the form idNota_monto_tipo for
        /// getIdsNotasCreditoCobranzaCFE, replacing any earlier list.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostSaldoAFavorNotasInicializacion(List<string> listaIniSaldoAFavorNotas)
        {
            var jsonSerialized = new JavaScriptSerializer();
            try
            {
                HttpContext.Current.Session["ListaIniNotasCreditoSaldoAFavorCliente"] = listaIniSaldoAFavorNotas;
            }
            catch (Exception ex)
            {
                string message = Textos.InitializationNCError;
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Supplier twin of PostIdsInicializacionCfe. It appends to the Prov keys read by
        /// InicializarEstadoCuentaProveedor, with the same null handling.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public HttpResponseMessage PostIdsInicializacionCfeProv(string listaCfe, string listaCfne)
        {
            try
            {
                HttpContext.Current.Session["ListaCFEProv"] = HttpContext.Current.Session["ListaCFEProv"] + listaCfe;
                HttpContext.Current.Session["ListaCFNEProv"] = HttpContext.Current.Session["ListaCFNEProv"]?.ToString() + listaCfne;
            }
            catch (Exception ex)
            {
                string message = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, message, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, message);
            }
            return Request.CreateResponse(HttpStatusCode.OK, "");
        }

        /// <summary>
        /// Replaces the stored supplier receipts read by InicializarEstadoCuentaProveedor.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostRecibosProveedorString(List<ReciboProveedor> listaIniRecibosProv)
        {
            try
            {
                HttpContext.Current.Session["ListaRecibosProveedor"] = listaIniRecibosProv;
            }
            catch (Exception ex)
            {
                string message = Textos.PostRecibosProveedorStringError;
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the stored issued withholdings that the supplier initialization reads.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostResguardosEmitidosString(List<ResguardoEmitido> listaIniResguardos)
        {
            var jsonSerialized = new JavaScriptSerializer();
            try
            {
                HttpContext.Current.Session["ListaResguardosEmitidos"] = listaIniResguardos;
            }
            catch (Exception ex)
            {
                string message = Textos.CreError0;
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores supplier note strings of the form idNota_idDocumento_monto_tipo, which
        /// getNotasReferenciadas groups by note id.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostNotasCreditoInicializacionProveedor(List<string> listaIniNotasProv)
        {
            var jsonSerialized = new JavaScriptSerializer();
            try
            {
                HttpContext.Current.Session["ListaIniNotasCreditoCtasCobrarAProv"] = listaIniNotasProv;
            }
            catch (Exception ex)
            {
                string message = Textos.InitializationPostError;
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores supplier saldo-a-favor strings of the form idNota_monto_tipo for
        /// getIdsNotasCreditoCobranza.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public bool PostSaldoAFavorNotasInicializacionProveedor(List<string> listaIniSaldoAFavorNotasProv)
        {
            var jsonSerialized = new JavaScriptSerializer();
            try
            {
                HttpContext.Current.Session["ListaIniNotasCreditoSaldoAFavorProv"] = listaIniSaldoAFavorNotasProv;
            }
            catch (Exception ex)
            {
                string message = Textos.InitializationNCPostError;
                Logger.Instance.Log(LogType.Error, message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a customer for editing. Id 0 builds a new Cliente bound to the session's company
        /// without any company check. Any other id loads the record and requires access to its
        /// company: first by company id, then, if that throws, by the company's RUT. If both fail,
        /// the action returns null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public Cliente GetCliente(int id, bool cargarDatosAdicionales = false)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, String.Format(Textos.GET_CLIENT_ID_TEXT, id, usuario.Login));
            Cliente cliente = id != 0 ? Cliente.Get(id, cargarDatosAdicionales) : new Cliente(cargarDatosAdicionales, (int)HttpContext.Current.Session[ValoresSesion.Empresa]);

            // A missing record also ends in null: reading IdEmpresa on null throws in both nested
            // blocks and reaches the outer catch.
            if (id != 0)
            {
                try
                {
                    try
                    {
                        Autorizador.autorizarEmpresa(cliente.IdEmpresa);
                    }
                    catch (Exception)
                    {
                        Empresa empresa = Empresa.Get(cliente.IdEmpresa);
                        Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // Display defaults: a missing country name shows as Uruguay. An empty string, a single
            // space, "U" or "UYU" as the usual currency is cleared to null, the same normalization
            // that PutCliente and PostCliente apply before saving.
            if (cliente != null && cliente.NombrePais == null) cliente.NombrePais = "Uruguay";
            if (cliente != null && (cliente.TipoMonedaHabitual == "" || cliente.TipoMonedaHabitual == " " || cliente.TipoMonedaHabitual == "U" || cliente.TipoMonedaHabitual == "UYU")) cliente.TipoMonedaHabitual =null;
            return cliente;
        }

        /// <summary>
        /// Deletes by id after the company check in autorizarEmpresaCliente. Any failure, including
        /// a refused authorization or a missing record, returns 400 with the delete error text.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public HttpResponseMessage DeleteCliente(int id)
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
                Logger.Instance.Log(LogType.Info, string.Format(Textos.DELETING_CLIENT_ID_TEXT, id, usuario.Login));
                var cliente = Cliente.Get(id);
                autorizarEmpresaCliente(cliente.IdEmpresa);
                cliente.Delete();
            }
            catch (Exception ex)
            {
                string message = Textos.CUST_DEL_ERROR;
                Logger.Instance.Log(LogType.Error, message, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, message);
            }
            return Request.CreateResponse(HttpStatusCode.OK, "");
        }

        /// <summary>
        /// Two-step company check: by id first, then by the company's RUT if the first check
        /// throws. If the fallback also throws, the exception reaches the caller, and that is what
        /// stops DeleteCliente and PutCliente.
        /// </summary>
        private void autorizarEmpresaCliente(int idEmpresa)
        {
            try
            {
                Autorizador.autorizarEmpresa(idEmpresa);
            }
            catch (Exception)
            {
                Empresa empresa = Empresa.Get(idEmpresa);
                Autorizador.autorizarEmpresas(new string[] { empresa.Rut });
            }
        }

        /// <summary>
        /// Updates a customer from the posted view model and returns that same object after Update.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public Cliente PutCliente(ClienteVM clienteVM)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.UPDATING_CLIENT_TEXT, clienteVM.cliente.RazonSocial, usuario.NombreFantasiaEmpresa, usuario.Login));
            // Same currency normalization as GetCliente, applied to the posted value before
            // anything is read from the store.
            if (clienteVM.cliente.TipoMonedaHabitual == "" || clienteVM.cliente.TipoMonedaHabitual == " " || clienteVM.cliente.TipoMonedaHabitual == "U" || clienteVM.cliente.TipoMonedaHabitual == "UYU") clienteVM.cliente.TipoMonedaHabitual = null;

            // Authorization and IdEmpresa come from the stored record, not the posted one, so a
            // posted IdEmpresa cannot move the record to another company.
            var clienteExistente = Cliente.Get(clienteVM.cliente.Id);
            autorizarEmpresaCliente(clienteExistente.IdEmpresa);
            clienteVM.cliente.IdEmpresa = clienteExistente.IdEmpresa;

            // Credit limits are kept only when LlevaCuentaCorriente is true; null and false both
            // clear them.
            if (!clienteVM.cliente.LlevaCuentaCorriente.HasValue || !clienteVM.cliente.LlevaCuentaCorriente.Value)
                clienteVM.cliente.LimitesCredito = null;

            // Every additional address is tied to the customer id before saving. The posted
            // DireccionesAdicionales must not be null, since foreach over null throws.
            foreach (var dom in clienteVM.cliente.DireccionesAdicionales)
            {
                dom.IdCliente = clienteVM.cliente.Id;
            }

            clienteVM.cliente.Update();
            return clienteVM.cliente;
        }

        /// <summary>
        /// Creates a customer and returns the Id read from the object after Insert.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpPost, Authorize]
        public long PostCliente(ClienteVM clienteVM)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CreatingClient, clienteVM.cliente.RazonSocial, usuario.NombreFantasiaEmpresa, usuario.Login));
            if (clienteVM.cliente.TipoMonedaHabitual == "" || clienteVM.cliente.TipoMonedaHabitual == " " || clienteVM.cliente.TipoMonedaHabitual == "U" || clienteVM.cliente.TipoMonedaHabitual == "UYU") clienteVM.cliente.TipoMonedaHabitual = null;
            // The company always comes from the session, so a posted IdEmpresa has no effect. The
            // document number is trimmed, and a null number stays null.
            clienteVM.cliente.IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa];
            clienteVM.cliente.NroDocumento = clienteVM.cliente.NroDocumento?.Trim();
            clienteVM.cliente.Insert();
            return clienteVM.cliente.Id;
        }

        /// <summary>
        /// Creates a CLIENTE record with no current account on either side from the receptor data
        /// of an issued CFE, and returns its id. Only TipoReferencia.CFE is handled. Another type,
        /// a missing CFE or receptor, or a null TipoDocRecep throws inside the try and returns
        /// null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public long? CrearClientePorReceptorCfe(long idCfe, TipoReferencia tipo)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            try
            {
                Cliente cliente = new Cliente();
                cliente.Tipo = TipoCliente.CLIENTE;
                cliente.LlevaCuentaCorriente = false;
                cliente.LlevaCuentaCorrienteProveedor = false;
                if (tipo == TipoReferencia.CFE)
                {
                    //Busco en cfes factura y tiquet, no voy a encontrar notas de credito en cfe
                    var cfe = CfeEmitido.Get(idCfe, false, false, true, false);
                    cliente.RazonSocial = cfe.Receptor.RznSocRecep;
                    cliente.TipoDocumento = cfe.Receptor.TipoDocRecep.Value;
                    cliente.IdEmpresa = cfe.IdEmpresa;
                    cliente.TipoMonedaHabitual = cfe.TipoMoneda;
                    cliente.NroDocumento = cfe.Receptor.DocRecep?.Trim();
                    cliente.CodigoPais = cfe.Receptor.CodPaisRecep;
                    cliente.Ciudad = cfe.Receptor.CiudadRecep;
                    cliente.Direccion = cfe.Receptor.DirRecep;
                    // The country name is derived from the country code and the document type
                    // through PaisesController.GetNombrePais.
                    cliente.NombrePais = PaisesController.GetNombrePais(cliente.CodigoPais, cliente.TipoDocumento);
                    cliente.Insert();
                }
                else
                {
                    throw new Exception(Textos.TIPO_NO_IMPLEMENTADO);
                }
                return cliente.Id;
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
                return null;
            }
        }

        /// <summary>
        /// Creates a PROVEEDOR record from the issuer section of a received CFE's stored XML and
        /// returns its id. Any failure gives null, including an unhandled tipo or an element
        /// missing along the XML path.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public long? CrearClientePorEmisorCfe(long idCfe, TipoReferencia tipo)
        {
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            try
            {
                Cliente cliente = new Cliente();
                cliente.Tipo = TipoCliente.PROVEEDOR;
                cliente.LlevaCuentaCorriente = false;
                cliente.LlevaCuentaCorrienteProveedor = false;
                if (tipo == TipoReferencia.CFERECIBIDO)
                {
                    var cfe = CfeRecibido.Get(idCfe, false, true, false);
                    var xdoc = XDocument.Parse(cfe.Xml);
                    // Prefixed namespace declarations such as xmlns:p sit in the xmlns namespace
                    // URI, whose text contains "xmlns". If one of them declares
                    // XmlUtils.DgiNamespace, that namespace is used; otherwise the root's default
                    // namespace is. The unprefixed xmlns attribute has an empty namespace, so it
                    // never matches here.
                    var atributosDgi = xdoc.Root.Attributes().Where(x => x.Name.NamespaceName.Contains("xmlns") && x.Value == XmlUtils.DgiNamespace).ToList();
                    XNamespace ns = atributosDgi.Count > 0 ? (XNamespace)XmlUtils.DgiNamespace : xdoc.Root.GetDefaultNamespace();
                    // The path is root, then the main element that XmlUtils.GetXmlMainTag picks
                    // for the CFE type, then Encabezado and Emisor. Element returns null for a
                    // missing name, so the following call throws and the action returns null.
                    var encabezado = xdoc.Root.Element(ns + XmlUtils.GetXmlMainTag(cfe.TipoCfe)).Element(ns + "Encabezado");
                    var emisor = encabezado.Element(ns + "Emisor");
                    cliente.RazonSocial = emisor.Element(ns + "RznSoc").Value;
                    // Every issuer created here gets document type 2 and country code "UYU"; the
                    // document number is the RUCEmisor text.
                    cliente.TipoDocumento = 2;
                    cliente.IdEmpresa = cfe.IdEmpresa;
                    cliente.TipoMonedaHabitual = cfe.TipoMoneda;
                    cliente.NroDocumento = emisor.Element(ns + "RUCEmisor").Value;
                    cliente.CodigoPais = "UYU";
                    cliente.Ciudad = emisor.Element(ns + "Ciudad").Value;
                    cliente.Direccion = emisor.Element(ns + "DomFiscal").Value;
                    cliente.NombrePais = PaisesController.GetNombrePais(cliente.CodigoPais, cliente.TipoDocumento);
                    cliente.Insert();
                }
                else
                {
                    throw new Exception(Textos.TIPO_NO_IMPLEMENTADO);
                }
                return cliente.Id;
            }
            catch (Exception ex)
            {
                string errorString = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, errorString, ex);
                return null;
            }
        }

        /// <summary>
        /// Imports one row: it looks for an existing record in the session's company by document
        /// number and type, and either updates it or inserts a new one. The outcome goes into a
        /// ResultadoImportacionItem. Errors are caught and reported with the exception message
        /// instead of failing the request.
        /// </summary>
        [HttpPost, Authorize]
        public ImportacionController.ResultadoImportacionItem ImportarCliente(ClienteVM clienteVM)
        {
            var ret = new ImportacionController.ResultadoImportacionItem();
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
                Logger.Instance.Log(LogType.Info, string.Format(Textos.ImportingClient, clienteVM.cliente.RazonSocial, usuario.NombreFantasiaEmpresa, usuario.Login));
                clienteVM.cliente.IdEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa];
                var filter = new ClientesFilter
                {
                    IdEmpresa = clienteVM.cliente.IdEmpresa,
                    NroDocumento = clienteVM.cliente.NroDocumento,
                    TipoDocumento = clienteVM.cliente.TipoDocumento
                };
                var clientes = Cliente.BuscarClientes(filter, false, false);
                bool cambioTipoCliente = false;
                // Only the first search result is considered, and it must match the trimmed
                // document number and the document type exactly; otherwise a new record is
                // inserted.
                if (clientes != null && clientes.Count > 0 && clientes[0].NroDocumento.Trim() == clienteVM.cliente.NroDocumento.Trim() && clientes[0].TipoDocumento == clienteVM.cliente.TipoDocumento)
                {

                    // Contact and naming fields are overwritten with the imported values, nulls
                    // included; fields not listed here, such as account settings, keep their
                    // stored values.
                    clientes[0].NombreComercial = clienteVM.cliente.NombreComercial;
                    clientes[0].Direccion = clienteVM.cliente.Direccion;
                    clientes[0].Ciudad = clienteVM.cliente.Ciudad;
                    clientes[0].DepProvEstado = clienteVM.cliente.DepProvEstado;
                    clientes[0].CodigoPais = clienteVM.cliente.CodigoPais;
                    clientes[0].CodigoPostal = clienteVM.cliente.CodigoPostal;
                    clientes[0].Telefono1 = clienteVM.cliente.Telefono1;
                    clientes[0].Telefono2 = clienteVM.cliente.Telefono2;
                    clientes[0].InfoAdicional = clienteVM.cliente.InfoAdicional;
                    clientes[0].EmailEnvioRepImpresa = clienteVM.cliente.EmailEnvioRepImpresa;
                    clientes[0].RazonSocial = clienteVM.cliente.RazonSocial;
                    // Opposite kinds merge: a stored PROVEEDOR imported as CLIENTE, or the
                    // reverse, becomes CLIENTEPROVEEDOR and reports CambioTipo. A stored
                    // CLIENTEPROVEEDOR, or an import of the same kind, keeps its kind and reports
                    // Actualizado.
                    if ((clienteVM.cliente.Tipo == TipoCliente.CLIENTE && clientes[0].Tipo == TipoCliente.PROVEEDOR) ||
                        (clienteVM.cliente.Tipo == TipoCliente.PROVEEDOR && clientes[0].Tipo == TipoCliente.CLIENTE))
                    {
                        clientes[0].Tipo = TipoCliente.CLIENTEPROVEEDOR;
                        cambioTipoCliente = true;
                    }
                    // The stored record is the one saved in this branch; the imported object
                    // itself is not written.
                    clientes[0].Update();
                    if (cambioTipoCliente) 
                    { 
                        ret.resultado = ImportacionController.ResultadoImportacion.CambioTipo; 
                    }
                    else
                    {
                        ret.resultado = ImportacionController.ResultadoImportacion.Actualizado;
                    }
                }
                else
                {
                    // A new row without a kind becomes CLIENTEPROVEEDOR, and its document number
                    // is trimmed before insert.
                    if (clienteVM.cliente.Tipo == null) clienteVM.cliente.Tipo = TipoCliente.CLIENTEPROVEEDOR;
                    clienteVM.cliente.NroDocumento = clienteVM.cliente.NroDocumento?.Trim();
                    clienteVM.cliente.Insert();
                    ret.resultado = ImportacionController.ResultadoImportacion.Insertado;
                }
            }
            catch (Exception ex)
            {
                string message = Textos.ErrorServidor;
                Logger.Instance.Log(LogType.Error, message, ex);
                ret.resultado = ImportacionController.ResultadoImportacion.Error;
                ret.mensajeError = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Queries a RUT through Empresa.ConsultarRutDgi with the session company's certificate. On
        /// success the key is a Cliente built from the answer, not saved, and the value is empty.
        /// On failure the key stays null and the value carries a message.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, Authorize]
        public KeyValuePair<Cliente, String> ConsultarRUT(string rut)
        {
            Cliente cliente = null;
            int idEmpresa = (int)HttpContext.Current.Session[ValoresSesion.Empresa];
            Empresa obj = Empresa.Get(idEmpresa);
            // Without a certificate URI no query is made, and a fixed error text is returned.
            if (string.IsNullOrWhiteSpace(obj.UriCertificado))
            {
                return new KeyValuePair<Cliente, String>(cliente, Textos.CONSULTA_RUT_ER0R);
            }

            string resultado = Empresa.ConsultarRutDgi(obj.UriCertificado, obj.ClaveCertificado, obj.Rut, rut, true);
            // A null answer and the known text prefixes are message cases, and the Textos.ERR
            // prefix followed by ": " is removed before the text is returned. Any other answer is
            // treated as XML.
            if (resultado == null)
            {
                return new KeyValuePair<Cliente, String>(cliente, Textos.CONSULTA_RUT_ER1);
            }
            else if (resultado.StartsWith(Textos.RUT_INVALIDO) || resultado.StartsWith(Textos.ERROR_SERVIDOR_DGI))
            {
                return new KeyValuePair<Cliente, String>(cliente, resultado.Replace(Textos.ERR + ": ", ""));
            }
            else if (resultado.StartsWith(Textos.RUT_SIN_ACT_ECO))
            {
                return new KeyValuePair<Cliente, String>(cliente, resultado.Replace(Textos.ERR + ": ", "")+Textos.PUEDE_CONTINUAR_INGRESO_REMITO);
            }
            else
            {
                // Element lookups use the root's default namespace. A missing element throws here,
                // and this action does not catch it.
                XDocument xdocResult = XDocument.Parse(resultado);

                XNamespace ns = xdocResult.Root.GetDefaultNamespace();

                XElement elemRes = xdocResult.Root;

                // Document type 2 and the Uruguay name with code "UY" are fixed; only names,
                // address and phones come from the response.
                cliente = new Cliente();
                cliente.NroDocumento = rut;
                cliente.TipoDocumento = 2;
                cliente.NombrePais = "Uruguay";
                cliente.CodigoPais = "UY";
                cliente.NombreComercial = elemRes.Element(ns + "NombreFantasia").Value;
                cliente.RazonSocial = elemRes.Element(ns + "RznSoc").Value;

                // Element returns the first match, so only the first Sucursal supplies city,
                // department, address and phones.
                elemRes = elemRes.Element(ns + "Sucursales").Element(ns + "Sucursal");
                cliente.Ciudad = elemRes.Element(ns + "Ciudad").Value;
                cliente.DepProvEstado = elemRes.Element(ns + "Depto").Value;
                // The address is the street, a space and the number, plus a space and the
                // apartment unless the apartment is "0". Calle "X", Nro "10", Apto "0" gives "X
                // 10", while Apto "3" gives "X 10 3".
                cliente.Direccion = elemRes.Element(ns + "Calle").Value + " " + elemRes.Element(ns + "Nro").Value + (elemRes.Element(ns + "Apto").Value != "0" ? " " + elemRes.Element(ns + "Apto").Value : "");
                // Only phones whose Tipo contains "Telef" are taken, in document order: the first
                // fills Telefono1, the second Telefono2, and any later ones are ignored.
                foreach (XElement unTelefono in elemRes.Element(ns + "Telefonos").Elements(ns + "Telefono"))
                {
                    if (unTelefono.Element(ns + "Tipo") != null && unTelefono.Element(ns + "Tipo").Value.Contains("Telef"))
                    {
                        if (cliente.Telefono1 == null)
                        {
                            cliente.Telefono1 = unTelefono.Element(ns + "Numero").Value;
                        }
                        else if (cliente.Telefono2 == null)
                        {
                            cliente.Telefono2 = unTelefono.Element(ns + "Numero").Value;
                        }
                    }
                }

                return new KeyValuePair<Cliente, String>(cliente, "");
            }
        }

        /// <summary>
        /// Like FindReceptoresFilter, but fixed to PROVEEDOR records with document types 1 to 7,
        /// all returned as "NroDocumento RazonSocial" strings in one page.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        [HttpGet]
        public List<string> FindProveedorFilter(int idEmpresa)
        {
            Autorizador.autorizarEmpresa(idEmpresa);
            var usuario = (Usuario)HttpContext.Current.Session[ValoresSesion.Login];
            Logger.Instance.Log(LogType.Info, string.Format(Textos.CLIENTSEARCH_TEXT2, idEmpresa, usuario.Login));
            var tiposDocumento = new List<int> { 1, 2, 3, 4, 5, 6, 7 };
            var filter = new ClientesFilter
            {
                IdEmpresa = idEmpresa,
                ColeccionTipoDocumento = tiposDocumento.ToArray(),
                Tipo = TipoCliente.PROVEEDOR
            };
            var users = Cliente.GetWithFilterPage(filter, Int32.MaxValue - 1, 1, false);
            var proveedoresStr = new List<string>();
            if (users != null)
                proveedoresStr = users.Select(x => x.NroDocumento + " " + x.RazonSocial).ToList();
            return proveedoresStr;
        }

        /// <summary>
        /// Stores in session the customer id, its price-list id and every item of that list, for
        /// later requests to read. A customer that is not found or has no price list leaves the
        /// three session keys unchanged.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, AuthorizeApi(feature = Features.MENUPRECIOS)]
        public void CargarListaPrecios(int idCliente)
        {
            var cliente = Cliente.Get((long)idCliente);
            if (cliente != null && cliente.IdListaPrecios.HasValue)
            {
                var listaPrecios = ListaPrecios.Get(cliente.IdListaPrecios.Value);
                var filter = new ListaPreciosItemFilter()
                {
                    IdListaPrecios = listaPrecios.Id
                };
                int total;
                // A page size of Int32.MaxValue with the first page loads the whole list; the
                // count in total is not used.
                var items = ListaPreciosItem.GetWithFilterFirst(filter, Int32.MaxValue, out total);
                HttpContext.Current.Session["idClienteListadePrecios"] = idCliente;
                HttpContext.Current.Session["idListaPrecio"] = listaPrecios.Id;
                HttpContext.Current.Session["itemsListaPrecioCliente"] = items;
            }
        }


        /// <summary>
        /// Returns the customer's balance in favor for a currency, or null after logging the
        /// exception message when the lookup throws.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, AuthorizeApi(feature = Features.UC_SALDOAFAVORCLIENTE)]
        public SaldoACuentaCliente GetSaldoAFavorCliente(long idCliente, string moneda)
        {
            try
            {
                return SaldoACuentaCliente.Get(idCliente, moneda);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Supplier counterpart, guarded by its own feature, with the same null-on-error result.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGet, AuthorizeApi(feature = Features.UC_SALDOAFAVORPROVEEDOR)]
        public SaldoACuentaProveedor GetSaldoAFavorProveedor(long idProveedor, string moneda)
        {
            try
            {
                return SaldoACuentaProveedor.Get(idProveedor, moneda);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return null;
            }
        }
    }
}
