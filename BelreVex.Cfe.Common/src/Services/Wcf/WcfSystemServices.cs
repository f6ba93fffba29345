/*
 * Client-side implementation of ISystemServices that sends every operation to a remote WCF
 * endpoint with the same contract. Each public method gets a proxy from the base class's
 * CreateChannel, calls the operation of the same name with its arguments unchanged, and returns
 * the result as received. If the call throws, the proxy goes to Abort and the exception is
 * rethrown. The finally block then passes the proxy to Close, so Close runs on both the success
 * and the failure path. The class declares no fields of its own, so it keeps no state between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.Sumpays;
using BelreVex.Cfe.Common.Homologacion;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Common.Modulos;
using BelreVex.Cfe.Common.Utils;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary> Cliente del servicio de sistema</summary>
    public class WcfSystemServices : WcfBaseServices<ISystemServices>, ISystemServices
    {
        /// <summary>Constructor</summary>
        public WcfSystemServices(ChannelFactory<ISystemServices> channelFactory) : base(channelFactory)
        {
        }

        /// <summary>
        /// Both dates pass through as received, with no check or reordering here, so a fechaDesde
        /// later than fechaHasta reaches the service unchanged.
        /// </summary>
        public List<EmpresaWs> ObtenerAltasYBajasDeEmpresas(DateTime fechaDesde, DateTime fechaHasta)
        {
            // The proxy lives only in this local variable, so this class keeps no reference to it
            // once the method returns; the same holds for every method below.
            ISystemServices proxy = CreateChannel();
            // CreateChannel sits outside the try block, so if it throws there is no proxy to abort
            // or close, and the exception goes straight to the caller.
            try
            {
                // The return is inside try, so the finally block still runs after the result is
                // produced and before the caller receives it.
                return proxy.ObtenerAltasYBajasDeEmpresas(fechaDesde, fechaHasta);
            }
            catch (Exception)
            {
                // Any exception type is caught here, whether it is a fault raised by the service
                // or a communication error on the channel, and the proxy is handed to Abort before
                // the error propagates.
                Abort(proxy);
                // A bare throw rethrows the same exception object with its original stack trace,
                // so callers see the channel or service error itself rather than a wrapper.
                throw;
            }
            finally
            {
                // Because finally also runs after the catch block, Close receives the proxy on the
                // failure path too, after Abort; on success it is the only cleanup step.
                Close(proxy);
            }
        }

        /// <summary>
        /// nombreInterfaz is forwarded as a plain string; this method does no type lookup of its
        /// own and returns the list exactly as the service sends it.
        /// </summary>
        public List<DescriptorDeTipo> ObtenerTiposQueImplementanInterfaz(string nombreInterfaz)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ObtenerTiposQueImplementanInterfaz(nombreInterfaz);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>Lanza una exception con el mismo nombre que el tipo a partir de un nombre calificado de tipo enviado, para poder comprobar que el cliente correcto recibe la excepción</summary>
        public void SimularExcepcion(string nombreTipoCalificado)
        {
            // When the service raises the requested exception, it arrives here and takes the catch
            // path below: Abort runs on the proxy and the exception is rethrown so the caller can
            // inspect it.
            ISystemServices proxy = CreateChannel();
            try
            {
                proxy.SimularExcepcion(nombreTipoCalificado);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// rut is forwarded without any check, so a null or empty value reaches the service as
        /// given and any rejection comes back as an exception.
        /// </summary>
        public List<InfoCertificado> ObtenerCertificadosValidos(string rut)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ObtenerCertificadosValidos(rut);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Obtiene la lista de certificados válidos para el rut enviado del contenedor PKCS11 y con el slot enviado
        /// </summary>
        public List<InfoCertificado> ObtenerCertificadosValidosPkcs11(string rut, string libreria, int slot, string passwordEncriptada)
        {
            // libreria, slot and passwordEncriptada are passed through without inspection or
            // decoding, and the slot number is sent as given, including zero or negative values.
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ObtenerCertificadosValidosPkcs11(rut, libreria, slot, passwordEncriptada);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Obtiene la lista de nombres de contenedores presentes en el Servicio de Firmas Digitales Avanzadas
        /// </summary>
        /// <returns>arreglo de nombres de contenedores</returns>
        public string[] ObtenerListaContenedoresCylarix()
        {
            // The array from the service is returned directly, with no copy or null check, so
            // whatever the call yields reaches the caller as is.
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ObtenerListaContenedoresCylarix();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna si en el contenedor seleccionado se permite importar el certificado
        /// </summary>
        public bool ContenedorCylarixPermiteImportarCertificado(string contenedor)
        {
            // Callers can use this result to decide whether to offer
            // ImportarCertificadoEnContenedorCylarix for the chosen container.
            ISystemServices proxy = CreateChannel();
            try
            {
                // The boolean comes straight from the service; this wrapper supplies no default,
                // so a failure surfaces as an exception rather than as false.
                return proxy.ContenedorCylarixPermiteImportarCertificado(contenedor);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna los certificados registrados en el servicio de firmas digitales avanzadas con contraseña desconocida
        /// </summary>
        public List<InfoCertificado> ObtenerCertificadosValidosContenedorCylarix(string rut, string contenedor)
        {
            // rut and contenedor are sent together in that order, and any filtering by either
            // happens in the called operation, not here.
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ObtenerCertificadosValidosContenedorCylarix(rut, contenedor);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna el certificado si no hay problemas en el registro, caso contrario revienta con la excepción correspondiente - Se llama desde el proveedor del certificado en modo *Importando*
        /// </summary>
        public InfoCertificado ImportarCertificadoEnWks(byte[] archivoPkcs12, string nombreArchivo, string password, string rut)
        {
            // The whole PKCS#12 file is sent as one byte array in a single call, together with its
            // file name, password string and rut; nothing is read or validated locally.
            ISystemServices proxy = CreateChannel();
            try
            {
                // Per the summary, a registration problem comes back as an exception; it takes the
                // catch path, so the proxy is aborted and the exception is rethrown instead of a
                // null being returned.
                return proxy.ImportarCertificadoEnWks(archivoPkcs12, nombreArchivo, password, rut);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna el certificado si no hay problemas en el registro, caso contrario revienta con la excepción correspondiente
        /// </summary>
        public InfoCertificado ImportarCertificadoEnContenedorCylarix(string contenedor, byte[] archivoPkcs12, string nombreArchivo, string password, string rut)
        {
            // Takes the same arguments as ImportarCertificadoEnWks plus the target contenedor as
            // the first one, and passes them in declaration order, which must match the contract.
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ImportarCertificadoEnContenedorCylarix(contenedor, archivoPkcs12, nombreArchivo, password, rut);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// uri, password and rut are forwarded untouched, and the returned InfoCertificado is
        /// whatever object the service sends back.
        /// </summary>
        public InfoCertificado ObtenerInfoCertificado(string uri, string password, string rut)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ObtenerInfoCertificado(uri, password, rut);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// tipoCfe and numeroCfe are both int and positional, so swapping them would still compile
        /// but ask for a different document; the HTML string is returned exactly as received.
        /// </summary>
        public string ObtenerHtmlConsultaWebCfeEmitido(string rut, int tipoCfe, string serieCfe, int numeroCfe)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ObtenerHtmlConsultaWebCfeEmitido(rut, tipoCfe, serieCfe, numeroCfe);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Each of these flag queries opens a channel for a single boolean, so calling one in a
        /// loop repeats the full create, call and close cycle every time.
        /// </summary>
        public bool EsInstalacionDeTesting()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.EsInstalacionDeTesting();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// This flag is queried independently of EsInstalacionDeTesting; nothing in this client
        /// combines the two results or stops both from being true.
        /// </summary>
        public bool EsInstalacionDeHomologacion()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.EsInstalacionDeHomologacion();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// As with the other flag queries, a channel failure raises an exception instead of
        /// returning false, so callers cannot treat a missing answer as a negative one.
        /// </summary>
        public bool EsServicioEnLaNubeCylarix()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.EsServicioEnLaNubeCylarix();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Sólo usado para Homologaciones Automáticas 
        /// </summary>
        public ResultadoGeneradorCasosHomologacion GenerarCasoHomologacion(string terminal, string caso, bool esSimplificado, bool unSoloSobre)
        {
            // terminal and caso are strings, and the two booleans follow in order; passing
            // esSimplificado and unSoloSobre swapped would still compile but request a different
            // case.
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.GenerarCasoHomologacion(terminal, caso, esSimplificado, unSoloSobre);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Sólo usado para Homologaciones Automáticas 
        /// </summary>
        public void ReiniciarBaseHomologacion(Empresa empresa)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // As a void operation, returning without an exception is the only success signal
                // the caller gets after sending the empresa object.
                proxy.ReiniciarBaseHomologacion(empresa);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// ValidarPop3 and ValidarImap4 each take their own parameter type but share
        /// ResultadoPruebaCorreo as the result with ValidarSmtp and ValidarFtp.
        /// </summary>
        public ResultadoPruebaCorreo ValidarPop3(BeePop3MailReaderParameters mailParameters)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ValidarPop3(mailParameters);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public ResultadoPruebaCorreo ValidarImap4(BeeImap4MailReaderParameters mailParameters)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.ValidarImap4(mailParameters);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public ResultadoPruebaCorreo ValidarSmtp(BeeSmtpMailerParameters mailParameters, string from, string to, bool conAdjunto)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // from and to are both strings sent next to the SMTP parameters and the attachment
                // flag, so their order matters and is not checked here.
                return proxy.ValidarSmtp(mailParameters, from, to, conAdjunto);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Verifica si la empresa se encuentra licenciada para usar el producto.
        /// </summary>
        /// <param name="rut">RUT</param>
        public bool EmpresaSeEncuentraLicenciada(string rut)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // rut is not trimmed or normalized before sending, so the answer concerns the
                // exact string passed in.
                return proxy.EmpresaSeEncuentraLicenciada(rut);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Verifica si todas las empresas de la instalación se encuentran licenciadas para usar el producto.
        /// </summary>
        public bool TodasLasEmpresasEstanLicenciadas()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Takes no arguments, so the answer covers whatever set of companies the service
                // considers part of the installation.
                return proxy.TodasLasEmpresasEstanLicenciadas();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Verifica si el envío de CFE a plataformas de pago se encuentra habilitado - Se obtiene consultando directamente a la licencia
        /// </summary>
        public bool EnvioPlataformasPagoHabilitado()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Per the summary, the result comes from the licence as read by the service; this
                // wrapper caches nothing, so each call asks again.
                return proxy.EnvioPlataformasPagoHabilitado();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna un objeto con un resumen de la licencia para ser desplegado en pantalla del usuario
        /// </summary>
        public ResumenLicenciaUcfe ObtenerResumenLicenciaUcfe(Usuario usuario)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // The Usuario object is the only argument, and the returned summary is passed to
                // the caller without changes.
                return proxy.ObtenerResumenLicenciaUcfe(usuario);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Actualiza la licencia encriptada en el sistema
        /// </summary>
        /// <param name="licenciaEncriptada">licencia encriptada</param>
        public void ActualizarLicenciaUcfe(string licenciaEncriptada)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // licenciaEncriptada is forwarded without any decoding in this client; success is
                // shown only by the absence of an exception.
                proxy.ActualizarLicenciaUcfe(licenciaEncriptada);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Solicita la licencia al servidor de licenciamientos
        /// </summary>
        public string SolicitarLicenciaAlServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string nombreLicenciatario, string comentarios, bool solicitaEnvioPlataformasPago)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Seven positional arguments, five of them strings, are passed in the same order
                // they are declared, which must match the contract's order.
                return proxy.SolicitarLicenciaAlServidorLicenciamientoUcfe(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, nombreLicenciatario, comentarios, solicitaEnvioPlataformasPago);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Solicita la licencia al servidor de licenciamientos y la actualiza
        /// </summary>
        public string ActualizarLicenciaDesdeServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string comentarios, bool solicitaEnvioPlataformasPago)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Has the same arguments as SolicitarLicenciaAlServidorLicenciamientoUcfe minus
                // nombreLicenciatario, with the rest kept in the same relative order.
                return proxy.ActualizarLicenciaDesdeServidorLicenciamientoUcfe(usuarioDistribuidor, claveDistribuidor, nombreSolicitante, emailSolicitante, comentarios, solicitaEnvioPlataformasPago);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Consulta al servidor de licenciamientos y la actualiza
        /// </summary>
        public string ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(string idLicencia)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Takes only idLicencia, with no distributor credentials, unlike the two request
                // methods above.
                return proxy.ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(idLicencia);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Genera un secreto (clave privada) para usar en la segunda parte de la doble factor de autenticación, la identificación que se retorna es del tipo [empresa]-[login].
        /// </summary>
        public SecretoDobleFactorAutenticacion GenerarSecretoDobleFactorAutenticacion(string identificador, string login)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // identificador and login are both strings passed in that order; the
                // [empresa]-[login] identification in the summary is built by the service, not
                // assembled here.
                return proxy.GenerarSecretoDobleFactorAutenticacion(identificador, login);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna una política de seguridad para el usuario de sistema
        /// </summary>
        public PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioSistema()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Takes no user argument; the policy returned is the one the service defines for
                // the system user.
                return proxy.ObtenerPoliticaSeguridadUsuarioSistema();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary> Retorna si se encuentra habilitada la integración de POS2000 con la app web en el sistema. </summary>
        public bool TieneIntegracionPos2000Habilitado()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // This and the next four flag queries follow the same pattern, each answering one
                // licence or configuration question per call.
                return proxy.TieneIntegracionPos2000Habilitado();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary> Retorna si se encuentra habilitado el cobro del módulo Gestión de POS2000. </summary>
        public bool CobroGestionPos2000Habilitado()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.CobroGestionPos2000Habilitado();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna si se encuentra habilitado el uso de funciones ERP.
        /// </summary>
        public bool TieneFuncionesErp()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.TieneFuncionesErp();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna si tiene el proceso de homologación habilitado
        /// </summary>
        public bool TieneProcesoHomologacion()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                return proxy.TieneProcesoHomologacion();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Retorna si esta instancia es del proveedor del producto
        /// </summary>
        public bool EsInstanciaDeCylarix()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // The flag is read from the service on every call, so a change on the server side
                // is seen by the next call without any local refresh.
                return proxy.EsInstanciaDeCylarix();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Obtiene el estado de los servicios de la aplicación
        /// </summary>
        public List<InformacionServicioUcfe> ObtenerListaServiciosUcfe()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Each entry is an InformacionServicioUcfe, the same type that the stop, start and
                // force methods below return for a single service.
                return proxy.ObtenerListaServiciosUcfe();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public InformacionServicioUcfe DetenerServicioUcfe(int id)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // id picks the target service; the returned InformacionServicioUcfe is the object
                // the service sends back for that id after the request.
                return proxy.DetenerServicioUcfe(id);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public InformacionServicioUcfe IniciarServicioUcfe(int id)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Mirrors DetenerServicioUcfe with the same id and return type; nothing here
                // checks the current state before asking to start.
                return proxy.IniciarServicioUcfe(id);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public InformacionServicioUcfe ForzarEjecucionServicioUcfe(int id)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Uses the same id convention as the start and stop calls, and returns the
                // service's reported information for that id.
                return proxy.ForzarEjecucionServicioUcfe(id);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Obtiene el estado de los jobs planificados del sistema
        /// </summary>
        public List<InformacionTrabajoPlanificado> ObtenerListaTrabajosPlanificadosUcfe()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // The list of scheduled jobs is returned as received, with no filtering or sorting
                // in this client.
                return proxy.ObtenerListaTrabajosPlanificadosUcfe();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public PersonaActEmpresarial ConsultaRutDgi(string uriCertificado, string passwordUri, string rutCertificado, string rutParaConsultar)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Four strings are passed in a row; mixing up rutCertificado and rutParaConsultar
                // would compile but query a different RUT.
                return proxy.ConsultaRutDgi(uriCertificado, passwordUri, rutCertificado, rutParaConsultar);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public void ActualizarInformacionEnvioCorreosSistema(string smtpHost, int smtpPort, int smtpTimeoutMs, bool smtpEnableSsl, bool smtpAuthentication, bool smtpUseDefaultCredentials, string smtpUsername, string smtpPassword, string mailFrom, string destinatariosCorreoSistema)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Ten settings go in one call, including smtpPassword as a string argument;
                // smtpPort and smtpTimeoutMs are both int and the three booleans sit side by side,
                // so a swap would compile silently.
                proxy.ActualizarInformacionEnvioCorreosSistema(smtpHost, smtpPort, smtpTimeoutMs, smtpEnableSsl, smtpAuthentication, smtpUseDefaultCredentials, smtpUsername, smtpPassword, mailFrom, destinatariosCorreoSistema);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Obtiene la cantidad de CFEs emitidos por empresa en un rango de meses, si se envia un id se filtra por esa empresa
        /// </summary>
        public List<CfeCantidadFecha> ObtenerCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // idEmpresa is nullable and forwarded as is, so null reaches the service as null,
                // which per the summary means no company filter; mesesHaciaAtras is sent without a
                // range check.
                return proxy.ObtenerCantidadCfePorEmpresa(idEmpresa, mesesHaciaAtras);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// Obtiene la cantidad de CFEs emitidos y recibidos por empresa en un mes
        /// </summary>
        public CfeCantidadFechaResponse ObtenerCantidadCfePorEmpresaMes(int mes, int anio)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // mes and anio are two ints passed in that order with no range check here, so a
                // month outside 1 to 12 is sent unchanged.
                return proxy.ObtenerCantidadCfePorEmpresaMes(mes, anio);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public ResultadoPruebaCorreo ValidarFtp(ConfiguracionExportacionXml configuracionExportacionXml)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // The export configuration is the only input, and the result reuses
                // ResultadoPruebaCorreo, the type also returned by the mail checks above.
                return proxy.ValidarFtp(configuracionExportacionXml);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public DatosPantallaInicial CargarDatosParaPantallaInicial()
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // Takes no arguments; all the data for the initial screen comes from this single
                // remote call.
                return proxy.CargarDatosParaPantallaInicial();
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        public DatosCfe[] ConsultaCfeRecibidos(int idEmpresa, CfeTypes? tipoCfe, string serie, string rucEmisor, int? numero, DateTime fechaDesde, DateTime fechaHasta)
        {
            ISystemServices proxy = CreateChannel();
            try
            {
                // tipoCfe and numero are nullable while both dates are required; serie and
                // rucEmisor are strings that may be null, with no check here.
                return proxy.ConsultaCfeRecibidos(idEmpresa, tipoCfe, serie, rucEmisor, numero, fechaDesde, fechaHasta);
            }
            catch (Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }
    }
}
