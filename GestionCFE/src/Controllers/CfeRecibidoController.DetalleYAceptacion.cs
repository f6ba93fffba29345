/*
 * Serves the Web API actions for received CFEs: the full detail of one document, looked up by id
 * or by emitter data, its raw XML or adenda, the documents of a received envelope (first page with
 * a total, later pages without one), batch commercial acceptance or rejection, and a private
 * listing filtered by state. Every action reads the logged-in user from the session for its log
 * line. The public actions also check the owning company with Autorizador.autorizarEmpresa before
 * they return data or act. The detail actions build a CfeRecibidoVM from the entity plus its tags,
 * its bitacora, the envelope date and the days left to accept.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using Cylarix.GestionUcfe.Logging;
using System.Xml;
using System.Web.Hosting;
using BelreVex.Cfe.Common;
using RenlaNor.Client.Common;
using BelreVex.Cfe.Common.Acciones;
using System.Net.Http.Headers;
using static Cylarix.Ucfe.Inbox.Txt2Xml;

namespace GestionCFE.Controllers
{
    [Utils.SessionExpireFilter]
    [Utils.ExceptionHandling]
    public partial class CfeRecibidoController : ApiController
    {
        /// <summary>
        /// Full detail of one received CFE by internal id, including printing options and related
        /// account movements; any exception inside the try, whether from loading, authorization or
        /// the printing service, is logged and answered with 404.
        /// </summary>
        [HttpGet]
        [AuthorizeApi(features = new BelreVex.Cfe.Common.Features[] { Features.ConsultasDESOEmitidos, Features.ConsultasDESOExternos, Features.ConsultasEntrantes, Features.ConsultasRecibidos, Features.Etiquetar, Features.Estandar, Features.Express })]
        [ValidateJsonAntiForgeryToken]
        public CfeRecibidoVM GetCfeRecibido(int id)
        {
            // Read before the try, so a failure while getting the user or logging here is not
            // turned into the 404 below.
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se obtiene UN CFE Recibido con identificador {0} para el usuario {1}", id, u.Login));
            BelreVex.Cfe.Common.Entities.CfeRecibido cfe = new BelreVex.Cfe.Common.Entities.CfeRecibido();
            try
            {
                // Authorization can only run after the load, because the owning company comes from
                // the loaded record; if autorizarEmpresa throws, the catch returns 404 and the
                // caller gets no data.
                cfe = BelreVex.Cfe.Common.Entities.CfeRecibido.Get((long)id, true, true, true);
                Autorizador.autorizarEmpresa(cfe.IdEmpresa);
                // Etiquetas holds only tag ids; when it is null, etq_all stays null and the view
                // model gets null, while an empty id list yields an empty etq_all.
                cfe.Etiquetas = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.ObtenerIdsEtiquetaDeCfeRecibido(cfe.Id);
                List<BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido> etq_all = null;
                if (cfe.Etiquetas != null)
                {
                    etq_all = new List<BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido>();
                    // Each tag id is resolved with its own Get call, so a CFE with N tags costs N
                    // lookups; list order follows the id order.
                    cfe.Etiquetas.ForEach(delegate(int id_etiqueta){
                        BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido etq = new BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido();
                        etq = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.Get(id_etiqueta);
                        etq_all.Add(etq);
                
                    });
                }
                CfeRecibidoVM cfe_r = new CfeRecibidoVM(cfe,etq_all, true);
                cfe_r.Bitacora = BitacoraCfeRecibido.GetByIdCfeRecibido(id);
                // The acceptance window is counted from the envelope's creation time, not the
                // CFE's own date; if FechaHoraAlta is null, .Value below throws and the request
                // ends as 404.
                cfe_r.FechaSobre = SobreRecibido.Get(cfe_r.IdSobreRecibido, false).FechaHoraAlta;
                // TimeSpan.Days counts whole days only, so an envelope received 5 days and 3 hours
                // ago gives 20 - 5 = 15; after 20 days the value turns negative because nothing
                // clamps it.
                cfe_r.DiasAceptacion = 20 - DateTime.Now.Subtract(cfe_r.FechaSobre.Value).Days;
                #region chequeo de representaciones personalizadas
                PrintingServiceClient ws = new PrintingServiceClient(cfe_r.IdEmpresa);
                // The reply is read as a comma-separated pair of flags for the emitter's RUT: the
                // first is the standard layout, the second the roll layout.
                string respuesta = ws.TieneRepresentacionPersonalizada(cfe_r.RucEmisor);
                // Only an exact "S" counts as true, so "S,N" gives standard true and roll false; a
                // reply without a comma makes index 1 throw, and the request becomes 404.
                cfe_r.RepImpresaEstandar = (respuesta.Split(',')[0] == "S" ? true : false);
                cfe_r.RepImpresaEstandarRollo = (respuesta.Split(',')[1] == "S" ? true : false);
                #endregion
                #region cargar movimientos relacionados
                // Always assigned to the view model, so clients get an empty list rather than null
                // when the CFE has no related movements.
                var movsRelacionados = new List<MovimientoCuentaProveedor>();
                MovimientoCuentaProveedor movimiento = new MovimientoCuentaProveedor();
                // TieneMovsRelacionados is nullable; null and false both skip the movement lookup.
                if (cfe.TieneMovsRelacionados != null && cfe.TieneMovsRelacionados == true)
                {
                    // Each tuple pairs an account movement with its per-document lines; movimiento
                    // below is the same object as Item1, so the amounts set next change the loaded
                    // movement itself.
                    List<Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>> movimientos = MovimientoCuentaProveedor.GetMovimientosRelacionados(TipoReferencia.CfeRecibido, cfe.Id);
                    foreach (var mov in movimientos)
                    {
                        movimiento = mov.Item1;
                        if (mov.Item2 != null)
                        {
                            // MontoHaber takes the amount of the first line that references a cash
                            // payment, or 0 if there is none; when Item2 is null, MontoHaber keeps
                            // its loaded value, while MontoDebe is zeroed in every case.
                            MovimientoPorComprobanteProv mov_comprobante_efectivo = mov.Item2.Find(m => m.TipoReferenciado == TipoReferencia.PagoContado);
                            movimiento.MontoHaber = mov_comprobante_efectivo != null ? mov_comprobante_efectivo.Monto : 0;
                        }
                        movimiento.MontoDebe = 0;
                        movsRelacionados.Add(movimiento);
                    }

                    // References to other CFEs come back as movements and are added only when no
                    // movement already in the list has the same description.
                    List<MovimientoCuentaProveedor> referencias = ReferenciaCfe.GetReferenciasComoMovimientosRelacionadosProv(cfe.IdEmpresa, cfe.Id, TipoReferencia.CfeRecibido);
                    if (referencias != null && referencias.Count > 0)
                    {
                        foreach (var referencia in referencias)
                        {
                            // The optional prefix "Tipo movimiento: ... . " is dropped and group 1
                            // keeps the rest; e.g. "Tipo movimiento: Pago. Factura
                            // <strong>A-12</strong>" becomes "Factura "A-12"" once the two Replace
                            // calls below swap the tags for quotes.
                            Regex regex = new Regex(@"^(?:Tipo movimiento: .*\.\s)?(.*$)");
                            String descripcion = regex.Match(referencia.Descripcion).Groups[1].Value;
                            descripcion = descripcion.Replace("<strong>", "\"");
                            descripcion = descripcion.Replace("</strong>", "\"");
                            // The cleaned text is used only for this exact, case-sensitive
                            // comparison; a reference that is added keeps its original
                            // Descripcion.
                            if (movsRelacionados.Find(m => m.Descripcion.Equals(descripcion)) == null)
                            {
                                movsRelacionados.Add(referencia);
                            }
                        }
                    }
                }
                cfe_r.MovimientosRelacionados = movsRelacionados;
                #endregion
                return cfe_r;
            }
            catch (Exception ex)
            {
                String mensaje = "Hubo un error al obtener el CFE recibido";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                // Every failure cause maps to the same 404; the real exception is only in the log.
                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }
        }

        /// <summary>
        /// Looks a CFE up by its natural key (emitter RUT, CFE type, series, number) inside the
        /// session company. Unlike GetCfeRecibido it loads no printing options or movements, and on
        /// error it returns null instead of throwing.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        public CfeRecibidoVM GetCfeRecibidoRucEmisor(String rut, int typeCFE, String serie, int num)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se obtiene UN CFE Recibido con rut {0}, tipo {1}, serie {2}, num {3} para el usuario {4}", rut, typeCFE, serie, num, u.Login));
            BelreVex.Cfe.Common.Entities.CfeRecibido cfe = new BelreVex.Cfe.Common.Entities.CfeRecibido();
            try
            {
                // typeCFE is cast to CfeTypes without a range check, and the company comes from
                // the session, not from the caller; a missing session company throws here and ends
                // in the null return.
                cfe = BelreVex.Cfe.Common.Entities.CfeRecibido.Get((int)HttpContext.Current.Session[Utils.Constantes.SESSION_EMPRESA], rut, (BelreVex.Cfe.Common.CfeTypes)typeCFE, serie, num, false);
                Autorizador.autorizarEmpresa(cfe.IdEmpresa);
                cfe.Etiquetas = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.ObtenerIdsEtiquetaDeCfeRecibido(cfe.Id);
                List<BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido> etq_all = null;
                if (cfe.Etiquetas != null)
                {
                    etq_all = new List<BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido>();
                    cfe.Etiquetas.ForEach(delegate(int id_etiqueta)
                    {
                        BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido etq = new BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido();
                        etq = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.Get(id_etiqueta);
                        etq_all.Add(etq);

                    });
                }

                CfeRecibidoVM cfe_r = new CfeRecibidoVM(cfe, etq_all, true);
                // Uses the loaded entity's Id, since this action receives no id parameter.
                cfe_r.Bitacora = BitacoraCfeRecibido.GetByIdCfeRecibido(cfe.Id);
                cfe_r.FechaSobre = SobreRecibido.Get(cfe_r.IdSobreRecibido, false).FechaHoraAlta;
                // Same 20-day acceptance count as in GetCfeRecibido.
                cfe_r.DiasAceptacion = 20 - DateTime.Now.Subtract(cfe_r.FechaSobre.Value).Days;
                return cfe_r;
            }
            catch (Exception ex)
            {
                String mensaje = "Hubo un error al obtener el CFE recibido";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                return null;
            }

        }

        /// <summary>
        /// tipo 1 returns the signed XML and any other value returns the adenda; on any error the
        /// result is an empty string, which callers can't tell apart from an empty document.
        /// </summary>
        [AuthorizeApi(features = new BelreVex.Cfe.Common.Features[] { Features.ConsultasDESOEmitidos, Features.ConsultasDESOExternos, Features.ConsultasEntrantes, Features.Estandar })]
        [ValidateJsonAntiForgeryToken]
        public string GetXMLorAdenda(int id, int tipo)
        {
            String xml="";
            try
            {
                BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
                BelreVex.Cfe.Common.Entities.CfeRecibido cfe;
                if (tipo == 1)
                {
                    Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se obtiene el XML de un CFE Recibido con identificador {0} para el usuario {1}", id, u.Login));
                    // The load flags differ per branch, matching the field that is read at the
                    // end.
                    cfe = BelreVex.Cfe.Common.Entities.CfeRecibido.Get((long)id, false, true);
                }
                else 
                {
                    Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se obtiene la adenda de un CFE Recibido con identificador {0} para el usuario {1}", id, u.Login));
                    cfe = BelreVex.Cfe.Common.Entities.CfeRecibido.Get((long)id, true, false);
                }
                Autorizador.autorizarEmpresa(cfe.IdEmpresa);
                xml = (tipo == 1 ? cfe.Xml : cfe.Adenda);
            }
            catch (Exception ex)
            {
                String mensaje = "Hubo un error al obtener el xml o la adenda";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
            }
            return xml;
        }

        /// <summary>
        /// First page of an envelope's CFEs together with the total count; GetCfeRecibidosPorSobre
        /// serves later pages and does not fill total.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new BelreVex.Cfe.Common.Features[] { Features.ConsultasDESOEmitidos, Features.ConsultasDESOExternos })]
        public ListaVM<CfeRecibidoVM> GetCfeRecibidosPorSobreInicial(int tam, int idSobre, bool CargarMensajes = true)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se obtiene los CFE Recibidos que pertenecen al Sobre con identificador: {0} para el usuario {1}", idSobre, u.Login));
            // Checks the envelope's company before listing; no try here, so a failed lookup or
            // check propagates out of the action.
            Autorizador.autorizarEmpresa(BelreVex.Cfe.Common.Entities.SobreRecibido.Get(idSobre, false).IdEmpresa);

            int total;

            // tam is the page size; total receives the count of all CFEs in the envelope, not only
            // the returned rows.
            List<BelreVex.Cfe.Common.Entities.CfeRecibido> cfes = BelreVex.Cfe.Common.Entities.CfeRecibido.GetByIdSobreRecibidoFirst(idSobre, tam, out total);
            ListaVM<CfeRecibidoVM> ret = new ListaVM<CfeRecibidoVM>();
            ret.total = total;
            ret.rows = new List<CfeRecibidoVM>();
            if (cfes != null)
            {
                cfes.ForEach(delegate(BelreVex.Cfe.Common.Entities.CfeRecibido crebido)
                {
                    // Uses the constructor that takes CargarMensajes instead of a tag list, so
                    // rows carry no tag objects.
                    CfeRecibidoVM cfevm = new CfeRecibidoVM(crebido, CargarMensajes);
                    ret.rows.Add(cfevm);
                });
            }

            return ret;
        }



        /// <summary>
        /// Each entry must be "id/uuid", e.g. "1234/abc" gives Id 1234 and Uuid "abc". Parsing and
        /// authorization run outside the try, so a bad entry or a foreign company throws out of the
        /// action instead of returning false, and nothing is sent unless every entry passes.
        /// </summary>
        [AuthorizeApi(feature = Features.AceptarRechazar )]
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        public bool AceptarCFE(List<string> ids)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se envía aceptación comercial de: {0} para el usuario {1}", ids, u.Login));
            List<CfeRecibidoResumido> cfesRecibidos = new List<CfeRecibidoResumido>();
            foreach (String id in ids)
            {
                var split = id.Split('/');
                CfeRecibidoResumido cfeRecibidoId = new CfeRecibidoResumido();
                // int.Parse throws on a non-numeric id, an entry without '/' makes split[1] throw,
                // and any text after a second '/' is ignored.
                cfeRecibidoId.Id = int.Parse(split[0]);
                cfeRecibidoId.Uuid = split[1];
                // Each id costs one extra load only to learn its company for the authorization
                // check.
                Autorizador.autorizarEmpresa(BelreVex.Cfe.Common.Entities.CfeRecibido.Get((long)cfeRecibidoId.Id, false, false).IdEmpresa);
                cfesRecibidos.Add(cfeRecibidoId);
            };

            try
            {
                // true means only that the batch call did not throw; an empty ids list still
                // reaches this call and returns true.
                BelreVex.Cfe.Common.Entities.CfeRecibido.AceptarComercialmenteCfesRecibidos(cfesRecibidos);
                return true;
            }
            catch (Exception ex)
            {
                String mensaje = "Hubo un error al aceptar los CFE recibidos";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                return false;
            }
        }


        /// <summary>
        /// Same "id/uuid" format as AceptarCFE, but parsing and authorization sit inside the try,
        /// so a malformed entry, an unauthorized company or a null motivos list all end as false.
        /// </summary>
        [AuthorizeApi(feature = Features.AceptarRechazar )]
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        public bool rechazarCFE(RechazoCfe RechazoCfe)
        {
            try
            {
                BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se envía rechazo comercial de: {0} para el usuario {1}", RechazoCfe.values, u.Login));
                List<CfeRecibidoResumido> cfesRecibidos = new List<CfeRecibidoResumido>();
                foreach (String value in RechazoCfe.values)
                {
                    var split = value.Split('/');
                    CfeRecibidoResumido cfeRecibidoId = new CfeRecibidoResumido();
                    cfeRecibidoId.Id = int.Parse(split[0]);
                    cfeRecibidoId.Uuid = split[1];
                    Autorizador.autorizarEmpresa(BelreVex.Cfe.Common.Entities.CfeRecibido.Get((long)cfeRecibidoId.Id, false, false).IdEmpresa);
                    cfesRecibidos.Add(cfeRecibidoId);
                };

                List<MotivoGlosa> motivos = new List<MotivoGlosa>();
                // Each client-side reason is copied field by field into a MotivoGlosa; the whole
                // list is sent with every CFE in the batch.
                foreach (RechazoCfeRecibido m in RechazoCfe.motivos)
                {
                    MotivoGlosa mot = new MotivoGlosa()
                    {
                        Detalle = m.Detalle,
                        Glosa = m.Glosa,
                        Motivo = m.Motivo
                    };
                    motivos.Add(mot);
                }

                // Sent only after every entry has been parsed and authorized, so a failure earlier
                // in the loop sends no rejection at all.
                BelreVex.Cfe.Common.Entities.CfeRecibido.RechazarComercialmenteCfesRecibidos(cfesRecibidos, motivos);
                return true;
            }
            catch (Exception ex)
            {
                String mensaje = "Hubo un error al rechazar los CFE recibidos";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                return false;
            }
        }

        /// <summary>
        /// Later pages of an envelope's CFEs; total is never set here, so the client must keep the
        /// total from GetCfeRecibidosPorSobreInicial.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ConsultasDESOEmitidos )]
        public ListaVM<CfeRecibidoVM> GetCfeRecibidosPorSobre(int tam, int page, int idSobre, bool CargarMensajes = true)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se obtiene los CFE Recibidos que pertenecen al Sobre con identificador: {0}, pagina: {1} para el usuario {2}", idSobre, page, u.Login));
            // Same envelope-company check as the first-page action, also without a try.
            Autorizador.autorizarEmpresa(BelreVex.Cfe.Common.Entities.SobreRecibido.Get(idSobre, false).IdEmpresa);

            List<BelreVex.Cfe.Common.Entities.CfeRecibido> cfes = BelreVex.Cfe.Common.Entities.CfeRecibido.GetByIdSobreRecibidoPage(idSobre, tam, page);
            ListaVM<CfeRecibidoVM> ret = new ListaVM<CfeRecibidoVM>();
            ret.rows = new List<CfeRecibidoVM>();
            if (cfes != null)
            {
                cfes.ForEach(delegate(BelreVex.Cfe.Common.Entities.CfeRecibido crebido)
                {
                    CfeRecibidoVM cfevm = new CfeRecibidoVM(crebido, CargarMensajes);
                    ret.rows.Add(cfevm);
                });
            }

            return ret;
        }


        /// <summary>
        /// Lists the session company's CFEs with a filter that carries the two ERP states, an
        /// optional tag and an optional order; unlike the public actions it calls no authorization,
        /// relying on the company taken from the session.
        /// </summary>
        private ListaVM<CfeRecibidoVM> GetCfeRecibidosByEstado(int pagina, int? IdEtiqueta, int? order)
        {
            BelreVex.Cfe.Common.Entities.Usuario u = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, String.Format("Se obtienen los CFE Recibidos de la empresa {0} con etiqueta {1} para el usuario {2} ", u.NombreFantasiaEmpresa, IdEtiqueta,u.Login ));
            BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByEstado filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByEstado()
            {
                Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta,
                IdEmpresa = (int)HttpContext.Current.Session[Utils.Constantes.SESSION_EMPRESA],
                CargarEtiquetasCfe = true,
                IdEtiqueta = IdEtiqueta,

                Order = (CfeRecibidoOrder?)order
            };

            int total;
            List<BelreVex.Cfe.Common.Entities.CfeRecibido> cfes = BelreVex.Cfe.Common.Entities.CfeRecibido.GetWithFilterByEstadoFirst(filter, pagina, out total);

            ListaVM<CfeRecibidoVM> ret = new ListaVM<CfeRecibidoVM>();
            ret.rows = new List<CfeRecibidoVM>();
            if (cfes != null)
            {
                // The company's tags are loaded once and shared by all rows, instead of the per-id
                // lookups done in the detail actions.
                List<EtiquetaCfeRecibido> etqs = EtiquetaCfeRecibido.GetParaEmpresa((int)HttpContext.Current.Session[Utils.Constantes.SESSION_EMPRESA]);
                cfes.ForEach(delegate(BelreVex.Cfe.Common.Entities.CfeRecibido crebido)
                {
                    CfeRecibidoVM cfevm = new CfeRecibidoVM(crebido, etqs, true);
                    ret.rows.Add(cfevm);
                });
            }
            // total is set even when cfes is null, so the client can get a count with no rows.
            ret.total = total;
            return ret;

        }
    }
}
