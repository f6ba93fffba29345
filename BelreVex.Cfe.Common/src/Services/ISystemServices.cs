/*
 * Declares the WCF contract for system-level operations: certificate listing and import,
 * installation and feature flags, licensing, mail and FTP checks, control of UCFE services, and
 * CFE counts and queries. Every operation carries the same three attributes. OperationContract
 * exposes it, FaultContract declares ApplicationFault as a typed fault clients may receive, and
 * MapExceptionToFault pairs ApplicationException with that fault type. The interface holds no
 * state. Every parameter and return type must be serializable by WCF to cross the wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Common.Modulos;
using BelreVex.Cfe.Common.Homologacion;
using BelreVex.Cfe.Common.Entities.Sumpays;

namespace BelreVex.Cfe.Common.Services
{
    #region Service Contract

    /// <summary>
    /// ServiceContract makes the interface the WCF contract. By default an operation's action name
    /// is built from the contract and operation names, so renaming either changes the wire contract
    /// for existing clients.
    /// </summary>
    [ServiceContract]
    public interface ISystemServices
    {
        /// <summary>
        /// The order of the three attributes differs from one operation to the next and has no
        /// effect in C#. A new operation should carry all three to keep fault handling uniform with
        /// the rest.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        List<DescriptorDeTipo> ObtenerTiposQueImplementanInterfaz(string nombreInterfaz);

        /// <summary>
        /// Returns nothing, but without IsOneWay an OperationContract is still request-reply, so a
        /// fault raised here travels back to the caller.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        void SimularExcepcion(string nombreTipoCalificado);

        /// <summary>
        /// This is the first of three listings of InfoCertificado that take a rut. The variants
        /// below add libreria, slot and passwordEncriptada, or a contenedor.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        List<InfoCertificado> ObtenerCertificadosValidos(string rut);

        /// <summary>
        /// slot is an int, so unlike the string arguments it cannot be sent as null.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        List<InfoCertificado> ObtenerCertificadosValidosPkcs11(string rut, string libreria, int slot, string passwordEncriptada);       

        /// <summary>
        /// Takes no arguments and returns the names as string[] rather than the List used by the
        /// certificate listings.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        string[] ObtenerListaContenedoresCylarix();

        /// <summary>
        /// Call before ImportarCertificadoEnContenedorCylarix to learn whether the container
        /// accepts imports.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        bool ContenedorCylarixPermiteImportarCertificado(string contenedor);
        
        /// <summary>
        /// Combines the rut argument of ObtenerCertificadosValidos with a contenedor string.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        List<InfoCertificado> ObtenerCertificadosValidosContenedorCylarix(string rut, string contenedor);

        /// <summary>
        /// Receives the whole file as a byte array together with its name, password and rut, and
        /// returns the InfoCertificado for it.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        InfoCertificado ImportarCertificadoEnWks(byte[] archivoPkcs12, string nombreArchivo, string password, string rut);

        /// <summary>
        /// Takes the same arguments as ImportarCertificadoEnWks with a leading contenedor. The full
        /// byte array goes in one message, so large files count against the binding's message size
        /// limits.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        InfoCertificado ImportarCertificadoEnContenedorCylarix(string contenedor, byte[] archivoPkcs12, string nombreArchivo, string password, string rut);

        /// <summary>
        /// Works from a uri and password instead of file bytes. ConsultaRutDgi below takes a
        /// similar uri, password and rut triple.
        /// </summary>
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        InfoCertificado ObtenerInfoCertificado(string uri, string password, string rut);


        /// <summary>
        /// The four arguments rut, tipoCfe, serieCfe and numeroCfe together pick one issued CFE,
        /// and the result comes back as an HTML string.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        string ObtenerHtmlConsultaWebCfeEmitido(string rut, int tipoCfe, string serieCfe, int numeroCfe);


        /// <summary>
        /// Each of these three flags takes no arguments and returns a bool.
        /// </summary>
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool EsInstalacionDeTesting();

        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        bool EsInstalacionDeHomologacion();

        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        bool EsServicioEnLaNubeCylarix();

        /// <summary>
        /// Returns a ResultadoGeneradorCasosHomologacion for the given terminal and caso.
        /// esSimplificado and unSoloSobre are two independent switches.
        /// </summary>
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        ResultadoGeneradorCasosHomologacion GenerarCasoHomologacion(string terminal, string caso, bool esSimplificado, bool unSoloSobre);

        /// <summary>
        /// Takes a whole Empresa entity, so that type must be serializable by the contract. With a
        /// void return, a fault is the only way a failure reaches the caller.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        void ReiniciarBaseHomologacion(Empresa empresa);
        
        /// <summary>
        /// The three mail checks share ResultadoPruebaCorreo as their result, and each takes the
        /// parameter object of its own protocol.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        ResultadoPruebaCorreo ValidarPop3(BeePop3MailReaderParameters mailParameters);

        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        ResultadoPruebaCorreo ValidarImap4(BeeImap4MailReaderParameters mailParameters);

        /// <summary>
        /// Besides the parameters object, this check needs from, to and conAdjunto, which set the
        /// sender, the recipient and whether an attachment is included.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        ResultadoPruebaCorreo ValidarSmtp(BeeSmtpMailerParameters mailParameters,string from,string to,bool conAdjunto);


        /// <summary>
        /// Answers for one company given by rut. TodasLasEmpresasEstanLicenciadas below answers for
        /// every company and takes no arguments.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        bool EmpresaSeEncuentraLicenciada(string rut);

        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        bool TodasLasEmpresasEstanLicenciadas();

        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        bool EnvioPlataformasPagoHabilitado();

        /// <summary>
        /// Takes a Usuario entity rather than an id, so the whole user object is serialized into
        /// the request.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        ResumenLicenciaUcfe ObtenerResumenLicenciaUcfe(Usuario usuario);


        /// <summary>
        /// licenciaEncriptada is passed as an opaque string, and the operation returns nothing.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        void ActualizarLicenciaUcfe(string licenciaEncriptada);

        /// <summary>
        /// Takes seven arguments, the first two being distributor credentials, and returns a
        /// string. ActualizarLicenciaDesdeServidorLicenciamientoUcfe below takes the same list
        /// minus nombreLicenciatario.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        string SolicitarLicenciaAlServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante, string nombreLicenciatario, 
                                                            string comentarios, bool solicitaEnvioPlataformasPago);

        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        string ActualizarLicenciaDesdeServidorLicenciamientoUcfe(string usuarioDistribuidor, string claveDistribuidor, string nombreSolicitante, string emailSolicitante,
                                                                 string comentarios, bool solicitaEnvioPlataformasPago);

        
        /// <summary>
        /// Needs only an idLicencia and returns a string, unlike the two requests above that send
        /// distributor credentials.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        string ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(string idLicencia);

        /// <summary>
        /// Returns a SecretoDobleFactorAutenticacion for the given identificador and login pair.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        SecretoDobleFactorAutenticacion GenerarSecretoDobleFactorAutenticacion(string identificador, string login);
        
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioSistema();


        /// <summary>
        /// Like the installation flags above, these five take no arguments and return a bool.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        bool TieneIntegracionPos2000Habilitado();

        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        bool CobroGestionPos2000Habilitado();

        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        bool TieneFuncionesErp();

        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        bool TieneProcesoHomologacion();

        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        bool EsInstanciaDeCylarix();

        /// <summary>
        /// Lists InformacionServicioUcfe entries. The three operations that follow each take an int
        /// id and return one InformacionServicioUcfe.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        List<InformacionServicioUcfe> ObtenerListaServiciosUcfe();

        /// <summary>
        /// DetenerServicioUcfe, IniciarServicioUcfe and ForzarEjecucionServicioUcfe share the same
        /// signature, differing only in name.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        InformacionServicioUcfe DetenerServicioUcfe(int id);

        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        InformacionServicioUcfe IniciarServicioUcfe(int id);

        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        InformacionServicioUcfe ForzarEjecucionServicioUcfe(int id);

        /// <summary>
        /// Returns InformacionTrabajoPlanificado entries and takes no id, unlike the service
        /// operations above.
        /// </summary>
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        List<InformacionTrabajoPlanificado> ObtenerListaTrabajosPlanificadosUcfe();

        /// <summary>
        /// Two ruts are sent here. rutCertificado goes with the certificate uri and passwordUri,
        /// while rutParaConsultar is the one whose PersonaActEmpresarial is returned.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        PersonaActEmpresarial ConsultaRutDgi(string uriCertificado, string passwordUri, string rutCertificado, string rutParaConsultar);

        /// <summary>
        /// All ten settings travel in a single call, so a C# caller must supply every value,
        /// including ones it does not mean to change.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        void ActualizarInformacionEnvioCorreosSistema(string smtpHost, int smtpPort, int smtpTimeoutMs, bool smtpEnableSsl, bool smtpAuthentication, bool smtpUseDefaultCredentials, string smtpUsername, 
                                                        string smtpPassword, string mailFrom, string destinatariosCorreoSistema);


        /// <summary>
        /// idEmpresa accepts null in the contract. mesesHaciaAtras is a plain int count of months.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        List<CfeCantidadFecha> ObtenerCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras);

        /// <summary>
        /// Takes mes and anio as plain ints and returns a single CfeCantidadFechaResponse rather
        /// than a list.
        /// </summary>
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        CfeCantidadFechaResponse ObtenerCantidadCfePorEmpresaMes(int mes, int anio);

        /// <summary>
        /// DataContractSerializer writes Local DateTime values with their UTC offset, so the dates
        /// can shift when client and server run in different time zones.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        List<EmpresaWs> ObtenerAltasYBajasDeEmpresas(DateTime fechaDesde, DateTime fechaHasta);


        /// <summary>
        /// Reuses ResultadoPruebaCorreo, the mail checks' result type, for a
        /// ConfiguracionExportacionXml.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        ResultadoPruebaCorreo ValidarFtp(ConfiguracionExportacionXml configuracionExportacionXml);

        /// <summary>
        /// Takes no arguments and returns one DatosPantallaInicial.
        /// </summary>
        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        DatosPantallaInicial CargarDatosParaPantallaInicial();

        /// <summary>
        /// Only idEmpresa and the two dates are required. tipoCfe and numero are nullable, and
        /// serie and rucEmisor are strings, so those four can be sent as null.
        /// </summary>
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        [OperationContract]
        DatosCfe[] ConsultaCfeRecibidos(int idEmpresa, CfeTypes? tipoCfe, string serie, string rucEmisor, int? numero, DateTime fechaDesde, DateTime fechaHasta);
    }

    #endregion
}
