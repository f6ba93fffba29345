/*
 * Builds a message type 100 request that reports this client's machine and setup to the server,
 * then applies the client parameters the server sends back. CreateRequestMessage gathers network,
 * processor, OS, runtime, disk, database and certificate data into one serialized entity in field
 * 60. It also sends the trace, the current time and the session's terminal and branch codes.
 * ParseResponse deserializes field 60 of the reply into client parameters, saves them through the
 * repository, copies them onto the shared ClientParameters instance and may update saved settings.
 * It returns the text of field 63, or an empty string.
 */
namespace CaeRanges
{
    class SystemInfoRequest : CaeRangeRequestBase
    {
        public const string EliminatorExecutable = "Eliminator.exe";

        /// <summary>
        /// The session supplies the logger, POS configuration and database context. The repository
        /// reports database size and version and stores the returned parameters.
        /// </summary>
        private readonly PosSession session;
        private readonly CaeRangeRepository repository;
        private readonly int trace;

        public SystemInfoRequest(PosSession session, CaeRangeRepository repository, int trace)
        {
            this.session = session;
            this.repository = repository;
            this.trace = trace;
        }

        public override int[] RequestedFieldNumbers
        {
            get
            {
                return new int[] { 11, 39, 41, 42 };
            }
        }

        public override Trx.Messaging.Iso8583.Iso8583Message CreateRequestMessage()
        {
            // A single DateTime.Now read feeds both the time and date fields, so the two cannot
            // fall on either side of midnight.
            System.DateTime now = System.DateTime.Now;
            Trx.Messaging.Iso8583.Iso8583Message message = new Trx.Messaging.Iso8583.Iso8583Message(100);
            message.Fields.Add(11, trace.ToString(System.Globalization.CultureInfo.InvariantCulture));
            message.Fields.Add(12, string.Format(StringTable.Get(24973), now.Hour, now.Minute, now.Second));
            message.Fields.Add(13, string.Format(StringTable.Get(25010), now.Year, now.Month, now.Day));
            BelreVex.Cfe.Common.Entities.DatosConexionLibUcfe datosConexionLibUcfe = new BelreVex.Cfe.Common.Entities.DatosConexionLibUcfe();
            datosConexionLibUcfe.DireccionMAC = Cylarix.LibUcfe.Utils.GetMACAddress(session.Logger);
            datosConexionLibUcfe.IdProcesador = Cylarix.LibUcfe.Utils.GetCPUId(session.Logger);
            // The client version is taken from the process's entry assembly, not from this
            // library's own assembly.
            datosConexionLibUcfe.VersionUcfeCliente = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            foreach (string ipAddress in Cylarix.LibUcfe.Utils.GetIpAddresses())
            {
                // The first address is formatted with one string-table entry and each later one
                // with another. With three addresses, the first format is used once and the second
                // twice.
                string format = stringBuilder.Length == 0 ? StringTable.Get(26130) : StringTable.Get(26137);

                stringBuilder.AppendFormat(format, ipAddress);
            }

            datosConexionLibUcfe.UltimaIP = stringBuilder.ToString();
            datosConexionLibUcfe.SistemaOperativo = Cylarix.LibUcfe.Utils.GetOSInfo2(session.Logger);
            datosConexionLibUcfe.VersionNetFramework = System.Environment.Version.ToString();
            datosConexionLibUcfe.EspacioLibreEnDisco = Cylarix.LibUcfe.Utils.GetEspacioLibreEnDisco(session.Logger);
            datosConexionLibUcfe.EspacioOcupadoBaseSQL = repository.GetDatabaseSize(session);
            datosConexionLibUcfe.VersionBaseSQL = repository.GetDatabaseVersion(session);
            // SQL Express is detected by a substring test on the version text, and a null version
            // gives false.
            datosConexionLibUcfe.EsSQLExpress = datosConexionLibUcfe.VersionBaseSQL != null && datosConexionLibUcfe.VersionBaseSQL.Contains(StringTable.Get(26146));
            datosConexionLibUcfe.TieneFirmaLocal = !string.IsNullOrEmpty(LibUcfeBootstrap.Settings.UriCertificado);
            // Certificate expiry is read only when a certificate URI is configured, which loads
            // the signing certificate through CfeSigningService; otherwise it stays null.
            datosConexionLibUcfe.VencimientoCertificado = string.IsNullOrEmpty(LibUcfeBootstrap.Settings.UriCertificado) ? new System.DateTime?() : new System.DateTime?(CfeSigningService.GetSigningCertificate(session, false).NotAfter);
            message.Fields.Add(41, session.PosConfiguration.CodigoTerminal.Trim());
            message.Fields.Add(42, session.PosConfiguration.CodigoSucursal.Trim());
            // All the gathered machine data travels as one serialized value in field 60.
            message.Fields.Add(60, datosConexionLibUcfe.Serialize());
            return message;
        }

