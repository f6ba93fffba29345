using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core.Services;
using Trx.Exceptions;
using Trx.Messaging.Iso8583;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// The request handlers and helpers of the POS/ERP processor that its dispatch and its CFE
    /// reception call and no other piece holds, written like their siblings: the till, branch and
    /// company come from fields 41/42, the CFE from fields 2-5, the answer goes in field 39 (code)
    /// and 63 (text) with the request's response message type.
    /// </summary>
    public partial class PosErpProcessor
    {
        #region Consultas

        /// <summary>
        /// The issued CFE the request names: by type (3), series (4) and number (5), else by
        /// UUID (2); the issuer must own it.
        /// </summary>
        private CfeEmitido ObtenerCfeSolicitado(Iso8583Message message, Empresa empresa, bool conXml)
        {
            if (message.Fields.Contains(4) != message.Fields.Contains(5))
                throw new CfeMessageException("BadMessage", "La serie (Campo 04) y el numero (Campo 05) del CFE van juntos.");
            if (message.Fields.Contains(5))
            {
                int tipo, numero;
                if (!message.Fields.Contains(3) || !int.TryParse(message.Fields[3].ToString(), out tipo) || !Enum.IsDefined(typeof(CfeTypes), tipo))
                    throw new CfeMessageException("BadMessage", "El tipo de CFE (Campo 03) recibido no es valido.");
                if (!int.TryParse(message.Fields[5].ToString(), out numero))
                    throw new CfeMessageException("BadMessage", "El numero del CFE (Campo 05) no es valido.");
                return CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)tipo, message.Fields[4].ToString(), numero, false, conXml, false);
            }
            if (!message.Fields.Contains(2))
                throw new CfeMessageException("BadMessage", "El mensaje no incluye el identificador del CFE (Campo 02).");
            return CfeEmitido.GetByEmpresaAndUuid(empresa.Id, message.Fields[2].ToString(), false, conXml, false);
        }

        private Empresa ResolverEmisor(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);
            return empresa;
        }

        private static Iso8583Message NoEncontrado(Iso8583Message message, int tipoRespuesta)
        {
            message.Fields.Add(39, "90");
            message.Fields.Add(63, "El CFE solicitado no se encuentra almacenado.");
            message.MessageTypeIdentifier = tipoRespuesta;
            return message;
        }

        /// <summary>
        /// The data of an issued CFE: identity, signature date, security code, totals and, with
        /// field 60 present, its XML.
        /// </summary>
        private Iso8583Message ProcessCfeDataQuery(Iso8583Message message)
        {
            var empresa = ResolverEmisor(message);
            var cfe = ObtenerCfeSolicitado(message, empresa, true);
            if (cfe == null)
                return NoEncontrado(message, 371);
            FillIso8583Fields(message, cfe);
            if (message.Fields.Contains(60) && !string.IsNullOrEmpty(cfe.Xml))
                message.Fields.Add(60, cfe.Xml);
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = 371;
            return message;
        }

        /// <summary>
        /// The state of an issued CFE at DGI and at its receiver: response code and the state of
        /// the envelope it travelled in.
        /// </summary>
        private Iso8583Message ProcessCfeStatusQuery(Iso8583Message message)
        {
            var empresa = ResolverEmisor(message);
            var cfe = ObtenerCfeSolicitado(message, empresa, false);
            if (cfe == null)
                return NoEncontrado(message, 371);
            message.Fields.Add(4, cfe.Serie.Trim());
            message.Fields.Add(5, cfe.Numero.ToString(CultureInfo.InvariantCulture));
            message.Fields.Add(3, ((int)cfe.TipoCfe).ToString());
            message.Fields.Add(39, cfe.RechazadoPorDgi == true ? "05" : cfe.ObservadoPorDgi == true ? "11" : "00");
            if (cfe.RechazadoPorDgi == true || cfe.ObservadoPorDgi == true)
            {
                cfe.LoadMotivoRechazoObsCfeEmitido();
                CompleteRejectionReasonFields(message, cfe);
            }
            AddSobreStatusField(message, cfe);
            message.MessageTypeIdentifier = 371;
            return message;
        }

        /// <summary>
        /// Looks an issued CFE up and answers whether it exists, with its identity.
        /// </summary>
        private Iso8583Message ProcessCfeLookup(Iso8583Message message)
        {
            var empresa = ResolverEmisor(message);
            var cfe = ObtenerCfeSolicitado(message, empresa, false);
            if (cfe == null)
                return NoEncontrado(message, 351);
            message.Fields.Add(2, cfe.Uuid);
            message.Fields.Add(3, ((int)cfe.TipoCfe).ToString());
            message.Fields.Add(4, cfe.Serie.Trim());
            message.Fields.Add(5, cfe.Numero.ToString(CultureInfo.InvariantCulture));
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = 351;
            return message;
        }

        /// <summary>
        /// Follow-up of an issued CFE: its data plus the envelope state and publication URL.
        /// </summary>
        private Iso8583Message ProcessCfeFollowUp(Iso8583Message message)
        {
            var empresa = ResolverEmisor(message);
            var cfe = ObtenerCfeSolicitado(message, empresa, false);
            if (cfe == null)
                return NoEncontrado(message, 681);
            FillIso8583Fields(message, cfe);
            AddSobreStatusField(message, cfe);
            AddPublicationUrlField(message, cfe);
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = 681;
            return message;
        }

        /// <summary>
        /// The printed representation of an issued CFE (its XML in field 60) for the till to
        /// print.
        /// </summary>
        private Iso8583Message ProcessDocumentRequest(Iso8583Message message)
        {
            var empresa = ResolverEmisor(message);
            var cfe = ObtenerCfeSolicitado(message, empresa, true);
            if (cfe == null || string.IsNullOrEmpty(cfe.Xml))
                return NoEncontrado(message, 501);
            message.Fields.Add(60, cfe.Xml);
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = 501;
            return message;
        }

        /// <summary>
        /// The daily totals the till reports for a date (field 13, yyyyMMdd, default today):
        /// the count of its issued CFE still to be sent to DGI.
        /// </summary>
        private Iso8583Message ProcessCfeReport(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);
            DateTime fecha = DateTime.Today;
            if (message.Fields.Contains(13) && !DateTime.TryParseExact(message.Fields[13].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
                throw new CfeMessageException("BadMessage", "La fecha (Campo 13) no es valida.");
            using (var td = GetOrCreateDalServices().GetTransactionDescriptor(false))
            {
                int pendientes = GetOrCreateDalServices().GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(td, null, caja.Id, fecha);
                message.Fields.Add(60, pendientes.ToString(CultureInfo.InvariantCulture));
            }
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = 391;
            return message;
        }

        /// <summary>
        /// The count of the company's ERP notifications of each state for the date in field 13
        /// (default today), as "state=count" pairs separated by ';' in field 60.
        /// </summary>
        private Iso8583Message ProcessNotificationRequest(Iso8583Message message)
        {
            var empresa = ResolverEmisor(message);
            DateTime fecha = DateTime.Today;
            if (message.Fields.Contains(13) && !DateTime.TryParseExact(message.Fields[13].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
                throw new CfeMessageException("BadMessage", "La fecha (Campo 13) no es valida.");
            using (var td = GetOrCreateDalServices().GetTransactionDescriptor(false))
            {
                var cantidades = GetOrCreateDalServices().ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(td, empresa.Id, fecha);
                message.Fields.Add(60, string.Join(";", cantidades.Select(c => c.Estado + "=" + c.Cantidad)));
            }
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = 651;
            return message;
        }

        /// <summary>
        /// A service request is acknowledged (00) once the till, branch and company are enabled
        /// and field 60 carries the request.
        /// </summary>
        private Iso8583Message ProcessServiceRequest(Iso8583Message message)
        {
            ResolverEmisor(message);
            if (!message.Fields.Contains(60))
                throw new CfeMessageException("BadMessage", "El mensaje no incluye la solicitud (Campo 60).");
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = 311;
            return message;
        }

        #endregion

        #region Recepcion de CFE

        /// <summary>
        /// A CFE sent with the request for an answer: processed like any CFE (signed, stored,
        /// enveloped) and answered with its data.
        /// </summary>
        private Iso8583Message ProcessCfeResponseMessage(Iso8583Message message, string source)
        {
            var respuesta = ProcessCfeMessage(message, source);
            if (respuesta != null && respuesta.Fields.Contains(39) && respuesta.Fields[39].ToString() == "00")
            {
                var empresa = ResolverEmisor(respuesta);
                var cfe = ObtenerCfeSolicitado(respuesta, empresa, false);
                if (cfe != null)
                    FillIso8583Fields(respuesta, cfe);
            }
            return respuesta;
        }

        /// <summary>
        /// The 310/340 request: a CFE the till asks UCFE to issue (sign and number) for it, handled
        /// like a sent CFE.
        /// </summary>
        private Iso8583Message ProcessCfeRequest(Iso8583Message message, string source)
        {
            return ProcessCfeResponseMessage(message, source);
        }

        /// <summary>
        /// The CFE object of the XML the till sent.
        /// </summary>
        private static CFE GetCfeObject(string xml, XmlSerializer serializer)
        {
            using (var reader = new StringReader(xml))
                return (CFE)serializer.Deserialize(reader);
        }

        /// <summary>
        /// Whether the CFE carries retentions or perceptions in its totals.
        /// </summary>
        internal static bool HasPerceptionRetention(CFE cfe)
        {
            if (cfe == null)
                return false;
            TotalesRetencPercep[] retenciones = null;
            if (cfe.Item is CFEDefTypeEFact)
                retenciones = ((CFEDefTypeEFact)cfe.Item).Encabezado?.Totales?.RetencPercep;
            else if (cfe.Item is CFEDefTypeETck)
                retenciones = ((CFEDefTypeETck)cfe.Item).Encabezado?.Totales?.RetencPercep;
            else if (cfe.Item is CFEDefTypeEResg)
                return true;
            return retenciones != null && retenciones.Length > 0;
        }

        /// <summary>
        /// Whether the CFE goes to DGI in an envelope of its own now: every type but the
        /// e-Tickets and e-Boletas does, and those only over the amount in UI that the parameters
        /// set for the date, or when they carry retentions or perceptions.
        /// </summary>
        private bool ShouldReportToDgi(CfeEmitido cfe, Empresa empresa, CFE cfeObject)
        {
            if (!XmlUtils.EsETicket(cfe.TipoCfe) && !cfe.TipoCfe.EsEBoleta())
                return true;
            if (HasPerceptionRetention(cfeObject))
                return true;
            var fecha = cfe.FechaComprobante;
            var tope = ParametrosManager.GetInstance().GetParametros().GetMontoEnUiParaEnviarDgi(fecha);
            return cfe.MontoEnUi.HasValue && cfe.MontoEnUi.Value > tope;
        }

        /// <summary>
        /// Registers the reception of the CFE with the company's ERP notifications: one queued
        /// notification per received CFE, which the notifier task delivers.
        /// </summary>
        private void ExecuteReceivedCfeNotificationStoredProcedures(Empresa empresa, Sucursal sucursal, Caja caja, CfeEmitido cfe, CFE cfeObject, string xml, CfeTypes tipoCfe, string uuid, string serie, string numero, bool esEmision)
        {
            if (cfe == null || string.IsNullOrEmpty(empresa.ErpTupleSpaceName))
                return;
            int numeroCfe;
            using (var td = GetOrCreateDalServices().GetTransactionDescriptor(true))
            {
                GetOrCreateDalServices().InsertNotificacion(td, new Notificacion
                {
                    IdEmpresa = empresa.Id,
                    Estado = EstadoNotificacion.EnCola,
                    TipoNotificacion = TipoNotificacion.AvisoCfeRecibido,
                    IdRegistro = cfe.Id,
                    TipoCfe = tipoCfe,
                    SerieCfe = serie,
                    NumeroCfe = int.TryParse(numero, out numeroCfe) ? numeroCfe : (int?)null,
                    Comentarios = "Caja " + caja.CodigoTerminal + (sucursal != null ? " de la sucursal " + sucursal.Id : string.Empty) + ", UUID " + uuid
                });
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Envelopes the CFE for DGI and saves the envelope queued for sending (the DGI sender
        /// task sends it); true when it was saved, false when the CFE is not to go to DGI.
        /// </summary>
        private bool GenerateEnvelopedAndSave(EnvelopingParameters parameters, int timeoutMs)
        {
            if (!parameters.DebeEnviarseADgi)
                return false;
            var sobre = new SobreEmitido
            {
                EsEnvioADgi = true,
                IdEmpresa = parameters.Empresa.Id,
                RutReceptor = parameters.DgiRutReceptor,
                RucEmisor = parameters.RucEmisor,
                CantidadComprobantes = 1,
                FechaHoraSobre = DateTime.Now,
                Estado = EstadoSobreEmitido.EnEsperaDeEnvio,
                ModoDeEnvio = "WebService"
            };
            sobre.Xml = XmlServices.EnvelopeCfeDgi(sobre, new[] { parameters.CfeDocument }, parameters.Certificate);
            using (var td = GetOrCreateDalServices().GetTransactionDescriptor(true))
            {
                GetOrCreateDalServices().InsertSobreEmitido(td, sobre, new long[0]);
                td.Transaction.Commit();
            }
            parameters.SobreDgi = sobre;
            parameters.ManualResetEvent.Set();
            return true;
        }

        /// <summary>
        /// The answer fields of a CFE that went to DGI in its own envelope: its identity, data
        /// and envelope state.
        /// </summary>
        private void SetTransactionFieldsForEnveloped(Iso8583Message message, CfeEmitido cfe)
        {
            FillIso8583Fields(message, cfe);
            AddSobreStatusField(message, cfe);
        }

        /// <summary>
        /// The reasons DGI or the receiver gave for rejecting or observing the CFE, one per line
        /// in field 63.
        /// </summary>
        private static void CompleteRejectionReasonFields(Iso8583Message message, CfeEmitido cfe)
        {
            var motivos = cfe.MotivosRechazo;
            if (motivos == null || motivos.Count == 0)
                return;
            var texto = string.Join("\n", motivos.Select(m => m.Motivo + " " + m.Glosa + (string.IsNullOrEmpty(m.Detalle) ? string.Empty : ": " + m.Detalle)));
            if (message.Fields.Contains(63))
                message.Fields.Remove(63);
            message.Fields.Add(63, texto);
        }

        #endregion
    }

    /// <summary>
    /// CFE type rules of the processor.
    /// </summary>
    internal static class CfeTypesProcesador
    {
        /// <summary>
        /// A contingency CFE (CFC): one issued on paper while the system was down and later
        /// entered.
        /// </summary>
        internal static bool IsCfc(this CfeTypes tipo)
        {
            return tipo.ToString().IndexOf("Contingencia", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
