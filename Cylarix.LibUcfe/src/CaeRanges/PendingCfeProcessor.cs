/*
 * Handles CFE documents and card transactions for one POS session in two ways. ProcessCfe checks
 * an incoming CFE XML, takes a number from a CAE range, signs the document, stores it in SQL
 * Server and may send it to the UcfeServer at once. A background thread started by Start keeps
 * draining the queued CFEs and card transactions: it sends each one to the server and writes the
 * outcome back to its row. Both paths share the session, the repository's trace counter and a
 * process-wide lock around loading the certificate password. Stop ends the loop after its current
 * sleep, while Dispose aborts the worker thread.
 */
namespace CaeRanges
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Web;
    using System.Xml;
    using System.Xml.Serialization;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Common.Xml;
    using BelreVex.Cfe.Common.Xml.Types;
    using Cylarix.LibUcfe;
    using Cylarix.LibUcfe.Dal;
    using Cylarix.LibUcfe.Entities;
    using Cylarix.LibUcfe.Validation;
    using TransaccionTarjeta = BelreVex.Cfe.Common.Entities.TransaccionTarjeta;

    internal class PendingCfeProcessor : IDisposable
    {
        /// <summary>
        /// Shared by every path. Its PosConfiguration supplies the connection string, branch and
        /// terminal codes, timeouts and working folder, and it also holds the certificate password
        /// once that password is obtained.
        /// </summary>
        private readonly PosSession session;
        /// <summary>
        /// Source of trace numbers and of the queue checks and lookups. Every server request made
        /// here consumes a fresh trace from it, and every queue row is processed with one.
        /// </summary>
        private readonly CaeRangeRepository repository;
        /// <summary>
        /// Loop flag for Run. Start sets it and Stop clears it. Run checks it only once per pass,
        /// before the sleep.
        /// </summary>
        private bool running;
        /// <summary>
        /// Set by Start and aborted by Dispose.
        /// </summary>
        private Thread workerThread;
        /// <summary>
        /// The server connection that carries every outgoing request. Each method checks IsActive
        /// before it sends a queued item, so an inactive server leaves the queued items untouched.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UcfeServer ucfeServerController;

        /// <summary>
        /// Only stores the collaborators. No thread runs and no request is sent until Start or a
        /// public method is called.
        /// </summary>
        public PendingCfeProcessor(PosSession session, UcfeServer ucfeServer, CaeRangeRepository repository)
        {
            this.UcfeServerController = ucfeServer;
            this.session = session;
            this.repository = repository;
        }

        /// <summary>
        /// Static, so it is shared by every instance in the process. Password fetching in Run and
        /// ProcessCfe and password loading in LoadCertificatePassword are serialized across all POS
        /// sessions, not only within this one.
        /// </summary>
        private static readonly Object certificateLock = new Object();

        private UcfeServer UcfeServerController
        {
            get { return this.ucfeServerController; }
            set { this.ucfeServerController = value; }
        }

        /// <summary>
        /// Tests only that a SecureString is present on the session, whether it came from the
        /// server through RequestCertificatePassword or from LoadCertificatePassword. Its content
        /// is never checked here.
        /// </summary>
        public bool HasCertificatePassword
        {
            get
            {
                return this.session.CertificatePassword != null;
            }
        }

        /// <summary>
        /// The running guard keeps a second call during an active loop from spawning another
        /// worker. Marking the thread as background means it does not keep the process alive at
        /// shutdown.
        /// </summary>
        public void Start()
        {
            if (!this.running)
            {
                this.running = true;
                this.workerThread = new Thread(this.Run) { IsBackground = true };
                this.workerThread.Start();
            }
        }

        /// <summary>
        /// Each pass does one of two things. It either tries to obtain the certificate password, or
        /// it drains the CFE queue and then the card transaction queue. Then it sleeps. An
        /// exception inside a pass is logged and the loop goes on after the sleep, so one failing
        /// document does not stop the worker.
        /// </summary>
        private void Run()
        {
            session.Logger.Info(string.Format(StringTable.Get(155407), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));

            try
            {
                ConfiguracionPosCfe configuration = this.session.PosConfiguration;

                while (running)
                {
                    try
                    {
                        // When a password is required but absent, the pass only asks the server
                        // for it. No CFE or card transaction is processed until some password
                        // exists, so the queues wait at least one more interval.
                        if (configuration.RequiereClaveCertificado && !HasCertificatePassword)
                        {
                            session.Logger.Info(string.Format(StringTable.Get(155559), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));

                            lock (certificateLock)
                            {
                                this.RequestCertificatePassword();
                            }
                        }
                        else
                        {
                            // Makes sure the start message is logged once per drain and not once
                            // per document. When it stays false, the queue was already empty,
                            // which is what the log after the loop records.
                            bool processing = false;

                            // The loop ends when the repository reports no pending CFEs. It also
                            // ends through the break when ProcessPendingCfe found no row (null) or
                            // left the document pending: the server was inactive, gave no usable
                            // reply, or the database step failed. The worker then waits a full
                            // interval before trying the server again and does not spin against
                            // it.
                            while (!repository.HasNoPendingCfes())
                            {
                                if (!processing)
                                    session.Logger.Info(string.Format(StringTable.Get(155759), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));

                                processing = true;

                                // A TimeOutEnvioCfeCola of zero or less falls back to 30000 ms.
                                // For example, 0 gives 30000, while 5000 is used as is. Each call
                                // consumes a new trace number, even when the send then fails.
                                EstadoCfe state = this.ProcessPendingCfe(repository.ConsumeTrace(), (configuration.TimeOutEnvioCfeCola > 0) ? configuration.TimeOutEnvioCfeCola : 30000);

                                if ((state == null) || state.PendienteDeEnvio)
                                {
                                    break;
                                }
                            }

                            if (!processing)
                                session.Logger.Info(string.Format(StringTable.Get(155989), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));

                            processing = false;

                            // The card loop ends when ProcessPendingCardTransaction returns false:
                            // no row was found, the server is inactive, or an exception rolled the
                            // row back. A send that the server rejects still returns true, so the
                            // loop moves on to the next row.
                            while (!repository.HasNoPendingCardTransactions())
                            {
                                if (!processing)
                                    session.Logger.Info(string.Format(StringTable.Get(156211), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));

                                processing = true;

                                if (!ProcessPendingCardTransaction(repository.ConsumeTrace(), (configuration.TimeOutEnvioCfeCola > 0) ? configuration.TimeOutEnvioCfeCola : 30000))
                                {
                                    break;
                                }
                            }

                            if (!processing)
                                session.Logger.Info(string.Format(StringTable.Get(156469), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));
                        }
                    }
                    catch (Exception e)
                    {
                        // Catches anything a pass throws, including errors from the repository
                        // checks, so the sleep and the next pass still happen.
                        session.Logger.Error(string.Format(StringTable.Get(156719), e.Message, this.session.PosId), e);
                    }

                    // An IntervaloProcesamientoCfePendientes of zero or less falls back to 60000
                    // ms. For example, 15000 makes the worker wait fifteen seconds between passes.
                    int interval = (configuration.IntervaloProcesamientoCfePendientes > 0) ? configuration.IntervaloProcesamientoCfePendientes : 60000;
                    session.Logger.Info(string.Format(StringTable.Get(156828), this.session.PosId, interval, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));

                    // Stop only takes effect when this sleep returns, so the thread can outlive
                    // Stop by up to one interval.
                    System.Threading.Thread.Sleep(interval);
                }
            }
            catch (ThreadAbortException)
            {
                // Cancels the abort raised by Dispose, so execution goes on past this catch and
                // the final stop message is still logged.
                System.Threading.Thread.ResetAbort();
            }

            session.Logger.Info(string.Format(StringTable.Get(156998), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));
        }

        /// <summary>
        /// Asks the server for the certificate password, once per call and only while the server is
        /// active. Every failure, including a timeout or a reply of the wrong type, is logged and
        /// swallowed. The session is then left without a password and callers check
        /// HasCertificatePassword again.
        /// </summary>
        private void RequestCertificatePassword()
        {
            try
            {
                if (this.UcfeServerController.IsActive)
                {
                    object response = this.UcfeServerController.SendRequest(new SecureKeyRequest()
                    {
                        Trace = repository.ConsumeTrace(),
                        Sucursal = this.session.PosConfiguration.CodigoSucursal,
                        Terminal = this.session.PosConfiguration.CodigoTerminal
                    }, 30000);

                    // A direct cast, so a reply that is not a SecureString throws and ends up in
                    // the catch below. A null reply simply leaves the password unset.
                    System.Security.SecureString password = (System.Security.SecureString)response;

                    if (password != null)
                    {
                        this.session.CertificatePassword = password;
                        session.Logger.Info(StringTable.Get(157154));
                    }
                }
            }
            catch (Exception e)
            {
                session.Logger.Error(string.Format(StringTable.Get(157215), e.Message), e);
            }
        }

        /// <summary>
        /// Only clears the flag. The worker notices it after its current pass and sleep, and no
        /// thread is joined or aborted here.
        /// </summary>
        public void Stop()
        {
            this.running = false;
        }

        /// <summary>
        /// Searches the certificate subject for the first key=value field whose key equals one of
        /// two looked-up names. It returns that field's trimmed value, or null if there is none.
        /// For example, with a matching key, the field " K = ABC123 " yields "ABC123", while "K="
        /// is dropped because its '=' is the last character.
        /// </summary>
        private static string GetCertificateRut(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            // The subject is upper-cased before splitting, so the key test only matches when the
            // looked-up names are upper-case, and the value returned is upper-case as well.
            string subject = certificate.Subject.ToUpper();

            string[] fields = subject.Split(',');

            // Armamos las combinaciones: (campo, posición del separador)
            var pairs = fields.Select(field => new IndexedPair<string, int>(field, field.IndexOf('=')));

            // Nos quedamos con combinaciones que tengan '=' que no sea al final
            var withValue = pairs.Where(pair => pair.idx != -1 && (pair.idx + 1) != pair.fld.Length);

            // Nos quedamos con combinaciones en las que el campo antes del '=' sea uno de los buscados
            var rutFields = withValue.Where(pair => pair.fld.Substring(0, pair.idx).Trim() == StringTable.Get(212274) || pair.fld.Substring(0, pair.idx).Trim() == StringTable.Get(212299));

            // Armamos la lista con los valores de los campos que satisfacen la condición del Where anterior
            var values = rutFields.Select(pair => pair.fld.Substring(pair.idx + 1).Trim());

            // Retorna el primer valor no vacío de la lista resultante
            return values.Where(value => !string.IsNullOrEmpty(value)).FirstOrDefault();
        }

        /// <summary>
        /// Tells whether a new submission under an already stored UUID differs from what was
        /// stored. Both XML texts are re-serialized through XmlDocument with the same writer
        /// settings, elements that only one side is expected to carry are removed, and the
        /// resulting strings are compared. ProcessCfe calls this after assigning the UUID, so that
        /// part matches on both sides.
        /// </summary>
        private bool IsDifferentFromStored(CFE cfe, CfeInfo storedCfe)
        {
            // A stored row with no XML cannot be compared. ProcessCfe checks this case first and
            // handles it, so this throw is only reached by other callers.
            if (string.IsNullOrEmpty(storedCfe.Xml))
                throw new ApplicationException(StringTable.Get(157286));

            string newXml;

            // The new CFE is serialized to UTF-8 without a byte order mark. The stored copy is
            // written below with the same settings, so the encoding declaration and the bytes line
            // up.
            XmlSerializer serializer = new XmlSerializer(typeof(CFE));
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Encoding = new UTF8Encoding(false)
            };

            using (MemoryStream stream = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                serializer.Serialize(writer, cfe);
                newXml = settings.Encoding.GetString(stream.ToArray());
            }

            // PreserveWhitespace keeps the serialized layout as it is, so formatting differences
            // are not normalized away and still count.
            XmlDocument document = new XmlDocument() { PreserveWhitespace = true };
            document.LoadXml(newXml);

            // Only the first element of that name in the DGI namespace is removed. A second
            // occurrence would stay and take part in the comparison.
            XmlNodeList nodes = document.GetElementsByTagName(StringTable.Get(157405), XmlUtils.DgiNamespace);
            if (nodes.Count >= 1)
                nodes[0].ParentNode.RemoveChild(nodes[0]);

            MemoryStream output = new MemoryStream();
            using (XmlWriter outputWriter = XmlWriter.Create(output, settings))
                document.Save(outputWriter);

            newXml = Encoding.UTF8.GetString(output.ToArray());

            // Cargo ahora el CFE
            document = new XmlDocument() { PreserveWhitespace = true };
            // The stored copy loses the same element plus four more: three in the DGI namespace
            // and one in the signature namespace. None of these can therefore cause a mismatch.
            // Each removal again affects only the first match.
            document.LoadXml(storedCfe.Xml);

            nodes = document.GetElementsByTagName(StringTable.Get(157405), XmlUtils.DgiNamespace);
            if (nodes.Count >= 1)
                nodes[0].ParentNode.RemoveChild(nodes[0]);

            nodes = document.GetElementsByTagName(StringTable.Get(27737), XmlUtils.DgiNamespace);
            if (nodes.Count >= 1)
                nodes[0].ParentNode.RemoveChild(nodes[0]);

            nodes = document.GetElementsByTagName(StringTable.Get(157424), XmlUtils.DgiNamespace);
            if (nodes.Count >= 1)
                nodes[0].ParentNode.RemoveChild(nodes[0]);

            nodes = document.GetElementsByTagName(StringTable.Get(157431), XmlUtils.DgiNamespace);
            if (nodes.Count >= 1)
                nodes[0].ParentNode.RemoveChild(nodes[0]);

            nodes = document.GetElementsByTagName(StringTable.Get(157446), XmlUtils.SignatureNamespace);
            if (nodes.Count >= 1)
                nodes[0].ParentNode.RemoveChild(nodes[0]);

            output = new MemoryStream();
            using (XmlWriter outputWriter = XmlWriter.Create(output, settings))
                document.Save(outputWriter);

            string storedXml = Encoding.UTF8.GetString(output.ToArray());

            // A plain ordinal string comparison. Any remaining difference in content, attribute
            // order or whitespace returns true, and ProcessCfe then rejects the resubmission.
            return (newXml != storedXml);
        }

        /// <summary>
        /// Main entry for a new CFE. Most checks run before anything is stored and each one returns
        /// an error state on failure: time zone, schema, adenda, document info, contingency serie
        /// and number, duplicate UUID, certificate password, certificate RUT, cut-off dates and
        /// content. After those checks the CFE is stored, and then it is either sent at once or
        /// left in the queue. The state returned to the caller is read back from the database.
        /// Exceptions become error states with PendienteDeEnvio false and are never rethrown.
        /// </summary>
        public EstadoCfe ProcessCfe(string guid, string cfeXml, string adenda, CfeResponseMapper responseMapper, string receiverEmail, bool savedByEngine)
        {
            // The state carries the caller's guid from the start, so every early return still
            // identifies the document.
            EstadoCfe state = new EstadoCfe();

            state.Guid = guid;

            try
            {
                // Validación que la zona horaria del servidor sea la que tenga configurada la aplicación
                if (!Utils.TimeZoneIsValid())
                {
                    state.Error = true;
                    state.Mensaje = StringTable.Get(157465);
                    return state;
                }

                // Schema failure returns a fixed message. The validator's own detail is only
                // surfaced by ValidateCfeXml.
                SchemaValidator validator = SchemaValidator.GetInstance();
                ValidationResult validation = validator.Validate(cfeXml, this.session);
                if (!validation.Succeeded)
                {
                    state.Error = true;
                    state.Mensaje = StringTable.Get(157546);
                    return state;
                }

                // An adenda is only checked by building an element with it as text and saving that
                // element. Any exception rejects the CFE before any number is reserved. The built
                // document is thrown away, and the raw adenda string is what gets stored.
                if (!string.IsNullOrEmpty(adenda))
                {
                    try
                    {
                        XmlDocument adendaDocument = new XmlDocument();
                        XmlNode adendaNode = adendaDocument.CreateNode(XmlNodeType.Element, StringTable.Get(28046), XmlUtils.DgiNamespace);

                        adendaNode.InnerText = adenda;

                        adendaDocument.AppendChild(adendaNode);

                        XmlWriterSettings settings = new XmlWriterSettings()
                        {
                            Encoding = new UTF8Encoding(false)
                        };

                        using (MemoryStream stream = new MemoryStream())
                        using (XmlWriter writer = XmlWriter.Create(stream, settings))
                            adendaDocument.Save(writer);
                    }
                    catch (Exception exc)
                    {
                        this.session.Logger.Error(StringTable.Get(157621), exc);
                        state.Error = true;
                        state.Mensaje = StringTable.Get(157704);
                        return state;
                    }
                }

                XmlSerializer serializer = new XmlSerializer(typeof(CFE));

                // The serializer is created per call. The object it returns is the one later given
                // the UUID, checked, signed and stored.
                CFE cfe = CfeSigningService.DeserializeCfe(cfeXml, serializer);

                string rut;
                int tipo;
                decimal monto;
                string serie;
                string numero;
                DateTime fechaCfe;

                // Every later step relies on these out values. The RUT is compared with the
                // certificate, the type selects the CAE range, and for contingency types the serie
                // and number are used as given.
                if (!CfeSigningService.TryGetDocumentInfo(cfe, out rut, out tipo, out monto, out serie, out numero, out fechaCfe))
                {
                    state.Error = true;
                    state.Mensaje = StringTable.Get(157771);
                    return state;
                }

                // Minus one is the code's marker for a type it cannot map, which is why it is
                // rejected before the cast to TipoCfe below.
                if (tipo == -1)
                {
                    state.Error = true;
                    state.Mensaje = StringTable.Get(157852);
                    return state;
                }

                TipoCfe tipoCfe = (TipoCfe)tipo;

                // Contingency documents bring their own serie and number instead of taking them
                // from a range. Both must be present here because StoreCfe parses and uses them
                // directly.
                if (IsContingencyType(tipoCfe))
                {
                    if ((numero == null) || (serie == null))
                    {
                        state.Error = true;
                        state.Mensaje = StringTable.Get(157955);
                        return state;
                    }

                    // Validamos la serie y número de CFE de contingencia
                    if (string.IsNullOrWhiteSpace(serie) || (serie.Length > 2))
                    {
                        // No se puede continuar porque la serie es incorrecta
                        state.Error = true;
                        // For example, a serie of "A" or "AB" passes, while "ABC" or an all-blank
                        // serie ends here.
                        state.Mensaje = StringTable.Get(158070);
                        return state;
                    }

                    // The number must match a pattern looked up from StringTable. StoreCfe later
                    // runs int.Parse and long.Parse on it, so anything that passes the pattern but
                    // does not fit an int fails there instead.
                    if (string.IsNullOrWhiteSpace(numero) || !Regex.IsMatch(numero, StringTable.Get(158177)))
                    {
                        // No se puede continuar porque el número es incorrecto
                        state.Error = true;
                        state.Mensaje = StringTable.Get(158222);
                        return state;
                    }
                }

                Pos pos = this.repository.GetPos();

                // The caller's guid is written into the CFE before the duplicate check. This way
                // the serialization inside IsDifferentFromStored carries the same UUID as the
                // stored copy.
                BelreVex.Cfe.Common.Xml.XmlUtils.AssignUuid(cfe, guid);
                // Reference amounts are cleared before both the comparison and the signing. A
                // document resubmitted with the same amounts therefore compares equal to its
                // stored, already cleared copy.
                if (ShouldClearReferenceAmounts(cfe))
                    ClearReferenceAmounts(cfe);

                // Makes resubmission idempotent. A UUID that is already stored is never stored or
                // sent again, whatever the outcome of the three branches below.
                CfeInfo storedCfe = this.repository.FindCfeByUuid(guid);
                if (storedCfe != null)
                {
                    this.session.Logger.Info(string.Format(StringTable.Get(158329), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal, guid));

                    if (string.IsNullOrEmpty(storedCfe.Xml))
                    {
                        state.Error = true;
                        state.CodigoRespuesta = StringTable.Get(26610);
                        state.Mensaje = StringTable.Get(158593);
                    }
                    else if (this.IsDifferentFromStored(cfe, storedCfe))
                    {
                        state.Error = true;
                        state.CodigoRespuesta = StringTable.Get(26610);
                        state.Mensaje = StringTable.Get(158626);
                    }
                    else
                        // La carga del CFE es exactamente igual y por lo tanto se devuelve el estado almacenado
                        state = CfeResponseMapper.FromCfeInfo(storedCfe);

                    return state;
                }

                // When a password is required and missing, the server is asked once more under the
                // shared lock. This gives a password that arrived in the meantime a chance to be
                // picked up before the CFE is refused.
                if (this.session.PosConfiguration.RequiereClaveCertificado)
                    if (!this.HasCertificatePassword)
                    {
                        lock (certificateLock)
                        {
                            // Antes de fallar en caso que no haya certificado le pedimos de nuevo por si se cargó desde el cliente
                            this.RequestCertificatePassword();
                        }

                        // Sigue sin cargar el certificado
                        if (!this.HasCertificatePassword)
                        {
                            state.Error = true;
                            state.Mensaje = StringTable.Get(158782);
                            return state;
                        }
                    }

                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = CfeSigningService.GetSigningCertificate(this.session, true);
                if (certificate == null)
                {
                    state.Error = true;
                    state.Mensaje = StringTable.Get(158920);
                    return state;
                }

                // For example, an extracted value of "ABC123456" becomes "123456" after its first
                // three characters are dropped. A value of three characters or fewer is kept
                // whole, and a null value stays null, so the comparison below fails.
                string certificateRut = GetCertificateRut(certificate);
                if (!string.IsNullOrEmpty(certificateRut) && (certificateRut.Length > 3))
                    certificateRut = certificateRut.Substring(3);

                // The document's RUT is lower-cased, while the certificate value keeps the case
                // GetCertificateRut gives it. On a mismatch the error message carries both values
                // and the full subject.
                if (rut.ToLower() != certificateRut)
                {
                    state.Error = true;
                    state.Mensaje = string.Format(StringTable.Get(159033), rut.ToLower(), certificateRut, certificate.Subject.ToUpper());
                    return state;
                }

                CfeBase cfeBase = CfeRules.BuildCfeBase(cfe, pos);
                ClientParameters parameters = ClientParameters.GetInstance();
                // Rejects a document dated after the cut-off date. For example, with the cut-off
                // on day D at midnight, a document dated D 10:00 is refused, while one dated D
                // 00:00 passes.
                if (parameters.FechaBajaEmisorReceptor.HasValue)
                    if (cfeBase.FechaComprobante > parameters.FechaBajaEmisorReceptor.Value)
                    {
                        state.Error = true;
                        state.Mensaje = string.Format(StringTable.Get(159207), cfeBase.FechaComprobante);
                        return state;
                    }

                DateTime now = System.DateTime.Now;
                // The current time gets a one-day grace period. With the cut-off on day D at
                // midnight, submissions are accepted until D+1 at midnight, and from then on any
                // document is refused.
                if (parameters.FechaBajaEmisorReceptor.HasValue)
                    if (now > parameters.FechaBajaEmisorReceptor.Value.AddDays(1.0))
                    {
                        state.Error = true;
                        state.Mensaje = string.Format(StringTable.Get(159207), now);
                        return state;
                    }

                // ValidateContent writes into the same state. If it sets nothing, Error stays
                // false and the flow goes on to storage.
                this.ValidateContent(cfe, cfeBase, pos, state);

                if (state.Error)
                    return state; // Finalización inmediata devolviendo al usuario dándole la oportunidad de corregir los datos

                // Reserves the number, signs, zips and inserts the row in one transaction. It
                // throws on any failure, so reaching the next line means the row exists.
                long cfeId = this.StoreCfe(cfe, adenda, this.session.PosId, tipo, guid, serie, numero, cfeXml, fechaCfe, receiverEmail);

                if (cfeId >= 0)
                {
                    // For a document submitted by the user, sending is tried right away, but only
                    // when the repository reports the CFE number as free. A document saved by the
                    // engine is never sent here and waits for the worker.
                    if (!savedByEngine)
                        if (repository.IsCfeNumberFree(cfeId))
                        {
                            // Uses the user timeout, which falls back to 2000 ms when zero or
                            // negative. The returned state is ignored because the outcome is read
                            // back from the database below.
                            this.ProcessPendingCfe(repository.ConsumeTrace(), (this.session.PosConfiguration.TimeOutEnvioCfeUsuario > 0) ? this.session.PosConfiguration.TimeOutEnvioCfeUsuario : 2000);
                        }
                        else
                        {
                            this.session.Logger.Info(string.Format(StringTable.Get(159462), guid));
                        }
                    else
                        // Cuando el CFE lo guarda el motor solamente lo almacena en la cola. Nunca envía de forma sincrónica.
                        this.session.Logger.Info(string.Format(StringTable.Get(159361), guid));

                    // The row is read back, so the caller gets what was persisted, whether the CFE
                    // was just sent or only queued. An empty response code gets a default value.
                    state = CfeResponseMapper.FromCfeInfo(repository.GetCfeInfo(cfeId));
                    state.CodigoRespuesta = (!string.IsNullOrEmpty(state.CodigoRespuesta)) ? state.CodigoRespuesta : StringTable.Get(25306);
                }
            }
            catch (CryptographicException exc)
            {
                /* En algunos clientes no existe el certificado y al tratar de firmar el CFE salta la excepción. */
                state.Error = true;
                // Here and in the catches below, PendienteDeEnvio is forced to false, so the
                // caller does not treat the failed document as waiting to be sent. The catches are
                // ordered from specific to general.
                state.PendienteDeEnvio = false;
                state.Mensaje = StringTable.Get(159577);
                session.Logger.Error(string.Format(StringTable.Get(159751), exc.Message), exc);
            }
            catch (NoExisteCaeException exc)
            {
                this.session.Logger.Warn(string.Format(StringTable.Get(159751), exc.Message), exc);
                // A missing CAE gets the same response code that ProcessCfe uses for
                // duplicate-UUID errors. Any other ApplicationException or exception gets a
                // different code.
                state.CodigoRespuesta = StringTable.Get(26610);
                state.Error = true;
                state.PendienteDeEnvio = false;
                state.Mensaje = exc.Message;
            }
            catch (ApplicationException exc)
            {
                this.session.Logger.Warn(string.Format(StringTable.Get(159751), exc.Message), exc);
                state.CodigoRespuesta = StringTable.Get(25616);
                state.Error = true;
                state.PendienteDeEnvio = false;
                state.Mensaje = exc.Message;
            }
            catch (Exception exc)
            {
                this.session.Logger.Error(string.Format(StringTable.Get(159751), exc.Message), exc);
                state.CodigoRespuesta = StringTable.Get(25616);
                state.Error = true;
                state.PendienteDeEnvio = false;
                state.Mensaje = exc.Message;
            }
            return state;
        }

        /// <summary>
        /// A dry run of the same checks ProcessCfe makes: schema, document info, type and content.
        /// There is no time zone, duplicate, certificate or date check, and nothing is stored,
        /// signed or sent. When everything passes, the state keeps the response code preset below
        /// and Error stays false.
        /// </summary>
        public EstadoCfe ValidateCfeXml(string cfeXml)
        {
            EstadoCfe state = new EstadoCfe();
            state.CodigoRespuesta = StringTable.Get(6427);

            try
            {
                SchemaValidator validator = SchemaValidator.GetInstance();
                ValidationResult validation = validator.Validate(cfeXml, this.session);
                if (!validation.Succeeded)
                {
                    // Assumes a failed result is an InvalidResult. Any other type throws here and
                    // is caught by the general catch below.
                    string message = ((InvalidResult)validation).Message;

                    state.Error = true;
                    state.CodigoRespuesta = StringTable.Get(125509);
                    // The validator message has two looked-up fragments and all line breaks
                    // removed. An empty message falls back to the generic schema error text.
                    state.Mensaje = (!string.IsNullOrEmpty(message)) ? message.Replace(StringTable.Get(159814), "").Replace(StringTable.Get(159911), "").Replace(Environment.NewLine, "") : StringTable.Get(157546);
                    return state;
                }

                XmlSerializer serializer = new XmlSerializer(typeof(CFE));

                CFE cfe = CfeSigningService.DeserializeCfe(cfeXml, serializer);

                string rut;
                int tipo;
                decimal monto;
                string serie;
                string numero;
                DateTime fechaCfe;

                if (!CfeSigningService.TryGetDocumentInfo(cfe, out rut, out tipo, out monto, out serie, out numero, out fechaCfe))
                {
                    state.Error = true;
                    state.CodigoRespuesta = StringTable.Get(125509);
                    state.Mensaje = StringTable.Get(157771);
                    return state;
                }

                if (tipo == -1)
                {
                    state.Error = true;
                    state.CodigoRespuesta = StringTable.Get(125509);
                    state.Mensaje = StringTable.Get(157852);
                    return state;
                }

                Pos pos = this.repository.GetPos();

                CfeBase cfeBase = CfeRules.BuildCfeBase(cfe, pos);

                this.ValidateContent(cfe, cfeBase, pos, state);

                return state;
            }
            catch (ApplicationException exc)
            {
                this.session.Logger.Warn(string.Format(StringTable.Get(159926), exc.Message), exc);
                state.CodigoRespuesta = StringTable.Get(125509);
                state.Error = true;
                state.Mensaje = exc.Message;
            }
            catch (Exception exc)
            {
                this.session.Logger.Error(string.Format(StringTable.Get(159926), exc.Message), exc);
                state.CodigoRespuesta = StringTable.Get(25616);
                state.Error = true;
                state.Mensaje = exc.Message;
            }
            return state;
        }

        /// <summary>
        /// Blanks the amount, currency and exchange-rate data of every reference in the CFE. The
        /// CFE's Item holds one concrete document type, so at most one of the casts below succeeds
        /// and only that type's Referencia array is cleared.
        /// </summary>
        private static void ClearReferenceAmounts(CFE cfe)
        {
            if (cfe == null)
                return;

            if (((CFEDefType)cfe).Item == null)
                return;

            CFEDefTypeEFact eFactura = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
            CFEDefTypeETck eTicket = ((CFEDefType)cfe).Item as CFEDefTypeETck;
            CFEDefTypeEFact_Exp eFacturaExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp eRemitoExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
            CFEDefTypeEResg eResguardo = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
            CFEDefTypeEBoleta eBoleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;

            if ((eFactura != null) && (eFactura.Referencia != null))
                ClearReferences(eFactura.Referencia);
            else if ((eTicket != null) && (eTicket.Referencia != null))
                ClearReferences(eTicket.Referencia);
            else if ((eFacturaExp != null) && (eFacturaExp.Referencia != null))
                ClearReferences(eFacturaExp.Referencia);
            else if ((eRemitoExp != null) && (eRemitoExp.Referencia != null))
                ClearReferences(eRemitoExp.Referencia);
            else if ((eResguardo != null) && (eResguardo.Referencia != null))
                ClearReferences(eResguardo.Referencia);
            else if ((eBoleta != null) && (eBoleta.Referencia != null))
                ClearReferences(eBoleta.Referencia);
        }

        /// <summary>
        /// Resets the Specified flags, which XmlSerializer uses to decide whether to write the
        /// optional elements, and zeroes the values. The amount, currency and exchange rate then
        /// vanish from the signed XML. TpoMonedaRef itself keeps its value and is only marked
        /// unspecified.
        /// </summary>
        private static void ClearReferences(ReferenciaReferencia[] references)
        {
            if (references == null)
                return;

            foreach (ReferenciaReferencia reference in references)
            {
                reference.MntCFErefSpecified = false;
                reference.MntCFEref = decimal.Zero;
                reference.TpoMonedaRefSpecified = false;
                reference.TpoCambioRefSpecified = false;
                reference.TpoCambioRef = decimal.Zero;
            }
        }

        /// <summary>
        /// Decides whether reference amounts are stripped. They are kept when the client parameters
        /// say to keep them, or when the document's reference array exists but is empty. In all
        /// other cases they are stripped unless the parameters accept amounts. For example, if
        /// KeepsReferenceAmounts is false, there are two references and AcceptsReferenceAmounts is
        /// false, the result is true.
        /// </summary>
        private bool ShouldClearReferenceAmounts(CFE cfe)
        {
            ClientParameters parameters = ClientParameters.GetInstance();
            if (parameters.KeepsReferenceAmounts())
                return false;

            CFEDefTypeEFact eFactura = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
            CFEDefTypeETck eTicket = ((CFEDefType)cfe).Item as CFEDefTypeETck;
            CFEDefTypeEFact_Exp eFacturaExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp eRemitoExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
            CFEDefTypeEResg eResguardo = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
            CFEDefTypeEBoleta eBoleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;

            if ((eFactura != null) && (eFactura.Referencia != null))
            {
                if (eFactura.Referencia.Length == 0)
                    return false;
            }
            else if ((eTicket != null) && (eTicket.Referencia != null))
            {
                if (eTicket.Referencia.Length == 0)
                    return false;
            }
            else if ((eFacturaExp != null) && (eFacturaExp.Referencia != null))
            {
                if (eFacturaExp.Referencia.Length == 0)
                    return false;
            }
            else if ((eRemitoExp != null) && (eRemitoExp.Referencia != null))
            {
                if (eRemitoExp.Referencia.Length == 0)
                    return false;
            }
            else if ((eResguardo != null) && (eResguardo.Referencia != null))
            {
                if (eResguardo.Referencia.Length == 0)
                    return false;
            }
            else if ((eBoleta != null) && (eBoleta.Referencia != null))
            {
                if (eBoleta.Referencia.Length == 0)
                    return false;
            }

            return !(parameters.AcceptsReferenceAmounts());
        }

        /// <summary>
        /// Runs five validators in a fixed order and stops at the first failure: header, receiver,
        /// totals, taxes, and header against detail. It fills the state with a shared error code
        /// and either the gathered text or a default message. The later validators write into one
        /// shared StringBuilder. When every validator passes, the state is left untouched.
        /// </summary>
        private void ValidateContent(CFE cfe, CfeBase cfeBase, Pos pos, EstadoCfe state)
        {
            StringBuilder errors = new StringBuilder();

            string message;

            // Valida el cabezal.
            if (!CfeDocumentValidator.ValidateCfe(cfeBase, cfe, out message))
            {
                state.Error = true;
                state.CodigoRespuesta = StringTable.Get(160003);
                state.Mensaje = message ?? StringTable.Get(160008);
                return;
            }

            if (!VerificarReceptorValidator.Validate(cfe, cfeBase, pos, errors))
            {
                state.Error = true;
                state.CodigoRespuesta = StringTable.Get(160003);
                state.Mensaje = (errors.Length > 0) ? errors.ToString() : StringTable.Get(160008);
                return;
            }

            if (!CfeStructureValidator.ValidateTotales(cfe, cfeBase, pos, errors))
            {
                state.Error = true;
                state.CodigoRespuesta = StringTable.Get(160003);
                state.Mensaje = (errors.Length > 0) ? errors.ToString() : StringTable.Get(160008);
                return;
            }

            if (!ImpuestosCfeValidator.Validate(cfeBase, pos, errors))
            {
                state.Error = true;
                state.CodigoRespuesta = StringTable.Get(160003);
                state.Mensaje = (errors.Length > 0) ? errors.ToString() : StringTable.Get(160008);
                return;
            }

            if (!CabezalVsDetalleCfeValidator.Validate(cfe, cfeBase, pos, errors))
            {
                state.Error = true;
                state.CodigoRespuesta = StringTable.Get(160003);
                state.Mensaje = (errors.Length > 0) ? errors.ToString() : StringTable.Get(160008);
                return;
            }
        }

        /// <summary>
        /// Takes the security code from the QR data. The data must split into exactly seven
        /// comma-separated fields. The seventh field is URL-decoded and cut to six characters. For
        /// example, "a,b,c,d,e,f,XyZ%2B12" decodes to "XyZ+12" and stays as it is. A decoded value
        /// shorter than six characters becomes null, and any other field count leaves
        /// CodigoSeguridad as it was.
        /// </summary>
        public static void ExtractSecurityCode(EstadoCfe state)
        {
            // Obtiene el código de seguridad de datos del QR
            if (!string.IsNullOrEmpty(state.DatosQr))
            {
                string[] fields = state.DatosQr.Split(',');
                if (fields.Length == 7)
                {
                    state.CodigoSeguridad = HttpUtility.UrlDecode(fields[6]);
                    if (!string.IsNullOrEmpty(state.CodigoSeguridad))
                        state.CodigoSeguridad = (state.CodigoSeguridad.Length < 6) ? null : state.CodigoSeguridad.Substring(0, 6);
                }
            }
        }

        /// <summary>
        /// Takes one queued card transaction inside a serializable transaction, sends it and
        /// updates its row. Returns true when the row was updated and committed, even if the server
        /// rejected the transaction. Returns false when there was no row, the server was inactive
        /// or an exception caused a rollback.
        /// </summary>
        private bool ProcessPendingCardTransaction(int trace, int timeout)
        {
            if (UcfeServerController.IsActive)
            {
                using (SqlConnection connection = new SqlConnection(session.PosConfiguration.ConexionBaseDatos))
                {
                    connection.Open();
                    // Serializable isolation keeps the selected row locked until commit or
                    // rollback. Because the server call below happens inside this transaction,
                    // those locks are held for as long as the send takes, up to the timeout.
                    SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable);
                    SqlCommand selectCommand = new SqlCommand(StringTable.Get(160099), connection, transaction);

                    selectCommand.Parameters.AddWithValue(StringTable.Get(33283), this.session.PosId);
                    // The query receives the POS id and the current time as parameters.
                    selectCommand.Parameters.AddWithValue(StringTable.Get(162041), System.DateTime.Now);

                    SqlDataReader reader = null;

                    try
                    {
                        int id = -1;
                        int attempts = 0;

                        TransaccionTarjeta cardTransaction = null;

                        reader = selectCommand.ExecuteReader();
                        // Only the first row is used. Columns 1, 2 and 5 are read without a null
                        // check, and for the operation only the first character of column 5 is
                        // kept.
                        if (!reader.IsClosed && reader.Read())
                        {
                            id = reader.GetInt32(0);

                            cardTransaction = new TransaccionTarjeta();

                            cardTransaction.IdTransaccion = reader.GetString(1);
                            cardTransaction.Estado = (EstadoTransaccionTarjeta)reader.GetInt32(2);
                            cardTransaction.Operacion = reader.GetString(5)[0];

                            if (!reader.IsDBNull(3)) cardTransaction.EstadoAnterior = (EstadoTransaccionTarjeta)reader.GetInt32(3);
                            if (!reader.IsDBNull(4)) cardTransaction.UuidCfe = reader.GetString(4);
                            if (!reader.IsDBNull(6)) cardTransaction.NumeroTerminal = reader.GetString(6);
                            if (!reader.IsDBNull(7)) cardTransaction.CodigoComercio = reader.GetString(7);
                            if (!reader.IsDBNull(8)) cardTransaction.Importe = reader.GetDecimal(8);
                            if (!reader.IsDBNull(9)) cardTransaction.ImportePropinaOAdelanto = reader.GetDecimal(9);
                            if (!reader.IsDBNull(10)) cardTransaction.ImporteDevolucionImpuestos = reader.GetDecimal(10);
                            if (!reader.IsDBNull(11)) cardTransaction.Moneda = reader.GetString(11);
                            if (!reader.IsDBNull(12)) cardTransaction.MesesDiferidos = reader.GetInt32(12);
                            if (!reader.IsDBNull(13)) cardTransaction.Cuotas = reader.GetInt32(13);
                            if (!reader.IsDBNull(14)) cardTransaction.Plan = reader.GetString(14);
                            if (!reader.IsDBNull(15)) cardTransaction.Documento = reader.GetString(15);
                            if (!reader.IsDBNull(16)) cardTransaction.NumeroDeFactura = reader.GetInt32(16);
                            if (!reader.IsDBNull(17)) cardTransaction.DevolucionDeImpuesto = reader.GetString(17);
                            if (!reader.IsDBNull(18)) cardTransaction.Ticket = reader.GetInt32(18);
                            if (!reader.IsDBNull(19)) cardTransaction.Lote = reader.GetInt32(19);
                            if (!reader.IsDBNull(20)) cardTransaction.DatosAdicionales = reader.GetString(20);
                            if (!reader.IsDBNull(21)) cardTransaction.CodigoAutorizacion = reader.GetString(21);
                            if (!reader.IsDBNull(22)) cardTransaction.CodigoRespuesta = reader.GetString(22);
                            if (!reader.IsDBNull(23)) cardTransaction.IdAdquirente = reader.GetString(23);
                            if (!reader.IsDBNull(24)) cardTransaction.CodigoEmisor = reader.GetString(24);
                            if (!reader.IsDBNull(25)) cardTransaction.NumeroDeTarjeta = reader.GetString(25);
                            if (!reader.IsDBNull(26)) cardTransaction.FechaVencimiento = reader.GetString(26);
                            if (!reader.IsDBNull(27)) cardTransaction.TipoIngresoTarjeta = reader.GetString(27)[0];
                            if (!reader.IsDBNull(28)) cardTransaction.FechaHoraTransaccion = reader.GetDateTime(28);
                            if (!reader.IsDBNull(29)) cardTransaction.TicketOriginal = reader.GetInt32(29);
                            if (!reader.IsDBNull(30)) cardTransaction.FechaOriginal = reader.GetDateTime(30);
                            if (!reader.IsDBNull(31)) cardTransaction.EmvApplicationName = reader.GetString(31);
                            if (!reader.IsDBNull(32)) cardTransaction.EmvApplicationIdentifier = reader.GetString(32);
                            if (!reader.IsDBNull(33)) cardTransaction.TipoDeCuenta = reader.GetString(33);
                            if (!reader.IsDBNull(34)) cardTransaction.Cuenta = reader.GetString(34);
                            if (!reader.IsDBNull(35)) cardTransaction.NombreTarjetahabiente = reader.GetString(35);
                            if (!reader.IsDBNull(36)) cardTransaction.ImporteFactura = reader.GetDecimal(36);
                            if (!reader.IsDBNull(37)) cardTransaction.ImporteGravadoTransaccion = reader.GetDecimal(37);
                            if (!reader.IsDBNull(38)) cardTransaction.TipoOrigenTarjeta = reader.GetString(38);
                            if (!reader.IsDBNull(39)) cardTransaction.FechaHoraCierreLote = reader.GetDateTime(39);
                            // The stored attempt count, zero when NULL. It is only used to compute
                            // the next count if the send fails.
                            if (!reader.IsDBNull(40)) attempts = reader.GetInt32(40);
                        }
                        // The reader must be closed before the update command runs on the same
                        // connection, since the connection allows only one open reader at a time.
                        reader.Close();

                        // With no row nothing is committed. The open transaction ends when the
                        // finally block closes the connection, and the worker's card loop stops.
                        if (cardTransaction == null)
                            return false;

                        CardPaymentResult result = this.SendCardTransaction(cardTransaction, trace, timeout);

                        SqlCommand updateCommand;

                        if (result.Ok)
                        {
                            // On success the update statement depends on whether the transaction
                            // was confirmed. The status written is 6 when FechaHoraCierreLote is
                            // null and 8 when it has a value.
                            if (cardTransaction.Estado == EstadoTransaccionTarjeta.Confirmada)
                                updateCommand = new SqlCommand(StringTable.Get(162050), connection, transaction);
                            else
                                updateCommand = new SqlCommand(StringTable.Get(162438), connection, transaction);

                            updateCommand.Parameters.AddWithValue(StringTable.Get(42531), id);
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33352), (cardTransaction.FechaHoraCierreLote == null) ? 6 : 8);
                            updateCommand.Parameters.AddWithValue(StringTable.Get(162041), System.DateTime.Now);
                        }
                        else
                        {
                            // On failure the count goes up by one and the next attempt time is set
                            // to ten minutes from now. For example, a row read with 2 attempts is
                            // written with 3, and the server's message or NULL is stored
                            // alongside.
                            attempts++;

                            updateCommand = new SqlCommand(StringTable.Get(162944), connection, transaction);

                            updateCommand.Parameters.AddWithValue(StringTable.Get(42531), id);
                            updateCommand.Parameters.AddWithValue(StringTable.Get(163638), System.DateTime.Now.AddMinutes(10.0));
                            updateCommand.Parameters.AddWithValue(StringTable.Get(102430), attempts);

                            if (result.Mensaje == null)
                            {
                                updateCommand.Parameters.AddWithValue(StringTable.Get(102489), System.DBNull.Value);
                            }
                            else
                            {
                                updateCommand.Parameters.AddWithValue(StringTable.Get(102489), result.Mensaje);
                            }
                        }

                        updateCommand.ExecuteNonQuery();

                        transaction.Commit();
                        // True even after a failed send, so Run keeps draining. The failed row has
                        // been rescheduled rather than retried in the same pass.
                        return true;
                    }
                    catch (Exception exc)
                    {
                        // A failure anywhere, including the send, is logged and the transaction
                        // rolled back. Errors during the rollback are ignored. The method then
                        // returns false, which stops the card loop for this pass.
                        session.Logger.Error(string.Format(StringTable.Get(163673), exc.Message), exc);

                        try
                        {
                            if (reader != null)
                                reader.Close();

                            transaction.Rollback();
                        }
                        catch { }
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();

                        connection.Close();
                    }
                }
            }
            else
                session.Logger.Info(string.Format(StringTable.Get(163754), this.session.PosId, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));

            return false;
        }

        /// <summary>
        /// Wraps the transaction with the trace and the branch and terminal codes. A reply that is
        /// not a CardPaymentResult, including null on a timeout, becomes a failed result with a
        /// fixed message, so callers always get a non-null result.
        /// </summary>
        private CardPaymentResult SendCardTransaction(TransaccionTarjeta cardTransaction, int trace, int timeout)
        {
            CardPaymentTransaction request = new CardPaymentTransaction()
            {
                Trace = trace,
                Sucursal = session.PosConfiguration.CodigoSucursal,
                Terminal = session.PosConfiguration.CodigoTerminal,
                TransaccionTarjeta = cardTransaction
            };

            CardPaymentResult result = UcfeServerController.SendRequest(request, timeout) as CardPaymentResult;

            if (result == null)
                return new CardPaymentResult() { Ok = false, Mensaje = StringTable.Get(163974) };

            return result;
        }

        /// <summary>
        /// Sends the next queued CFE for this POS and records the outcome. Returns null when the
        /// queue has no row. Returns the server's state after a committed update. Returns a pending
        /// error state when the server is inactive or anything fails, and in that case the row
        /// stays as it was.
        /// </summary>
        private EstadoCfe ProcessPendingCfe(int trace, int timeout)
        {
            if (UcfeServerController.IsActive)
            {
                using (SqlConnection connection = new SqlConnection(session.PosConfiguration.ConexionBaseDatos))
                {
                    connection.Open();
                    // Only the id is read here, outside any transaction. The full row is read
                    // again by id inside the transaction below.
                    SqlCommand selectCommand = new SqlCommand(StringTable.Get(164009), connection);

                    selectCommand.Parameters.AddWithValue(StringTable.Get(33283), this.session.PosId);

                    long id = -1;
                    SqlDataReader reader = null;
                    SqlTransaction transaction = null;

                    try
                    {
                        reader = selectCommand.ExecuteReader();
                        if (!reader.IsClosed && reader.Read())
                            id = (long)reader[StringTable.Get(27700)];
                        reader.Close();
                        reader = null;

                        // No queued CFE: null tells Run that the queue is empty.
                        if (id == -1)
                            return null; // No hay CFEs en espera

                        // Read-committed isolation covers only the full read, the update and the
                        // extra sent-date command.
                        transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted);
                        SqlCommand cfeCommand = new SqlCommand(StringTable.Get(164191), connection, transaction);

                        cfeCommand.Parameters.AddWithValue(StringTable.Get(37849), id);
                        cfeCommand.Parameters.AddWithValue(StringTable.Get(33283), this.session.PosId);

                        string adenda = string.Empty;
                        byte[] signedCfe = null;

                        string qrData = string.Empty;
                        int tipoCfe = -1;
                        string serie = string.Empty;
                        long numero = -1;
                        System.DateTime createdAt = System.DateTime.MinValue;
                        // A fresh GUID is only a default. The row's UUID overwrites it whenever
                        // the row is found.
                        string uuid = System.Guid.NewGuid().ToString();
                        string certificate = string.Empty;
                        int attempts = 0;
                        DateTime? firstProcessedAt = null;

                        string receiverEmail = null;

                        // Reset so that a row that vanished between the two selects shows up as -1
                        // below and returns null instead of sending empty data.
                        id = -1;
                        reader = cfeCommand.ExecuteReader();
                        if (!reader.IsClosed && reader.Read())
                        {
                            id = (long)reader[StringTable.Get(27700)];
                            if (!reader.IsDBNull(reader.GetOrdinal(StringTable.Get(28046))))
                                adenda = (string)reader[StringTable.Get(28046)];
                            serie = (string)reader[StringTable.Get(27737)];
                            qrData = (reader[StringTable.Get(28080)] != System.DBNull.Value) ? (string)reader[StringTable.Get(28080)] : string.Empty;
                            // The folio column is read as an int and widened to the long the
                            // submission expects.
                            numero = (int)reader[StringTable.Get(27748)];
                            tipoCfe = (int)reader[StringTable.Get(27722)];
                            uuid = (string)reader[StringTable.Get(27761)];
                            createdAt = (DateTime)reader[StringTable.Get(27783)];
                            attempts = (int)reader[StringTable.Get(27917)];
                            signedCfe = (byte[])reader[StringTable.Get(164709)];
                            if (!reader.IsDBNull(reader.GetOrdinal(StringTable.Get(28118))))
                                receiverEmail = (string)reader[StringTable.Get(28118)];
                            if (reader[StringTable.Get(27810)] != System.DBNull.Value) firstProcessedAt = (DateTime?)reader[StringTable.Get(27810)];
                            if (!reader.IsDBNull(reader.GetOrdinal(StringTable.Get(28095)))) certificate = (string)reader[StringTable.Get(28095)];
                        }
                        reader.Close();
                        reader = null;

                        if (id == -1)
                            return null;

                        // The send happens while the transaction is open. SendCfe turns a missing
                        // reply into a pending state and does not throw for it.
                        EstadoCfe state = this.SendCfe(trace, adenda, signedCfe, qrData, tipoCfe, serie, numero, createdAt, uuid, certificate, timeout, receiverEmail);

                        // Every send counts as an attempt, including one that leaves the CFE
                        // pending.
                        attempts++;

                        SqlCommand updateCommand = new SqlCommand(StringTable.Get(164730), connection, transaction);

                        // Fecha que se envió
                        if (state.FechaYHoraDeEnvio.HasValue)
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33439), state.FechaYHoraDeEnvio.Value);
                        else
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33439), System.DBNull.Value);

                        // The first processing date is set once, from the first send date, and is
                        // kept on later retries. For example, a row first sent at 10:00 and resent
                        // at 10:05 keeps 10:00.
                        if (!firstProcessedAt.HasValue && state.FechaYHoraDeEnvio.HasValue)
                            firstProcessedAt = state.FechaYHoraDeEnvio.Value;

                        // Fecha del primer procesamiento
                        if (firstProcessedAt.HasValue)
                            updateCommand.Parameters.AddWithValue(StringTable.Get(165374), firstProcessedAt);
                        else
                            updateCommand.Parameters.AddWithValue(StringTable.Get(165374), System.DBNull.Value);

                        // Fecha de respuesta se considera el procesamiento del resultado.
                        if (!string.IsNullOrEmpty(state.CodigoRespuesta))
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33470), System.DateTime.Now);
                        else
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33470), System.DBNull.Value);

                        updateCommand.Parameters.AddWithValue(StringTable.Get(33509), attempts);
                        updateCommand.Parameters.AddWithValue(StringTable.Get(165409), trace);

                        if (string.IsNullOrEmpty(state.CodigoRespuesta))
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33571), System.DBNull.Value);
                        else
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33571), state.CodigoRespuesta);

                        if (string.IsNullOrEmpty(state.Mensaje))
                            updateCommand.Parameters.AddWithValue(StringTable.Get(165422), System.DBNull.Value);
                        else
                            updateCommand.Parameters.AddWithValue(StringTable.Get(165422), state.Mensaje);

                        updateCommand.Parameters.AddWithValue(StringTable.Get(37849), id);
                        // GetSendState maps the outcome to the stored status, so a pending state
                        // keeps the row in the queue.
                        updateCommand.Parameters.AddWithValue(StringTable.Get(33352), this.GetSendState(state));
                        updateCommand.ExecuteNonQuery();

                        // An extra statement runs only when the server reported a send time, and
                        // it receives that time and the POS id.
                        if (state.FechaYHoraDeEnvio.HasValue)
                        {
                            SqlCommand sentCommand = new SqlCommand(StringTable.Get(165439), connection, transaction);
                            sentCommand.Parameters.AddWithValue(StringTable.Get(33439), state.FechaYHoraDeEnvio.Value);
                            sentCommand.Parameters.AddWithValue(StringTable.Get(33283), this.session.PosId);
                            sentCommand.ExecuteNonQuery();
                        }

                        transaction.Commit();

                        return state;
                    }
                    catch (Exception exc)
                    {
                        // On any failure the method logs, rolls back when a transaction exists,
                        // and falls through to the pending error state below. The attempt count
                        // and status of the row are left as they were.
                        this.session.Logger.Error(string.Format(StringTable.Get(165595), exc.Message), exc);

                        try
                        {
                            if (reader != null)
                                reader.Close();

                            if (transaction != null)
                                transaction.Rollback();
                        }
                        catch (Exception) { }
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();

                        if (connection != null)
                            connection.Close();
                    }
                }
            }
            else
            {
                session.Logger.Info(string.Format(StringTable.Get(165644), this.session.PosId, trace, this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal));
            }

            // A pending error state, so Run stops draining for this pass and ProcessCfe reads the
            // unchanged row back from the database.
            return new EstadoCfe()
            {
                PendienteDeEnvio = true,
                Error = true,
                Mensaje = StringTable.Get(165838)
            };
        }

        /// <summary>
        /// Example: PendienteDeEnvio false with Error true gives 1. PendienteDeEnvio true gives 0
        /// whatever Error holds.
        /// </summary>
        private int GetSendState(EstadoCfe state)
        {
            // 0 = pendiente de envío, 1 = error al enviar, 2 = exitoso
            int sendState = 0;

            // Si no está pendiente procesa
            if (!state.PendienteDeEnvio)
                sendState = (state.Error) ? 1 : 2;

            return sendState;
        }

        /// <summary>
        /// Builds the submission from the stored row and stamps it with the current local time. It
        /// sends the submission with the given timeout and returns the server's state with its
        /// security code extracted.
        /// </summary>
        private EstadoCfe SendCfe(int trace, string adenda, byte[] signedCfe, string qrData, int tipoCfe, string serie, long numero, DateTime createdAt, string uuid, string certificate, int timeout, string receiverEmail)
        {
            CfeSubmission request = new CfeSubmission()
            {
                FechaHoraEnvio = System.DateTime.Now,
                Sucursal = this.session.PosConfiguration.CodigoSucursal,
                Terminal = this.session.PosConfiguration.CodigoTerminal,
                Adenda = adenda,
                CfeFirmado = Encoding.UTF8.GetString(signedCfe),
                DatosQr = qrData,
                TipoCfe = tipoCfe,
                Serie = serie,
                NumeroFolio = numero,
                FechaHoraAlta = createdAt,
                Trace = trace,
                UuId = uuid,
                Certificado = certificate,
                EmailEnvioPdfReceptor = receiverEmail
            };

            object response = UcfeServerController.SendRequest(request, timeout);

            EstadoCfe state = response as EstadoCfe;

            // No reply, or a reply that is not an EstadoCfe, counts as not yet sent. GetSendState
            // maps it to 0, so the row stays queued for the next pass.
            if (state == null)
            {
                return new EstadoCfe()
                {
                    PendienteDeEnvio = true,
                    Error = true,
                    Mensaje = StringTable.Get(165913)
                };
            }

            ExtractSecurityCode(state);

            return state;
        }

        /// <summary>
        /// Writes the certificate as a file under the working folder, in a per-branch-and-terminal
        /// folder and then a per-date folder. The file is named after the certificate's serial
        /// number in decimal form. An existing file is left as it is, and every failure is logged,
        /// never thrown.
        /// </summary>
        private void SaveCertificate(DateTime date, string certificateBase64)
        {
            try
            {
                string folder = EnsureDirectory(session.PosConfiguration.CarpetaDeTrabajo);

                folder = EnsureDirectory(Path.Combine(folder, string.Format(StringTable.Get(165968), this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal)));
                folder = EnsureDirectory(Path.Combine(folder, date.ToString(StringTable.Get(165983))));

                // Invalid Base64 or certificate bytes throw here and are caught by the outer
                // handler, so nothing is written.
                byte[] certificateBytes = Convert.FromBase64String(certificateBase64);

                string fileName = Path.Combine(folder, string.Format(StringTable.Get(6563), Utils.GetCertificateSerialNumberAsDecimal(new X509Certificate2(certificateBytes))));

                if (File.Exists(fileName))
                    return;

                try
                {
                    using (FileStream stream = File.Create(fileName))
                    {
                        stream.Write(certificateBytes, 0, certificateBytes.Length);
                        stream.Flush();
                        stream.Close();
                    }
                }
                catch (Exception exc)
                {
                    session.Logger.Error(string.Format(StringTable.Get(6476), fileName), exc);
                }
            }
            catch (Exception exc)
            {
                session.Logger.Error(StringTable.Get(6578), exc);
            }
        }

        /// <summary>
        /// Writes XML text into the same per-branch, per-terminal, per-date folder layout. Empty or
        /// null XML writes nothing, and an existing file with the same name is replaced.
        /// </summary>
        private void SaveXml(DateTime date, string fileName, string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return;

            string folder = EnsureDirectory(session.PosConfiguration.CarpetaDeTrabajo);

            folder = EnsureDirectory(Path.Combine(folder, string.Format(StringTable.Get(165968), this.session.PosConfiguration.CodigoSucursal, this.session.PosConfiguration.CodigoTerminal)));
            folder = EnsureDirectory(Path.Combine(folder, date.ToString(StringTable.Get(165983))));

            try
            {
                using (FileStream stream = File.Create(Path.Combine(folder, fileName)))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(xml);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                    stream.Close();
                }
            }
            catch (Exception exc)
            {
                session.Logger.Error(string.Format(StringTable.Get(6476), exc));
            }
        }

        /// <summary>
        /// Returns a folder that exists, or the best fallback. If creating the requested path
        /// fails, a looked-up subfolder of the current directory is tried, and after that the
        /// current directory itself. A creation failure therefore changes the returned path instead
        /// of throwing.
        /// </summary>
        private static string EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    try
                    {
                        path = Path.Combine(Environment.CurrentDirectory, StringTable.Get(138781));
                        Directory.CreateDirectory(path);
                    }
                    catch (Exception)
                    {
                        path = Environment.CurrentDirectory;
                    }
                }
            }
            return path;
        }

        public static string GetAppSetting(string key)
        {
            // Returns null when the key is missing from appSettings.
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Reserves a number, signs the CFE, zips it and inserts its row within one database
        /// transaction, then returns the new row id. Contingency types use the serie and number
        /// given with the document and a range found or requested for them. Other types take the
        /// next number from the active range and move that range forward. Any exception rolls back
        /// and is rethrown for ProcessCfe to turn into an error state.
        /// </summary>
        private long StoreCfe(CFE cfe, string adenda, int posId, int tipoCfe, string guid, string serieContingencia, string numeroContingencia, string cfeXml, DateTime fechaCfe, string receiverEmail)
        {
            using (SqlConnection connection = new SqlConnection(session.PosConfiguration.ConexionBaseDatos))
            {
                connection.Open();

                // Normal types use serializable isolation, so reading the next number and writing
                // it back are one step and two concurrent calls cannot receive the same number.
                // Contingency types bring their own number and use read-committed isolation.
                SqlTransaction transaction = connection.BeginTransaction((IsContingencyType((TipoCfe)tipoCfe)) ? IsolationLevel.ReadCommitted : IsolationLevel.Serializable);

                // Selecciona el rango CAE activo
                SqlCommand rangeCommand = new SqlCommand(StringTable.Get(166000), connection, transaction);

                rangeCommand.Parameters.AddWithValue(StringTable.Get(33283), posId);
                rangeCommand.Parameters.AddWithValue(StringTable.Get(167302), tipoCfe);

                // Actualiza datos del rango CAE
                SqlCommand updateRangeCommand = new SqlCommand(StringTable.Get(167319), connection, transaction);

                // Inserta CFE generado
                SqlCommand insertCommand = new SqlCommand(StringTable.Get(168549), connection, transaction);

                SqlDataReader reader = null;

                try
                {
                    int numero = -1;
                    string serie = string.Empty;
                    int rangeId = -1;
                    long caeId = -1;
                    int numeroDesde = -1;
                    int numeroHasta = -1;
                    DateTime vencimiento = System.DateTime.MinValue;
                    bool caeEspecial = false;
                    string causalCaeEspecial = null;
                    // The default special-CAE type. It is overwritten only when the range is
                    // special, and SignCfe only uses it in that case.
                    int? tipoCaeEspecial = 1;

                    // Para evaluar tiempos de respuesta de la base de datos
                    Stopwatch stopwatch = new Stopwatch();
                    double elapsed;

                    if (IsContingencyType((TipoCfe)tipoCfe))
                    {
                        // int.Parse throws if the contingency number does not fit an int. The
                        // exception reaches the catch below, which rolls back and rethrows.
                        numero = int.Parse(numeroContingencia);
                        serie = serieContingencia;

                        SqlCommand contingencyCommand = new SqlCommand(StringTable.Get(169931), connection, transaction);
                        contingencyCommand.Parameters.AddWithValue(StringTable.Get(33283), posId);
                        contingencyCommand.Parameters.AddWithValue(StringTable.Get(167302), tipoCfe);
                        contingencyCommand.Parameters.AddWithValue(StringTable.Get(33313), serie);
                        contingencyCommand.Parameters.AddWithValue(StringTable.Get(33326), numeroContingencia);

                        stopwatch.Restart();

                        session.Logger.Debug(StringTable.Get(171397));

                        using (SqlDataReader contingencyReader = contingencyCommand.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            if (contingencyReader.Read())
                            {
                                // A matching range whose date in column 4 is earlier than the
                                // document date is rejected as no valid CAE instead of being used.
                                if (contingencyReader.GetDateTime(4) < fechaCfe) throw new NoExisteCaeException(StringTable.Get(171468));
                                rangeId = contingencyReader.GetInt32(0);
                            }
                        }

                        elapsed = stopwatch.Elapsed.TotalMilliseconds;
                        session.Logger.Debug(System.String.Format(StringTable.Get(171561), elapsed));

                        // When no local range covers the contingency folio, one is requested from
                        // the server for that exact serie and number. The new range is inserted,
                        // and the repository's related queue cleared, before the range is used.
                        if (rangeId == -1)
                        {
                            SolicitudRangosCae rangeRequest = new SolicitudRangosCae()
                            {
                                CfeType = tipoCfe,
                                RequestDate = System.DateTime.Now,
                                Sucursal = this.session.PosConfiguration.CodigoSucursal,
                                Terminal = this.session.PosConfiguration.CodigoTerminal,
                                Trace = this.repository.ConsumeTrace()
                            };

                            object response = UcfeServerController.SendRequest(new CaeRangeFolioRequest()
                            {
                                Solicitud = rangeRequest,
                                NumeroFolio = long.Parse(numeroContingencia),
                                Serie = serie,
                                TipoCfe = tipoCfe
                            }, 30000);

                            // A direct cast: a reply of another type throws InvalidCastException,
                            // while null is turned into NoExisteCaeException on the next line.
                            Cylarix.LibUcfe.Dal.RangoCae newRange = (Cylarix.LibUcfe.Dal.RangoCae)response;

                            if (newRange == null)
                                throw new NoExisteCaeException(StringTable.Get(171670));

                            rangeId = this.repository.InsertRangeAndClearQueue(rangeRequest.CfeType, newRange, rangeRequest);
                        }

                        Cylarix.LibUcfe.Dal.RangoCae range = this.repository.FindCaeRange(rangeId);

                        caeId = range.CaeId;
                        numeroDesde = range.CaeNumeroDesde;
                        numeroHasta = range.CaeNumeroHasta;
                        vencimiento = range.CaeFechaVencimiento;

                        if (range.CaeEspecial)
                        {
                            caeEspecial = true;
                            causalCaeEspecial = range.CausalCaeEsp;
                            tipoCaeEspecial = range.TipoCaeEspecial;
                        }
                    }
                    else
                    {
                        stopwatch.Restart();

                        session.Logger.Debug(StringTable.Get(171397));

                        reader = rangeCommand.ExecuteReader();

                        elapsed = stopwatch.Elapsed.TotalMilliseconds;
                        session.Logger.Debug(System.String.Format(StringTable.Get(171561), elapsed));

                        // Only the first row of the active-range query is used. Special-CAE cause
                        // and type are read only when the range is marked special.
                        if (!reader.IsClosed && reader.Read())
                        {
                            numero = reader.GetInt32(0);
                            serie = reader.GetString(1);
                            rangeId = reader.GetInt32(2);
                            caeId = reader.GetInt64(3);
                            numeroDesde = reader.GetInt32(4);
                            numeroHasta = reader.GetInt32(5);
                            vencimiento = reader.GetDateTime(6);

                            caeEspecial = reader.GetBoolean(7);
                            if (caeEspecial && !reader.IsDBNull(8)) causalCaeEspecial = reader.GetString(8);
                            if (caeEspecial && !reader.IsDBNull(9)) tipoCaeEspecial = reader.GetInt32(9);
                        }
                        reader.Close();

                        // A number still at -1 means there is no active range for this type, and
                        // the exception message names the type.
                        if (numero == -1)
                            throw new ApplicationException(string.Format(StringTable.Get(171763), tipoCfe));

                        stopwatch.Restart();

                        session.Logger.Debug(StringTable.Get(171901));

                        // The range is moved forward inside the transaction. For example, a next
                        // number of 150 gives this CFE 150 and stores 151 for the next call. A
                        // rollback undoes the move.
                        updateRangeCommand.Parameters.AddWithValue(StringTable.Get(171972), (numero + 1));
                        updateRangeCommand.Parameters.AddWithValue(StringTable.Get(33663), rangeId);

                        updateRangeCommand.ExecuteNonQuery();

                        elapsed = stopwatch.Elapsed.TotalMilliseconds;
                        session.Logger.Debug(System.String.Format(StringTable.Get(172003), elapsed));
                    }

                    stopwatch.Restart();

                    session.Logger.Debug(StringTable.Get(172112));

                    // Signing happens before the insert. A signing failure, such as a
                    // CryptographicException, therefore rolls back the range update as well.
                    QrCertificate signed = this.SignCfe(cfe, numero, serie, caeId, numeroDesde, numeroHasta, vencimiento, caeEspecial, causalCaeEspecial, tipaCaeEspecialOrDefault(tipoCaeEspecial));

                    elapsed = stopwatch.Elapsed.TotalMilliseconds;
                    session.Logger.Debug(System.String.Format(StringTable.Get(172187), elapsed));

                    stopwatch.Restart();

                    session.Logger.Debug(StringTable.Get(172300));

                    bool savedInZip = false;

                    // With no signed result, nothing is zipped and the unsigned input XML is
                    // stored instead. The certificate is zipped only when the CFE itself was saved
                    // to the zip.
                    if (signed != null)
                    {
                        string cfeWithAdenda = Utils.CrearCfeAdenda(signed.Content, adenda);

                        // The zip entry is named from the type, the trimmed serie and the number.
                        savedInZip = Utils.GuardarArchivoEnZip(signed.IssuedAt, string.Format(StringTable.Get(172365), tipoCfe, serie.Trim(), numero), cfeWithAdenda, session.PosConfiguration.CarpetaDeTrabajo, session.PosConfiguration.CodigoSucursal, session.PosConfiguration.CodigoTerminal, session.Logger);

                        if (savedInZip)
                            Utils.GuardarCertificadoEnZip(signed.IssuedAt, signed.CertificateBase64, session.PosConfiguration.CarpetaDeTrabajo, session.PosConfiguration.CodigoSucursal, session.PosConfiguration.CodigoTerminal, session.Logger);
                    }

                    elapsed = stopwatch.Elapsed.TotalMilliseconds;
                    session.Logger.Debug(System.String.Format(StringTable.Get(172394), elapsed));

                    insertCommand.Parameters.AddWithValue(StringTable.Get(33283), posId);
                    insertCommand.Parameters.AddWithValue(StringTable.Get(167302), tipoCfe);
                    insertCommand.Parameters.AddWithValue(StringTable.Get(172497), serie);
                    insertCommand.Parameters.AddWithValue(StringTable.Get(172510), numero);
                    insertCommand.Parameters.AddWithValue(StringTable.Get(172523), guid);
                    insertCommand.Parameters.AddWithValue(StringTable.Get(172534), savedInZip);
                    // Stores the signed content when there is one, otherwise the original input
                    // XML, in both cases as UTF-8 bytes.
                    insertCommand.Parameters.AddWithValue(StringTable.Get(172567), (signed != null) ? Encoding.UTF8.GetBytes(signed.Content) : Encoding.UTF8.GetBytes(cfeXml));

                    if (adenda == null)
                        insertCommand.Parameters.AddWithValue(StringTable.Get(172576), System.DBNull.Value);
                    else
                        insertCommand.Parameters.AddWithValue(StringTable.Get(172576), adenda);

                    insertCommand.Parameters.AddWithValue(StringTable.Get(33663), rangeId);

                    if (signed != null)
                    {
                        // Contingency CFEs are stored without QR data even when signed. Normal
                        // CFEs store the QR data produced by signing.
                        if (IsContingencyType((TipoCfe)tipoCfe))
                            insertCommand.Parameters.AddWithValue(StringTable.Get(172591), System.DBNull.Value);
                        else
                            insertCommand.Parameters.AddWithValue(StringTable.Get(172591), signed.QrData);

                        insertCommand.Parameters.AddWithValue(StringTable.Get(172608), signed.CertificateBase64);
                    }
                    else
                    {
                        insertCommand.Parameters.AddWithValue(StringTable.Get(172591), System.DBNull.Value);
                        insertCommand.Parameters.AddWithValue(StringTable.Get(172608), System.DBNull.Value);
                    }

                    if (String.IsNullOrEmpty(receiverEmail))
                        insertCommand.Parameters.AddWithValue(StringTable.Get(172633), System.DBNull.Value);
                    else
                        insertCommand.Parameters.AddWithValue(StringTable.Get(172633), receiverEmail);

                    stopwatch.Restart();

                    session.Logger.Debug(StringTable.Get(172678));

                    // The scalar returned by the insert is cast directly to decimal and later
                    // converted to long for the caller.
                    decimal cfeId = (decimal)insertCommand.ExecuteScalar();

                    elapsed = stopwatch.Elapsed.TotalMilliseconds;
                    session.Logger.Debug(System.String.Format(StringTable.Get(172739), elapsed));

                    stopwatch.Restart();

                    session.Logger.Debug(StringTable.Get(172838));

                    // Committing before the optional command means that command's failure can no
                    // longer undo the stored CFE, although it still raises the exception and
                    // rethrows.
                    transaction.Commit();

                    elapsed = stopwatch.Elapsed.TotalMilliseconds;
                    session.Logger.Debug(System.String.Format(StringTable.Get(172901), elapsed));

                    // The extra command runs unless the app setting equals a looked-up value. A
                    // missing setting also runs it.
                    string setting = GetAppSetting(StringTable.Get(173002));

                    if ((setting == null) || (setting != StringTable.Get(173033)))
                    {
                        stopwatch.Restart();

                        session.Logger.Debug(StringTable.Get(173044));

                        // Runs on the connection with no transaction, after the commit.
                        SqlCommand afterCommitCommand = new SqlCommand(StringTable.Get(173121), connection);
                        afterCommitCommand.ExecuteNonQuery();

                        elapsed = stopwatch.Elapsed.TotalMilliseconds;
                        session.Logger.Debug(System.String.Format(StringTable.Get(173142), elapsed));
                    }

                    session.Logger.Info(string.Format(StringTable.Get(173257), guid, cfeId, tipoCfe, serie, numero));

                    return Convert.ToInt64(cfeId);
                }
                catch (Exception exc)
                {
                    // Logs, closes any open reader, attempts a rollback and ignores errors from
                    // it, then rethrows the original exception unchanged.
                    session.Logger.Error(string.Format(StringTable.Get(173497), exc.Message), exc);

                    try
                    {
                        if (reader != null)
                            reader.Close();

                        transaction.Rollback();
                    }
                    catch (Exception) { }

                    throw;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();

                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        private static int? tipaCaeEspecialOrDefault(int? tipoCaeEspecial)
        {
            return tipoCaeEspecial;
        }

        /// <summary>
        /// Packs the range data for signing. The CAE id is formatted with the invariant culture, so
        /// no culture-specific characters enter the signed document. The special-CAE fields are set
        /// only when the range is special.
        /// </summary>
        private QrCertificate SignCfe(CFE cfe, int numero, string serie, long caeId, int numeroDesde, int numeroHasta, DateTime vencimiento, bool caeEspecial, string causalCaeEspecial, int? tipoCaeEspecial)
        {
            DatosCae datosCae = new DatosCae()
            {
                Autorizacion = caeId.ToString(CultureInfo.InvariantCulture),
                NumeroDesde = numeroDesde,
                NumeroHasta = numeroHasta,
                Vencimiento = vencimiento
            };

            if (caeEspecial)
            {
                datosCae.CaeEspecial = true;
                datosCae.CausalCaeEsp = causalCaeEspecial;
                datosCae.TipoCaeEspecial = tipoCaeEspecial;
            }

            QrCertificate signed = CfeSigningService.GenerateSignedCfe(session, cfe, serie, numero, datosCae);

            return signed;
        }

        public void Dispose()
        {
            // Aborts the worker thread, which Run handles by resetting the abort and logging its
            // exit. Any exception from the abort is logged and not rethrown.
            session.Logger.Debug(StringTable.Get(173566));

            try
            {
                workerThread.Abort();
            }
            catch (Exception exc)
            {
                session.Logger.Error(string.Format(StringTable.Get(173633), exc.Message), exc);
            }
        }

        /// <summary>
        /// Carga la clave del certificado en el servidor
        /// </summary>
        internal bool LoadCertificatePassword(string password)
        {
            // Holds the shared lock, so it cannot interleave with RequestCertificatePassword. An
            // existing password is never replaced: the call returns false and the new value is
            // dropped. It returns true only when this call set the password.
            lock (certificateLock)
            {
                if (!this.HasCertificatePassword)
                {
                    SecureString securePassword = new SecureString();
                    foreach (char character in password)
                        securePassword.AppendChar(character);

                    session.CertificatePassword = securePassword;

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True for the 21 contingency types listed below. These types bring their own serie and
        /// number, use read-committed storage and are stored without QR data.
        /// </summary>
        internal static bool IsContingencyType(TipoCfe tipoCfe)
        {
            switch (tipoCfe)
            {
                case TipoCfe.ETicketContingencia:
                case TipoCfe.NotaCreditoETicketContingencia:
                case TipoCfe.NotaDebitoETicketContingencia:
                case TipoCfe.EFacturaContingencia:
                case TipoCfe.NotaCreditoEFacturaContingencia:
                case TipoCfe.NotaDebitoEFacturaContingencia:
                case TipoCfe.ERemitoContingencia:
                case TipoCfe.EResguardoContingencia:
                case TipoCfe.EFacturaExpContingencia:
                case TipoCfe.NotaCreditoEFacturaExpContingencia:
                case TipoCfe.NotaDebitoEFacturaExpContingencia:
                case TipoCfe.ERemitoExpContingencia:
                case TipoCfe.ETicketCtaAjenaContingencia:
                case TipoCfe.NotaCreditoETicketCtaAjenaContingencia:
                case TipoCfe.NotaDebitoETicketCtaAjenaContingencia:
                case TipoCfe.EFacturaCtaAjenaContingencia:
                case TipoCfe.NotaCreditoEFacturaCtaAjenaContingencia:
                case TipoCfe.NotaDebitoEFacturaCtaAjenaContingencia:
                case TipoCfe.EBoletaEntradaContingencia:
                case TipoCfe.NotaCreditoEBoletaEntradaContingencia:
                case TipoCfe.NotaDebitoEBoletaEntradaContingencia:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the server for the current state of a stored CFE. When the reply has no error, the
        /// row's response code and message are updated and the code is returned. It returns null
        /// when the server is inactive, when the reply has an error, or when any exception occurs,
        /// including a reply that cannot be cast to EstadoCfe.
        /// </summary>
        public string QueryCfeState(CfeInfo cfeInfo)
        {
            try
            {
                if (UcfeServerController.IsActive)
                {
                    EstadoCfe state = (EstadoCfe)UcfeServerController.SendRequest(new CfeInvoiceTransaction()
                    {
                        TipoCfe = cfeInfo.TipoCfe,
                        Serie = cfeInfo.Serie,
                        NumeroFolio = cfeInfo.Folio,
                        Trace = repository.ConsumeTrace(),
                        Sucursal = session.PosConfiguration.CodigoSucursal,
                        Terminal = session.PosConfiguration.CodigoTerminal
                    }, 30000);

                    if (!state.Error)
                        using (SqlConnection connection = new SqlConnection(session.PosConfiguration.ConexionBaseDatos))
                        {
                            connection.Open();

                            // A short serializable transaction covering only this single update.
                            // It is committed before the code is returned.
                            SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable);
                            SqlCommand updateCommand = new SqlCommand(StringTable.Get(173722), connection, transaction);

                            updateCommand.Parameters.AddWithValue(StringTable.Get(37849), cfeInfo.Id);
                            updateCommand.Parameters.AddWithValue(StringTable.Get(33571), state.CodigoRespuesta);
                            if (String.IsNullOrEmpty(state.Mensaje))
                                updateCommand.Parameters.AddWithValue(StringTable.Get(33604), System.DBNull.Value);
                            else
                                updateCommand.Parameters.AddWithValue(StringTable.Get(33604), state.Mensaje);

                            updateCommand.ExecuteNonQuery();

                            transaction.Commit();

                            return state.CodigoRespuesta;
                        }
                }
            }
            catch (Exception exc)
            {
                session.Logger.Error(string.Format(StringTable.Get(173948), exc.Message), exc);
            }

            return null;
        }
    }
}
