/*
 * Backs the emitted-CFE web API. It works out whether a CFE may use the standard print layouts,
 * given the custom layouts that the printing service reports for its company. It also exposes
 * session-based actions that accept a CFE rejected by DGI, run a QR query, re-envelope a CFE
 * rejected by its receptor, tag or untag CFEs, and list the company's tags. Each action reads the
 * Usuario from the session, logs the attempt, loads the CFE and calls Autorizador.autorizarEmpresa
 * on its company before calling the CfeEmitido or EtiquetaCfeEmitido operation.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    using RenlaNor.Client.Common;

    public partial class CFEEmitidosController : ApiController
    {
        /// <summary>
        /// Sets RepImpresaEstandar (shared by the A4 and letter sizes) and RepImpresaEstandarRollo
        /// (roll size) on the view model. Both start true, and each response entry can only clear
        /// them, because every update is an AND with the current value. So once any entry matches,
        /// the flag stays false whatever entries follow.
        /// </summary>
        private void setPropiedadesEmpresa(CfeEmitidoVM cfe)
        {
            var empresa = Empresa.Get(cfe.IdEmpresa);
            // The client is built for the CFE's company id, and the custom layouts are looked up
            // by that company's RUT.
            var printingServiceClient = new PrintingServiceClient(cfe.IdEmpresa);
            var respuesta = printingServiceClient.RepresentacionesPersonalizadas(empresa.Rut);
            cfe.RepImpresaEstandar = true;
            cfe.RepImpresaEstandarRollo = true;
            // True only when Cobranza holds true; null and false both give false, the same as
            // cfe.Cobranza == true.
            var limitePeriodo = !cfe.Cobranza.HasValue || cfe.Cobranza == false ? false : true;

            // A null or empty response leaves both flags true, so the standard layouts are
            // offered.
            if (!string.IsNullOrEmpty(respuesta))
            {
                // Entries are matched with Contains rather than equality, so each entry only has
                // to include the type constant and the size constant somewhere in its text.
                string[] vectorRespuesta = respuesta.Split(',');
                foreach (string r in vectorRespuesta)
                {
                    // The switch is re-evaluated for every entry; CFE types not listed here never
                    // change the flags.
                    switch (cfe.TipoCfe)
                    {
                        case CfeTypes.EFactura:
                        case CfeTypes.NotaCreditoEFactura:
                        case CfeTypes.NotaDebitoEFactura:
                            // Clears the A4 flag in either of two cases. The first is an entry for
                            // the plain e-Factura layout, excluding entries holding the
                            // third-party-sale constant, on a CFE without cobranza. The second is
                            // an entry for the cobranza layout on a CFE with cobranza. Example: an
                            // entry holding REP_EFACTURA and TAMANIO_A4 with Cobranza null gives
                            // limitePeriodo false, the first clause holds, and the flag becomes
                            // false; with Cobranza true only REP_EFACTURA_COBRANZA could clear it.
                            cfe.RepImpresaEstandar =
                               cfe.RepImpresaEstandar && !((r.Contains(Constants.REP_EFACTURA) &&
                                                            !r.Contains(Constants.REP_EFACTURA_VENTA_CUENTA_AJENA) && !limitePeriodo &&
                                                            r.Contains(Constants.TAMANIO_A4)) ||
                                                           (r.Contains(Constants.REP_EFACTURA_COBRANZA) && limitePeriodo &&
                                                            r.Contains(Constants.TAMANIO_A4)));
                            // Same two-case rule as the A4 check, tested against the roll size
                            // marker.
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && !((r.Contains(Constants.REP_EFACTURA) &&
                                                                  !r.Contains(Constants.REP_EFACTURA_VENTA_CUENTA_AJENA) && !limitePeriodo &&
                                                                  r.Contains(Constants.TAMANIO_ROLLO)) ||
                                                                 (r.Contains(Constants.REP_EFACTURA_COBRANZA) && limitePeriodo &&
                                                                  r.Contains(Constants.TAMANIO_ROLLO)));

                            // Letter-size layouts clear the same flag as A4, so either a custom A4
                            // or a custom letter layout turns off RepImpresaEstandar. Here
                            // cobranza is told apart by REP_COBRANZA_CARTA appearing together with
                            // REP_EFACTURA_CARTA.
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && !((r.Contains(Constants.REP_EFACTURA_CARTA) &&
                                                             !r.Contains(Constants.REP_COBRANZA_CARTA) && !limitePeriodo &&
                                                             r.Contains(Constants.TAMANIO_CARTA)) ||
                                                            (r.Contains(Constants.REP_EFACTURA_CARTA) &&
                                                             r.Contains(Constants.REP_COBRANZA_CARTA) && limitePeriodo &&
                                                             r.Contains(Constants.TAMANIO_CARTA)));
                            break;
                        // The ticket family repeats the e-Factura logic with the ticket constants:
                        // a plain layout when there is no cobranza, a cobranza layout when there
                        // is, each for A4, roll and letter.
                        case CfeTypes.ETicket:
                        case CfeTypes.NotaCreditoETicket:
                        case CfeTypes.NotaDebitoETicket:
                            cfe.RepImpresaEstandar =
                              cfe.RepImpresaEstandar && !((r.Contains(Constants.REP_ETICKET) &&
                                                           !r.Contains(Constants.REP_ETICKET_VENTA_CUENTA_AJENA) && !limitePeriodo &&
                                                           r.Contains(Constants.TAMANIO_A4)) ||
                                                          (r.Contains(Constants.REP_ETICKET_COBRANZA) && limitePeriodo &&
                                                           r.Contains(Constants.TAMANIO_A4)));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && !((r.Contains(Constants.REP_ETICKET) &&
                                                                  !r.Contains(Constants.REP_ETICKET_VENTA_CUENTA_AJENA) && !limitePeriodo &&
                                                                  r.Contains(Constants.TAMANIO_ROLLO)) ||
                                                                 (r.Contains(Constants.REP_ETICKET_COBRANZA) && limitePeriodo &&
                                                                  r.Contains(Constants.TAMANIO_ROLLO)));

                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && !((r.Contains(Constants.REP_ETICKET_CARTA) &&
                                                             !r.Contains(Constants.REP_COBRANZA_CARTA) && !limitePeriodo &&
                                                             r.Contains(Constants.TAMANIO_CARTA)) ||
                                                            (r.Contains(Constants.REP_ETICKET_CARTA) &&
                                                             r.Contains(Constants.REP_COBRANZA_CARTA) && limitePeriodo &&
                                                             r.Contains(Constants.TAMANIO_CARTA)));
                            break;
                        // From here on each type uses the simpler form !type || !size, which is
                        // NOT (type AND size): an entry clears a flag only when it holds both
                        // constants, and Cobranza plays no part.
                        case CfeTypes.ERemito:
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EREMITO) ||
                                !r.Contains(Constants.TAMANIO_A4));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && (!r.Contains(Constants.REP_EREMITO) ||
                                !r.Contains(Constants.TAMANIO_ROLLO));
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EREMITO_CARTA) ||
                                !r.Contains(Constants.TAMANIO_CARTA));
                            break;
                        case CfeTypes.EResguardo:
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_ERESGUARDO) ||
                                !r.Contains(Constants.TAMANIO_A4));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && (!r.Contains(Constants.REP_ERESGUARDO) ||
                                !r.Contains(Constants.TAMANIO_ROLLO));
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_ERESGUARDO_CARTA) ||
                                !r.Contains(Constants.TAMANIO_CARTA));
                            break;
                        // The export credit and debit notes share the export invoice constants, so
                        // one custom export layout affects all three types.
                        case CfeTypes.EFacturaExp:
                        case CfeTypes.NotaCreditoEFacturaExp:
                        case CfeTypes.NotaDebitoEFacturaExp:
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EFACTURA_EXPORTACION) ||
                                !r.Contains(Constants.TAMANIO_A4));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && (!r.Contains(Constants.REP_EFACTURA_EXPORTACION) ||
                                !r.Contains(Constants.TAMANIO_ROLLO));
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EFACTURA_EXPORTACION_CARTA) ||
                                !r.Contains(Constants.TAMANIO_CARTA));
                            break;
                        case CfeTypes.ERemitoExp:
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EREMITO_EXPORTACION) ||
                                !r.Contains(Constants.TAMANIO_A4));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && (!r.Contains(Constants.REP_EREMITO_EXPORTACION) ||
                                !r.Contains(Constants.TAMANIO_ROLLO));
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EREMITO_EXPORTACION_CARTA) ||
                                !r.Contains(Constants.TAMANIO_CARTA));
                            break;
                        // The third-party-sale ticket types test the same VENTA_CUENTA_AJENA
                        // constant that the plain ticket branch excludes, so that constant counts
                        // here and not as a plain ticket layout.
                        case CfeTypes.ETicketCtaAjena:
                        case CfeTypes.NotaCreditoETicketCtaAjena:
                        case CfeTypes.NotaDebitoETicketCtaAjena:
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_ETICKET_VENTA_CUENTA_AJENA) ||
                                !r.Contains(Constants.TAMANIO_A4));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && (!r.Contains(Constants.REP_ETICKET_VENTA_CUENTA_AJENA) ||
                                !r.Contains(Constants.TAMANIO_ROLLO));
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_ETICKET_VENTA_CUENTA_AJENA_CARTA) ||
                                !r.Contains(Constants.TAMANIO_CARTA));
                            break;
                        case CfeTypes.EFacturaCtaAjena:
                        case CfeTypes.NotaCreditoEFacturaCtaAjena:
                        case CfeTypes.NotaDebitoEFacturaCtaAjena:
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EFACTURA_VENTA_CUENTA_AJENA) ||
                                !r.Contains(Constants.TAMANIO_A4));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && (!r.Contains(Constants.REP_EFACTURA_VENTA_CUENTA_AJENA) ||
                                !r.Contains(Constants.TAMANIO_ROLLO));
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EFACTURA_VENTA_CUENTA_AJENA_CARTA) ||
                                !r.Contains(Constants.TAMANIO_CARTA));
                            break;
                        // The boleta credit and debit notes follow their base type's constants, as
                        // the other grouped cases do.
                        case CfeTypes.EBoletaEntrada:
                        case CfeTypes.NotaCreditoEBoletaEntrada:
                        case CfeTypes.NotaDebitoEBoletaEntrada:
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EBOLETA) ||
                                !r.Contains(Constants.TAMANIO_A4));
                            cfe.RepImpresaEstandarRollo =
                                cfe.RepImpresaEstandarRollo && (!r.Contains(Constants.REP_EBOLETA) ||
                                !r.Contains(Constants.TAMANIO_ROLLO));
                            cfe.RepImpresaEstandar =
                                cfe.RepImpresaEstandar && (!r.Contains(Constants.REP_EBOLETA_CARTA) ||
                                !r.Contains(Constants.TAMANIO_CARTA));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Marks a CFE rejected by DGI as accepted, with the given reason. The session must hold a
        /// Usuario, since its Login is read for the log. The CFE is loaded only to find its company
        /// for the authorization check, and authorization runs before AceptarCfeEmitidoDgi. The
        /// result is reloaded through GetCfeEmitido so the caller sees the state after the change.
        /// </summary>
        [AuthorizeApi(feature = Features.CFE_EMITIDOS_ACEPTAR_EN_DGI)]
        [HttpGet, ValidateJsonAntiForgeryToken]
        public CfeEmitidoVM ChangeStateCfeEmitido(int idCfeEmitido, String motivo)
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO];
            Logger.Instance.Log(LogType.Info, String.Format("Usuario intentando aceptar CFE en estado rechazado en DGI. Id CFE = '{0}' Usuario: '{1}', Motivo: '{2}'", idCfeEmitido, usuario.Login, motivo));
            var cfeEmitido = CfeEmitido.Get(idCfeEmitido, false, false, false, false);
            Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);
            CfeEmitido.AceptarCfeEmitidoDgi(idCfeEmitido, motivo);
            return GetCfeEmitido(idCfeEmitido);
        }

        /// <summary>
        /// Runs the QR query for a CFE and pairs the CFE with the query result in a
        /// ResultadoConsultaQrVm. An unknown id returns null: the authorization check is skipped
        /// and no query is made.
        /// </summary>
        [AuthorizeApi(feature = Features.CFE_EMITIDOS_ACEPTAR_EN_DGI)]
        [HttpGet, ValidateJsonAntiForgeryToken]
        public SobreEmitidoController.ResultadoConsultaQrVm EjecutarConsulta(int idCfe)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO];
            Logger.Instance.Log(LogType.Info, String.Format("Usuario intentando ejecutar la consulta del CFE. Id CFE = '{0}' Usuario: '{1}'", idCfe, usuario.Login));
            CfeEmitido cfeEmitido = CfeEmitido.Get(idCfe, false, false, false, false);
            if (cfeEmitido != null)
            {
                Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);
            }

            // EjecutarConsultaQr is only reached when the CFE exists and its company passed
            // authorization just above.
            return cfeEmitido == null
                ? null
                : new SobreEmitidoController.ResultadoConsultaQrVm(cfeEmitido, cfeEmitido.EjecutarConsultaQr());
        }

        /// <summary>
        /// Calls ReensobrarCfeRechazadoPorReceptor for a CFE rejected by its receptor.
        /// Authorization of the CFE's company comes first, and the view model returned by
        /// GetCfeEmitido is read after the call.
        /// </summary>
        [AuthorizeApi(feature = Features.CFE_EMITIDOS_ACEPTAR_EN_DGI)]
        [HttpGet, ValidateJsonAntiForgeryToken]
        public CfeEmitidoVM ReenviarCfeEmitidoReceptor(int idCfeEmitido)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO];
            Logger.Instance.Log(LogType.Info,
                String.Format(
                    "Usuario intentando aceptar CFE en estado rechazado por receptor. Id CFE = '{0}' Usuario: '{1}'",
                    idCfeEmitido, usuario.Login));

            var cfeEmitido = CfeEmitido.Get(idCfeEmitido, false, false, false, false);
            Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);
            CfeEmitido.ReensobrarCfeRechazadoPorReceptor(idCfeEmitido);
            return GetCfeEmitido(idCfeEmitido);
        }

        /// <summary>
        /// Adds or removes one tag on several CFEs in one request. idCfes is split on '|' and empty
        /// segments are dropped, so "12|15|" gives ids 12 and 15 and an empty string gives no ids.
        /// A segment that is not a number makes long.Parse throw before any authorization or change
        /// happens.
        /// </summary>
        [AuthorizeApi(feature = Features.CFE_EMITIDOS_ETIQUETAR)]
        [HttpGet, ValidateJsonAntiForgeryToken]
        public void EtiquetarCfe(string etiqueta, string idCfes, bool etiquetar)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO];
            Logger.Instance.Log(LogType.Info, String.Format("Se agrega la etiqueta a CFEs seleccionado. Ids CFE = '{0}' Label='{1}', Etiquetar?='{2}', Usuario: '{3}'", idCfes, etiqueta, etiquetar, usuario.Login));
            string[] cfesSeleccionados = idCfes.Split('|');
            List<long> idCfesSeleccionados = cfesSeleccionados.Where(e => !string.IsNullOrEmpty(e)).Select(c => long.Parse(c)).ToList();
            // Every id that resolves to a CFE has its company authorized before the tag is
            // touched. Ids that do not resolve skip the check but still go to the assign or remove
            // call.
            foreach (long idCfe in idCfesSeleccionados)
            {
                var cfeEmitido = CfeEmitido.Get(idCfe, false, false, false, false);
                if (cfeEmitido != null)
                {
                    Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);
                }
            }
            // The tag id is the text after the first character of etiqueta, so "x7" gives 7. The
            // tag's own company is authorized too, so both the CFEs and the tag have been checked
            // before anything changes.
            Autorizador.autorizarEmpresa(EtiquetaCfeEmitido.Get(int.Parse(etiqueta.Substring(1))).IdEmpresa);
            // etiquetar picks assign or remove; both calls receive the same parsed tag id and id
            // list.
            if (etiquetar)
            {
                EtiquetaCfeEmitido.AsignarEtiquetaACfesEmitidos(int.Parse(etiqueta.Substring(1)), idCfesSeleccionados);
            }
            else
            {
                EtiquetaCfeEmitido.RemoverEtiquetaDeCfesEmitidos(int.Parse(etiqueta.Substring(1)), idCfesSeleccionados);
            }
        }

        /// <summary>
        /// Returns the first page of tags for the company stored in the session, not one chosen by
        /// the caller. tam is the page size passed to GetWithFilterFirst, which also reports the
        /// full count through total.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.CFE_EMITIDOS_VER)]
        public ListaVM<EtiquetaCfeEmitido> GetEtiquetasCFEEmitidosInicial(int tam)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Constants.USUARIO];
            Logger.Instance.Log(LogType.Info, String.Format("Cargar página de etiquetas en Emitidos. Empresa: '{0}', Usuario solicitante: '{1}'", usuario.NombreFantasiaEmpresa, usuario.Login));
            EtiquetaCfeEmitidoFilter etiquetaCfeEmitidoFilter = new EtiquetaCfeEmitidoFilter();
            // Unboxing cast: the session must hold an int under ID_EMPRESA, or this line throws.
            int idEmpresa = (int)HttpContext.Current.Session[Constants.ID_EMPRESA];
            etiquetaCfeEmitidoFilter.IdEmpresa = idEmpresa;
            int total;
            // A null result becomes an empty list, so the client always gets a rows array
            // alongside total.
            return new ListaVM<EtiquetaCfeEmitido>
            {
                rows = EtiquetaCfeEmitido.GetWithFilterFirst(etiquetaCfeEmitidoFilter, tam, out total) ?? new List<EtiquetaCfeEmitido>(),
                total = total
            };
        }
    }
}
