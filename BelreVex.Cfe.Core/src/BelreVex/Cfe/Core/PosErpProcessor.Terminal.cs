/*
 * Handles terminal requests carried in ISO 8583 messages: confirming a received CFE, registering a
 * connection and sending client parameters, handing out a certificate password, and rejecting
 * unsupported functions. Each handler resolves the cash register from fields 41 and 42 and checks
 * that it, its branch and its company are enabled. Each then reuses the incoming message as the
 * reply by adding field 39 = "00" and switching the message type to the matching response.
 * Failures surface as CfeMessageException carrying a response code and text.
 */
using LiquidTechnologies.Runtime.Net40;
using System;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Dal;
using BelreVex;

using Trx.Messaging.Iso8583;
using Trx.Messaging;
using Reports;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        #region Metodos privados

        /// <summary>
        /// Records a receiver's acceptance ("00") or rejection ("01") of a received CFE. The CFE is
        /// found by type, series and number (fields 3, 4, 5) or by UUID (field 2), and the new
        /// state is persisted transactionally.
        /// </summary>
        private Iso8583Message ConfirmCfeReceived(Iso8583Message isoMsg)
        {
            Sucursal sucursalPc;
            Empresa empresa;
            // Field 41 and field 42 identify the terminal; the out parameters give the branch and
            // company used for every lookup below.
            Caja pc = ResolveCashRegister(isoMsg.Fields[41].ToString(), isoMsg.Fields[42].ToString(), out sucursalPc, out empresa);
            ValidateEnabledHierarchy(pc, sucursalPc, empresa);
            
            // Series (field 4) and number (field 5) must arrive together or not at all; only then
            // does field 5 select the series/number lookup.
            if (isoMsg.Fields.Contains(4) && !isoMsg.Fields.Contains(5))
                throw new CfeMessageException(Iso8583Fields.Response_Code, "Se recibió un mensaje incompleto. Si el campo 4 está presente el campo 5 también debe esperarse.");
            if (isoMsg.Fields.Contains(5) && !isoMsg.Fields.Contains(4))
                throw new CfeMessageException(Iso8583Fields.Response_Code, "Se recibió un mensaje incompleto. Si el campo 5 está presente el campo 4 también debe esperarse.");

            int tipoCfe;
            // Field 3 must be an integer that is a defined CfeTypes value, since it is cast to
            // that enum for the lookup.
            if (!int.TryParse(isoMsg.Fields[3].ToString(), out tipoCfe) || !Enum.IsDefined(typeof(CfeTypes), tipoCfe))
                throw new CfeMessageException(Iso8583Fields.Response_Code, "Tipo de CFE inválido.");
            

            CfeRecibido cfeRecibido; string estado;
            if (isoMsg.Fields.Contains(5)) // usar nro y serie
            {
                string cfeRecibidoSerie = isoMsg.Fields[4].ToString();
                int cfeRecibidoNro;
                if (!int.TryParse(isoMsg.Fields[5].ToString(), out cfeRecibidoNro))
                    throw new CfeMessageException(Iso8583Fields.Response_Code, "Campo 5 NÚMERO tiene formato inválido.");

                // Field 54 is passed along with the company, type, series and number as the lookup
                // key.
                cfeRecibido = CfeRecibido.Get(empresa.Id, isoMsg.Fields[54].ToString(), (CfeTypes)tipoCfe, cfeRecibidoSerie, cfeRecibidoNro, false, false, false);

                // When field 2 is also present, it must match the stored UUID ignoring case; for
                // example "ABC" and "abc" pass, while a different value is logged and rejected
                // with code 01.
                if (cfeRecibido != null && isoMsg.Fields.Contains(2))
                {
                    string hashCfeEnPacket = isoMsg.Fields[2].ToString();
                    if (cfeRecibido.Uuid.ToLower() != hashCfeEnPacket.ToLower())
                    {
                        TrxService.Logger.Warn(string.Format("El cfe de id 'Cfe Recibido' '{0}' se esperaba con Hash '{1}', sin embargo su Hash es '{2}'", cfeRecibido.Id, hashCfeEnPacket, cfeRecibido.Uuid));
                        // Estamos viendo intento de fraude: un cliente ya hizo valida y le están mandando un pdf con otro hash, entonces lo dejamos sin validar.
                        throw new CfeMessageException("01", "Identificador unívoco inválido.");
                    }
                }
            }
            else // usar UuId
            {
                // Without series and number, the UUID in field 2 is the only way left to find the
                // CFE.
                if (!isoMsg.Fields.Contains(2))
                    throw new CfeMessageException(Iso8583Fields.Response_Code, "No hay ni Id ni Campo 5.");
                cfeRecibido = CfeRecibido.Get(empresa.Id, isoMsg.Fields[2].ToString(), false, false, false);
            }

            if (cfeRecibido == null)
                throw new CfeMessageException("01", "Id de CFE no encontrado.");

            // Field 39 carries the receiver's decision; it is trimmed so padded values such as "00
            // " still match the cases below.
            estado = isoMsg.Fields[39].ToString().Trim();

            // A CFE outside the pending states has already been decided. Repeating the same
            // decision (Validado with "00", Rechazado with "01") is answered as a success without
            // touching the database, while a conflicting decision is refused.
            if (cfeRecibido.Estado != EstadoCfeRecibido.PdteCbi && cfeRecibido.Estado != EstadoCfeRecibido.PorConsultar)
            {
                if ((estado == "00" && cfeRecibido.Estado == EstadoCfeRecibido.Validado) ||
                    (estado == "01" && cfeRecibido.Estado == EstadoCfeRecibido.Rechazado))
                {
                    // está repitiendo la llamada
                    isoMsg.Fields.Add(39, "00"); // fue aceptado
                    isoMsg.MessageTypeIdentifier = (int)CfeMessageTypes.NotificacionAceptacionComRsp; // respuesta de la consulta
                    return isoMsg;
                }
                else
                {
                    TrxService.Logger.Warn(string.Format("Se consultó por el cfe recibido id '{0}', uuid '{1}' que ya fue evaluado con anteriormente con estado '{2}'.", cfeRecibido.Id, cfeRecibido.Uuid, cfeRecibido.Estado));
                    throw new CfeMessageException("01", "El CFE ya fue evaluado con anterioridad.");
                }
            }

            var dalServices = GetOrCreateDalServices();

            // The state is changed in memory first and then written inside a transaction that is
            // committed only after every write succeeds.
            switch (estado)
            {
                case "00": // aceptado
                    cfeRecibido.Estado = EstadoCfeRecibido.Validado;

                    using (var transaction = dalServices.GetTransactionDescriptor(true))
                    {
                        UpdateCfeRecibidoAndSobreRecibido(dalServices, transaction, cfeRecibido, null);

                        transaction.Transaction.Commit();
                    }

                    break;

                case "01":      //rechazado
                    // A rejection must carry its reasons in field 40; they are parsed into
                    // cfeRecibido before any database change.
                    if (!isoMsg.Fields.Contains(40))
                    {
                        TrxService.Logger.Warn(string.Format("El cfe '{0}' de uuid '{1}' no tiene motivo de rechazo.", cfeRecibido.Id, cfeRecibido.Uuid));
                        throw new CfeMessageException("01", "Falta el motivo del rechazo.");
                    }
                    var motivoRechazo = isoMsg.Fields[40].ToString();

                    if (!ParseRejectionReasons(cfeRecibido, cfeRecibido.Id, cfeRecibido.Uuid, motivoRechazo))
                        throw new CfeMessageException("01", "Motivo de rechazo inválido");

                    cfeRecibido.Estado = EstadoCfeRecibido.Rechazado;

                    using (var transaction = dalServices.GetTransactionDescriptor(true))
                    {
                        // Existing rejection reasons are deleted before the new ones are inserted,
                        // so a re-rejection replaces the reasons rather than adding to them.
                        dalServices.DeleteMotRechazoSobreRecibido(transaction, cfeRecibido);
                        dalServices.InsertMotRechazoCfeRecibido(transaction, cfeRecibido);
                        UpdateCfeRecibidoAndSobreRecibido(dalServices, transaction, cfeRecibido, null);

                        transaction.Transaction.Commit();
                    }

                    break;
                // Any field 39 value other than "00" or "01" is logged and refused, leaving the
                // stored state unchanged.
                default:
                    TrxService.Logger.Warn(string.Format("El cfe '{0}' de uuid '{1}' tiene un estado '{2}' de rechazo de cfe desconocido.", cfeRecibido.Id, cfeRecibido.Uuid, estado));
                    throw new CfeMessageException("01", "Estado de rechazo de cfe desconocido.");
            }

            // Field 39 is set to "00" here, as the acknowledgement that the decision was recorded.
            isoMsg.Fields.Add(39, "00"); // fue aceptado
            isoMsg.MessageTypeIdentifier = (int)CfeMessageTypes.NotificacionAceptacionComRsp; // respuesta de la consulta

            return isoMsg;
        }

        /// <summary>
        /// Records a terminal login, stores the client connection data from field 60, and decides
        /// whether the client should be told to update. It then persists the register and replies
        /// with the client parameters.
        /// </summary>
        private Iso8583Message RegisterConnection(Iso8583Message isoMsg)
        {
            Sucursal sucursalPc;
            Empresa empresa;
            Caja terminalPc = ResolveCashRegister(isoMsg.Fields[41].ToString(), isoMsg.Fields[42].ToString(), out sucursalPc, out empresa);
            ValidateEnabledHierarchy(terminalPc, sucursalPc, empresa);

            // The login time is stamped in memory and saved by the Update call further down,
            // together with any connection-data changes.
            terminalPc.UltimaConexion = DateTime.Now;

            string versionUcfeParaActualizar = null;
            // A literal "null" text in field 60 means no connection data; the stored data is then
            // kept. The field is still present, so AddUcfeClientParameters replaces it in the
            // reply.
            if (isoMsg.Fields.Contains(60) &&
                isoMsg.Fields[60].ToString() != "null")
            {
                // No controlamos si el xml es bueno, si no lo leemos no lo actualizamos.
                var datosConexionAnterior = terminalPc.DatosUltimaConexion;
                terminalPc.DatosUltimaConexion = DatosConexionLibUcfe.Deserialize(isoMsg.Fields[60].ToString());

                // If the client reports a newer version than last time, the update permission is
                // reset to false. A manual-update terminal then needs it re-enabled before another
                // update is offered.
                if (datosConexionAnterior != null &&
                    datosConexionAnterior.VersionUcfeCliente != null &&
                    Version.Parse(datosConexionAnterior.VersionUcfeCliente).CompareTo(Version.Parse(terminalPc.DatosUltimaConexion.VersionUcfeCliente)) < 0) // la anterior es menor a la actual
                {
                    // Cambió, pero como la que tenía estaba desactualizada, deshabilitamos la que sea
                    terminalPc.ActualizacionHabilitada = false;
                }
                
                Version versionLibUcfe = Version.Parse(terminalPc.DatosUltimaConexion.VersionUcfeCliente);
                
                Version versionConectada = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
                if (versionLibUcfe.Major < versionConectada.Major ||
                    (versionLibUcfe.Major == versionConectada.Major && versionLibUcfe.Minor < versionConectada.Minor) ||
                    (versionLibUcfe.Major == versionConectada.Major && versionLibUcfe.Minor == versionConectada.Minor && versionLibUcfe.Build < versionConectada.Build)) // libUcfe está desactualizado
                {
                    // An update is offered only to automatic terminals, or to manual ones whose
                    // update is enabled; otherwise versionUcfeParaActualizar stays null.
                    if (terminalPc.TipoActualizacionUcfeCliente == TipoActualizacionUcfeCliente.Automatica ||
                        (terminalPc.TipoActualizacionUcfeCliente == TipoActualizacionUcfeCliente.Manual &&
                         terminalPc.ActualizacionHabilitada))
                    {
                        versionUcfeParaActualizar = versionConectada.ToString();
                    }
                }
            }

            // Persists the login time and any connection-data and permission changes before the
            // reply is built.
            terminalPc.Update();

            AddUcfeClientParameters(isoMsg, empresa, terminalPc, versionUcfeParaActualizar);

            isoMsg.Fields.Add(39, "00"); // fue aceptado
            isoMsg.MessageTypeIdentifier = (int)CfeMessageTypes.InicioDeSesionRsp;

            return isoMsg;
        }

        /// <summary>
        /// Replaces field 60 with serialized client settings built from the company, the terminal
        /// and global parameters. It acts only when the request already carried field 60.
        /// </summary>
        private void AddUcfeClientParameters(Iso8583Message isoMsg, Empresa empresa, Caja terminalPc, string versionUcfeParaActualizar = null)
        {
            if (isoMsg.Fields.Contains(60))
            {
                try
                {
                    // The UI values are read for today and for one year ahead, giving the client
                    // both the current value and the next one.
                    var valorUi1 = UiValueFactory.GetInstance().GetValorUiSegunFecha(DateTime.Now, false);
                    var valorUi2 = UiValueFactory.GetInstance().GetValorUiSegunFecha(DateTime.Now.AddYears(1), false);
                    var valorUiPagos1 = UiValueFactory.GetInstance().GetValorUiParaMediosDePagoSegunFecha(DateTime.Now, false);
                    var valorUiPagos2 = UiValueFactory.GetInstance().GetValorUiParaMediosDePagoSegunFecha(DateTime.Now.AddYears(1), false);
                    EmisorReceptor emisor = EmisorReceptor.Get(empresa.Rut);
                    
                    // Obtener objetos para parámetros de validadores
                    ParametrosCabezalVsDetalleCfeValidator paramsValidadorCabVsDet = null;
                    // Each validator's parameters are sent only when the company references a
                    // configuration that exists and is enabled; otherwise they stay null.
                    if (empresa?.IdConfigValidadorCabVsDet != null)
                    {
                        var cfgValCabVsDet = ConfiguracionValidadorCabVsDet.Get((int)empresa.IdConfigValidadorCabVsDet);
                        if (cfgValCabVsDet != null && cfgValCabVsDet.Habilitado)
                            paramsValidadorCabVsDet = cfgValCabVsDet.ConvertirParaParametrosValidador();
                    }
                    
                    ParametrosTotalesCfeValidator paramsValidadorTotales = null;
                    if (empresa?.IdConfigValidadorTotales != null)
                    {
                        var cfgValTotales = ConfiguracionValidadorTotales.Get((int)empresa.IdConfigValidadorTotales);
                        if (cfgValTotales != null && cfgValTotales.Habilitado)
                            paramsValidadorTotales = cfgValTotales.ConvertirParaParametrosValidador();
                    }
                    
                    ParametrosImpuestosCfeValidator paramsValidadorImpuestos = null;
                    if (empresa?.IdConfigValidadorImpuestos != null)
                    {
                        var cfgValImp = ConfiguracionValidadorImpuestos.Get((int)empresa.IdConfigValidadorImpuestos);
                        if (cfgValImp != null && cfgValImp.Habilitado)
                            paramsValidadorImpuestos = cfgValImp.ConvertirParaParametrosValidador();
                    }

                    // Sending every CFE applies only when the company flag is explicitly true, and
                    // even then takes the value of ReceptorObligatorio.
                    bool debeEnviarTodosLosCfeAUrDgi = false;
                    if (empresa != null && empresa.DebeEnviarTodosLosCfeADgi != null && empresa.DebeEnviarTodosLosCfeADgi.Value)
                    {
                        debeEnviarTodosLosCfeAUrDgi = empresa.ReceptorObligatorio;
                    }

                    // The company's value for this parameter is read as a date with DateTime.Parse
                    // under the current culture. An unparseable value throws and falls into the
                    // catch below.
                    var paramEmpresaNroComercioQr = entityServices.GetParametroNvDeEmpresa(empresa.Id, ParametroNombre.PARAM_NRO_COMERCIO_QR);
                    DateTime? fechaMaxParaRemoverCampos = null;
                    if (paramEmpresaNroComercioQr != null && !string.IsNullOrEmpty(paramEmpresaNroComercioQr.Valor))
                    {
                        fechaMaxParaRemoverCampos = DateTime.Parse(paramEmpresaNroComercioQr.Valor);
                    }

                    // The IVA rates, UI thresholds and their change date come from
                    // parametrosManager. EsUcfeTest is true for either a testing or a homologation
                    // installation.
                    var parametros = new ParametrosUcfeCliente
                        {
                            ResolucionDgi = empresa?.ResolucionDgi,
                            ResolucionDgiResguardos = empresa?.ResolucionDgiResguardos,
                            ResolucionDgiRemitos = empresa?.ResolucionDgiRemitos,
                            ResolucionDgiExportacion = empresa?.ResolucionDgiExportacion,
                            ResolucionDgiCtaAjena = empresa?.ResolucionDgiCtaAjena,
                            SitioPublicacion = empresa?.SitioPublicacion,
                            UrlPublicacionCfeDgi = Parametros.Get().UrlPublicacionCfeDgi,
                            ValorUi = valorUi1?.Valor,
                            FechaValorUi = valorUi1?.Fecha,
                            SiguienteValorUi = valorUi2?.Valor,
                            ValidadorCabezalVsDetalle = paramsValidadorCabVsDet,
                            ValidadorImpuestos = paramsValidadorImpuestos,
                            ValidadorTotales = paramsValidadorTotales,
                            CodigoTerminalPos2000 = terminalPc.CodigoTerminalPos2000,
                            DebeEnviarTodosLosCfeADgi = debeEnviarTodosLosCfeAUrDgi,
                            MontoEnUiParaEnviarDgi = parametrosManager.GetParametros().GetMontoEnUiParaEnviarDgi(DateTime.Now),
                            MontoEnUiParaEnviarDgiNuevo = parametrosManager.GetParametros().MontoEnUiParaEnviarDgiNuevo,
                            FechaMontoEnUiParaEnviarDgiNuevo = parametrosManager.GetParametros().FechaMontoEnUiParaEnviarDgiNuevo,
                            IvaTasaMinima = parametrosManager.GetParametros().IvaTasaMinima,
                            IvaTasaBasica = parametrosManager.GetParametros().IvaTasaBasica,
                            ValorUiMediosPago = valorUiPagos1?.Valor,
                            FechaValorUiMediosPago = valorUiPagos1?.Fecha,
                            SiguienteValorUiMediosPago = valorUiPagos2?.Valor,
                            FormateoDecimales = empresa?.FormateoDecimales,
                            VersionActualizar = versionUcfeParaActualizar,
                            Formato21Activo = true,
                            FechaFormato25Validaciones = parametrosManager.GetFechaFormato25(),
                            FechaFormato25RemoverCampos = fechaMaxParaRemoverCampos,
                            TieneControlesReceptor = parametrosManager.TieneControlesReceptor(),
                            FechaBajaEmisorReceptor = emisor?.FechaBaja,
                            EsUcfeTest = parametrosManager.EsInstalacionDeTesting() || parametrosManager.EsInstalacionDeHomologacion(),
                            EliminarUcfeCliente = terminalPc.EliminarUcfeCliente
                        };

                    // Added only when every read above succeeded; after any exception the reply
                    // carries field 60 exactly as the client sent it.
                    isoMsg.Fields.Add(60, parametros.Serialize());
                }
                catch (Exception)
                {
                    // Si falla la lectura de los parámetros, continuamos para no dejar a las empresas sin facturar,
                    // tomará los valores por defecto configurados en libUcfe
                }
            }
        }

        /// <summary>
        /// Always throws; the code 01 and message tell the terminal that the requested function is
        /// not offered.
        /// </summary>
        private Iso8583Message HandleNotSupported(Iso8583Message isoMsg)
        {
            throw new CfeMessageException("01", "Identificador de mensaje/función inválido.");
        }

        /// <summary>
        /// Returns the certificate password in field 64 to terminals allowed to request it. It is
        /// never returned when running as the cloud service.
        /// </summary>
        private Iso8583Message RequestCertificate(Iso8583Message isoMsg)
        {
            Sucursal sucursalPc;
            Empresa empresa;
            Caja terminalPc = ResolveCashRegister(isoMsg.Fields[41].ToString(), isoMsg.Fields[42].ToString(), out sucursalPc, out empresa);
            ValidateEnabledHierarchy(terminalPc, sucursalPc, empresa);

            // Both refusals reuse the generic invalid-function message, so the terminal cannot
            // tell a missing permission from a cloud installation.
            if (!terminalPc.PuedeSolicitarClaveCert)
                throw new CfeMessageException("01", "Identificador de mensaje/función inválido.");

            if (ServiciosUcfe.EsServicioEnLaNubeCylarix()) // si es en la nube, no se solicita clave cert
                throw new CfeMessageException("01", "Identificador de mensaje/función inválido.");
            string passwordP12Rsa;
            try
            {
                // An ApplicationException from resolving the password is turned into a code 01
                // reply carrying the same message; other exceptions propagate unchanged.
                passwordP12Rsa = CertificateManager.GetInstance().ResolveCertificatePassword(true, terminalPc, sucursalPc, empresa);
            }
            catch (ApplicationException e)
            {
                throw new CfeMessageException("01", e.Message);
            }
            
            // The password is sent as bytes in the system default encoding, so the terminal must
            // decode it with a matching encoding.
            isoMsg.Fields.Add(64, System.Text.Encoding.Default.GetBytes(passwordP12Rsa));

            isoMsg.MessageTypeIdentifier = (int)CfeMessageTypes.SolicitudDeClaveDeCertificadoRsp;
            isoMsg.Fields.Add(39, "00");
            return isoMsg;
        }

        #endregion
    }
}
