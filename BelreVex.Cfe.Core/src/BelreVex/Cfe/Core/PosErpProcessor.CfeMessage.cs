/*
 * Handles an ISO 8583 request that carries a signed CFE XML. It checks the cash register, company,
 * header fields, XML schema (on a pooled worker thread), signing certificate and signature, then
 * stores the CFE and its related rows in one database transaction. A CFE already stored under the
 * same company, type, series and number is replayed as success when the uuid matches, rejected
 * when it differs, or versioned when DGI rejected or observed the earlier copy. After commit it
 * runs reports, payment notices, printing and email, and may send a DGI envelope. Failures throw
 * CfeMessageException; field 39 and the response message type report the outcome.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

using Reports;

using Trx.Exceptions;
using Trx.Logging;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.CustomThreadPool;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor {
        #region PosErp
        /// <summary>
        /// Returns the same message object it received, with field 39 added and the message type
        /// switched to a response type. canalDeEntrada is stored on the CFE before any stored
        /// procedure or insert sees it.
        /// </summary>
        private Iso8583Message ProcessCfeMessage(Iso8583Message message, string canalDeEntrada) {
            Sucursal suc;
            Empresa emp;

            // Field 41 and field 42 identify the cash register; the branch and company are filled
            // through the out parameters and are used for every later check and insert.
            Caja caja = ResolveCashRegister(message.Fields[41].ToString(),
                                            message.Fields[42].ToString(),
                                            out suc,
                                            out emp);

            ValidateEnabledHierarchy(caja, suc, emp);

            // The register must be allowed to send signed CFEs before any field of the message is
            // parsed.
            if (!caja.PuedeEnviarCfeFirmado)
                throw new CfeMessageException(CRET.ER19001, CRET.ER19001M);

            DateTime now = DateTime.Now;
            // A company whose production start date is still in the future is rejected. The same
            // `now` is later used to validate the certificate chain.
            if (emp.FechaSalidaProduccion > now)
                throw new CfeMessageException(CRET.ER19001, CRET.ER19001F);

            int tipoCfe;

            // Field 3 must parse as an integer that is a defined CfeTypes value. For example,
            // "101" passes only if 101 is a member of the enum, while "abc" or an undefined number
            // both give ER19000.
            if (!int.TryParse(message.Fields[3].ToString(), out tipoCfe) || !Enum.IsDefined(typeof(CfeTypes), tipoCfe))
                throw new CfeMessageException(CRET.ER19000, CRET.ER19000F);

            int serie;
            // Field 5 holds the document number. It is parsed here so the duplicate lookup and the
            // mail notifications can use it, and later it is compared with the number inside the
            // signed XML.
            if (!int.TryParse(message.Fields[5].ToString(), out serie))
                throw new CfeMessageException(CRET.ER19000, CRET.ER19000FF);

            // The start tick is kept so the total processing time can be logged at the end of the
            // method.
            int logTickCount = Environment.TickCount;
            LogUnit lu = new LogUnit("Transactionproc_NotifyCfeIssued");
            LogUtils.AddToLu(lu, "Entrando");

            string xml = message.Fields[60].ToString();
            // The same XmlDocument is handed to the schema worker, later passed to signature
            // verification, and finally placed in the DGI enveloping parameters. Preserving
            // whitespace keeps the signed content as received, because XML signature digests
            // depend on the exact text.
            XmlDocument document = new XmlDocument()
            {
                PreserveWhitespace = true
            };

            // The parameters object is shared with the worker thread: it carries the input reader
            // and document in, and the flags, exception and validation messages back out.
            XmlSchemaSetThreadPool.XmlSchemaSetParameters parameters = new XmlSchemaSetThreadPool.XmlSchemaSetParameters()
            {
                XmlDocument = document,
                XmlTextReader = new StringReader(xml),
                Logger = TrxService.Logger
            };

            // Schema validation runs on the dedicated pool, and this thread blocks until the
            // worker signals the event or the default timeout expires.
            SchemaSetPools.ThreadPool.QueueWork(parameters, SigCfeXmlSchemaSetWorker);


            bool signaled = parameters.ManualResetEvent.WaitOne(SchemaSetPools.defaultTimeoutMs);

            // The completion flag decides the outcome, whether the wait ended signalled or timed
            // out. An unfinished worker raises an ApplicationException rather than a
            // CfeMessageException.
            if (!parameters.ejecutoTodo) {
                TrxService.Logger.Error("Thread no ejecutado");
                throw new ApplicationException("No se pudo verificar la estructura del xml");
            }

            // An XML parse error reported by the worker is returned to the caller as a data error,
            // with the parser's message as the text.
            if (parameters.XmlException != null) {
                TrxService.Logger.Error("Thread no ejecutado", parameters.XmlException);
                throw new CfeMessageException(CRET.ER19000, parameters.XmlException.Message);
            }

            string uuid = message.Fields[2].ToString();
            XmlSerializer xmlSerializer;
            CFE cfeObject;
            CfeEmitido cfe;
            string rutEmisor;
            string serieVend;
            CfeTypes tipoComprobanteCfe;
            string numeroVend;
            decimal total;
            EmisorReceptor emisor;
            DateTime fecha;
            X509Certificate2 certificado;
            string rutODocumento;
            CfeEmitido recibido;
            bool isObservado;
            DateTime fechaDeCorteMinima;
            Parametros parametros;
            int cierre;
            bool checkSignatureWithDgi;
            EnvelopingParameters dgiParameters;
            bool sobreEf, isFirstInsert;
            IDalServices dalServices;
            int tickCount, elapsedMs;

            // A non-null message collection means the XML broke the schema rules. The company is
            // notified by mail with the errors and the call fails with ER19004.
            if (parameters.XsdValidationResults.Messages != null) {
                TrxService.Logger.Error("El mensaje NO respeta las reglas de validación");
                string errores = parameters.XsdValidationResults.Messages.ToString();
                GeneradorNotificacionMail.CfeConEstructuraInvalida(TrxService.Logger,
                                                                   emp,
                                                                   caja,
                                                                   xml,
                                                                   (CfeTypes) tipoCfe,
                                                                   uuid,
                                                                   message.Fields[4].ToString(),
                                                                   message.Fields[5].ToString(),
                                                                   errores);
                throw new CfeMessageException(CRET.ER19004, errores);
            }

            LogUtils.AddToLu(lu, "Paso validación por reglas");

            // The raw XML is deserialized into the CFE object graph. That object feeds the data
            // extraction below and is passed to the receptor, fiscal complement, customer account
            // and post-processor steps.
            xmlSerializer = new XmlSerializer(typeof(CFE));
            cfeObject = GetCfeObject(xml,
                                     xmlSerializer);

            // The new record starts with the company, register and current time. GetCfeData fills
            // the remaining fields from the XML and returns the issuer RUT, receiver RUT or
            // document, type, series, number and total.
            cfe = new CfeEmitido()
            {
                IdEmpresa = emp.Id,
                IdCaja = caja.Id,
                FechaAlta = DateTime.Now,
                Anulado = false
            };

            if (!XmlUtils.GetCfeData(cfeObject,
                                     cfe,
                                     out rutEmisor,
                                     out rutODocumento,
                                     out tipoComprobanteCfe,
                                     out serieVend,
                                     out numeroVend,
                                     out total))
                throw new CfeMessageException(CRET.ER19000, CRET.ER19031);

            // Every type that XmlUtils.IsCfc does not accept must carry field 61; the same field
            // is read later as the publication URL.
            if (!XmlUtils.IsCfc(tipoComprobanteCfe) && !message.Fields.Contains(61))
                throw new CfeMessageException(CRET.ER19000, CRET.ER19032);


            // The issuer RUT in the XML must match the company's RUT, compared case-insensitively.
            // A mismatch is mailed to the company before failing.
            if (rutEmisor.ToLower() != emp.Rut.ToLower()) {
                GeneradorNotificacionMail.CfeConRutEmisorIncorrecto(TrxService.Logger,
                                                                    emp,
                                                                    caja,
                                                                    xml,
                                                                    tipoComprobanteCfe,
                                                                    serieVend,
                                                                    serie.ToString(CultureInfo.InvariantCulture),
                                                                    rutEmisor,
                                                                    cfe.Cobranza);
                throw new CfeMessageException(CRET.ER19001, CRET.ER19033);
            }

            // The issuer lookup may return null; then neither of the deregistration date checks
            // below applies.
            emisor = EmisorReceptor.Get(rutEmisor);

            // The document date may not be later than the issuer's deregistration date.
            if (emisor?.FechaBaja != null && cfe.FechaComprobante > emisor.FechaBaja)
                throw new CfeMessageException(CRET.ER19001, $"La fecha del documento excede la fecha de baja del emisor ({cfe.FechaComprobante})");

            fecha = DateTime.Now;
            // Processing is allowed until one day after deregistration. For example, with
            // deregistration at midnight of some day, a message at 23:00 that day passes, but one
            // a minute after the next midnight fails.
            if (emisor?.FechaBaja != null && fecha > emisor.FechaBaja.Value.AddDays(1))
                throw new CfeMessageException(CRET.ER19001, $"La fecha del documento excede la fecha de baja del emisor ({fecha})");

            LogUtils.AddToLu(lu, "Paso validación rut y fechas");

            try {
                // Field 57 carries the signing certificate as base64. Any decoding or parsing
                // error is logged and turned into ER19000.
                certificado = new X509Certificate2(Convert.FromBase64String(message.Fields[57].ToString()));
            }
            catch(Exception ex) {
                TrxService.Logger.Error("Error al instanciar el certificado", ex);

                throw new CfeMessageException(CRET.ER19000, "Error al instanciar el certificado");
            }

            if (TrxService.Logger.IsDebugEnabled())
                TrxService.Logger.Debug("Certificado instanciado OK");

            LogUtils.AddToLu(lu, "Paso validación instanciación certificado");

            try {
                // The chain is validated at the time captured at the start of the method. Only
                // ApplicationException is turned into a mailed ER19001; other exception types
                // propagate unchanged.
                CertificateManager.GetInstance().ValidateCertificateChain(certificado, now);
            }
            catch(ApplicationException ex) {
                string msg = $"El certificado está VENCIDO – {ex.Message}";
                GeneradorNotificacionMail.CfeConFirmaInvalida(TrxService.Logger,
                                                              emp,
                                                              caja,
                                                              xml,
                                                              (CfeTypes) tipoCfe,
                                                              message.Fields[4].ToString(),
                                                              serie,
                                                              certificado,
                                                              msg,
                                                              CRET.ER19043V,
                                                              cfe.Cobranza
                                                              );
                TrxService.Logger.Warn(msg);
                throw new CfeMessageException(CRET.ER19001, msg);
            }

            if (TrxService.Logger.IsDebugEnabled())
                TrxService.Logger.Debug("Certificado vigente OK");

            // The signature date taken from the XML must fall inside the certificate's validity
            // window, NotBefore through NotAfter inclusive.
            if (cfe.FechaFirma < certificado.NotBefore ||
                cfe.FechaFirma > certificado.NotAfter) {
                GeneradorNotificacionMail.CfeConFirmaInvalida(TrxService.Logger,
                                                              emp,
                                                              caja,
                                                              xml,
                                                              (CfeTypes) tipoCfe,
                                                              message.Fields[4].ToString(),
                                                              serie,
                                                              certificado,
                                                              "Fecha de firma del CFE inválida",
                                                              "El certificado se venció",
                                                              cfe.Cobranza);
                TrxService.Logger.Warn("Fecha de firma del CFE inválida");
                throw new CfeMessageException(CRET.ER19001, "Fecha de firma del CFE inválida");
            }

            if (TrxService.Logger.IsDebugEnabled())
                TrxService.Logger.Debug("Fecha de firma OK");

            // The RUT or BPS identifier is read from the certificate; an empty result is rejected
            // with a mail.
            string rutOrBps = XmlServices.GetRutOrBps(certificado);

            if (string.IsNullOrEmpty(rutOrBps)) {
                GeneradorNotificacionMail.CfeConFirmaInvalida(TrxService.Logger,
                                                              emp,
                                                              caja,
                                                              xml,
                                                              (CfeTypes) tipoCfe,
                                                              message.Fields[4].ToString(),
                                                              serie,
                                                              certificado,
                                                              "Rut/BPS del certificado de firma es inválido",
                                                              CRET.ER19049V,
                                                              cfe.Cobranza);
                throw new CfeMessageException(CRET.ER19001, "Rut/BPS del certificado de firma es inválido");
            }

            // The identifier must equal one of the two CRET format strings applied to the
            // lower-cased company RUT, so the certificate has to belong to the same company that
            // issued the CFE.
            if (rutOrBps.ToLower() != string.Format(CRET.ER19050FS, emp.Rut.ToLower()) &&
                rutOrBps.ToLower() != string.Format(CRET.ER19050FB, emp.Rut.ToLower())) {
                string msg = string.Format(CRET.ER19049F, rutOrBps, string.Format(CRET.ER19049FR, emp.Rut));
                GeneradorNotificacionMail.CfeConFirmaInvalida(TrxService.Logger,
                                                              emp,
                                                              caja,
                                                              xml,
                                                              (CfeTypes) tipoCfe,
                                                              message.Fields[4].ToString(),
                                                              serie,
                                                              certificado,
                                                              msg,
                                                              CRET.ER19051V,
                                                              cfe.Cobranza);
                throw new CfeMessageException(CRET.ER19001, msg);
            }

            LogUtils.AddToLu(lu, "Paso validación del certificado");

            // The signature is verified over the same whitespace-preserving document that passed
            // schema validation, using the certificate from field 57.
            if (!XmlUtils.VerifyXml(document, certificado)) {
                GeneradorNotificacionMail.CfeConFirmaInvalida(TrxService.Logger,
                                                              emp,
                                                              caja,
                                                              xml,
                                                              (CfeTypes) tipoCfe,
                                                              message.Fields[4].ToString(),
                                                              serie,
                                                              certificado,
                                                              null,
                                                              null,
                                                              cfe.Cobranza);
                throw new CfeMessageException(CRET.ER19001, CRET.ER19030);
            }

            LogUtils.AddToLu(lu, "Paso validación de firma");

            // The lookup key is company, type, series and number, the same key the versioning call
            // uses inside the transaction.
            recibido = CfeEmitido.GetByEmpresaTipoSerieYNumero(emp.Id, tipoComprobanteCfe, serieVend, serie, false, true, false);

            isObservado = false;

            //Si el CfeEmitido no es null está duplicado o es una nueva versión de uno existente
            if (recibido != null) {
                // An existing CFE may be re-sent in two cases: an export e-invoice that DGI
                // rejected, or a type numbered above 200 that DGI observed. Both mark isObservado
                // and continue toward versioning.
                if (recibido.TipoCfe == CfeTypes.EFacturaExp &&
                    recibido.RechazadoPorDgi == true) {
                    LogUtils.AddToLu(lu, "Se reemitió uno de TpoCfe 121 rechazado por DGI.");
                    isObservado = true;
                }
                else if ((int) recibido.TipoCfe > 200 &&
                         recibido.ObservadoPorDgi == true) {
                    LogUtils.AddToLu(lu, "Se reemitió uno observado.");
                    isObservado = true;
                }
                else {
                    // Any other match is either a different document reusing the number, which is
                    // mailed and rejected, or the same uuid sent again. A repeat is answered with
                    // success and the stored envelope status, and nothing is written.
                    if (recibido.Uuid != uuid) {
                        GeneradorNotificacionMail.CfeDuplicado(TrxService.Logger,
                                                               emp,
                                                               caja,
                                                               xml,
                                                               recibido);
                        throw new CfeMessageException(CRET.ER19001, CRET.ER19034);
                    }
                    else {
                        message.Fields.Add(39, CRET.ER00000);
                        AddSobreStatusField(message, recibido);
                        // A single-send request maps to its single response; any other type, such
                        // as a batch send, maps to the batch response.
                        message.MessageTypeIdentifier = message.MessageTypeIdentifier == (int)CfeMessageTypes.EnvioDeCfeFirmadoReq ? (int)CfeMessageTypes.EnvioDeCfeFirmadoRsp : (int)CfeMessageTypes.EnvioDeCfeFirmadoBatchRsp;

                        return message;
                    }
                }
            }

            fechaDeCorteMinima = DateTime.Now;
            // The time part is dropped before subtracting, so the cutoff is a midnight. With
            // AntiguedadMaxAceptCfe = 10 and now = the 20th at 14:20, the cutoff is the 10th at
            // 00:00.
            fechaDeCorteMinima = new DateTime(fechaDeCorteMinima.Year, fechaDeCorteMinima.Month, fechaDeCorteMinima.Day);
            fechaDeCorteMinima = fechaDeCorteMinima.AddDays(-1 * emp.AntiguedadMaxAceptCfe);

            if (cfe.FechaFirma < fechaDeCorteMinima)
                throw new CfeMessageException(CRET.ER19001, $"El CFE debe estar firmado a partir del {fechaDeCorteMinima.Year}/{fechaDeCorteMinima.Month}/{fechaDeCorteMinima.Day}");

            LogUtils.AddToLu(lu, "Paso validación reuso idTrx");

            // The tax rates from the general parameters fill in only when the XML left them null;
            // values present in the XML are kept.
            parametros = ParametrosManager.GetInstance()
                                          .GetParametros();

            if (cfe.IvaTasaMinima == null)
                cfe.IvaTasaMinima = parametros.IvaTasaMinima;
            if (cfe.IvaTasaBasica == null)
                cfe.IvaTasaBasica = parametros.IvaTasaBasica;

            // Asigno el canal de entrada lo antes posible
            cfe.CanalDeEntrada = canalDeEntrada;

            // Addenda data from the message is copied onto the CFE before the notification
            // procedures run, so they receive it.
            ExtractAddenda(message, cfe);

            LogUtils.AddToLu(lu, "Paso validación de empresa emisora");

            // The stored procedures run before Uuid, TipoCfe, Serie and Numero are set on the
            // record, so those values are passed as separate arguments taken from the message.
            ExecuteReceivedCfeNotificationStoredProcedures(emp, suc, caja, cfe, cfeObject, xml, (CfeTypes) tipoCfe, uuid, message.Fields[4].ToString(), message.Fields[5].ToString(), true);

            cfe.Uuid = uuid;

            cfe.TipoCfe = (CfeTypes) tipoCfe;

            // The type, series and number in the header fields must agree with the values inside
            // the signed XML; each mismatch is a separate data error.
            if (cfe.TipoCfe != tipoComprobanteCfe)
                throw new CfeMessageException(CRET.ER19000, "Tipo comprobante distinto al del XML firmado");

            cfe.Serie = message.Fields[4].ToString();

            if (cfe.Serie != serieVend)
                throw new CfeMessageException(CRET.ER19000, "Serie distinta a la del XML firmado");

            cfe.Numero = serie;

            // serie is reused here: cfe.Numero already holds the field 5 number, and serie now
            // takes the XML number. Once the equality check passes both are the same, so the later
            // lookups that use serie search for the same document.
            if (!int.TryParse(numeroVend, out serie))
                throw new CfeMessageException(CRET.ER19000, "El número del XML firmado no puede ser interpretado");

            if (cfe.Numero != serie)
                throw new CfeMessageException(CRET.ER19000, "Número distinto al del XML firmado");

            // Field 11 must be an integer and is stored as the request id.
            if (!int.TryParse(message.Fields[11].ToString(), out cierre))
                throw new CfeMessageException(CRET.ER19000, CRET.ER19017);

            cfe.IdRequerimiento = cierre;

            // Field 61 is known to exist here because of the earlier check for the same type
            // condition.
            if (!XmlUtils.IsCfc(tipoComprobanteCfe))
                cfe.UrlPublicacion = message.Fields[61].ToString();

            cfe.Xml = xml;

            cfe.EmisorCertificadoFirma = certificado.Issuer;
            cfe.SerialCertificadoFirma = certificado.SerialNumber;

            // A certificate row, keyed by issuer and serial number, is created only the first time
            // that certificate signs a CFE; it stores the description and the base64 text from
            // field 57.
            if (!CertificadoFirma.CertificadoFirmaExists(certificado.Issuer,
                                                         certificado.SerialNumber)) {
                LogUtils.AddToLu(lu, "Insertando CertificadoFirma");

                CertificadoFirma cf = new CertificadoFirma(certificado.Issuer,
                                                           certificado.SerialNumber)
                                      {
                                          Description = certificado.ToString(),
                                          Certificado = message.Fields[57].ToString()
                                      };
                cf.InsertIfNotExists();
            }

            // For currencies other than UYU, an exchange rate sent in field 58 replaces the fiscal
            // rate. The captured text must parse with the invariant culture; otherwise the value
            // from the XML stays.
            if (cfe.TipoMoneda != "UYU" &&
                message.Fields.Contains(58) &&
                message.Fields[58].ToString().Contains("\"Exponente\":")) {
                // Group 1 holds the value between the quotes after the Exponente key; an empty
                // match leaves the CFE unchanged.
                Regex r = new Regex("{\"Exponente\":\"(-?\\d+(.\\d{1,5})?)\",.*}}");
                string cotiz = r.Match(message.Fields[58].ToString()).Groups[1].Value;

                if (!string.IsNullOrEmpty(cotiz) &&
                    decimal.TryParse(cotiz, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal tcEmisor))
                    cfe.TipoCambioFiscalNuevo = tcEmisor;
            }

            // Both branches build the same enveloping parameters and differ only in
            // DebeEnviarseADgi. The parameters are still passed to the insert or versioning call
            // when DGI sending is off.
            checkSignatureWithDgi = ShouldReportToDgi(cfe,
                                                      emp,
                                                      cfeObject);

            dgiParameters = null;
            if (checkSignatureWithDgi) {
                dgiParameters = new EnvelopingParameters()
                {
                    CfeDocument = document,
                    DgiRutReceptor = parametrosManager.GetParametros().RutReceptorDgi,
                    RucEmisor = rutEmisor,
                    RutReceptor = rutODocumento,
                    Certificate = certificado.Export(X509ContentType.Cert),
                    Empresa = emp,
                    DebeEnviarseADgi = true
                };
            }
            else {
                if (TrxService.Logger.IsDebugEnabled())
                    TrxService.Logger.Debug("El certificado de firma del CfeEmitido no corresponde con la de eGuiaRem o eBoleta – DGI rechaza este CfeEmitido");

                dgiParameters = new EnvelopingParameters()
                {
                    CfeDocument = document,
                    DgiRutReceptor = parametrosManager.GetParametros().RutReceptorDgi,
                    RucEmisor = rutEmisor,
                    RutReceptor = rutODocumento,
                    Certificate = certificado.Export(X509ContentType.Cert),
                    Empresa = emp,
                    DebeEnviarseADgi = false
                };
            }

            // The success code is added before the transaction starts; the DGI step after the
            // transaction may add ER19049 as field 39 again.
            message.Fields.Add(39, CRET.ER00000);

            LogUtils.AddToLu(lu, "Paso validación de certificado EnvelopingParameters");

            // Message type 330 marks a sobreEf request. For these the DGI envelope is not
            // generated synchronously here; the insert calls receive the flag combined with
            // checkSignatureWithDgi instead.
            sobreEf = 330 == message.MessageTypeIdentifier;
            dalServices = GetOrCreateDalServices();
            // Everything from the CAE reservation to the post-processors runs in one
            // read-committed transaction. It commits only after a real insert or version and rolls
            // back when the row already existed.
            using(ITransactionDescriptor td = dalServices.GetTransactionDescriptor(IsolationLevel.ReadCommitted)) {
                if (!XmlUtils.IsCfc(tipoComprobanteCfe)) {
                    LogUtils.AddToLu(lu, "Aplico validación de secuencia");

                    // Non-CFC types reserve a CAE range for this CFE inside the same transaction,
                    // so a rollback also gives the reservation back.
                    ReserveCaeRangeForCfe(dalServices,
                                          td,
                                          cfe,
                                          caja);
                }

                long id;

                if (recibido != null) {
                    LogUtils.AddToLu(lu, "Versiono CfeRecibido con el nuevo");

                    // A previously rejected or observed CFE is replaced by a new version under the
                    // same key. The new id becomes the CFE's id and the rest of the steps run as
                    // for a first insert.
                    CfeEmitido versionado = entityServices.VersionarCFE(td,
                                                                        emp.Id,
                                                                        tipoComprobanteCfe,
                                                                        serieVend,
                                                                        int.Parse(numeroVend),
                                                                        cfe,
                                                                        dgiParameters,
                                                                        sobreEf && checkSignatureWithDgi);

                    id = versionado.Id;
                    cfe.Id = id;
                    isFirstInsert = true;
                }
                else {
                    LogUtils.AddToLu(lu, "InsertCfeEmitidoIfNotExistsWithTd");

                    // -1 means another request stored the same CFE first; isFirstInsert then
                    // becomes false and the transaction is rolled back.
                    id = entityServices.InsertCfeEmitidoIfNotExistsWithTd(td,
                                                                          cfe,
                                                                          dgiParameters,
                                                                          sobreEf && checkSignatureWithDgi);
                    isFirstInsert = id != -1;
                }

                LogUtils.AddToLu(lu, $"Result: {isFirstInsert}, cfeEmitido.Id: {cfe.Id}");

                //Si isFirstInsert es false, aborto la transacción porque el registro ya está cargado
                if (isFirstInsert)
                {
                    string comentario = $"Comprobante {(recibido != null ? "versionado" : "importado")}" +
                                        $" desde WS{(sobreEf && cfe.EncoladoDgi == true ? "" : "")}";

                    // The audit row records field 128 as the user when present, otherwise
                    // "Sistema", and says whether the document was versioned or imported.
                    long idBitacora = dalServices.InsertBitacoraCfeEmitido(td,
                                                                           new BitacoraCfeEmitido()
                                                                           {
                                                                               IdCfeEmitido = id,
                                                                               FechaEntrada = DateTime.Now,
                                                                               Usuario = message.Fields.Contains(128) ? message.Fields[128].ToString() : "Sistema",
                                                                               Comentario = comentario
                                                                           },
                                                                           false);

                    LogUtils.AddToLu(lu, "Paso inserción bitácora");

                    SaveReceptor(dalServices, td, cfe, cfeObject);

                    LogUtils.AddToLu(lu, "Paso validación CheckCertificateFields");

                    // The company default (null counts as false) can be overridden per message by
                    // field 55, where only "TRUE" in any case enables it. Example: for a cuenta
                    // ajena type with field 55 = "true", the fiscal complement is not saved.
                    bool habilitarCifradoParaCtaAjena = emp.CifrarSiempreComplFiscalCtaAj ?? false;

                    if (message.Fields.Contains(55))
                        habilitarCifradoParaCtaAjena = message.Fields[55].ToString().ToUpper() == "TRUE";

                    if (!(XmlUtils.EsCuentaAjena((CfeTypes) tipoCfe) && habilitarCifradoParaCtaAjena)) {
                        SaveComplementoFiscal(dalServices,
                                              td,
                                              cfe,
                                              cfeObject);
                    }

                    LogUtils.AddToLu(lu, "Paso validación InsertBitacoraComplementoFiscal");

                    string clave = null;
                    // Field 40 may hold JSON text with a durl key; the non-greedy pattern captures
                    // up to the next quote, and the value is logged in the audit trail.
                    if (message.Fields.Contains(40)) {
                        if (message.Fields[40].ToString().Contains("\"durl\":")) {
                            Regex regex = new Regex("\"durl\":\"(.*?)\"");
                            clave = regex.Match(message.Fields[40].ToString()).Groups[1].Value;
                        }
                    }

                    if (!string.IsNullOrEmpty(clave)) {
                        dalServices.InsertBitacoraCfeEmitido(td,
                                                             new BitacoraCfeEmitido()
                                                             {
                                                                 IdCfeEmitido = id,
                                                                 FechaEntrada = DateTime.Now,
                                                                 Usuario = "Sistema",
                                                                 Comentario = $"Clave con la que el cliente accede al comprobante: {clave}"
                                                             },
                                                             false);
                    }
                    // The customer account update also returns the customer used by the payment
                    // platform notice after commit.
                    entityServices.UpdateCuentaCliente(td,
                                                       cfe,
                                                       TipoReferencia.SinReferencia,
                                                       out Cliente cli,
                                                       true,
                                                       cfeObject,
                                                       null,
                                                       false);

                    entityServices.InsertReferencias(td,
                                                     cfe,
                                                     TipoReferencia.SinReferencia);

                    // Dates are compared as month indexes. A document dated in December of one
                    // year, processed in January of the next, gives Y*12+12 < (Y+1)*12+1, so that
                    // December's accounting period is invalidated with a reason built from the
                    // series, number and date.
                    if (cfe.FechaComprobante.Year * 12 + cfe.FechaComprobante.Month < DateTime.Now.Year * 12 + DateTime.Now.Month) {
                        string motivo = string.Format(CRET.ErrorEnXmlSinNotasInvalidacion, cfe.Serie, cfe.Numero, cfe.FechaComprobante);

                        entityServices.InvalidarPeriodoContable(td,
                                                                cfe.FechaComprobante,
                                                                cfe.IdEmpresa,
                                                                InvalidacionPeriodoContable.CfeEmitido,
                                                                motivo);
                    }

                    // Only the two resguardo types load retention data from the XML, using the id
                    // assigned by the insert or versioning call.
                    if (cfe.TipoCfe == CfeTypes.EResguardo || cfe.TipoCfe == CfeTypes.EResguardoContingencia) {
                        dalServices.CargarDatosRetencionResguardo(td,
                                                                  xml,
                                                                  cfe.Id,
                                                                  TrxService.Logger);
                    }

                    LogUtils.AddToLu(lu, "Paso validación CargarDatosRetencionResguardo");

                    RunPostprocessors(td,
                                      emp,
                                      suc,
                                      caja,
                                      cfe,
                                      cfeObject);

                    LogUtils.AddToLu(lu, "Paso validación InsertReferenciasCajas");

                    schemaProvider.RunForEmittedCfe(TipoDesencadenadorAccion.CfeEmitido,
                                                          td,
                                                          cfe,
                                                          null);

                    LogUtils.AddToLu(lu, "Paso validación DoCfeRecibidoDeEntrada");

                    // The commit happens before reports, payment notices, printing and email, so a
                    // failure in those later steps leaves the CFE stored.
                    td.Transaction.Commit();

                    if (recibido != null) {
                        // For a versioned CFE, the first report covering the previous copy's
                        // company and signature date (or creation date when unsigned) is
                        // regenerated.
                        Reporte rep = entityServices.GetReporteWithFilterByDateFirst(new ReporteFilterByDate()
                                                                                     {
                                                                                         IdEmpresa = recibido.IdEmpresa,
                                                                                         FechaFrom = recibido?.FechaFirma ?? recibido.FechaAlta,
                                                                                         FechaTo = recibido?.FechaFirma ?? recibido.FechaAlta
                                                                                     },
                                                                                     1,
                                                                                     out int totalCount)
                                                   ?.First();

                        if (rep != null) {
                            Reporte nuevo = entityServices.RegenerarReporte(rep.Id);
                        }
                    }

                    LogUtils.AddToLu(lu, "Paso validación reporte");

                    //Enviar aviso a plataforma de pagos
                    entityServices.EnviarPlataformasDePago(cfe,
                                                           cli,
                                                           emp,
                                                           message.Fields.Contains(128)
                                                            ? message.Fields[128].ToString()
                                                            : null);
                    activityCounter.ContabilizarCfeRecibido(0);

                    if (!XmlUtils.IsCfc(tipoComprobanteCfe)) {
                        string algoritmo, id1, id2;
                        // Non-CFC types must contain a SignatureMethod element in the signature
                        // namespace. Its first six characters are passed on as the algorithm, so
                        // the text must be at least six characters long.
                        XmlNodeList nodes = document.GetElementsByTagName("SignatureMethod",
                                                                          XmlUtils.SignatureNamespace);
                        if (nodes.Count == 0)
                            throw new CfeMessageException(CfeMessageError.INVALID_DATA,
                                                          "Se debe indicar el algoritmo de firma");
                        string node = nodes[0].InnerText;
                        algoritmo = node.Substring(0, 6);

                        // A non-empty field 50 triggers printing and logging of the CFE with that
                        // value; a non-empty field 49 triggers the email to the receptor.
                        id1 = message.Fields.Contains(50) ? message.Fields[50].ToString() : null;
                        if (!string.IsNullOrEmpty(id1)) {
                            LogUtils.AddToLu(lu, "Paso validación XmlIdNumField");

                            PrintCfeAndLog(cfe,
                                           algoritmo,
                                           emp,
                                           id1);

                            LogUtils.AddToLu(lu, "Paso validación InsertIdReferencia");
                        }

                        id2 = message.Fields.Contains(49) ? message.Fields[49].ToString() : null;
                        if (!string.IsNullOrEmpty(id2)) {
                            LogUtils.AddToLu(lu, "Paso validación InsertIdsFirmas");

                            SendReceptorEmail(cfe,
                                              emp,
                                              id2);
                        }
                    }
                }
                else
                    td.Transaction.Rollback();
            }

            // DGI follow-up runs only after a new insert or version. sobreEf requests get ER19049
            // without an envelope. Otherwise the envelope is generated within the company's
            // timeout, and any state other than accepted or waiting also adds ER19049.
            if (isFirstInsert && checkSignatureWithDgi) {
                if (sobreEf)
                    message.Fields.Add(39, CRET.ER19049);
                else {
                    LogUtils.AddToLu(lu, "Paso validación ENVELOPED");

                    if (GenerateEnvelopedAndSave(dgiParameters, emp.DgiWebServicesWaitToutMs)) {
                        if (dgiParameters.SobreDgi.Estado != EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida &&
                            dgiParameters.SobreDgi.Estado != EstadoSobreEmitido.EsperandoRespuesta)
                            message.Fields.Add(39, CRET.ER19049);

                        // The stored row is re-read so the response carries the values saved by
                        // the envelope step; a missing row is treated as a program error.
                        cfe = CfeEmitido.GetByEmpresaTipoSerieYNumero(emp.Id,
                                                                      tipoComprobanteCfe,
                                                                      serieVend,
                                                                      serie,
                                                                      false,
                                                                      false,
                                                                      false);
                        if (cfe == null) throw new BugException();
                        SetTransactionFieldsForEnveloped(message, cfe);
                    }
                    else
                        message.Fields.Add(39, CRET.ER19049);
                }
            }
            else if (!isFirstInsert) {
                // When the CFE already existed, the stored copy is re-read so the response reports
                // its current envelope status.
                cfe = CfeEmitido.GetByEmpresaTipoSerieYNumero(emp.Id,
                                                              tipoComprobanteCfe,
                                                              serieVend,
                                                              serie,
                                                              false,
                                                              false,
                                                              false);
                if (cfe == null) throw new BugException();
                AddSobreStatusField(message, cfe);
            }

            // Same request-to-response mapping as for the repeated uuid earlier.
            message.MessageTypeIdentifier = message.MessageTypeIdentifier == (int)CfeMessageTypes.EnvioDeCfeFirmadoReq ? (int)CfeMessageTypes.EnvioDeCfeFirmadoRsp : (int)CfeMessageTypes.EnvioDeCfeFirmadoBatchRsp;

            tickCount = Environment.TickCount;
            elapsedMs = tickCount - logTickCount;
            // Requests over 20000 ms are always logged as a warning with the step trail; faster
            // ones are logged only at debug level. For example, 25000 ms logs a warning, while
            // 3000 ms logs only if debug is on.
            if (elapsedMs > 20000 || TrxService.Logger.IsDebugEnabled()) {
                LogUtils.AddToLu(lu, $"Elapsed: {uuid}/{elapsedMs}");

                if (elapsedMs > 20000)
                    TrxService.Logger.Warn(lu);
                else
                    TrxService.Logger.Debug(lu);
            }

            return message;
        }
        #endregion
    }
}
