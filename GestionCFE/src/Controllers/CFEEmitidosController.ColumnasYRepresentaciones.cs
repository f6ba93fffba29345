/*
 * Web API actions on emitted CFEs for annulling a voucher, saving and loading the visible grid
 * columns, settling pending balances from a customer's credit, and listing printable layouts. The
 * actions read the current Usuario from session and log the call; company-scoped actions take the
 * company id from the session or from the loaded voucher and pass it to Autorizador before acting.
 * Grid columns are kept as one '|'-joined string in a per-user or per-company parameter.
 * CargarColumnasCfeEmitidos prefers the user value, then the company value, then a built-in
 * default. GetRepImpresas loads the voucher, and getRepImpresas asks the printing service for the
 * company's custom layout names, then filters them by roll or full page and by CFE type through
 * getRepresentacionValor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using UCFETreeListTheme;
using System.Web.Script.Serialization;
using Ionic.Zip;
using RenlaNor.Client.Common;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class CFEEmitidosController : ApiController
    {
        #region Acciones Varias

        #region Anulación CFEEmitidos

    	/// <summary>
    	/// Anula un cfe emitido
    	/// </summary>
    	/// <returns>Un string con el mensaje de error si hubo error</returns>
        [AuthorizeApi(feature = Features.FACTURACION_ELECTRONICA_AGREGAR)]
        [HttpGet, ValidateJsonAntiForgeryToken]
        public string InsertarCfeEmitidoAnulado(DateTime? fechaFirma, DateTime fechaComprobante, int numero, string serie, int tipoCfe, bool porDefecto, int? sucursal)
        {
            // The caller's Usuario comes from session state and serves only the log line; the
            // company used for the annulment also comes from the session, not from the parameters.
            Usuario u = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("InsertarCfeEmitidoAnulado({0}, {1}, {2}, {3}, {4}, {5}, {6})", fechaFirma, fechaComprobante, serie, numero, tipoCfe, u.NombreFantasiaEmpresa, u.Login));
            CfeEmitidoAnuladoResumido c = new CfeEmitidoAnuladoResumido();
            c.FechaComprobante = fechaComprobante;
            // Signature date rule: an explicit fechaFirma wins; otherwise the voucher date is
            // used, capped at today. E.g. with no fechaFirma, a voucher dated tomorrow is signed
            // with today's date, while one dated last week keeps its own date.
            if (fechaFirma.HasValue)
                c.FechaFirma = fechaFirma;
            else
                if (fechaComprobante <= DateTime.Today)
                    c.FechaFirma = fechaComprobante;
                else
                    c.FechaFirma = DateTime.Today;

            
            c.Numero = numero;
            c.Serie = serie;
            c.TipoCfe = (CfeTypes)tipoCfe;
            c.IdEmpresa = (int)HttpContext.Current.Session[Constants.ViewBagIdEmpresa];
            // Empresa is loaded only for the default DGI house code used when porDefecto is true.
            Empresa e = Empresa.Get(c.IdEmpresa);
            // When porDefecto is false, sucursal is required: sucursal.Value throws
            // InvalidOperationException if it is null, and the code is then taken from that
            // branch.
            if (porDefecto)
                    c.CodigoCasaDgi = e.CodigoCasaDgiPorDefecto;
                else
                {
                    Sucursal s = Sucursal.Get(sucursal.Value);
                    c.CodigoCasaDgi = s.CodigoCasaDgi;
                }
            // The current minimum and basic IVA rates from the global Parametros are copied onto
            // the record before the annulment call.
            Parametros p = Parametros.Get();
            c.IvaTasaMinima = p.IvaTasaMinima;
            c.IvaTasaBasica = p.IvaTasaBasica;
            try
            {
                // AnularCfeEmitido signals a missing voucher with -1, which is mapped to a
                // message; any other id means success and yields an empty string.
                long id = CfeEmitido.AnularCfeEmitido(c);
                if (id == -1)
                    return "No se encontró el comprobante.";
                return "";
            }
            catch (Exception ex)
            {
                string error = "Error al intentar anular el comprobante.";
                Logger.Instance.Log(LogType.Error, error, ex);
                // The client gets the exception's own message, while the log keeps the fixed text
                // together with the full exception.
                return ex.Message;
            }
        }

        #endregion

        #region Grilla CFE Emitidos

        /// <summary>
        /// Stores the grid column list, sent as a JSON array of strings, for the whole company or
        /// only for the current user. Returns true whenever no exception occurs.
        /// </summary>
        [AuthorizeApi(feature = Features.GRILLA_CFE_ADICIONAR_COLUMNA)]
        [HttpGet, ValidateJsonAntiForgeryToken]
        public bool GuardarColumnasCfeEmitidos(string columns, bool paraEmpresa)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("GuardarColumnasCfeEmitidos({0}, {1})",columns, u.Login));
            JavaScriptSerializer jss = new JavaScriptSerializer();
            // DeserializeObject gives an object[] for a JSON array, and each element is cast to
            // string, so the input must be an array of strings.
            object[] ob = (object[])jss.DeserializeObject(columns);

            // Joins the entries with '|' and no trailing separator: ["Serie","Numero,120"] becomes
            // "Serie|Numero,120", and an empty array stores an empty string.
            string Columnas = "";
            int arraylenght = ob.Length;
            for (int i = 0; i < arraylenght; i++)
            {
                Columnas += (string)ob[i];
                if (i < arraylenght - 1)
                {
                    Columnas += "|";
                }
            }




            // Upsert of the ColumnasAMostrarEnGrilla parameter: update the value when Get finds
            // one, otherwise insert a new row keyed by the session company id here, or by the
            // user's login in the else branch.
            if (paraEmpresa)
            {
                ParametroNvDeEmpresa param;
				if ((param = ParametroNvDeEmpresa.Get((int)HttpContext.Current.Session[Constants.ViewBagIdEmpresa], BelreVex.Cfe.Common.Parametros.GrillaCfe.ColumnasAMostrarEnGrilla)) != null)
                {
                    param.Valor = Columnas;
                    param.Update();
                }
                else
                {
                    param = new ParametroNvDeEmpresa();
                    param.IdEmpresa = (int)HttpContext.Current.Session[Constants.ViewBagIdEmpresa];
                    param.Nombre = BelreVex.Cfe.Common.Parametros.GrillaCfe.ColumnasAMostrarEnGrilla;
                    param.Valor = Columnas;
                    param.Insert();
                }
            }
            else
            {
                ParametroNvDeUsuario param;
				if ((param = ParametroNvDeUsuario.Get(u.Login, BelreVex.Cfe.Common.Parametros.GrillaCfe.ColumnasAMostrarEnGrilla)) != null)
                {
                    param.Valor = Columnas;
                    param.Update();
                }
                else
                {
                    param = new ParametroNvDeUsuario();
                    param.Login = u.Login;
                    param.Nombre = BelreVex.Cfe.Common.Parametros.GrillaCfe.ColumnasAMostrarEnGrilla;
                    param.Valor = Columnas;
                    param.Insert();
                }
            }




            return true;
        }



        /// <summary>
        /// Returns the grid layout as one string: comma-terminated column names, then an ac:0 or
        /// ac:1 marker and the same fixed di(...) and al(...) lists, which are appended in every
        /// branch.
        /// </summary>
        [AuthorizeApi(feature = Features.GRILLA_CFE_ADICIONAR_COLUMNA)]
        [HttpGet, ValidateJsonAntiForgeryToken]
        public string CargarColumnasCfeEmitidos()
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("CargarColumnasCfeEmitidos({0})",  u.Login));
            // Built-in layout for when no saved value applies; it is returned verbatim with its
            // CLOSE, closeGO and expand segments, whereas saved values are reduced to column names
            // only.
            string resultado = "CLOSE|CodigoCasaDgi,IdEmpresa,Check|closeGO|serie,Desp.,Bc,txtAnular,Est.,TipoCfe|expand|ImprimirZipEnDescarga,IdCfeEmitido,Cuotas,Estado,Finaliza";
            ParametroNvDeUsuario param;
            ParametroNvDeEmpresa parametroEmpresa;
			// Precedence: the user's saved columns come first; the company's columns apply only
			// when the user has none and is not authorized for
			// GRILLA_CFE_GUARDAR_COLUMNAS_SOLO_EN_SESSION; otherwise the default is used.
			if ((param = ParametroNvDeUsuario.Get(u.Login, BelreVex.Cfe.Common.Parametros.GrillaCfe.ColumnasAMostrarEnGrilla)) != null)
            {
                
                // Keeps the text before the first comma of each non-empty '|' entry and ends each
                // with a comma: "Serie|Numero,120||Fecha" gives "Serie,Numero,Fecha,".
                string[] columns = param.Valor.Split('|');
                string columnsAMostrar = "";

                foreach (var item in columns)
                {
                    if (item != "")
                    {
                        columnsAMostrar += item.Split(',')[0] + ",";
                    }

                }
                // ac:1 is sent only from this branch, where the columns came from the user's own
                // parameter; the company and default branches send ac:0.
                return columnsAMostrar + "|ac:1|di(0,8,9,0,0,0,0,0,0,0,0,200,200,200,200,0,0,0,0,0,0,0,200,0,0,0,)|al(c,c,c,c,c,c,c,c,c,c,c,r,r,r,c,c,c,c,c,c,c,c,c,c,c,)";
            }
            else if (!Autorizador.autorizarFeatureUsuario(Features.GRILLA_CFE_GUARDAR_COLUMNAS_SOLO_EN_SESSION) && (parametroEmpresa = ParametroNvDeEmpresa.Get((int)HttpContext.Current.Session[Constants.ViewBagIdEmpresa], BelreVex.Cfe.Common.Parametros.GrillaCfe.ColumnasAMostrarEnGrilla)) != null)
            {
                // Same reduction as the user branch, applied to the company's stored value.
                string[] columns = parametroEmpresa.Valor.Split('|');
                string columnsAMostrar = "";

                foreach (var item in columns)
                {
                    if (item != "")
                    {
                        columnsAMostrar += item.Split(',')[0] + ",";
                    }

                }
                return columnsAMostrar + "|ac:0|di(0,8,9,0,0,0,0,0,0,0,0,200,200,200,200,0,0,0,0,0,0,0,200,0,0,0,)|al(c,c,c,c,c,c,c,c,c,c,c,r,r,r,c,c,c,c,c,c,c,c,c,c,c,)";
            }
            else
            {
                return resultado + "|ac:0|di(0,8,9,0,0,0,0,0,0,0,0,200,200,200,200,0,0,0,0,0,0,0,200,0,0,0,)|al(c,c,c,c,c,c,c,c,c,c,c,r,r,r,c,c,c,c,c,c,c,c,c,c,c,)";
            }
        }
        #endregion

        /// <summary>
        /// Settles one pending voucher with the customer's balance for info.monto and returns "ok"
        /// or "error"; exceptions from the payment are logged, not rethrown.
        /// </summary>
        [AuthorizeApi(feature = Features.GRILLA_CFE_ALTERAR_SALDO)]
        [HttpPost, ValidateJsonAntiForgeryToken]
        public string SaldarComprobantePendiente(WrapperSaldarComprobante info) {
            Usuario usGuardar = (Usuario) HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("SaldarComprobantePendiente({0}, {1}, {2})", info.idCFE, info.monto, usGuardar.Login));
            // compruebo autotricacion del comprobante
            CfeEmitido comprobante = CfeEmitido.Get(info.idCFE, false, false, false, false);
            // The voucher lookup and company check run before the try, so their exceptions reach
            // the caller instead of becoming "error".
            Autorizador.autorizarEmpresa(comprobante.IdEmpresa);
            try
            {
                // The payment is recorded with reference type FrenteAFrente and the caller's
                // comment.
                CfeBase.PagarComprobanteConSaldoACuentaCliente(info.idCFE, TipoReferencia.FrenteAFrente, info.monto, info.comentario);
                return "ok";
            } catch (Exception ex)
            {
                string texto = "No se pudo saldar el comprobante";
                Logger.Instance.Log(LogType.Error, texto, ex);
                return "error";
            }


            
        }
        /// <summary>
        /// Uses the customer's balance in info.moneda to settle several vouchers in one call.
        /// Unlike SaldarComprobantePendiente, the customer lookup and company check sit inside the
        /// try, so their failures also come back as "error".
        /// </summary>
        [AuthorizeApi(feature = Features.GRILLA_CFE_ALTERAR_SALDO)]
        [HttpPost, ValidateJsonAntiForgeryToken]
        public string SaldarComprobantesYSaldoIncial(WrapperSaldarComprobantesYsaldoInicial info)
        {
            Usuario usGuardar = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            
            Logger.Instance.Log(LogType.Info, string.Format("SaldarComprobantesYSaldoIncial({0})", usGuardar.Login));
            try
            {
                List<Tuple<long, decimal, TipoReferencia>> listaReferencias = new List<Tuple<long, decimal, TipoReferencia>>();
                // Each WrapperReferencias becomes a (voucher id, amount, reference type) tuple in
                // input order, and the list is handed whole to UtilizarSaldoAFavor.
                foreach(WrapperReferencias wr in info.listaReferencias)
                {
                    listaReferencias.Add(new Tuple<long, decimal, TipoReferencia>(wr.idComprobante, wr.monto, wr.referencia));
                }
                Cliente c = Cliente.Get(info.idCliente, false);
                Autorizador.autorizarEmpresa(c.IdEmpresa);
                c.UtilizarSaldoAFavor(info.moneda, listaReferencias, info.comentario);

                return "ok";
            }
            catch (Exception ex)
            {
                string texto = "No se pudo saldar los comprobantes";
                Logger.Instance.Log(LogType.Error, texto, ex);
                return "error";
            }
        }

        /// <summary>
        /// Lists printable layout names for one voucher. Users for whom autorizarRol(1) is true
        /// skip the company check; everyone else must pass autorizarEmpresa for the voucher's
        /// company.
        /// </summary>
        [AuthorizeApi(features = new Features[] { Features.GRILLA_CFE_ADICIONAR_COLUMNA, Features.APP_REP_IMPRESAS_EMITIDOS, Features.APP_REP_IMPRESAS_RECIBO_VENTAS, Features.LISTA_PRECIOS_RECHAZAR_ARCHIVOS, Features.AVERIGUAR_PROVEEDOR, Features.CFE_EJECUTARCFE, Features.GRILLA_CFE_ALTERAR_SALDO })]
        [ValidateJsonAntiForgeryToken]
        public List<string> GetRepImpresas(int idCfe, bool esRollo)
        {
            Usuario u = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("GetRepImpresas({0}, {1})", idCfe, esRollo, u.Login));
            CfeEmitido emitido = CfeEmitido.Get(idCfe, false, false, false, false);
            if (!Autorizador.autorizarRol(1))
            {
                Autorizador.autorizarEmpresa(emitido.IdEmpresa);
            }
            // A null Cobranza counts as false.
            bool esCobranza = emitido.Cobranza == null || emitido.Cobranza == false ? false : true;
            return getRepImpresas(emitido.TipoCfe, emitido.IdEmpresa, esRollo, esCobranza);
        }

        /// <summary>
        /// Builds the layout list from the comma-separated custom names the printing service
        /// returns for the company's RUT. A null reply gives only REPRESENTACIONCOMPLETA.html, or a
        /// single empty string when esRollo. Otherwise the roll helper or the full-page helper
        /// supplies the names, and an empty combined list falls back to
        /// REPRESENTACIONCOMPLETA.html.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        public static List<string> getRepImpresas(CfeTypes tipoCfe, int idEmpresa, bool esRollo, bool esCobranza)
        {
           
            //devuelvo lista a mostrar
            PrintingServiceClient ps = new PrintingServiceClient(idEmpresa);
            var ret = ps.RepresentacionesPersonalizadas(Empresa.Get(idEmpresa).Rut);
            if (ret == null)
            {
                if (!esRollo)
                {
                    var res = new List<string>();
                    res.Add("REPRESENTACIONCOMPLETA.html");
                    return res;
                }
                else 
                {
                    var res = new List<string>();
                    res.Add("");
                    return res;
                }
                


            }
            // Each helper returns an empty list unless esRollo matches its kind, so at most one of
            // the two contributes names.
            List<string> retTodo = getRepImpresaRollo(tipoCfe, idEmpresa, esRollo, esCobranza, ret);
            List<string> retRep = getRepImpresaRepresentacion(tipoCfe, idEmpresa, esRollo, esCobranza, ret);
            retTodo.AddRange(retRep);

            if (retTodo.Count==0)
            {
                retTodo.Add("REPRESENTACIONCOMPLETA.html");
            }
            return retTodo;
        }

        /// <summary>
        /// The company's roll layouts for the CFE: the roll counterpart of getRepImpresaRepresentacion.
        /// </summary>
        private static List<string> getRepImpresaRollo(CfeTypes tipoCfe, int idEmpresa, bool esRollo, bool esCobranza, string ret)
        {
            if (!esRollo) return new List<string>();
            // Roll candidates are names ending with Constants.TAMANIO_ROLLO; the empty filter
            // accepts every untagged one, while a collection voucher keeps only [COBRANZA]-tagged
            // ones.
            string[] retRollo = ret.Split(',').Where(x => x.EndsWith(Constants.TAMANIO_ROLLO)).ToArray();
            return getRepresentacionValor(esCobranza ? "[COBRANZA]" : "", retRollo);
        }

        /// <summary>
        /// Todas normales de CFE
        /// </summary>
        private static List<string> getRepImpresaRepresentacion(CfeTypes tipoCfe, int idEmpresa, bool esRollo, bool esCobranza, string ret)
        {
            if (esRollo) return new List<string>();
            const string repRollo = "REPRESENTACIONCOMPLETA.html";
            // Full-page candidates must contain both REPRESENTACIONCOMPLETA_ and .html.
            string[] retCompleto = ret.Split(',').Where(x => x.Contains("REPRESENTACIONCOMPLETA_") && x.Contains(".html")).ToArray();
            // Maps the CFE type to the substring its layouts must contain. Each credit or debit
            // note uses its base type's substring, EFactura and eTicket collection vouchers use
            // the [COBRANZA] filter instead, and any other type returns null.
            switch (tipoCfe)
            {
                case BelreVex.Cfe.Common.CfeTypes.EFactura:
                    if (esCobranza)
                    {
                        return getRepresentacionValor("[COBRANZA]", retCompleto);
                    }
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeINVOICEEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.eTicket:
                    if (esCobranza)
                    {
                        return getRepresentacionValor("[COBRANZA]", retCompleto);
                    }
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeTICKET", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.ERemito:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeREMITO", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.EResguardo:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeRESGUARDO", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.EFacturaExp:
                    // The bare REPRESENTACIONCOMPLETA filter is contained in every full-page
                    // candidate, so this type and its notes list all untagged layouts.
                    return getRepresentacionValor("REPRESENTACIONCOMPLETA", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.ERemitoExp:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeREMITOEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.ETicketCtaAjena:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETACREEXPORT", retCompleto);   
                case BelreVex.Cfe.Common.CfeTypes.EFacturaCtaAjena:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETADEB", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.EBoletaEntrada:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETADEBEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaCreditoEFactura:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeINVOICEEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaDebitoEFactura:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeINVOICEEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaCreditoETicket:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeTICKET", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaDebitoETicket:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETAeTICKET", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaCreditoEFacturaExp:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETA", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaDebitoEFacturaExp:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETA", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaCreditoETicketCtaAjena:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETACREEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaDebitoETicketCtaAjena:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETACREEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaCreditoEFacturaCtaAjena:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETADEB", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaDebitoEFacturaCtaAjena:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETADEB", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaCreditoEBoletaEntrada:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETADEBEXPORT", retCompleto);
                case BelreVex.Cfe.Common.CfeTypes.NotaDebitoEBoletaEntrada:
                    return getRepresentacionValor("REPRESENTACIONCOMPLETADEBEXPORT", retCompleto);
            }


            return null;
        }

        /// <summary>
        /// Filters ret by the substring tipoCfe and turns each match into a layout name. The name
        /// is the segment between the first and second '_' with its extension removed, or
        /// REPRESENTACIONCOMPLETA.html when there is no '_'.
        /// </summary>
        private static List<string> getRepresentacionValor(string tipoCfe, string[] ret)
        {
            string rep = "";
            string[] test = null;
            bool esCobranza = false;
            List<string> retLista = new List<string>();
            // A [COBRANZA] marker in the filter is stripped and switches on collection mode; the
            // remaining text, possibly empty, is the substring to match, and an empty one matches
            // every name.
            if (tipoCfe.Contains("[COBRANZA]"))
            {
                tipoCfe = tipoCfe.Replace("[COBRANZA]", "");
                esCobranza = true;
            }
            foreach (var item in ret)
            {
                string valor = item;
                if (item.Contains(tipoCfe))
                {
                    // Collection mode keeps only [COBRANZA]-tagged names and strips the tag before
                    // parsing, while normal mode skips tagged names. E.g. with filter
                    // "[COBRANZA]", "REPRESENTACIONCOMPLETA_Recibo[COBRANZA].html" becomes
                    // "Recibo".
                    if (esCobranza)
                    {
                        if (item.Contains("[COBRANZA]"))
                            valor = item.Replace("[COBRANZA]", "");
                        else
                            continue;
                    }
                    else if (item.Contains("[COBRANZA]"))
                    {
                        continue;
                    }
                    test = valor.Split('_');
                    if (test.Length > 1)
                    {
                        rep = test[1];
                        // GetExtension takes only the last dot onward, so "a.b.html" becomes
                        // "a.b", and a segment with no dot stays whole.
                        string ext = System.IO.Path.GetExtension(rep);
                        rep = rep.Substring(0, rep.Length - ext.Length);
                    }
                    else rep = "REPRESENTACIONCOMPLETA.html";
                    retLista.Add(rep);
                }
            }
            return retLista;
        }


        #endregion


    }
}
