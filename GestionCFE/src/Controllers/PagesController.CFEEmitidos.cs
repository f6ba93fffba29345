/*
 * Prepares everything the partial view for browsing issued CFEs needs and then renders it,
 * optionally narrowed to one issued-CFE label. It reads the logged-in user and the active company
 * from the session, then stores settings in ViewBag. These cover the POS flags, the document types
 * to query, the company's labels, the user's visibility scope, the grid settings and the page
 * size. Any exception along the way is logged and turns into the error partial view instead of the
 * normal one.
 */
namespace GestionCFE.Controllers
{
    using GestionCFE.Utils;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    using Cylarix.GestionUcfe.Logging;

    public partial class PagesController : Controller
    {
        [ValidateAntiForgeryTokenAjaxToController, AuthorizeUser(feature = Features.CFEsEmitidos)]
        public ActionResult CFEEmitidos(int? idEtiqueta)
        {
            try
            {

                // If the session holds no user, the dereference of usuario.Login below throws and
                // the catch renders the error view.
                Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[ConstantesSession.USUARIO_UCFE];

                Logger.Instance.Log(LogType.Info, String.Format(Vocabulario.BUSQUEDA_CFES_X_ID_ETIQUETA, idEtiqueta, usuario.Login));

                ParametroNvDeUsuario parametroConsultasCFE = ParametroNvDeUsuario.Get(usuario.Login, ConstantesParametrosNvDeUsuario.CONSULTAS_CFE);

                int? empresa = (int?)Session[ConstantesSession.EMPRESA_ACTIVA];
                // PosEmpresaTipo is only set when a company is active, so the view must tolerate
                // it being absent.
                if (empresa.HasValue)
                {
                    Empresa empresaActiva = Empresa.Get(empresa.Value);
                    ViewBag.PosEmpresa = empresaActiva.HabilitarPos;
                    ViewBag.PosEmpresaAdmin = empresaActiva.HabilitarPosAdmin;
                    ViewBag.PosEmpresaTipo = empresaActiva.TipoPos;
                }
                else
                {
                    ViewBag.PosEmpresa = false;
                    ViewBag.PosEmpresaAdmin = false;
                }

                // Runs after the company flags so that a user without the POS feature loses POS
                // even when the company enables it.
                if (!GestionCFE.Utils.Autorizador.autorizarFeatureUsuario(Features.POS))
                {
                    ViewBag.PosEmpresa = false;
                }

                // Unboxing a missing session entry to bool throws, which also falls through to the
                // error view.
                ViewBag.FirmaXML = (bool)Session[HayFirma.ID_SESION];
                ViewBag.EsAdministrador = (bool)Session[ConstantesSession.ES_ADMINISTRADOR];

                ViewBag.Version = GestionCFE.Utils.Version.getVersion();

                List<string> TiposDocumento = new List<string>();

                // The document type list is resolved in priority order: the user's own parameter,
                // then the active company's parameter, then the fixed pair "101" and "111". A
                // stored value is split on '|', so "101|111|181" yields three entries.
                if (parametroConsultasCFE == null)
                {
                    ParametroNvDeEmpresa parametro = null;

                    if (empresa != null)
                    {
                        parametro = ParametroNvDeEmpresa.Get((int)empresa, ConstantesParametrosNvDeUsuario.CONSULTAS_CFE);

                        if (parametro != null)
                        {
                            string[] tiposDoc = parametro.Valor.Split('|');
                            foreach (var s in tiposDoc)
                            {
                                TiposDocumento.Add(s);
                            }
                        }
                        else
                        {
                            TiposDocumento.Add("101");
                            TiposDocumento.Add("111");
                        }
                    }
                    else
                    {
                        TiposDocumento.Add("101");
                        TiposDocumento.Add("111");
                    }

                }
                else
                {
                    string[]valoresTiposDoc = parametroConsultasCFE.Valor.Split('|');
                    foreach (string s in valoresTiposDoc)
                    {
                        TiposDocumento.Add(s);
                    }
                }

                ViewBag.TiposDocumento = TiposDocumento;

                if (empresa.HasValue)
                { 
                // A null result is passed to the view unchanged; otherwise labels are ordered
                // alphabetically by Nombre.
                List<EtiquetaCfeEmitido> lista = EtiquetaCfeEmitido.GetParaEmpresa(empresa.Value);
                    if (lista != null)
                        lista = lista.OrderBy(x =>x.Nombre).ToList();
                    ViewBag.EtiquetasCfeEmitidos = lista;
                }
                if (GestionCFE.Utils.Autorizador.autorizarFeatureUsuario(Features.Usa_Categorias))
                {
                    AlcanceVisionUsuario alcanceVision = usuario.ObtenerAlcanceVision();
                    ViewBag.AlcanceVisionEtiquetas = alcanceVision.AlcanceVisionEtiquetaCfeEmitidos();
                }

                // A label id also yields a display caption of the form "Nombre [Acronimo]", e.g.
                // "Ventas [VT]". Get's result is dereferenced directly, so an unknown id ends in
                // the catch.
                if (idEtiqueta != null)
                {
                    ViewBag.idEtiqueta = idEtiqueta;

                    EtiquetaCfeEmitido et = EtiquetaCfeEmitido.Get((int)idEtiqueta);
                    ViewBag.Etiqueta = string.Format("{0} [{1}]", et.Nombre, et.Acronimo);
                }


                //Responder Consultas
                ViewBag.responderHabilitado = (bool)Session[ConstantesSession.IS_TIMBRADO_TEST];
                ViewBag.UsuarioComun = (bool)Session[ConstantesSession.SOLO_USUARIO_COMUN];

                // The system-wide setting wins when present; otherwise the vocabulary default is
                // used.
                string parametroSistema = ParametroNvDeSistema.Get(ConstantesParametrosNvDeSistema.CONFIGURACION_CFE_EMITIDOS)?.Valor;
                ViewBag.ConfiguracionCfeEmitidos = parametroSistema != null ? parametroSistema : Vocabulario.CONFIGURACION_CFE_EMITIDOS_DEFECTO;

                int cantidadElementos = 0;

                ParametroNvDeUsuario ancho = ParametroNvDeUsuario.Get(usuario.Login, ConstantesParametrosNvDeUsuario.CANTIDAD_ELEMENTOS_MOSTRAR_PANTALLA_COMPROBANTES);

                // Zero is kept when the user has no saved page size; a non-numeric value makes
                // int.Parse throw into the catch.
                if (ancho != null && ancho.Valor != null)
                    cantidadElementos = int.Parse(ancho.Valor);
                ViewBag.cantidadElementos = cantidadElementos;

                return PartialView();
            }
            catch (Exception ex)
            {


                Logger.Instance.Log(LogType.Error, ex);
                // The error view is chosen by the name held in Vocabulario.MENSAJE_ERROR, after
                // the exception has been logged.
                return PartialView(Vocabulario.MENSAJE_ERROR);
            }
        }
    }
}
