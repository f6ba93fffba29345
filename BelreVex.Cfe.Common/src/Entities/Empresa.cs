/*
 * Empresa holds one company's whole configuration as a data-contract entity: tax identity and
 * certificates, mail reading and sending settings, CAE range sizes, validator and notifier
 * choices, legal resolutions, and portal, POS and payment-platform flags. Its static and instance
 * methods do no work of their own and forward to EntityServices, SystemServices or
 * SecurityServices, which do the loading, saving and querying. Identity rests on the integer Id
 * alone: Equals and GetHashCode use only it, and the Insert overloads overwrite Id with the value
 * EntityServices returns. So an instance should be inserted or loaded before it is compared,
 * hashed or used for per-company queries.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Utils;
using Trx.Exceptions;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Both attributes are applied, but DataContractSerializer only serializes members marked
    /// DataMember. The computed Telefono and Domicilio aliases therefore never travel with a
    /// serialized company.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Empresa : EntityBase
    {
        /// <summary>
        /// This constructor leaves every property at its type default, including the two
        /// mail-technology enums, which get their zero value rather than the Pop3 and Smtp values
        /// set by the id constructor. DataContractSerializer does not run constructors, so
        /// deserialized instances take these enums from the payload.
        /// </summary>
        public Empresa()
		{			
		}
        /// <summary>
        /// This constructor is for a company with a known key. It also sets reading to Pop3 and
        /// sending to Smtp, so callers that want IMAP or another sender must change these
        /// afterwards.
        /// </summary>
        public Empresa(int id)
        {
            this.Id = id;
            this.TecnologiaLecturaCorreo = TecnologiaLecturaCorreo.Pop3;
            this.TecnologiaEnvioCorreo = TecnologiaEnvioCorreo.Smtp;
        }

		/// <summary>
		/// Id is the only input to Equals and GetHashCode. Changing it while the instance sits in a
		/// hash-based collection makes it unfindable there.
		/// </summary>
		[DataMember]
		public int Id {get; set;}
		
		[DataMember]
		public string Rut {get; set;}
		
		[DataMember]
		public string NombreFantasia {get; set;}
		
		[DataMember]
		public string RazonSocial {get; set;}
		
		[DataMember]
		public string DomicilioConstituido {get; set;}
		
		[DataMember]
		public string DomicilioFiscal {get; set;}
		
		/// <summary>
		/// Certificate location and its password form one pair. The alternative pair below has its
		/// own date, and the same three-part layout is repeated for the web-service certificates
		/// further down.
		/// </summary>
		[DataMember]
		public string UriCertificado {get; set;}
		
		[DataMember]
		public string ClaveCertificado {get; set;}
		
		[DataMember]
		public string UriCertificadoAlternativo {get; set;}
		
		[DataMember]
		public string ClaveCertificadoAlternativo {get; set;}
		
		[DataMember]
		public DateTime? FechaCertificadoAlternativo {get; set;}
		
		/// <summary>
		/// This is nullable, so null (never set) is a third state distinct from false.
		/// FechaDeshabilitacion and MotivoDeshabilitacion are separate members, and nothing in this
		/// class keeps them consistent with this flag.
		/// </summary>
		[DataMember]
		public bool? Deshabilitada {get; set;}
		
		[DataMember]
		public string SmtpHost {get; set;}
		
		/// <summary>
		/// Port and timeout are nullable ints, so null means the value was not configured, and the
		/// consumer decides the fallback.
		/// </summary>
		[DataMember]
        public int? SmtpPort {get; set;}
		
		/// <summary>
		/// The value is in milliseconds, as named, and null means not configured.
		/// </summary>
		[DataMember]
        public int? SmtpTimeoutMs {get; set;}
		
        /// <summary>
        /// Esta propiedad pasa a estar deprecada; usar SmtpEnableSslNuevo en su lugar
        /// </summary>
		[DataMember]
        public bool? SmtpEnableSsl {get; set;}

        /// <summary>
        /// The old bool and this enum are both data members, so payloads carrying either still
        /// deserialize. Nothing here copies one into the other, so code must decide which of them
        /// it reads.
        /// </summary>
        [DataMember]
        public SeguridadCorreo? SmtpEnableSslNuevo { get; set; }

		/// <summary>
		/// SmtpAuthentication and SmtpUseDefaultCredentials are independent nullable flags. Their
		/// combination is interpreted wherever mail is actually sent.
		/// </summary>
		[DataMember]
        public bool? SmtpAuthentication {get; set;}
		
		[DataMember]
        public bool? SmtpUseDefaultCredentials {get; set;}

        /// <summary>
        /// Dirección de correo que se usa como principal para realizar el envío de correos, y usada además para realización 
        /// de las acciones de autenticación de los servidores de correo saliente
        /// </summary>
		[DataMember]
        public string SmtpUsername { get; set; }
		
		/// <summary>
		/// The password is an ordinary string data member, so it is part of every serialized copy
		/// of the company.
		/// </summary>
		[DataMember]
        public string SmtpPassword {get; set;}
		
		/// <summary>
		/// POP3 settings are kept alongside the IMAP set below. TecnologiaLecturaCorreo chooses
		/// which set is meant to be used for reading.
		/// </summary>
		[DataMember]
        public string Pop3Host {get; set;}
		
		/// <summary>
		/// Null means no port was configured.
		/// </summary>
		[DataMember]
        public int? Pop3Port {get; set;}

        /// <summary>
        /// Esta propiedad pasa a estar deprecada; usar Pop3EnableSslNuevo en su lugar
        /// </summary>
		[DataMember]
        public bool? Pop3EnableSsl {get; set;}

        /// <summary>
        /// As with SMTP, the deprecated bool and this enum coexist and are not synchronized here.
        /// </summary>
        [DataMember]
        public SeguridadCorreo? Pop3EnableSslNuevo { get; set; }

        /// <summary>
        /// Dirección de correo que se usa como principal para realizar la lectura de correo, y usada además para realización 
        /// de las acciones de autenticación de los servidores de correo entrante
        /// </summary>
		[DataMember]
        public string Pop3Username { get; set; }
		
		/// <summary>
		/// This is stored as a plain string data member, like the SMTP password.
		/// </summary>
		[DataMember]
        public string Pop3Password {get; set;}
		
        /// <summary>
        /// Se mantiene por compatibilidad; indica la cantidad de milisegundos
        /// </summary>
		[DataMember]
        public int? Pop3PollInterval {get; set;}
		
		/// <summary>
		/// This is a non-nullable bool, so an instance that was never loaded reads as false.
		/// </summary>
		[DataMember]
        public bool CfeRecibidoErpAuthReq {get; set;}
		
		/// <summary>
		/// The tuple-space name and its context name are plain strings and are only meaningful as a
		/// pair.
		/// </summary>
		[DataMember]
        public string ErpTupleSpaceName {get; set;}
		
		[DataMember]
        public string ErpTupleSpaceContextName {get; set;}

        /// <summary>
        /// The stored key and initialization vector are strings, and their byte-array counterparts
        /// follow. The Get overloads taking decryptClaveInboxWs pass that flag to EntityServices,
        /// and the shorter overloads pass false.
        /// </summary>
        [DataMember]
        public string ClaveInboxWs { get; set; }

        [DataMember]
        public string VectorInicializacionInboxWs { get; set; }

        /// <summary>
        /// Byte-array counterpart of the stored key, kept as a separate data member. It is left
        /// null by both constructors.
        /// </summary>
        [DataMember]
        public byte[] PlainClaveInboxWs { get; set; }
        /// <summary>
        /// Byte-array counterpart of the initialization vector, likewise left null by both
        /// constructors.
        /// </summary>
        [DataMember]
        public byte[] PlainVectorInicializacionInboxWs { get; set; }

        /// <summary>
        /// Second certificate set, apparently for the web services, laid out like the first:
        /// location, password, alternative location, alternative password and alternative date.
        /// </summary>
        [DataMember]
        public string UriCertificadoWs { get; set; }

        [DataMember]
        public string ClaveCertificadoWs { get; set; }

        [DataMember]
        public string UriCertificadoAlternativoWs { get; set; }

        [DataMember]
        public string ClaveCertificadoAlternativoWs { get; set; }

        [DataMember]
        public DateTime? FechaCertificadoAlternativoWs { get; set; }

        /// <summary>
        /// This is a non-nullable int, so an unset value is 0 milliseconds rather than null.
        /// </summary>
        [DataMember]
        public int DgiWebServicesWaitToutMs { get; set; }

        [DataMember]
        public string MailFrom { get; set; }

        [DataMember]
        public int CodigoCasaDgiPorDefecto { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime FechaSalidaProduccion { get; set; }

        /// <summary>
        /// Each RangoCae member is a non-nullable int keyed by the numeric suffix in its name. Any
        /// suffix not configured reads as 0, and the codes are spread over this class rather than
        /// kept in one collection.
        /// </summary>
        [DataMember]
        public int RangoCae101 { get; set; }

        [DataMember]
        public int AdvCajaSinReporteCantMinutos { get; set; }

        /// <summary>
        /// This is a decimal; its scale is not set here. It is used together with the following day
        /// window.
        /// </summary>
        [DataMember]
        public decimal PorcentajeCaeDisponibles { get; set; }
        [DataMember]
        public int CaeDisponiblesVentanaEnDias { get; set; }
        [DataMember]
        public int VencCertificadoVentanaEnDias { get; set; }
        [DataMember]
        public int CotizacionUiVentanaEnDias { get; set; }
        /// <summary>
        /// Both recipient lists are single strings, and how multiple addresses are separated is up
        /// to whoever reads them.
        /// </summary>
        [DataMember]
        public string DestinatariosCorreoMonitoreo { get; set; }
        [DataMember]
        public string DestinatariosCorreoResumen { get; set; }
        /// <summary>
        /// This is a plain int, so 0 is indistinguishable from not configured.
        /// </summary>
        [DataMember]
        public int AntiguedadMaxAceptCfe { get; set; }
        [DataMember]
        public string CfePublicationXsltUri { get; set; }
        [DataMember]
        public int RangoCae102 { get; set; }
        [DataMember]
        public int RangoCae103 { get; set; }
        [DataMember]
        public int RangoCae111 { get; set; }
        [DataMember]
        public int RangoCae112 { get; set; }
        [DataMember]
        public int RangoCae113 { get; set; }
        [DataMember]
        public int RangoCae181 { get; set; }
        [DataMember]
        public int RangoCae182 { get; set; }
        [DataMember]
        public string Pop3AuthenticationMethod { get; set; }
        /// <summary>
        /// Controls and post-processors are stored as single strings; their format is parsed
        /// elsewhere.
        /// </summary>
        [DataMember]
        public string ControlesCfe { get; set; }
        [DataMember]
        public string PostprocesadoresCfe { get; set; }
        [DataMember]
        public string PostprocesadoresBatchCfe { get; set; }
		/// <summary>
		/// These nullable ids point to validator configurations. The Nombre... members further down
		/// carry the matching display names, and the Insert and Update overloads accept the
		/// configuration objects themselves.
		/// </summary>
		[DataMember]
        public int? IdConfigValidadorTotales { get; set; }
		[DataMember]
        public int? IdConfigValidadorImpuestos { get; set; }
		[DataMember]
        public int? IdConfigValidadorCabVsDet { get; set; }

        /// <summary>
        /// The four notifier strings pair with the four Descripcion strings below and with the four
        /// ParametroNotificador lists taken by Insert and Update. The NotificadoresValidos...
        /// methods list candidate types.
        /// </summary>
        [DataMember]
        public string NotificadorCfeEmitidoRechazadoDgi { get; set; }
        [DataMember]
        public string NotificadorCfeEmitidoRechazadoReceptor { get; set; }
        [DataMember]
        public string NotificadorCfeRecibido { get; set; }
        [DataMember]
        public string NotificadorCfeRecibidoAnulado { get; set; }
        
        [DataMember]
        public string DescripcionNotificadorCfeEmitidoRechazadoDgi { get; set; }
        [DataMember]
        public string DescripcionNotificadorCfeEmitidoRechazadoReceptor { get; set; }
        [DataMember]
        public string DescripcionNotificadorCfeRecibido { get; set; }
        [DataMember]
        public string DescripcionNotificadorCfeRecibidoAnulado { get; set; }

        /// <summary>
        /// Both mail-technology enums are data members, and the id constructor is the only place
        /// here that gives them a value.
        /// </summary>
        [DataMember]
        public TecnologiaLecturaCorreo TecnologiaLecturaCorreo { get; set; }
        
        [DataMember]
        public TecnologiaEnvioCorreo TecnologiaEnvioCorreo { get; set; }

        /// <summary>
        /// The IMAP settings mirror the POP3 ones: host, nullable port, deprecated bool plus enum
        /// security, username, password, poll interval and authentication method.
        /// </summary>
        [DataMember]
        public string ImapHost { get; set; }
        [DataMember]
        public int? ImapPort { get; set; }

        /// <summary>
        /// Esta propiedad pasa a estar deprecada; usar ImapEnableSslNuevo en su lugar
        /// </summary>
        [DataMember]
        public bool? ImapEnableSsl { get; set; }

        /// <summary>
        /// This is the enum replacement for ImapEnableSsl; the two are not synchronized here.
        /// </summary>
        [DataMember]
        public SeguridadCorreo? ImapEnableSslNuevo { get; set; }

        /// <summary>
        /// Dirección de correo que se usa como principal para realizar la lectura de correo, y usada además para realización 
        /// de las acciones de autenticación de los servidores de correo entrante
        /// </summary>
        [DataMember]
        public string ImapUsername { get; set; }
        
        [DataMember]
        public string ImapPassword { get; set; }

        /// <summary>
        /// Se mantiene por compatibilidad; indica la cantidad de milisegundos
        /// </summary>
        [DataMember]
        public int? ImapPollInterval { get; set; }

        [DataMember]
        public string ImapAuthenticationMethod { get; set; }

        /// <summary>
        /// This is nullable, so a company without a chosen authentication type is null rather than
        /// an enum default.
        /// </summary>
        [DataMember]
        public TipoAutenticacionUsuarios? TipoAutenticacionUsuarios { get; set; }

        /// <summary>
        /// The domain name and domain path are stored as separate strings.
        /// </summary>
        [DataMember]
        public string NombreDominioAds { get; set; }

        [DataMember]
        public string PathDominioAds { get; set; }
        
        [DataMember]
        public string ClaveAccesoPublicacionWebEnLaNube { get; set; }

        [DataMember]
        public int RangoCae121 { get; set; }
        [DataMember]
        public int RangoCae122 { get; set; }
        [DataMember]
        public int RangoCae123 { get; set; }
        [DataMember]
        public int RangoCae124 { get; set; }

        /// <summary>
        /// This is null until a reading time has been recorded.
        /// </summary>
        [DataMember]
        public DateTime? UltimaLecturaCorreo { get; set; }

        [DataMember]
        public int RangoCae131 { get; set; }
        [DataMember]
        public int RangoCae132 { get; set; }
        [DataMember]
        public int RangoCae133 { get; set; }

        [DataMember]
        public int RangoCae141 { get; set; }
        [DataMember]
        public int RangoCae142 { get; set; }
        [DataMember]
        public int RangoCae143 { get; set; }

        [DataMember]
        public int RangoCae151 { get; set; }
        [DataMember]
        public int RangoCae152 { get; set; }
        [DataMember]
        public int RangoCae153 { get; set; }

        /// <summary>
        /// This is a single string; the account separator is not defined here.
        /// </summary>
        [DataMember]
        public string CuentasTestigoEnvioReceptor { get; set; }

        /// <summary>
        /// Its value is replaced by ActualizarPoliticaSeguridadUsuario with the id returned from
        /// SecurityServices.
        /// </summary>
        [DataMember]
        public int? IdPoliticaSeguridadUsuario { get; set; }
		[DataMember]
        public bool? CifrarSiempreComplFiscalCtaAj { get; set; }

        [DataMember]
        public string Telefono1 { get; set; }
        [DataMember]
        public string Telefono2 { get; set; }
        [DataMember]
        public string Email { get; set; }
        
        [DataMember]
        public string ResolucionDgi { get; set; }

        /// <summary>
        /// Each document family has a nullable date and a resolution string stored as two separate
        /// members; nothing here requires both to be set together.
        /// </summary>
        [DataMember]
        public DateTime? FechaResguardos { get; set; }
        [DataMember]
        public string ResolucionDgiResguardos { get; set; }
        
        [DataMember]
        public DateTime? FechaRemitos { get; set; }
        [DataMember]
        public string ResolucionDgiRemitos { get; set; }

        [DataMember]
        public DateTime? FechaExportacion { get; set; }
        [DataMember]
        public string ResolucionDgiExportacion { get; set; }

        [DataMember]
        public DateTime? FechaCtaAjena { get; set; }
        [DataMember]
        public string ResolucionDgiCtaAjena { get; set; }

        [DataMember]
        public string SitioPublicacion { get; set; }
        
        /// <summary>
        /// This is a nullable bool, so null is distinct from false.
        /// </summary>
        [DataMember]
        public bool? DebeEnviarTodosLosCfeADgi { get; set; }

        [DataMember]
        public DateTime? FechaDeshabilitacion { get; set; }

        [DataMember]
        public int? IdListaPrecios { get; set; }

        /// <summary>
        /// This is nullable, and its meaning as a count or mode is decided by its readers.
        /// </summary>
        [DataMember]
        public int? FormateoDecimales { get; set; }

        [DataMember]
        public int? IdPlantillaCorreo { get; set; }

        [DataMember]
        public int? IdPlantillaCorreoEstadoCuenta { get; set; }

        [DataMember]
        public int? IdDistribuidor { get; set; }

        /// <summary>
        /// The plain bool flags in this part of the class read as false when not loaded.
        /// </summary>
        [DataMember]
        public bool HabilitarSecretoProfesional { get; set; }

        [DataMember]
        public int? IdConfigValidadorTotalesCfeRecibido { get; set; }

        [DataMember]
        public int? IdConfigValidadorImpuestosCfeRecibido { get; set; }

        [DataMember]
        public int? IdConfigValidadorCabVsDetCfeRecibido { get; set; }

        [DataMember]
        public bool DeshabilitarAlertaFecha { get; set; }

        [DataMember]
        public bool TieneFuncionesErp { get; set; }

        [DataMember]
        public bool EnvioPlataformasPago { get; set; }

        [DataMember]
        public string MotivoDeshabilitacion { get; set; }
        
        /// <summary>
        /// This is a non-nullable DateTime, so a company built with either constructor has
        /// DateTime.MinValue here until set.
        /// </summary>
        [DataMember]
        public DateTime FechaAlta { get; set; }

        [DataMember]
        public bool EnvioReporteDiario { get; set; }

        [DataMember]
        public bool HabilitarCuentaTerceros { get; set; }

        /// <summary>
        /// The old bool and the enum of the same name both remain data members. Nothing keeps them
        /// aligned, so updating one leaves the other unchanged.
        /// </summary>
        [DataMember]
        public bool EsLiteralE { get; set; }

        [DataMember]
        public EsLiteralE EsLiteralENuevo { get; set; }

        [DataMember]
        public bool TieneListaPrecios { get; set; }

        [DataMember]
        public bool AccesoAppMovil { get; set; }

        [DataMember]
        public bool HabilitarPosAdmin { get; set; }

        /// <summary>
        /// This is an enum, so an unset value is its zero member.
        /// </summary>
        [DataMember]
        public TipoPOS TipoPos { get; set; }

        [DataMember]
        public bool HabilitarPos { get; set; }

        [DataMember]
        public string SystemId { get; set; }

        /// <summary>
        /// PosPlan and TaxRefund are nullable ints, so null means not configured.
        /// </summary>
        [DataMember]
        public int? PosPlan { get; set; }

        [DataMember]
        public string TerminalGroup { get; set; }

        [DataMember]
        public int? TaxRefund { get; set; }

        [DataMember]
        public bool ActualizacionDeUrlRealizada { get; set; }

        [DataMember]
        public bool ActualizacionDeContactoTecnicoRealizada { get; set; }

        [DataMember]
        public DateTime? FechaHabilitacion { get; set; }

        [DataMember]
        public DateTime? FechaCambioADistribuidor { get; set; }

        /// <summary>
        /// These option objects are reference-typed and left null by both constructors, so code
        /// reading their members must handle null.
        /// </summary>
        [DataMember]
        public OpcionesRepresentacionImpresa OpcionesRepImpresa { get; set; }

        [DataMember]
        public OpcionesPlataformasPago OpcionesPlataformasPago { get; set; }

        [DataMember]
        public OpcionesPlantillaCorreo OpcionesPlantillaCorreo { get; set; }

        [DataMember]
        public AlertasFrecuenciaEnvioReporteEstado AlertasFrecuenciaEnvioReporteEstado { get; set; }

        [DataMember]
        public string NombreConfigValidadorTotales { get; set; }

        [DataMember]
        public string NombreConfigValidadorImpuestos { get; set; }

        [DataMember]
        public string NombreConfigValidadorCabVsDet { get; set; }

        [DataMember]
        public string NombreConfigValidadorTotalesCfeRecibidos { get; set; }

        [DataMember]
        public string NombreConfigValidadorImpuestosCfeRecibidos { get; set; }

        [DataMember]
        public string NombreConfigValidadorCabVsDetCfeRecibidos { get; set; }

        [DataMember]
        public bool HabilitarAlertaPrimerEnvio { get; set; }

        [DataMember]
        public bool EmpresaLicenciada { get; set; }

        /// <summary>
        /// Both constructors leave this list null rather than empty.
        /// </summary>
        [DataMember]
        public List<ProcesoHomologacionResumido> ProcesosHomologacion { get; set; }

        [DataMember]
        public int? DiasHomologacion { get; set; }

        [DataMember]
        public bool PermitirCodigosRepetidos { get; set; }

        [DataMember]
        public FrecuenciaCorreoResumen FrecuenciaCorreoResumen { get; set; }

        /// <summary>
        /// There is one refresh token per mail direction and provider, four strings in total, each
        /// independent of the others.
        /// </summary>
        [DataMember]
        public string ImapRefreshTokenOauthGmail { get; set; }

        [DataMember]
        public string SmtpRefreshTokenOauthGmail { get; set; }

        [DataMember]
        public string ImapRefreshTokenOauthMicrosoft { get; set; }

        [DataMember]
        public string SmtpRefreshTokenOauthMicrosoft { get; set; }

        [DataMember]
        public bool EnvioNotificacionReporteDiario { get; set; }

        [DataMember]
        public bool MarcadaParaEliminar { get; set; }

        [DataMember]
        public bool ReceptorObligatorio { get; set; }

        /// <summary>
        /// This is reference-typed and null unless filled by whoever loads the company.
        /// </summary>
        [DataMember]
        public GestionDeDeudaExportacionPlanificada ExportacionDeudaPlanificada { get; set; }

        [DataMember]
        public bool IntegracionConMercadoLibre { get; set; }

        [DataMember]
        public string RefreshTokenOauthMercadoLibre { get; set; }

        /// <summary>
        /// This is nullable, so null means no user is linked.
        /// </summary>
        [DataMember]
        public long? UserIdMercadoLibre { get; set; }

        [DataMember]
        public bool LoginConOkta { get; set; }

        /// <summary>
        /// The distributor data are plain strings next to IdDistribuidor, and nothing here checks
        /// that they match it.
        /// </summary>
        [DataMember]
        public string RutDistribuidor { get; set; }

        [DataMember]
        public string RazonSocialDistribuidor { get; set; }

        [DataMember]
        public string NombreDistribuidor { get; set; }

        // What the portal's company list (007 EmpresaController) reads of a company: the phone and
        // address under their short names, and the data below, which no service fills yet.
        public string Telefono { get { return Telefono1; } }

        /// <summary>
        /// This is a read-only alias with no setter and no DataMember. Changing the address means
        /// setting DomicilioFiscal.
        /// </summary>
        public string Domicilio { get { return DomicilioFiscal; } }

        /// <summary>
        /// This is nullable, so null is distinct from false.
        /// </summary>
        [DataMember]
        public bool? CambiosEnVuelo { get; set; }

        [DataMember]
        public List<TasaImpositiva> TasasImpositivas { get; set; }

        [DataMember]
        public List<RegistroLey18083> RegistrosLey18083 { get; set; }

        [DataMember]
        public string NroResolAFE { get; set; }

        [DataMember]
        public DateTime? FechaResolAFE { get; set; }

        [DataMember]
        public string NroResolPapeles { get; set; }

        [DataMember]
        public DateTime? FechaResolPapeles { get; set; }

        [DataMember]
        public DateTime? VencimientoCertificados { get; set; }

        [DataMember]
        public bool? Demo { get; set; }

        [DataMember]
        public bool? StopFacturacion { get; set; }

        /// <summary>
        /// This is reference-typed and null unless filled by the loader.
        /// </summary>
        [DataMember]
        public Parametrizacion Parametrizacion { get; set; }

        /// <summary>
        /// Equality compares Id only. Two fresh instances both have Id 0 and so are equal, and a
        /// company with Id 5 equals any other instance with Id 5 even if every other field differs.
        /// The == operator is not overloaded, so == still compares references.
        /// </summary>
        public bool Equals(Empresa other)
        {
            if (other == null)
                return false;
            else if (object.ReferenceEquals(this, other))
                return true;
            else
                return other.Id == Id;
        }

        /// <summary>
        /// A null argument or an object of another type becomes null after the as cast, so the
        /// typed Equals returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as Empresa);
        }

        /// <summary>
        /// The hash is the Id itself, which matches Equals. Because Insert reassigns Id, an
        /// instance stored in a HashSet or used as a dictionary key before Insert is no longer
        /// found afterwards.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }
        
        /// <summary>
        /// This overload passes false, so the inbox key is not decrypted.
        /// </summary>
        public static Empresa Get(int id)
        {
            return EntityServices.GetEmpresa(id, false);
        }

        public static Empresa Get(int id, bool decryptClaveInboxWs)
        {
            return EntityServices.GetEmpresa(id, decryptClaveInboxWs);
        }

        /// <summary>
        /// A null rut returns null without calling EntityServices. An empty string is not checked
        /// and is passed on.
        /// </summary>
        public static Empresa Get(string rut)
        {
            if (rut == null)
                return null;
            return EntityServices.GetEmpresaByRut(rut, false);
        }

        /// <summary>
        /// It keeps the same null guard and forwards the caller's decrypt flag.
        /// </summary>
        public static Empresa Get(string rut, bool decryptClaveInboxWs)
        {
            if (rut == null)
                return null;
            return EntityServices.GetEmpresaByRut(rut, decryptClaveInboxWs);
        }

        public static List<Empresa> GetAll()
        {
            return EntityServices.GetAllEmpresa();
        }

        /// <summary>
        /// Both bounds and the distributor flag are forwarded unchanged, and how the range is
        /// bounded is decided by EntityServices.
        /// </summary>
        public static List<Empresa> GetByFechaAlta(DateTime fechaDesde, DateTime fechaHasta, bool distribuidor)
        {
            return EntityServices.GetEmpresasByFechaAlta(fechaDesde, fechaHasta, distribuidor);
        }

        /// <summary>
        /// The nullable id is forwarded as is, so passing null and passing a value reach the same
        /// service call.
        /// </summary>
        public static List<EmpresaResumido> GetAllOrByIdEmpresaResumida(int? idEmpresa = null)
        {
            return EntityServices.GetAllOrByIdEmpresaResumida(idEmpresa);
        }

        /// <summary>
        /// The whole instance is passed, not just its Id, so unsaved edits on this object reach the
        /// service.
        /// </summary>
        public List<EntradaDeMonitoreo> Monitoreo()
        {
            return EntityServices.MonitoreoEmpresa(this);
        }

        /// <summary>
        /// This overload sends null for every notifier parameter list, every validator
        /// configuration and the last two arguments. Only the instance and idInstalacionUcfe are
        /// supplied, and the returned key replaces Id.
        /// </summary>
        public void Insert(string idInstalacionUcfe = null)
        {
            Id = EntityServices.InsertEmpresa(this, null, null, null, null, null, null, null, null, null, null, idInstalacionUcfe, null, null);
        }

        /// <summary>
        /// The four notifier lists are forwarded and all six validator configurations are null. Id
        /// is replaced with the service's return value, as in the other Insert overloads.
        /// </summary>
        public void Insert(List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi
            , List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor
            , List<ParametroNotificador> parametrosNotificadorCfeRecibido
            , List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado
            , string idInstalacionUcfe = null)
        {
            Id = EntityServices.InsertEmpresa(this, parametrosNotificadorCfeEmitidoRechazadoDgi
                            , parametrosNotificadorCfeEmitidoRechazadoReceptor
                            , parametrosNotificadorCfeRecibido
                            , parametrosNotificadorCfeRecibidoAnulado
                            , null
                            , null
                            , null
                            , null
                            , null
                            , null
                            , idInstalacionUcfe
                            , null
                            , null);
        }

        /// <summary>
        /// This is the fullest Insert: four notifier lists, then the three validator configurations
        /// for issued documents followed by the three for received ones. The final two service
        /// arguments are still null.
        /// </summary>
        public void Insert(List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi
            , List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor
            , List<ParametroNotificador> parametrosNotificadorCfeRecibido
            , List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado
            , ConfiguracionValidadorTotales configuracionValidadorTotales
            , ConfiguracionValidadorImpuestos configuracionValidadorImpuestos
            , ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet
            , ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido
            , ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido
            , ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido
            , string idInstalacionUcfe = null)
        {
            Id = EntityServices.InsertEmpresa(this, parametrosNotificadorCfeEmitidoRechazadoDgi
                            , parametrosNotificadorCfeEmitidoRechazadoReceptor
                            , parametrosNotificadorCfeRecibido
                            , parametrosNotificadorCfeRecibidoAnulado
                            , configuracionValidadorTotales
                            , configuracionValidadorImpuestos
                            , configuracionValidadorCabVsDet
                            , configuracionValidadorTotalesCfeRecibido
                            , configuracionValidadorImpuestosCfeRecibido
                            , configuracionValidadorCabVsDetCfeRecibido
                            , idInstalacionUcfe
                            , null
                            , null);
        }

        /// <summary>
        /// This sends null for every notifier list, every validator configuration and
        /// idInstalacionUcfe. Unlike Insert, it does not touch Id.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateEmpresa(this, null, null, null, null, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// The argument order matches the full Insert, issued validators before received ones. A
        /// swapped pair of same-typed configurations would compile without error, so keep the
        /// order.
        /// </summary>
        public void Update(List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi
            , List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor
            , List<ParametroNotificador> parametrosNotificadorCfeRecibido
            , List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado
            , ConfiguracionValidadorTotales configuracionValidadorTotales
            , ConfiguracionValidadorImpuestos configuracionValidadorImpuestos
            , ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet
            , ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido
            , ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido
            , ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido
            , string idInstalacionUcfe = null)
        {
            EntityServices.UpdateEmpresa(this, parametrosNotificadorCfeEmitidoRechazadoDgi
                            , parametrosNotificadorCfeEmitidoRechazadoReceptor
                            , parametrosNotificadorCfeRecibido
                            , parametrosNotificadorCfeRecibidoAnulado
                            , configuracionValidadorTotales
                            , configuracionValidadorImpuestos
                            , configuracionValidadorCabVsDet
                            , configuracionValidadorTotalesCfeRecibido
                            , configuracionValidadorImpuestosCfeRecibido
                            , configuracionValidadorCabVsDetCfeRecibido
                            , idInstalacionUcfe);
        }

        /// <summary>
        /// This passes the whole instance plus the new flag and an optional list id to keep, and
        /// leaves TieneListaPrecios on this object unchanged.
        /// </summary>
        public void UpdateTieneListaPrecios(bool tieneListaPrecios, int? idListaPreciosMantener)
        {
            EntityServices.UpdateEmpresaTieneListaPrecios(this, tieneListaPrecios, idListaPreciosMantener);
        }

        /// <summary>
        /// This returns the first page and reports totalRows through the out parameter, and
        /// GetWithFilterPage fetches later pages without a count. The pageNumber base is defined by
        /// EntityServices.
        /// </summary>
        public static List<Empresa> GetWithFilterFirst(EmpresasFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales = false)
        {
            return EntityServices.GetEmpresasWithFilterFirst(filter, pageSize, out totalRows, cargarDatosAdicionales);
        }

        public static List<Empresa> GetWithFilterPage(EmpresasFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales = false)
        {
            return EntityServices.GetEmpresasWithFilterPage(filter, pageSize, pageNumber, cargarDatosAdicionales);
        }

        /// <summary>
        /// The lookup uses this.Id, so it only finds data after the company has been loaded or
        /// inserted.
        /// </summary>
        public ParametroNvDeEmpresa GetParametroNv(string nombre)
        {
            return EntityServices.GetParametroNvDeEmpresa(this.Id, nombre);
        }

        public static List<EstadoReporteEmpresa> GetEmpresasConProblemasEnReporte()
        {
            return EntityServices.GetEmpresasConProblemasEnReporte();
        }

        /// <summary>
        /// Each NotificadoresValidos... method passes the full name of one notifier interface to
        /// SystemServices and returns descriptors of the types found for it.
        /// </summary>
        public static List<DescriptorDeTipo> NotificadoresValidosCfeEmitidos()
        {
            return SystemServices.ObtenerTiposQueImplementanInterfaz(typeof(INotificadorCfeEmitido).FullName);
        }

        public static List<DescriptorDeTipo> NotificadoresValidosCfeEmitidosRechazadosDgi()
        {
            return SystemServices.ObtenerTiposQueImplementanInterfaz(typeof(INotificadorCfeEmitidoRechazadoDgi).FullName);
        }

        public static List<DescriptorDeTipo> NotificadoresValidosCfeEmitidosRechazadosPorReceptor()
        {
            return SystemServices.ObtenerTiposQueImplementanInterfaz(typeof(INotificadorCfeEmitidoRechazadoReceptor).FullName);
        }

        public static List<DescriptorDeTipo> NotificadoresValidosCfeRecibidos()
        {
            return SystemServices.ObtenerTiposQueImplementanInterfaz(typeof(INotificadorCfeRecibido).FullName);
        }

        public static List<DescriptorDeTipo> NotificadoresValidosCfeRecibidosAnulados()
        {
            return SystemServices.ObtenerTiposQueImplementanInterfaz(typeof(INotificadorCfeRecibidoAnulado).FullName);
        }

        /// <summary>
        /// The query is keyed by Rut, not Id, so Rut must be set.
        /// </summary>
        public string ObtenerHtmlConsultaWebCfeEmitido(int tipoCfe, string serieCfe, int numeroCfe)
        {
            return SystemServices.ObtenerHtmlConsultaWebCfeEmitido(this.Rut, tipoCfe, serieCfe, numeroCfe);
        }

        /// <summary>
        /// Habilitado is read first, so a null policy throws before anything else runs. Only an
        /// enabled policy is checked against the system policy. The company is then reloaded by Rut
        /// from storage, so the service receives the stored record rather than this instance's
        /// unsaved edits. A missing record throws BugException. The returned id is set only on this
        /// instance, and Update is not called here.
        /// </summary>
        public void ActualizarPoliticaSeguridadUsuario(PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            if (politicaSeguridadUsuario.Habilitado)
                EntityServices.CompararContraPoliticaSeguridadSistema(politicaSeguridadUsuario);

            Empresa e = EntityServices.GetEmpresaByRut(this.Rut, false);
            if (e == null)
                throw new BugException();
            this.IdPoliticaSeguridadUsuario = SecurityServices.ActualizarPoliticaSeguridadUsuarioEmpresa(e, politicaSeguridadUsuario);
        }

        /// <summary>
        /// The instance overload uses this.Id, and the static one takes the id explicitly, so
        /// counts can be obtained without loading a company.
        /// </summary>
        public int ContarCfeEmitidoEnRangoFechas(DateTime fechaDesde, DateTime fechaHasta)
        {
            return EntityServices.ContarCfeEmitidoEnRangoFechas(this.Id, fechaDesde, fechaHasta);
        }

        public static int ContarCfeEmitidoEnRangoFechas(int idEmpresa, DateTime fechaDesde, DateTime fechaHasta)
        {
            return EntityServices.ContarCfeEmitidoEnRangoFechas(idEmpresa, fechaDesde, fechaHasta);
        }

        /// <summary>
        /// All arguments are forwarded unchanged; rutAConsultar defaults to null and
        /// devolverErrores to false.
        /// </summary>
        public static string ConsultarRutDgi(string uri, string password, string rut, string rutAConsultar = null, bool devolverErrores  = false)
        {
            return EntityServices.ConsultaRutDgi(uri, password, rut, rutAConsultar, devolverErrores);
        }

        /// <summary>
        /// This forwards the id with false as the second argument, whose meaning lies in
        /// EntityServices.
        /// </summary>
        public static void DeleteEmpresa(int idEmpresa)
        {
            EntityServices.DeleteEmpresa(idEmpresa, false);
        }        

        /// <summary>
        /// The whole instance is passed with the declaration, and the string the service produces
        /// is returned unchanged.
        /// </summary>
        public string FirmarDeclaracionBeneficioFiscal(DeclaracionBeneficioFiscal declaracion)
        {
            return EntityServices.FirmarDeclaracionBeneficioFiscal(this, declaracion);
        }

        /// <summary>
        /// The chosen columns and the same filter type used for paging are forwarded, and the
        /// export result is returned unchanged.
        /// </summary>
        public static ResultadoExportacion ExportarExcel(EmpresasColumnasReporte columnas, EmpresasFilter filter)
        {
            return EntityServices.ExportarEmpresasExcel(columnas, filter);
        }
    }
}
