/*
 * Represents a user account as a serializable data contract and acts as a thin front over
 * SecurityServices and EntityServices for login, passwords, two-factor setup, company switching,
 * visibility scopes and account verification. Most methods forward directly to a service call. The
 * ones that add logic check Tipo and RutEmpresa before saving or querying, change local fields
 * only after the service accepts a change, or check a delimited token before passing it on. The
 * effective security policy is fetched lazily by Login and cached in a private field until
 * ObtenerPoliticaSeguridadUsuarioEfectiva reloads it. Equality and hashing rest on Login alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Mobile;
using Trx.Exceptions;
using System.Security.Principal;
using System.Globalization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Only members marked DataMember are serialized. Tipo and RutEmpresa together decide which
    /// Insert and Update overloads and scope queries an instance may call: system administrators
    /// carry no RutEmpresa, and company users must carry one.
    /// </summary>
    [DataContract]
    public class Usuario : EntityBase
    {
        /// <summary>
        /// Login written in logs for work done without a signed-in user.
        /// </summary>
        public const string USR_ADMIN = "admin";

        /// <summary>
        /// Backing cache for PoliticaSeguridadUsuarioEfectiva; null means not loaded yet, so the
        /// getter fetches it on the next read.
        /// </summary>
        private PoliticaSeguridadUsuario _politicaSeguridadUsuarioEfectiva;

        public const int CantidadAccesosConsecutivosSinAutenticador = 3;

        #region Atributos

        [DataMember]
        public String Login { get; set; }

        [DataMember]
        public String Nombres { get; set; }

        [DataMember]
        public String Apellidos { get; set; }

        [DataMember]
        public String Email { get; set; }

        [DataMember]
        public TipoUsuario Tipo { get; set; }

        [DataMember]
        public bool Bloqueado { get; set; }

        [DataMember]
        public DateTime? FechaUltimoIngreso { get; set; }

        [DataMember]
        public Boolean? AutDobleFactHabilitado { get; set; }

        [DataMember]
        public int? IdPoliticaSeguridadUsuario { get; set; }

        [DataMember]
        public int? ContadorFallosLogin { get; set; }

        [DataMember]
        public DateTime? BloqueadoHastaPorFallos { get; set; }

        [DataMember]
        public bool? RequiereCambioClave { get; set; }

        [DataMember]
        public DateTime? FechaUltimoCambioClave { get; set; }

        [DataMember]
        public int? CantidadAccesosSinAutenticador { get; set; }

        [DataMember]
        public DateTime? FechaIngresoAnterior { get; set; }

        [DataMember]
        public String RutEmpresa { get; set; }

        [DataMember]
        public bool RecibirBoletines { get; set; }

        [DataMember]
        public bool PuedeLoguearseConMail { get; set; }

        [DataMember]
        public bool CuentaValidada { get; set; }

        [DataMember]
        public bool AccesoAppMovil { get; set; }

        [DataMember]
        public DateTime? FechaGeneracionClave { get; set; }

        [DataMember]
        public String NombreFantasiaEmpresa { get; set; }

        [DataMember]
        public bool BloqueadoPorExcesosIntentoLogin { get; set; }

        [DataMember]
        public bool BloqueadoPorNoHabilitarDobleFactor { get; set; }

        [DataMember]
        public int CantidadEmpresas { get; set; }

        [DataMember]
        public bool EliminaEmpresas { get; set; }

        [DataMember]
        public bool PermiteEdicion { get; set; }

        [DataMember]
        public String ErrorPermiteEdicion { get; set; }

        /// <summary>
        /// Carried as data only; GetFeatures queries the service and returns a new list without
        /// filling this array.
        /// </summary>
        [DataMember]
        public Features[] Permisos { get; set; }

        /// <summary>
        /// This property is a DataMember, so serializing an instance reads the getter, which can
        /// trigger the service lookup for Login when nothing is cached.
        /// </summary>
        [DataMember]
        public PoliticaSeguridadUsuario PoliticaSeguridadUsuarioEfectiva
        {
            get
            {
                // Lazy load keyed by Login. A fetched policy stays cached for the life of the
                // instance, but a null result is not remembered, so each later read asks the
                // service again.
                if (_politicaSeguridadUsuarioEfectiva == null)
                    _politicaSeguridadUsuarioEfectiva = EntityServices.ObtenerPoliticaSeguridadUsuarioEfectiva(this.Login);
                return _politicaSeguridadUsuarioEfectiva;
            }
            // The setter is internal, so only code in this assembly can replace the cached policy,
            // as ObtenerPoliticaSeguridadUsuarioEfectiva does.
            internal set
            {
                _politicaSeguridadUsuarioEfectiva = value;
            }
        }

        [DataMember]
        public DateTime? FechaVerificacionDatos { get; set; }

        [DataMember]
        public Boolean? CambioCasilla { get; set; }

        [DataMember]
        public bool HistorificacionAutorizada { get; set; }

        [DataMember]
        public bool CreaAdminSistema { get; set; }


        [DataMember]
        public bool ActivaFuncionesErp { get; set; }

        [DataMember]
        public bool OperadorCylarix { get; set; }

        [DataMember]
        public DateTime? FechaUltimoDesbloqueo { get; set; }

        #endregion

        #region Construnctores

        public Usuario() {}

        #endregion

        #region Igualdad

        /// <summary>
        /// Two instances are equal when their Login strings match by ordinal, case-sensitive
        /// comparison, whatever their other fields hold; for example "ABC" and "abc" count as
        /// different users.
        /// </summary>
        public bool Equals(Usuario other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Login == Login;
        }

        /// <summary>
        /// Hashes Login only, to stay consistent with Equals. Login must be set before an instance
        /// goes into a hashed collection, because a null Login makes this call throw
        /// NullReferenceException, and changing Login afterwards would strand the entry.
        /// </summary>
        public override int GetHashCode()
        {
            return Login.GetHashCode();
        }

        #endregion


        #region Metodos publicos

        #region Estaticos

        /// <summary>
        /// Builds the user from the service; cargarDatosEdicion defaults to false and is forwarded
        /// unchanged.
        /// </summary>
        public static Usuario Get(string login, bool cargarDatosEdicion = false)
        {
            return SecurityServices.GetUsuario(login, cargarDatosEdicion);
        }

        public static Usuario GetValidadoByMail(string mail)
        {
            return SecurityServices.GetUsuarioValidadoByMail(mail);
        }

        public static Usuario GetByLoginOrByMail(string loginOrMail)
        {
            return SecurityServices.GetUsuarioByLoginOrByMail(loginOrMail);
        }

        public static Usuario GetByLoginOrByMailWithIp(string loginOrMail, RequestParameters request)
        {
            return SecurityServices.GetUsuarioByLoginOrByMailWithIp(loginOrMail, request);
        }

        /// <summary>
        /// Uses this instance's Login; the static overload below does the same for a login supplied
        /// by the caller.
        /// </summary>
        public void Logout()
        {
            SecurityServices.Logout(Login);
        }

        public static void Logout(string login)
        {
            SecurityServices.Logout(login);
        }

        public static InstalacionUcfe InstalacionUcfeAsociadaAlUsuario(string login, string password)
        {
            return SecurityServices.InstalacionUcfeAsociadaAlUsuario(login, password);
        }

        public static bool UsuarioTieneAutenticacionDobleFactor(string login, string password)
        {
            return SecurityServices.UsuarioTieneAutenticacionDobleFactorAsociado(login, password);
        }


        /// <summary>
        /// The two LoginToSystem overloads differ in target. This one calls the plain service
        /// login, and the overload taking rutEmpresa calls the variant that also switches company.
        /// The token wrapper is optional and forwarded as given.
        /// </summary>
        public static Usuario LoginToSystem(string login, string password, OktaTokenWrapper oktaTokenWrapper = null)
        {
            return SecurityServices.LoginToSystem(login, password, oktaTokenWrapper);
        }

        public static Usuario LoginToSystem(string login, string password, string rutEmpresa, OktaTokenWrapper oktaTokenWrapper = null)
        {
            return SecurityServices.LoginToSystemCambiandoEmpresa(login, password, rutEmpresa, oktaTokenWrapper);
        }

        /// <summary>
        /// Mirrors LoginToSystem: the overload with rutEmpresa calls the company-switching service
        /// variant.
        /// </summary>
        public static Usuario LoginToSystemConAutenticacionDobleFactor(string login, string password, string passwordDobleFactor)
        {
            return SecurityServices.LoginToSystemConAutenticacionDobleFactor(login, password, passwordDobleFactor);
        }

        public static Usuario LoginToSystemConAutenticacionDobleFactor(string login, string password, string passwordDobleFactor, string rutEmpresa)
        {
            return SecurityServices.LoginToSystemConAutenticacionDobleFactorCambiandoEmpresa(login, password, passwordDobleFactor, rutEmpresa);
        }

        public static void AdministrativeChangePassword(string login, string newPassword)
        {
            SecurityServices.AdministrativeChangePassword(login, newPassword);
        }

        public static void DeshabilitacionAdministrativaAutenticacionDobleFactor(string login)
        {
            SecurityServices.DeshabilitacionAdministrativaAutenticacionDobleFactor(login);
        }
        #endregion

        /// <summary>
        /// RequiereCambioClave is cleared on this instance once the service call returns without an
        /// exception, before the result is handed back.
        /// </summary>
        public ResultadoCambioPassword ChangePassword(string currentPassword, string newPassword)
        {
            var resultado = SecurityServices.UserChangePassword(Login, currentPassword, newPassword);
            RequiereCambioClave = false;
            return resultado;
        }

        /// <summary>
        /// Acts on this user's Login; the current password, secret and code all go to the service
        /// unchanged.
        /// </summary>
        public void HabilitarAutenticacionDobleFactor(string currentPassword, string secreto, string codigo)
        {
            SecurityServices.HabilitarAutenticacionDobleFactor(Login, currentPassword, secreto, codigo);
        }

        public void DeshabilitarAutenticacionDobleFactor(string currentPassword)
        {
            SecurityServices.DeshabilitarAutenticacionDobleFactor(Login, currentPassword);
        }

        /// <summary>
        /// The first-page query also reports totalRows through the out parameter. Later pages come
        /// from GetWithFilterPage with an explicit pageNumber, which returns no total.
        /// </summary>
        public static List<Usuario> GetWithFilterFirst(UsuariosFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales = true)
        {
            return SecurityServices.GetUsuariosWithFilterFirst(filter, pageSize, out totalRows, cargarDatosAdicionales);
        }

        public static List<Usuario> GetWithFilterPage(UsuariosFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales = true)
        {
            return SecurityServices.GetUsuariosWithFilterPage(filter, pageSize, pageNumber, cargarDatosAdicionales);
        }

        public static List<Usuario> GetAllUsers(string rutEmpresa)
        {
            return SecurityServices.GetAllUsers(rutEmpresa);
        }

        public ParametroNvDeUsuario GetParametroNv(string nombre)
        {
            return EntityServices.GetParametroNvDeUsuario(this.Login, nombre);
        }

        public List<Features> GetFeatures()
        {
            return SecurityServices.GetUserFeatures(this);
        }

        /// <summary>
        /// An enabled policy is first compared against the system policy and only then saved; a
        /// disabled one is saved without that comparison. The id returned by the save goes into
        /// IdPoliticaSeguridadUsuario. The cached effective policy is left unchanged, so call
        /// ObtenerPoliticaSeguridadUsuarioEfectiva to reload it.
        /// </summary>
        public void ActualizarPoliticaSeguridadUsuario(PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            if (politicaSeguridadUsuario.Habilitado)
                EntityServices.CompararContraPoliticaSeguridadSistema(politicaSeguridadUsuario);
            IdPoliticaSeguridadUsuario = SecurityServices.ActualizarPoliticaSeguridadUsuario(Login, politicaSeguridadUsuario);
        }

        public static void DesbloquearUsuarioBloqueadoPorFallosDeLogin(string login)
        {
            SecurityServices.DesbloquearUsuarioBloqueadoPorFallosDeLogin(login);
        }

        /// <summary>
        /// Forces a reload. The fetched value overwrites the cache through the internal setter and
        /// is then read back through the getter, which goes to the service a second time only if
        /// the first fetch returned null.
        /// </summary>
        public PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioEfectiva()
        {
            PoliticaSeguridadUsuarioEfectiva = EntityServices.ObtenerPoliticaSeguridadUsuarioEfectiva(Login);
            return PoliticaSeguridadUsuarioEfectiva;
        }

        /// <summary>
        /// Only company users may call this: system administrators, and users without RutEmpresa,
        /// get a BugException before any query runs. When the service finds no scope for this
        /// company and login, a default is built in memory with both emitted and received scope
        /// flags false. That default is returned but not saved.
        /// </summary>
        public AlcanceVisionUsuario ObtenerAlcanceVision()
        {
            if (this.Tipo == TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario es admin del sistema");

            if (String.IsNullOrEmpty(this.RutEmpresa))
                throw new BugException("El usuario no está seteando la empresa");

            var alcanceVisionUsuario = SecurityServices.ObtenerAlcanceVisionUsuario(this.RutEmpresa, this.Login);
            if (alcanceVisionUsuario == null)
            {
                alcanceVisionUsuario = new AlcanceVisionUsuario
                {
                    Login = this.Login,
                    RutEmpresa = this.RutEmpresa,
                    TieneAlcanceEmitidos = false,
                    TieneAlcanceRecibidos = false
                };
            }

            return alcanceVisionUsuario;
        }

        /// <summary>
        /// Unlike ObtenerAlcanceVision, this needs no RutEmpresa and supplies no default; it
        /// returns whatever the service gives for this Login.
        /// </summary>
        public List<AlcanceVisionUsuario> ObtenerAlcancesVision()
        {
            if (this.Tipo == TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario es admin del sistema");

            return SecurityServices.ObtenerAlcancesVisionUsuario(this.Login);
        }

        /// <summary>
        /// Administrator overload. Tipo must be AdministradorDelSistema and RutEmpresa null or
        /// empty; only the list of Ucfe installations in scope is sent with the password.
        /// </summary>
        public void Insert(string password, List<string> alcanceVisionInstalacionesUcfe)
        {
            if (this.Tipo != TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario no es de tipo ADMINISTRADOR");

            if (!String.IsNullOrEmpty(this.RutEmpresa))
                throw new BugException("El usuario es administrador y no puede tener RutEmpresa");

            SecurityServices.InsertAdministradorConAlcanceVisionInstalacionesUcfe(this, password, alcanceVisionInstalacionesUcfe);
        }

        /// <summary>
        /// Company-user overload. Tipo must not be AdministradorDelSistema and RutEmpresa must be
        /// set; every scope list is passed through unchanged.
        /// </summary>
        public void Insert(string password, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos,
            List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas,
            List<AlcanceVisionSucursal> sucursales)
        {
            if (this.Tipo == TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario es admin del sistema");

            if (String.IsNullOrEmpty(this.RutEmpresa))
                throw new BugException("El usuario no tiene RutEmpresa");

            SecurityServices.InsertUsuarioConAlcanceDeVision(this, password, etiquetasCfeEmitidos,
                                                             etiquetasCfeRecibidos, alcanceVisionEmpresas,
                                                             sucursales);
        }

        /// <summary>
        /// Same preconditions as the administrator Insert. Only the installation scope list is
        /// sent, and the password is not involved.
        /// </summary>
        public void Update(List<string> alcanceVisionInstalacionesUcfe)
        {
            if (this.Tipo != TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario no es de tipo ADMINISTRADOR");

            if (!String.IsNullOrEmpty(this.RutEmpresa))
                throw new BugException("El usuario es administrador y no puede tener RutEmpresa");

            SecurityServices.UpdateAdministradorConAlcanceVisionInstalacionesUcfe(this,
                                                                                  alcanceVisionInstalacionesUcfe);
        }

        /// <summary>
        /// Same preconditions as the company-user Insert, but the parameter order differs from that
        /// overload: sucursales come before alcanceVisionEmpresas, matching the service call.
        /// </summary>
        public void Update(List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos,
            List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<AlcanceVisionSucursal> sucursales,
            List<string> alcanceVisionEmpresas)
        {
            if (this.Tipo == TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario es admin del sistema");

            if (String.IsNullOrEmpty(this.RutEmpresa))
                throw new BugException("El usuario no tiene RutEmpresa");

            SecurityServices.UpdateUsuarioConAlcanceDeVision(this, etiquetasCfeEmitidos,
                                                             etiquetasCfeRecibidos, sucursales,
                                                             alcanceVisionEmpresas);
        }

        /// <summary>
        /// The static form sends credentials for a user who is not signed in. The instance form
        /// below requires an administrator and queries by Login alone.
        /// </summary>
        public static List<InstalacionUcfe> InstalacionesUcfeQuePuedeAcceder(string login, string password, RequestParameters request = null)
        {
            return SecurityServices.InstalacionesUcfeQuePuedeAccederUsuarioNoAutenticado(login, password, request);
        }

        public List<InstalacionUcfe> InstalacionesUcfeQuePuedeAcceder()
        {
            if (this.Tipo != TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario no es de tipo ADMINISTRADOR");

            return SecurityServices.InstalacionesUcfeQuePuedeAccederUsuarioAutenticado(this.Login);
        }

        /// <summary>
        /// Splits the same way as InstalacionesUcfeQuePuedeAcceder: the static form sends
        /// credentials with the pattern, and the instance form is limited to administrators and
        /// sends Login with the pattern.
        /// </summary>
        public static List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfe(string login, string password, string patron)
        {
            return SecurityServices.BusquedaPorPatronEmpresasEnInstalacionesUcfeNoAutenticado(login, password, patron);
        }

        public List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfe(string patron)
        {
            if (this.Tipo != TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario no es de tipo ADMINISTRADOR");

            return SecurityServices.BusquedaPorPatronEmpresasEnInstalacionesUcfeUsuarioAutenticado(this.Login, patron);
        }

        /// <summary>
        /// The optional request, assertion response and token default to null and are forwarded as
        /// given.
        /// </summary>
        public static EmpresasQuePuedeAccederInfo EmpresasQuePuedeAcceder(string login, string password,
                                                                          RequestParameters request = null,
                                                                          AuthenticatorAssertionResponse authenticatorAssertionResponse = null,
                                                                          string token = null)
        {
            // Este método no es apto para Administradores, ya que el administrador no comparte empresas
            return SecurityServices.EmpresasQuePuedeAccederUsuarioNoAutenticado(login, password, request, authenticatorAssertionResponse, token);
        }

        public List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAcceder(bool soloEditables = false)
        {
            // Este método no es apto para Administradores, ya que el administrador no comparte empresas
            return SecurityServices.EmpresasQuePuedeAccederUsuarioAutenticado(this.Login, soloEditables);
        }

        /// <summary>
        /// Administrators are rejected with BugException before the service is called. RutEmpresa
        /// changes on this instance only when the service reports success; on false the instance
        /// keeps its previous company.
        /// </summary>
        public bool CambiarseDeEmpresa(string rutEmpresa, string passwordAds = null)
        {
            if (this.Tipo == TipoUsuario.AdministradorDelSistema)
                throw new BugException("El usuario no puede cambiarse de empresa porque es un administrador del sistema");

            if (SecurityServices.CambiarUsuarioDeEmpresa(this.Login, rutEmpresa, passwordAds))
            {
                this.RutEmpresa = rutEmpresa;
                return true;
            }
            else
                return false;
        }

        public static void DeshabilitarOperadoresCylarixVencidos()
        {
            SecurityServices.DeshabilitarOperadoresCylarixVencidos();
        }

        /// <summary>
        /// RecuperarPassword and NuevaPassword take the same login and rutEmpresa pair but call
        /// different service methods.
        /// </summary>
        public static void RecuperarPassword(string login, string rutEmpresa)
        {
            SecurityServices.RecuperarPasswordUsuario(login, rutEmpresa);
        }
        public static void NuevaPassword(string login, string rutEmpresa)
        {
            SecurityServices.NuevaPasswordUsuario(login, rutEmpresa);
        }

        public static ResultadoCambioPassword ChangeForgetPassword(string login, string rut, string password, string codigo)
        {
            return SecurityServices.ChangeUserForgetPassword(login, rut, password, codigo);
        }

        /// <summary>
        /// The argument order changes on the way through: the service receives login, codigo, rut,
        /// then a fixed true, then the request.
        /// </summary>
        public static void ValidarCodigoCambioPassword(string login, string rut, string codigo, RequestParameters request)
        {
            SecurityServices.ValidarCodigoCambioPasswordUsuario(login, codigo, rut, true, request);
        }

        /// <summary>
        /// Splits the token on the literal separator "$&gt;val=" and requires at least pos + 1
        /// parts, so pos 2 needs two separators; a token with one separator has two parts and fails
        /// with "Token Invalido". Segment pos must match yyyyMMddHHmm under the invariant culture,
        /// or it fails with "Fecha Invalida". The parsed time is compared with local DateTime.Now,
        /// and a time already past fails with "Token Expirado".
        /// </summary>
        static void ValidaToken(string token, int pos)
        {
            var parts = token.Split(new string[] { "$>val=" }, StringSplitOptions.None);

            if (parts.Length < pos + 1)
                throw new ApplicationException("Token Invalido");

            DateTime date;
            if (!DateTime.TryParseExact(parts[pos], "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                throw new ApplicationException("Fecha Invalida");

            if (date < DateTime.Now)
                throw new ApplicationException("Token Expirado");
        }

        public static void UpdateAlcanceVisionDeudores(Dictionary<string, List<string>> alcanceVisionDeudores, string rutEmpresa)
        {
            SecurityServices.UpdateAlcanceVisionDeudores(alcanceVisionDeudores, rutEmpresa);
        }

        public static Dictionary<string, List<string>> ObtenerAlcanceVisionDeudores(string rutEmpresa)
        {
            return SecurityServices.ObtenerAlcanceVisionDeudores(rutEmpresa, null);
        }

        public static Usuario GetUserSession()
        {
            return SecurityServices.GetUserSession();
        }

        public static void SolicitarRecibirBoletines(string login,bool deseaRecibir)
        {
            SecurityServices.SolicitarRecibirBoletines(login, deseaRecibir);
        }

        public static void VerificarCorreo(string login, string url, bool recibirBoletines)
        {
            SecurityServices.VerificarCorreoUsuario(login, url, recibirBoletines);
        }

        /// <summary>
        /// ValidaToken runs first with pos 2. That guarantees at least three segments, so
        /// partesKey[1] cannot be out of range, and it confirms the third segment holds an
        /// unexpired time. The key is then split again, and its second segment goes to the service
        /// together with the full key.
        /// </summary>
        public static bool ValidarTokenVerificarCorreo(string key)
        {
            ValidaToken(key, 2);
            var partesKey = key.Split(new string[] { "$>val=" }, StringSplitOptions.None);

            return SecurityServices.ValidarTokenVerificarCorreo(partesKey[1], key);
        }

        public static Usuario CuentaVerificadaUsuario(string login, bool recibirBoletines)
        {
            return SecurityServices.CuentaVerificadaUsuario(login, recibirBoletines);
        }

        public static bool ValidarUsuarioLogueado(string login, string password, int idEmpresa)
        {
            return SecurityServices.ValidarUsuarioLogueado(login, password, idEmpresa);
        }

        /// <summary>
        /// Mobile login returns UserInfo rather than Usuario; the assertion response is optional
        /// and forwarded unchanged.
        /// </summary>
        public static UserInfo LoginToMobileSystem(string login, string password, string rut,
                                                  AuthenticatorAssertionResponse authenticatorAssertionResponse = null)
        {
            return SecurityServices.LoginToMobileSystem(login, password, rut, authenticatorAssertionResponse);
        }

        public static Tuple<string,string> UpdateRefreshToken(string login, string oldRefreshToken)
        {
            return SecurityServices.UpdateRefreshToken(login, oldRefreshToken);
        }

        public static void VerificarDatosUsuario(string url, string emailIngresado)
        {
            SecurityServices.VerificarDatosUsuario(url, emailIngresado);
        }

        /// <summary>
        /// These three credential methods only relay strings to the service and back (creation
        /// options, the attestation result, and assertion options), and they keep no state on this
        /// class.
        /// </summary>
        public static string MakeCredentialOptions(string username, string attType, string authType, bool requireResidentKey, string userVerification, string origin)
        {
            return SecurityServices.MakeCredentialOptions(username, attType, authType, requireResidentKey, userVerification, origin);
        }

        public static string MakeCredential(string attestationResponse, string username, string origin)
        {
            return SecurityServices.MakeCredential(attestationResponse, username, origin);
        }

        public static string AssertionOptionsPost(string username, string userVerification, string origin)
        {
            return SecurityServices.AssertionOptionsPost(username, userVerification, origin);
        }


        #endregion
    }
}