        public override object ParseResponse(Trx.Messaging.Iso8583.Iso8583Message message)
        {
            // The field 63 text is the return value whatever happens while field 60 is handled.
            string responseMessage = message.Fields[63] != null ? message.Fields[63].ToString() : string.Empty;
            if (message.Fields.Contains(60))
			{
				// Any exception while applying the parameters is logged and swallowed, so the
				// response text is still returned.
				try
				{
                    BelreVex.Cfe.Common.Entities.ParametrosUcfeCliente parametrosUcfeCliente = BelreVex.Cfe.Common.Entities.ParametrosUcfeCliente.Deserialize(message.Fields[60].Value as string);
                    // VersionActualizar is cut at the first '.' found from index 2 onward, and a
                    // string-table suffix is appended. For example, "2.5.1" finds the dot at index
                    // 3 and keeps "2.5". A value with no such dot throws, and the exception ends
                    // in the catch below.
                    if (parametrosUcfeCliente.VersionActualizar != null)
                        LibUcfeBootstrap.Settings.VersionActualizar = parametrosUcfeCliente.VersionActualizar.Substring(0, parametrosUcfeCliente.VersionActualizar.IndexOf('.', 2)) + StringTable.Get(26161);
					if (parametrosUcfeCliente != null)
					{
                        // The parameters are persisted before being copied onto the shared
                        // ClientParameters instance.
                        repository.SaveCfeClientParameters(parametrosUcfeCliente, session);
                        ClientParameters instance = ClientParameters.GetInstance();
                        instance.EsUcfeTest = parametrosUcfeCliente.EsUcfeTest;
						instance.FechaBajaEmisorReceptor = parametrosUcfeCliente.FechaBajaEmisorReceptor;
						instance.TieneControlesReceptor = parametrosUcfeCliente.TieneControlesReceptor;
						instance.MontoEnUiParaEnviarDgi = parametrosUcfeCliente.MontoEnUiParaEnviarDgi;
                        instance.MontoEnUiParaEnviarDgiNuevo = parametrosUcfeCliente.MontoEnUiParaEnviarDgiNuevo;
                        instance.FechaMontoEnUiParaEnviarDgiNuevo = parametrosUcfeCliente.FechaMontoEnUiParaEnviarDgiNuevo;
                        // The names differ here: FechaFormato25 takes the validation date, while
                        // FechaFormato25Empresa takes the field-removal date.
                        instance.FechaFormato25 = parametrosUcfeCliente.FechaFormato25Validaciones;
                        instance.FechaFormato25Empresa = parametrosUcfeCliente.FechaFormato25RemoverCampos;
                        bool? eliminarUcfeCliente1 = LibUcfeBootstrap.Settings.EliminarUcfeCliente;
						bool? eliminarUcfeCliente2 = parametrosUcfeCliente.EliminarUcfeCliente;
                        // The nullable flags are compared both by value and by HasValue, so null
                        // versus false counts as a change. Settings are written and saved only
                        // when the server value differs.
                        if (!(eliminarUcfeCliente1.GetValueOrDefault() == eliminarUcfeCliente2.GetValueOrDefault() && eliminarUcfeCliente1.HasValue == eliminarUcfeCliente2.HasValue))
						{
                            LibUcfeBootstrap.Settings.EliminarUcfeCliente = parametrosUcfeCliente.EliminarUcfeCliente;
                            LibUcfeBootstrap.SaveSettings();
                            eliminarUcfeCliente2 = parametrosUcfeCliente.EliminarUcfeCliente;
                            // When the new flag is true, a process is started from two
                            // string-table entries, and then the Process object for the current
                            // process is closed.
                            if (eliminarUcfeCliente2.Value)
                            {
                                System.Diagnostics.Process.Start(StringTable.Get(26170), StringTable.Get(26199));
                                System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                                currentProcess.Close();
                            }
						}
					}
				}
				catch (System.Exception ex)
				{
                    session.Logger.Error(StringTable.Get(26212), ex);
				}
			}

            // This info entry is logged on every reply, after any field 60 handling.
            session.Logger.Info(StringTable.Get(26301));
            return responseMessage;
        }
    }
}
