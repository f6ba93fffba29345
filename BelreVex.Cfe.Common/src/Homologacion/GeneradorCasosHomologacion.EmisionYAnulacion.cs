using System;
using System.Text;
using Cylarix.LibUcfe.Xml;
using BelreVex.Cfe.Common.Entities;
using log4net;
using log4net.Config;
using Trx;
using Trx.Exceptions;
using Cylarix.LibUcfe;
using BelreVex.Cfe.Common.Inbox;
using System.Windows.Forms;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Genera y emite un único CFE según los parámetros indicados.
        /// </summary>
        /// <param name="nroCasoEsperado">Número del caso de homologación, que se utiliza para los mensajes de reporte de avance del proceso.</param>
        /// <param name="codigoDgiCfe">En número de TipoCfe.</param>
        /// <param name="fechaHoraEmision">Al campo FchEmis del CFE.</param>
        /// <param name="codTerminal">Campo CodTerminal del RequerimientoParaUcfe.</param>
        /// <param name="codComercio">Campo CodComercio del RequerimientoParaUcfe.</param>
        /// <param name="stringBuilderConsolaAvance">No debe ser nulo.</param>
        /// <param name="mostrarComprobanteCerrado">Si es true, se ignora complementarFiscalCifradoComoTest.</param>
        /// <param name="esEmisionCFEE">Se debe asegurar que el campo TmstFirma tiene la letra 'E' al principio, así como la fecha de emisión sea en fecha actual o algún día de semana siguiente.</param>
        private static bool EmitirCFE(
            string nroCasoEsperado, string codigoDgiCfe,
            CFE cfe, DateTime fechaHoraEmision, string codTerminal, string codComercio,
            StringBuilder stringBuilderConsolaAvance,  bool mostrarComprobanteCerrado, bool esEmisionCFEE,
            bool complementarFiscalCifradoComoTest = false
            )
        {
            // Contingency emission and showing the closed receipt cannot be combined. Asking for
            // both is a programming error, so it throws before any request is built.
            if (esEmisionCFEE & mostrarComprobanteCerrado) throw new BugException("Mutuamente excluyentes!!");

            // genero requerimiento
            RequerimientoParaUcfe r = new RequerimientoParaUcfe();
            r.TipoMensaje = esEmisionCFEE ? MensajeIda.MsjReqCfee : MensajeIda.MsjReqCfe;
            
                                               
            // Each call gets a fresh Uuid, so a retry is sent as a new request, not a resend.
            Guid g = Guid.NewGuid();
            r.Uuid = g.ToString();

            r.TipoCfe = codigoDgiCfe;
            r.IdReq = "0";
            // Time is packed as HHmmss with zero padding. For example, 9:05:07 becomes "090507".
            r.HoraReq = string.Format("{0:00}{1:00}{2:00}", fechaHoraEmision.Hour, fechaHoraEmision.Minute, fechaHoraEmision.Second);
            // Date is packed as yyyyMMdd. For example, 3 March 2024 becomes "20240303".
            r.FechaReq = string.Format("{0:0000}{1:00}{2:00}", fechaHoraEmision.Year, fechaHoraEmision.Month, fechaHoraEmision.Day);
            r.CodTerminal = codTerminal;
            r.CodComercio = codComercio;
#pragma warning disable CS0618 // Type or member is obsolete
            r.CfeXmlOTexto = cfe.ToXml();
#pragma warning restore CS0618 // Type or member is obsolete
            // Note the inversion: the test flag turns encryption of the fiscal complement off. By
            // default it is requested.
            r.CifrarComplementoFiscal = complementarFiscalCifradoComoTest ? RequerimientoParaUcfe.ssiNo : RequerimientoParaUcfe.ssiSi;
            // When false, RechCom is left at whatever default the request type has.
            if (mostrarComprobanteCerrado) r.RechCom = RequerimientoParaUcfe.ssiSi;

            // envío requerimiento
            RespuestaDeUcfe resp = Entities.ServiciosUcfe.SometerRequerimientoUcfe(30000, r);
            // The values below are logged as received, even on rejection, so the progress console
            // shows the full reply.
            stringBuilderConsolaAvance.AppendLine(string.Format("Caso {0} -> Código de respuesta de UCFE: [{1}]", nroCasoEsperado, resp.CodRta));
            // A null message is replaced with placeholder text so the log line never shows empty
            // brackets.
            stringBuilderConsolaAvance.AppendLine(string.Format("Mensaje de UCFE: [{0}]", resp.MensajeRta ?? "No se recibió ningún mensaje de UCFE."));
            stringBuilderConsolaAvance.AppendLine(string.Format("El CFE es: {0}-{1}", resp.Serie, resp.NumeroCfe));
            stringBuilderConsolaAvance.AppendLine(string.Format("Datos del CAE: {0}/{1} - {2} - {3}", resp.IdCae, resp.CaeNroDesde, resp.CaeNroHasta, resp.VencimientoCae)); // Visualización.

            // Success needs two things: a reply type matching the request kind (normal or
            // contingency), and a code of Aprobado10 or Aprobado20. Any other reply counts as
            // failure, even when series and number came back.
            return (((!esEmisionCFEE && resp.TipoMensaje == MensajeVuelta.MsjRtaReqCfe) ||
                    (esEmisionCFEE && resp.TipoMensaje == MensajeVuelta.MsjRtaReqCfee)) &&
                      !string.IsNullOrEmpty(resp.CodRta) &&
                      ((resp.CodRta == ResultadoUcfe.Aprobado10) || (resp.CodRta == ResultadoUcfe.Aprobado20)));
        }


        private static bool AnularCFE(string nroCasoEsperado, CfeEmitidoAnuladoResumido rin, StringBuilder stringBuilderConsolaAvance)
        {
            // Any exception is logged to the console and reported as false, so one failed case
            // does not stop the run.
            try
            {
                long idOutInboxAnulacion = CfeEmitido.AnularCfeEmitido(rin);
                // On success, the bracketed text is empty. Only a failure prints "Fallo
                // Anulación".
                stringBuilderConsolaAvance.AppendLine(string.Format("Caso {0} -> ¿El mensaje se mandó a UCFE? [{1}]", nroCasoEsperado, idOutInboxAnulacion == Entities.CfeEmitido.DB_ID_FAILED_VALUE ? "Fallo Anulación" : String.Empty));
                return (idOutInboxAnulacion != Entities.CfeEmitido.DB_ID_FAILED_VALUE);
            }
            catch (Exception ex)
            {
                stringBuilderConsolaAvance.AppendLine(string.Format("Caso: {0} -> Ocurrió un error al intentar anular el CFE: [{1}]", nroCasoEsperado, ex.Message));
            }

            return false;
        }
    }
}
