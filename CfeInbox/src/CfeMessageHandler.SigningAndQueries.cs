/*
 * Handles requests for signing and sending a CFE and for several status queries, and turns each
 * result into a reply string built from ResourceStrings templates. Every request handler follows
 * the same path: ResolvePosCfe picks the PosCfe emitter for the request XML, the handler locks
 * that emitter, reads its arguments as element text, calls one PosCfe method and formats the
 * answer. Missing or unparsable arguments and caught exceptions become a BuildResultMessage(false,
 * ...) reply rather than an exception. Signing also queues printing on the thread pool and waits a
 * bounded time for it. FormatCfeStatus is shared by the signing handler and both status queries.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.ServiceProcess;
using Trx.Utilities;
using Trx.Logging;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Xml;
using Newtonsoft.Json;
using System.IO.Compression;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Entities;
using Cylarix.LibUcfe.Service;
using Cylarix.Ucfe.Inbox;
using BelreVex.Cfe.Common;

namespace CfeInbox
{
    internal partial class CfeMessageHandler
    {
        #region [ Private ]

        /// <summary>
        /// Callers pass a command constant as adenda (Const_Vacio or a query tag), so it prefixes
        /// the reply rather than carrying the printed addendum. A null status gives an error reply;
        /// otherwise fields are appended in a fixed order and the Protocol_Xml piece always closes
        /// the text.
        /// </summary>
        private string FormatCfeStatus(EstadoCfe estadoCfe, string adenda)
        {
            Logger.Debug(ResourceStrings.LogEvent_InterpretarEstadoCfe);

            if (estadoCfe == null)
                return BuildResultMessage(false, adenda, ResourceStrings.Error_EmisorNoIniciado);

            StringBuilder buffer = new StringBuilder();

            buffer.Append(string.Format(ResourceStrings.Protocol_Guid, adenda, estadoCfe.Guid, estadoCfe.Error));

            if (estadoCfe.Error && !string.IsNullOrEmpty(estadoCfe.Mensaje))
                buffer.Append(string.Format(ResourceStrings.Protocol_MensajeError, estadoCfe.Mensaje));

            // An error status stops after the guid, error flag and message, so QR data, CAE data
            // and signing date are never reported for a failed CFE.
            if (estadoCfe.Error)
            {
                buffer.Append(string.Format(ResourceStrings.Protocol_Xml, adenda));

                return buffer.ToString();
            }

            if (!string.IsNullOrEmpty(estadoCfe.DatosQr))
                buffer.Append(string.Format(ResourceStrings.Protocol_DatosQr, estadoCfe.DatosQr));

            if (!string.IsNullOrEmpty(estadoCfe.CodigoSeguridad))
                buffer.Append(string.Format(ResourceStrings.Protocol_CodigoSeguridad, estadoCfe.CodigoSeguridad));

            // The pending-to-send flag is the only field always written as its own item, using the
            // lowercase true/false constants instead of the bool's own text.
            buffer.Append(string.Format(ResourceStrings.Protocol_PendienteDeEnvio, estadoCfe.PendienteDeEnvio ? ResourceStrings.Const_LcTrue : ResourceStrings.Const_LcFalse));

            if (!string.IsNullOrEmpty(estadoCfe.CodigoRespuesta))
                buffer.Append(string.Format(ResourceStrings.Protocol_CodigoRespuesta, estadoCfe.CodigoRespuesta));

            if (!string.IsNullOrEmpty(estadoCfe.Mensaje))
                buffer.Append(string.Format(ResourceStrings.Protocol_Mensaje, estadoCfe.Mensaje));

            if (estadoCfe.SerieNumeroCfe != null)
            {
                buffer.Append(string.Format(ResourceStrings.Protocol_TipoCfe, (int)estadoCfe.SerieNumeroCfe.TipoCfe));

                if (!string.IsNullOrEmpty(estadoCfe.SerieNumeroCfe.Serie))
                    buffer.Append(string.Format(ResourceStrings.Protocol_Serie, estadoCfe.SerieNumeroCfe.Serie));

                // A number of zero is treated as absent and left out, while the type is always
                // written as its integer value.
                if (estadoCfe.SerieNumeroCfe.Numero != 0)
                    buffer.Append(string.Format(ResourceStrings.Protocol_Numero, (int)estadoCfe.SerieNumeroCfe.Numero));
            }

            if (estadoCfe.DatosCae != null)
            {
                if (!string.IsNullOrEmpty(estadoCfe.DatosCae.Autorizacion))
                    buffer.Append(string.Format(ResourceStrings.Protocol_Autorizacion, estadoCfe.DatosCae.Autorizacion));

                buffer.Append(string.Format(ResourceStrings.Protocol_Desde, estadoCfe.DatosCae.NumeroDesde));
                buffer.Append(string.Format(ResourceStrings.Protocol_Hasta, estadoCfe.DatosCae.NumeroHasta));
                // The expiry date is passed as separate year, month and day values so the template
                // alone decides the date layout.
                buffer.Append(string.Format(ResourceStrings.Protocol_Vencimiento, estadoCfe.DatosCae.Vencimiento.Year, estadoCfe.DatosCae.Vencimiento.Month, estadoCfe.DatosCae.Vencimiento.Day));
                
                if (estadoCfe.DatosCae.CaeEspecial)
                {
                    // When the CAE is special but has no type, 1 is reported; for example, a null
                    // TipoCaeEspecial is written as 1.
                    buffer.Append(string.Format(ResourceStrings.Protocol_TipoCaeEspecial, estadoCfe.DatosCae.TipoCaeEspecial??1));
                    buffer.Append(string.Format(ResourceStrings.Protocol_CausalCaeEsp, estadoCfe.DatosCae.CausalCaeEsp));
                }
            }

            if (!string.IsNullOrEmpty(estadoCfe.FechaFirma))
                buffer.Append(string.Format(ResourceStrings.Protocol_FechaFirma, estadoCfe.FechaFirma));

            buffer.Append(string.Format(ResourceStrings.Protocol_Xml, adenda));

            return buffer.ToString();
        }

        /// <summary>
        /// Needs the Data and NumeroCaja elements; Adenda and Modalidad are optional. Returns the
        /// ResolvePosCfe message when no emitter is found, otherwise a formatted CFE status or an
        /// error reply.
        /// </summary>
        private string SignAndSendCfe(XmlDocument cfe)
        {
            Logger.Debug(ResourceStrings.LogEvent_InternarFirmarYEnviarXmlCfe);

            PosCfe emisorCFE;

            // A null result from ResolvePosCfe means the emitter was resolved without a message,
            // so a success reply is prepared. It is returned only if the emitter turns out to be
            // null.
            string result = ResolvePosCfe(cfe, ResourceStrings.Const_Vacio, out emisorCFE);
            if (result == null)
                result = BuildResultMessage(true, ResourceStrings.Const_Vacio);

            if (emisorCFE == null)
                return result;

            try
            {
                // Locking the emitter keeps concurrent requests for the same emitter from calling
                // it at the same time; the lock is still held while the printing wait below runs.
                lock (emisorCFE)
                {
                    string data = GetXmlElementText(cfe, ResourceStrings.Argument_Data);
                    if (string.IsNullOrEmpty(data))
                        return BuildResultMessage(false, ResourceStrings.Const_Vacio, ResourceStrings.Error_FaltaArgumentos_Data);

                    string numeroCaja = GetXmlElementText(cfe, ResourceStrings.Argument_NumeroCaja);
                    if (string.IsNullOrEmpty(numeroCaja))
                        return BuildResultMessage(false, ResourceStrings.Const_Vacio, ResourceStrings.Error_FaltaArgumentos_NumeroCaja);

                    // A missing addendum becomes an empty string so the signing call and the
                    // printing step never receive null.
                    string adenda = GetXmlElementText(cfe, ResourceStrings.Argument_Adenda) ?? string.Empty;

                    string modalidad = GetXmlElementText(cfe, ResourceStrings.Argument_Modalidad);
                    // An empty modality is turned into null before it reaches the signing call.
                    if (string.IsNullOrEmpty(modalidad))
                        modalidad = null;

                    EstadoCfe estado = emisorCFE.FirmarYEnviarXmlCfeConAdenda(data, numeroCaja, adenda, modalidad);
                    // A timeout only logs a warning: the signing status is still returned, and the
                    // printing work keeps running on its pool thread.
                    if (!RunPrintingWithTimeout(estado, adenda, emisorCFE))
                        Logger.Warn(ResourceStrings.Warning_ThreadPoolBusy);

                    // The addendum read above goes to printing only; the reply is formatted with
                    // the empty constant.
                    return FormatCfeStatus(estado, ResourceStrings.Const_Vacio);
                }
            }
            catch (Exception e)
            {
                Logger.Error(ResourceStrings.LogEvent_Trace, e);
                return BuildResultMessage(false, ResourceStrings.Const_Vacio, ResourceStrings.Error_FirmarYEnviarXmlCfe);
            }
        }

        /// <summary>
        /// Returns true if PrintCallback signals the shared event within PrintingTimeout and false
        /// otherwise. The caller therefore blocks for at most that timeout, even when the pool has
        /// no free thread to start the work.
        /// </summary>
        private bool RunPrintingWithTimeout(EstadoCfe estado, string adenda, PosCfe emisor)
        {
            PrintingParameters parametros = new PrintingParameters(){ Adenda = adenda, EstadoCfe = estado, PosCfe = emisor};

            ThreadPool.QueueUserWorkItem(PrintCallback, parametros);

            return parametros.ManualResetEvent.WaitOne(AppConfig.Settings.PrintingTimeout);
        }

        private void PrintCallback(object stuff)
        {
            // With a missing or wrong-type argument the event is never set, so the waiting caller
            // runs until its timeout.
            PrintingParameters parametros = stuff as PrintingParameters;
            if (parametros == null)
                return;

            SaveCfeFile(parametros.EstadoCfe, parametros.Adenda, parametros.PosCfe);
            
            // SaveCfeFile catches its own exceptions, so this signal is reached even when printing
            // fails.
            parametros.ManualResetEvent.Set();
        }

        /// <summary>
        /// Prints only when the status is non-null, its response code equals the OK code or the
        /// fiscal-reserved code, and the printer parameters are non-empty. Any other status is
        /// skipped silently.
        /// </summary>
        private void SaveCfeFile(EstadoCfe estado, string adenda, PosCfe emisor)
        {
            try
            {
                // Built inside the try so a failure while building printer parameters is logged
                // like a printing failure instead of escaping to the pool thread.
                string ambiente = BuildPrinterParameters(emisor);

                if (estado != null && (estado.CodigoRespuesta == ResourceStrings.ResultCode_OK || estado.CodigoRespuesta == ResourceStrings.ResultCode_FiscalReserved) && !string.IsNullOrEmpty(ambiente))
                {
                    Logger.Debug(ResourceStrings.LogEvent_DespacharCFE);

                    // Uses UTC time for the measurement, so the logged elapsed milliseconds are
                    // not affected by local clock changes.
                    DateTime hora = DateTime.UtcNow;

                    PrintRepresentation(estado.Xml, estado.CodigoSeguridad, adenda, emisor, ambiente);

                    Logger.Debug(String.Format(ResourceStrings.LogEvent_DespacharCFE_ResultadoTemplate, (DateTime.UtcNow - hora).TotalMilliseconds));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ResourceStrings.Error_TraceStr, ex);
            }
        }

        /// <summary>
        /// Reads the type argument, asks the emitter for the next series and number for that type,
        /// and formats them with the SiguienteFolioCfeAEmplear template.
        /// </summary>
        private string GetNextCfeFolio(XmlDocument cfe)
        {
            Logger.Debug(ResourceStrings.LogEvent_InternarObtenerSiguienteFolioCfeAEmplear);

            PosCfe emisorCFE;

            string result = ResolvePosCfe(cfe, ResourceStrings.Const_SiguienteFolioCfe, out emisorCFE);
            if (result == null)
                result = BuildResultMessage(true, ResourceStrings.Const_SiguienteFolioCfe);

            if (emisorCFE == null)
                return result;

            try
            {
                lock (emisorCFE)
                {
                    string serieNumeroCfe_TipoCfe = GetXmlElementText(cfe, ResourceStrings.Argument_SerieNumeroCfe_TipoCfe);
                    if (string.IsNullOrEmpty(serieNumeroCfe_TipoCfe))
                        return BuildResultMessage(false, ResourceStrings.Const_SiguienteFolioCfe, ResourceStrings.Error_FaltaArgumentos_SerieNumeroCfe_TipoCfe);

                    int tipoCFE;
                    // The text must parse as an Int32, and the parsed value is cast to TipoCfe
                    // without further checks; for example, "5" becomes (TipoCfe)5.
                    if (!Int32.TryParse(serieNumeroCfe_TipoCfe, out tipoCFE))
                        return BuildResultMessage(false, ResourceStrings.Const_SiguienteFolioCfe, ResourceStrings.Error_SerieNumeroCfe_TipoCfeInvalido);
                    
                    SerieNumeroCfe numero = emisorCFE.SiguienteFolioCfeAEmplear((TipoCfe)tipoCFE);
                    // A null folio from the emitter is reported as an error reply rather than
                    // formatted.
                    if (numero == null)
                        return BuildResultMessage(false, ResourceStrings.Const_SiguienteFolioCfe, ResourceStrings.Error_SiguienteFolioCfeAEmplear);

                    return string.Format(ResourceStrings.SiguienteFolioCfeAEmplearTemplate, ResourceStrings.Const_SiguienteFolioCfe, (int)numero.TipoCfe, numero.Serie, numero.Numero);
                }
            }
            catch (Exception e)
            {
                Logger.Error(ResourceStrings.LogEvent_TraceSiguienteFolioCfeAEmplear, e);
                return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_SiguienteFolioCfeAEmplearExcepcion);
            }
        }

        /// <summary>
        /// Takes no arguments beyond those ResolvePosCfe reads and reports the emitter's connected
        /// flag and whether a certificate key is required.
        /// </summary>
        private string GetConnectionStatus(XmlDocument cfe)
        {
            Logger.Debug(ResourceStrings.LogEvent_InternarObtenerEstadoConexion);

            PosCfe emisorCFE;

            string result = ResolvePosCfe(cfe, ResourceStrings.Const_EstadoConexion, out emisorCFE);
            if (result == null)
                result = BuildResultMessage(true, ResourceStrings.Const_EstadoConexion);

            if (emisorCFE == null)
                return result;

            try
            {
                lock (emisorCFE)
                {
                    EstadoConexionServidorUcfe estado = emisorCFE.ObtenerEstadoConexion();
                    // A null connection state becomes an error reply instead of a formatted
                    // status.
                    if (estado == null)
                        return BuildResultMessage(false, ResourceStrings.Const_EstadoConexion, ResourceStrings.Error_ConsultarEstadoConexion);

                    return string.Format(ResourceStrings.ObtenerEstadoConexionTemplate, ResourceStrings.Const_EstadoConexion, estado.Conectado, estado.RequiereClaveCertificado);
                }
            }
            catch (Exception e)
            {
                Logger.Error(ResourceStrings.LogEvent_TraceObtenerEstadoConexion, e);
                return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_ConsultarCfe);
            }
        }

        /// <summary>
        /// Looks a CFE up by the text of the Data element, passed unchanged to the string overload
        /// of ConsultarEstadoCfe.
        /// </summary>
        private string GetCfeStatusByUid(XmlDocument cfe)
        {
            Logger.Debug(ResourceStrings.LogEvent_InternarConsultarCfe);

            PosCfe emisorCFE;

            string result = ResolvePosCfe(cfe, ResourceStrings.Const_ConsultarEstadoCfe, out emisorCFE);
            if (result == null)
                result = BuildResultMessage(true, ResourceStrings.Const_ConsultarEstadoCfe);

            if (emisorCFE == null)
                return result;

            try
            {
                lock (emisorCFE)
                {
                    string data = GetXmlElementText(cfe, ResourceStrings.Argument_Data);
                    if (string.IsNullOrEmpty(data))
                        return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfe, ResourceStrings.Error_FaltaArgumentos_Data);

                    EstadoCfe estado = emisorCFE.ConsultarEstadoCfe(data);

                    return FormatCfeStatus(estado, ResourceStrings.Const_ConsultarEstadoCfe);
                }
            }
            catch (Exception e)
            {
                Logger.Error(ResourceStrings.LogEvent_TraceConsultarCfe, e);
                return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfe, ResourceStrings.Error_ConsultarCfe);
            }
        }

        /// <summary>
        /// Looks a CFE up by type, series and number, each read from its own element and checked in
        /// that order; the first missing or invalid one decides the error reply.
        /// </summary>
        private string GetCfeStatus(XmlDocument cfe)
        {
            Logger.Debug(ResourceStrings.LogEvent_InternarConsultarCfeDesdeSerieNumero);

            PosCfe emisorCFE;

            string result = ResolvePosCfe(cfe, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, out emisorCFE);
            if (result == null)
                result = BuildResultMessage(true, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero);

            if (emisorCFE == null)
                return result;

            try
            {
                lock (emisorCFE)
                {
                    string serieNumeroCfeTipoCfe = GetXmlElementText(cfe, ResourceStrings.Argument_SerieNumeroCfe_TipoCfe);
                    if (string.IsNullOrEmpty(serieNumeroCfeTipoCfe))
                        return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_FaltaArgumentos_SerieNumeroCfe_TipoCfe);

                    int tipoCfe;
                    if (!Int32.TryParse(serieNumeroCfeTipoCfe, out tipoCfe))
                        return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_SerieNumeroCfe_TipoCfeInvalido);

                    string serieNumeroCfeSerie = GetXmlElementText(cfe, ResourceStrings.Argument_SerieNumeroCfe_Serie);
                    if (string.IsNullOrEmpty(serieNumeroCfeSerie))
                        return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_FaltaArgumentos_SerieNumeroCfe_Serie);

                    string serieNumeroCfeNumero = GetXmlElementText(cfe, ResourceStrings.Argument_SerieNumeroCfe_Numero);
                    if (string.IsNullOrEmpty(serieNumeroCfeNumero))
                        return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_FaltaArgumentos_SerieNumeroCfe_Numero);

                    int numero;
                    // The number must fit in an Int32, so text such as "12a" or a value above
                    // Int32.MaxValue is rejected here.
                    if (!Int32.TryParse(serieNumeroCfeNumero, out numero))
                        return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_SerieNro_NroComprobanteInvalido);

                    // For example, type "5", series "A" and number "42" give TipoCfe (TipoCfe)5,
                    // Serie "A" and Numero 42, with the series kept as the raw element text.
                    SerieNumeroCfe serieNumeroCfe = new SerieNumeroCfe(){TipoCfe = (TipoCfe)tipoCfe, Serie = serieNumeroCfeSerie, Numero = numero};

                    EstadoCfe estado = emisorCFE.ConsultarEstadoCfe(serieNumeroCfe);

                    return FormatCfeStatus(estado, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero);
                }
            }
            catch (Exception e)
            {
                Logger.Error(ResourceStrings.LogEvent_TraceConsultarCfe, e);
                return BuildResultMessage(false, ResourceStrings.Const_ConsultarEstadoCfeSerieNumero, ResourceStrings.Error_ConsultarCfe);
            }
        }

        #endregion
    }
}
