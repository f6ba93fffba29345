/*
 * Implements the security service contract over two DAL services taken from one factory:
 * dalServices for users, sessions, policies and vision scopes, and entidadesDal for companies,
 * system parameters, the mail queue and the user log. Most public methods open their own
 * transaction descriptor, ask for one with true when they write, and commit only as their last
 * step, so an exception usually leaves nothing committed. ValidarCredenciales is the exception to
 * that: it commits failed-attempt bookkeeping before it throws. Logins, password changes and the
 * unauthenticated company queries all check credentials through ValidarCredenciales. Password
 * codes, mail keys and refresh tokens are stored as named per-user parameters through
 * GuardarParametroUsuario and compared later. The methods that return an ITransactionDescriptor
 * hand back an open transaction, and the caller must commit and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mobile;
using BelreVex.Cfe.Common.Mobile.Enums;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using Reports;
using Trx.Exceptions;
using Trx.Logging;
using Trx.Utilities;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Server side of ISecurityServices: users, passwords and their policy, sessions, the
    /// installations and companies a user reaches, and vision scopes. Users, sessions and
    /// installations live in the security database (the DAL factory's security services); the
    /// company data and the user log in the main one. A refused login or password change throws
    /// an ApplicationException, which the contract maps to ApplicationFault.
    /// </summary>
    [ErrorHandlingBehavior(
        ExceptionToFaultConverter = typeof(CfeServiceFaultProvider),
        EnforceFaultContract = false
    )]
    public class SecurityServices : BaseServices, ISecurityServices
    {
        /// <summary>
        /// ValidarCredenciales throws this same text for an unknown login and for a wrong password,
        /// so the caller's message does not tell the two cases apart.
        /// </summary>
        internal const string MensajeCredencialesInvalidas = "Usuario o contraseña incorrectos";
        /// <summary>
        /// Names of the per-user parameters that hold the password code (code|timestamp), the
        /// mail-verification key and the current mobile refresh token. Each user keeps one value
        /// per name, and a new value overwrites the old one.
        /// </summary>
        private const string ParametroCodigoCambioPassword = "CodigoCambioPassword";
        private const string ParametroTokenVerificarCorreo = "TokenVerificarCorreo";
        private const string ParametroRefreshToken = "RefreshToken";
        /// <summary>
        /// ValidarCodigoCambioPasswordUsuario compares the code's age against this limit only when
        /// it is called with validarFecha true.
        /// </summary>
        private static readonly TimeSpan VigenciaCodigoCambioPassword = TimeSpan.FromHours(24);

        /// <summary>
        /// Security-database DAL. Users, sessions, policies, password history, per-user parameters
        /// and scopes go through it.
        /// </summary>
        private readonly IDalServices dalServices;
        /// <summary>
        /// Main-database DAL. Companies, system parameters, queued mails and the user log go
        /// through it.
        /// </summary>
        private readonly IDalServices entidadesDal;
        private ILogger logger;

        public SecurityServices()
        {
            // Both DALs come from the same factory instance, but each one opens its own
            // transactions, so a write to both databases takes two commits.
            var factory = DalFactoryProvider.GetInstance();
            dalServices = factory.GetSecurityDalServices();
            entidadesDal = factory.GetDalServices();
        }

        public string LoggerName { get; set; }

        public ILogger Logger
        {
            // The logger is created on the first read. Changing LoggerName after that has no
            // effect unless Logger is set again, and a null name falls back to the default logger
            // name.
            get => logger ?? (logger = LogManager.GetLogger(LoggerName ?? "BelreVex.UCFE.Logger"));
            set => logger = value;
        }

        #region Ayudantes

        /// <summary>
        /// Effective policy for the login, resolved by EntityServices. It can be null, so callers
        /// use null checks (politica?.…) or hand the value on to ReglasSeguridad.
        /// </summary>
        private PoliticaSeguridadUsuario Politica(ITransactionDescriptor td, string login)
        {
            return EntityServices.ObtenerPoliticaSeguridadUsuarioEfectiva(td, dalServices, login);
        }

        /// <summary>
        /// The user whose login and password match, checked against blocking and failed
        /// attempts; each failure counts towards the policy's block and throws.
        /// </summary>
        private Usuario ValidarCredenciales(ITransactionDescriptor td, string login, string password, RequestParameters request = null)
        {
            // The kernel can be absent from the registrar. In that case every IP block check and
            // IP failure report in this method is skipped.
            var kernel = ObtenerKernel();
            // The IP block is checked before any user lookup, so a blocked address learns nothing
            // about whether a login exists.
            if (request != null && kernel != null && kernel.EstaBloqueadaIp(request.Ip))
                throw new ApplicationException("La dirección " + request.Ip + " está bloqueada temporalmente");

            // The record carries both the Usuario and the stored password hash. A missing record
            // and a record without a user are both treated as an unknown login.
            var registro = dalServices.GetUsuario(td, login);
            if (registro == null || registro.Usuario == null)
            {
                // An unknown login counts only against the IP, because there is no user row whose
                // counter could grow.
                if (request != null && kernel != null)
                    kernel.RegistrarFalloDeAccesoIp(request);
                throw new ApplicationException(MensajeCredencialesInvalidas);
            }
            var usuario = registro.Usuario;
            var ahora = DateTime.Now;
            // Both blocks are checked before the password, so a blocked user gets the block
            // message even with the right password, and no new failure is counted.
            if (usuario.Bloqueado)
                throw new ApplicationException("El usuario " + login + " está bloqueado");
            // A block from failed attempts lifts by itself once BloqueadoHastaPorFallos lies in
            // the past. A user blocked until 10:00 who logs in at 10:01 passes this check.
            if (usuario.BloqueadoHastaPorFallos.HasValue && usuario.BloqueadoHastaPorFallos.Value > ahora)
                throw new ApplicationException("El usuario " + login + " está bloqueado hasta " + usuario.BloqueadoHastaPorFallos.Value.ToString("yyyy-MM-dd HH:mm"));

            // A null stored hash fails for every password. The check compares the bytes of
            // CalcularHash(password) with the stored bytes.
            if (registro.PasswordHash == null || !registro.PasswordHash.SequenceEqual(ReglasSeguridad.CalcularHash(password)))
            {
                dalServices.RegistrarFalloDeAcceso(td, login);
                // BloqueoPorFallos receives the counter as it was loaded with the user (null
                // counts as 0) and returns the end of a block, or null when no block applies yet.
                var bloqueo = ReglasSeguridad.BloqueoPorFallos(usuario.ContadorFallosLogin ?? 0, Politica(td, login), ahora);
                if (bloqueo.HasValue)
                {
                    usuario.BloqueadoHastaPorFallos = bloqueo;
                    dalServices.ActualizarBloqueadoHastaPorFallos(td, usuario);
                }
                // The failure count and any block are committed here because the exception below
                // ends the caller's using without its own commit. A descriptor with no transaction
                // skips the commit.
                if (td.Transaction != null)
                    td.Transaction.Commit();
                if (request != null && kernel != null)
                    kernel.RegistrarFalloDeAccesoIp(request);
                throw new ApplicationException(MensajeCredencialesInvalidas);
            }
            return usuario;
        }

        private Usuario Login(string login, string password, string rutEmpresa, string passwordDobleFactor, bool conDobleFactor)
        {
            // One transaction covers the credential check, the 2FA check, the login bookkeeping
            // and the session, and all of it is committed together at the end.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var usuario = ValidarCredenciales(td, login, password);
                // The user is read again because the 2FA secret sits on the record and not on the
                // Usuario that ValidarCredenciales returns.
                var registro = dalServices.GetUsuario(td, login);
                // AutDobleFactHabilitado is nullable, and null means 2FA is off. A user without
                // 2FA who comes through a 2FA entry point skips the code check.
                if (usuario.AutDobleFactHabilitado == true)
                {
                    if (!conDobleFactor)
                        throw new ApplicationException("El usuario " + login + " requiere autenticación de doble factor");
                    if (!Totp.Verify(registro.AutDobleFactSecreto, passwordDobleFactor))
                        throw new ApplicationException("El código de doble factor no es válido");
                }
                // A rut equal to the user's current company, or an empty rut, keeps the company as
                // it is. A different rut must be among the companies the user can reach. It is set
                // on the returned object and the session, but UpdateUsuario is not called.
                if (!string.IsNullOrEmpty(rutEmpresa) && rutEmpresa != usuario.RutEmpresa)
                {
                    if (!EmpresasQuePuedeAcceder(td, usuario).Any(e => e.RutEmpresa == rutEmpresa))
                        throw new ApplicationException("El usuario " + login + " no tiene acceso a la empresa " + rutEmpresa);
                    usuario.RutEmpresa = rutEmpresa;
                }

                var politica = Politica(td, login);
                // An expired password does not refuse the login. It only sets RequiereCambioClave
                // on the returned user, so the client can ask for a change.
                if (ReglasSeguridad.ClaveVencida(usuario, politica, DateTime.Now))
                    usuario.RequiereCambioClave = true;
                // The previous last login must be copied before FechaUltimoIngreso is overwritten,
                // or the earlier date would be lost.
                usuario.FechaIngresoAnterior = usuario.FechaUltimoIngreso;
                usuario.FechaUltimoIngreso = DateTime.Now;
                // A successful login clears the failed-attempt counter, so later failures start
                // counting again from zero.
                dalServices.ReiniciarContadorFallosDeAcceso(td, login);
                dalServices.RegistrarAccesoExitosoUsuario(td, login, usuario.FechaUltimoIngreso.Value);
                // RegisterSession is called before the commit, so the session is stored in the
                // same transaction as the login data.
                RegisterSession(usuario, td);
                td.Transaction.Commit();
                return usuario;
            }
        }

        /// <summary>
        /// A system administrator is looked up with the administrator query and every other type
        /// with the non-administrator one. Company access checks across the class rely on this
        /// list.
        /// </summary>
        private List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAcceder(ITransactionDescriptor td, Usuario usuario)
        {
            return usuario.Tipo == TipoUsuario.AdministradorDelSistema
                ? dalServices.EmpresasQuePuedeAccederAdministradorDeSistema(td, usuario.Login)
                : dalServices.EmpresasQuePuedeAccederUsuarioNoAdministradorDeSistema(td, usuario.Login);
        }

        /// <summary>
        /// The `as` cast gives null when nothing is registered under the kernel name or the object
        /// has another type, and every caller checks for that null.
        /// </summary>
        private UcfeKernel ObtenerKernel()
        {
            return ObjectRegistrar.GetInstance()[UcfeKernel.ObjectRegistrarKernelName] as UcfeKernel;
        }

        /// <summary>
        /// Upsert of one named value per user: it inserts when the parameter is missing and updates
        /// it otherwise. Storing string.Empty is how a code or key is cleared.
        /// </summary>
        private void GuardarParametroUsuario(ITransactionDescriptor td, string login, string nombre, string valor)
        {
            var parametro = dalServices.GetParametroNvDeUsuario(td, login, nombre);
            if (parametro == null)
                dalServices.InsertParametroNvDeUsuario(td, new ParametroNvDeUsuario { Login = login, Nombre = nombre, Valor = valor });
            else
            {
                parametro.Valor = valor;
                dalServices.UpdateParametroNvDeUsuario(td, parametro);
            }
        }

        /// <summary>
        /// Four random bytes become an unsigned int, are reduced modulo 1,000,000 and are padded to
        /// six digits. For example, a value of 4,001,234 becomes 1234, which gives "001234".
        /// </summary>
        private static string NuevoCodigo()
        {
            var bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return (BitConverter.ToUInt32(bytes, 0) % 1000000).ToString("D6");
        }

        /// <summary>
        /// The mail is only queued: it is inserted in the main database with state EnCola, in its
        /// own committed transaction. Callers run this after their security commit, so a failure
        /// here does not undo a code or key that was already saved.
        /// </summary>
        private void EnviarCorreo(int? idEmpresa, string mailTo, string asunto, string cuerpo)
        {
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(true))
            {
                entidadesDal.InsertNotificacionMail(td, new NotificacionMail(asunto, cuerpo)
                {
                    IdEmpresa = idEmpresa,
                    Tipo = TipoNotificacionMail.Informacion,
                    Estado = EstadoNotificacionMail.EnCola,
                    MailTo = mailTo
                }, false, null);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// The new hash is stored on the user and added to the history with the same timestamp,
        /// which later changes check against. This method does not commit, so the caller's
        /// transaction decides.
        /// </summary>
        private void CambiarPassword(ITransactionDescriptor td, string login, string password, bool requiereCambioClave)
        {
            var hash = ReglasSeguridad.CalcularHash(password);
            var ahora = DateTime.Now;
            dalServices.UpdateUsuarioPasswordHash(td, login, hash, requiereCambioClave, ahora);
            dalServices.InsertHistorialClaves(td, login, ahora, hash);
        }

        /// <summary>
        /// Policy rules plus the password history: a change is refused when the password is one
        /// of the last ones the policy remembers.
        /// </summary>
        private ResultadoCambioPassword VerificarNuevaClave(ITransactionDescriptor td, string login, string password)
        {
            var politica = Politica(td, login);
            var resultado = ReglasSeguridad.VerificarPoliticaClave(politica, password);
            // The history check runs only when a policy exists, is enabled and remembers at least
            // one password. A match sets both CantidadHistorialClaves and CambioExitoso to false.
            if (politica != null && politica.Habilitado && politica.CantidadHistorialClaves > 0
                && dalServices.ExisteEnHistorialClaves(td, login, ReglasSeguridad.CalcularHash(password), politica.CantidadHistorialClaves))
            {
                resultado.CantidadHistorialClaves = false;
                resultado.CambioExitoso = false;
            }
            return resultado;
        }

        /// <summary>
        /// Null lists are skipped. An item without RutEmpresa is stored under the user's current
        /// company, so a label given with no rut belongs to usuario.RutEmpresa.
        /// </summary>
        private void InsertarAlcances(ITransactionDescriptor td, Usuario usuario, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos, List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas, List<AlcanceVisionSucursal> sucursales)
        {
            if (etiquetasCfeEmitidos != null)
                foreach (var e in etiquetasCfeEmitidos)
                    dalServices.InsertAlcanceVisionEtiquetaCfeEmitidos(td, usuario.Login, e.RutEmpresa ?? usuario.RutEmpresa, e.IdEtiqueta);
            if (etiquetasCfeRecibidos != null)
                foreach (var e in etiquetasCfeRecibidos)
                    dalServices.InsertAlcanceVisionEtiquetaCfeRecibidos(td, usuario.Login, e.RutEmpresa ?? usuario.RutEmpresa, e.IdEtiqueta);
            if (sucursales != null)
                foreach (var s in sucursales)
                    dalServices.InsertAlcanceVisionSucursal(td, usuario.Login, s.RutEmpresa ?? usuario.RutEmpresa, s.IdSucursal);
            if (alcanceVisionEmpresas != null)
                foreach (var rut in alcanceVisionEmpresas)
                    dalServices.InsertAlcanceVisionEmpresas(td, usuario.Login, rut);
        }

        /// <summary>
        /// Label and branch scopes are removed only for the user's current RutEmpresa, while
        /// company scopes are removed for every company of the login.
        /// </summary>
        private void EliminarAlcances(ITransactionDescriptor td, Usuario usuario)
        {
            dalServices.EliminarAlcanceVisionEtiquetaCfeEmitidos(td, usuario.RutEmpresa, usuario.Login);
            dalServices.EliminarAlcanceVisionEtiquetaCfeRecibidos(td, usuario.RutEmpresa, usuario.Login);
            dalServices.EliminarAlcanceVisionSucursal(td, usuario.RutEmpresa, usuario.Login);
            dalServices.EliminarAlcanceVisionEmpresas(td, usuario.Login);
        }

        /// <summary>
        /// The logged-in session user, when there is one, is written as the author and company.
        /// Without a session the given login is the author. The entry is written and committed in
        /// the main database on its own.
        /// </summary>
        private void RegistrarBitacora(string login, string comentario, BitacoraUsuarioTiposEntrada tipo = BitacoraUsuarioTiposEntrada.Seguridad, string usuarioModificado = null)
        {
            var sesion = GetSessionUser();
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(true))
            {
                entidadesDal.InsertBitacoraUsuario(td, new BitacoraUsuario
                {
                    FechaEntrada = DateTime.Now,
                    Usuario = sesion?.Login ?? login,
                    RutEmpresa = sesion?.RutEmpresa,
                    TipoEntrada = tipo,
                    Comentario = comentario,
                    UsuarioModificado = usuarioModificado
                });
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// An Id above zero means the policy already exists: it is updated and keeps its id.
        /// Otherwise it is inserted and the new id is returned.
        /// </summary>
        private int GuardarPolitica(ITransactionDescriptor td, PoliticaSeguridadUsuario politica)
        {
            if (politica.Id > 0)
            {
                dalServices.UpdatePoliticaSeguridadUsuario(td, politica);
                return politica.Id;
            }
            return dalServices.InsertPoliticaSeguridadUsuario(td, politica);
        }

        /// <summary>
        /// The system policy id comes from the cached system parameters. When no id is set the
        /// result is null, and the policy checks receive that null.
        /// </summary>
        private PoliticaSeguridadUsuario PoliticaSistema(ITransactionDescriptor td)
        {
            var id = ParametrosManager.GetInstance().GetParametros().IdPoliticaSeguridadUsuario;
            return id.HasValue ? dalServices.GetPoliticaSeguridadUsuario(td, id.Value) : null;
        }

        #endregion

        #region Claves

        /// <summary>
        /// The Base64 of the same hash that is stored for passwords, so callers can compare with
        /// stored values.
        /// </summary>
        public string EncryptPassword(string password)
        {
            return Convert.ToBase64String(ReglasSeguridad.CalcularHash(password));
        }

        /// <summary>
        /// Hashes the raw bytes with SHA-256 directly, not through ReglasSeguridad.CalcularHash. A
        /// null input is hashed as an empty array.
        /// </summary>
        public string EncryptBinaryPassword(byte[] password)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(password ?? new byte[0]));
        }

        /// <summary>
        /// Stored reversibly (the publication needs it back), with ':' turned into ';'.
        /// </summary>
        public string EncryptPasswordPublicacionWeb(string password)
        {
            return CryptoHelper.EncryptString(password).Replace(":", ";");
        }

        /// <summary>
        /// No policy or history check is made here, and the true flag forces a change at the next
        /// login. The log entry is written only after the security commit.
        /// </summary>
        public void AdministrativeChangePassword(string login, string newPassword)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                CambiarPassword(td, login, newPassword, true);
                td.Transaction.Commit();
            }
            RegistrarBitacora(login, "Cambio administrativo de contraseña", BitacoraUsuarioTiposEntrada.Seguridad, login);
        }

        /// <summary>
        /// A wrong current password throws from ValidarCredenciales and counts as a failed attempt.
        /// A new password that breaks the policy returns the result without writing anything.
        /// </summary>
        public ResultadoCambioPassword UserChangePassword(string login, string newPassword, string currentPassword)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                ValidarCredenciales(td, login, currentPassword);
                var resultado = VerificarNuevaClave(td, login, newPassword);
                if (resultado.CambioExitoso)
                {
                    CambiarPassword(td, login, newPassword, false);
                    td.Transaction.Commit();
                }
                return resultado;
            }
        }

        /// <summary>
        /// The code is checked first, with its age, in a separate read transaction. After a
        /// successful change the code is overwritten with an empty value. "" splits into one part,
        /// so any later check of that code fails.
        /// </summary>
        public ResultadoCambioPassword ChangeUserForgetPassword(string login, string rut, string password, string codigo)
        {
            ValidarCodigoCambioPasswordUsuario(login, codigo, rut, true);
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var resultado = VerificarNuevaClave(td, login, password);
                if (resultado.CambioExitoso)
                {
                    CambiarPassword(td, login, password, false);
                    GuardarParametroUsuario(td, login, ParametroCodigoCambioPassword, string.Empty);
                    td.Transaction.Commit();
                }
                return resultado;
            }
        }

        public void DesbloquearUsuarioBloqueadoPorFallosDeLogin(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var politica = Politica(td, login);
                // The policy's error threshold is passed to the DAL, or 0 when the login has no
                // effective policy.
                dalServices.DesbloquearUsuarioBloqueadoPorFallosDeLogin(td, login, politica?.CantidadErroresParaBloqueo ?? 0);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// A code for the forgotten password is generated, kept with its date, and mailed to the
        /// user.
        /// </summary>
        public void RecuperarPasswordUsuario(string login, string rutEmpresa)
        {
            EnviarCodigoPassword(login, rutEmpresa, "Recuperación de contraseña");
        }

        /// <summary>
        /// Follows the same path as RecuperarPasswordUsuario, with a different mail subject.
        /// </summary>
        public void NuevaPasswordUsuario(string login, string rutEmpresa)
        {
            EnviarCodigoPassword(login, rutEmpresa, "Nueva contraseña");
        }

        private void EnviarCodigoPassword(string login, string rutEmpresa, string asunto)
        {
            Usuario usuario;
            // A new code replaces any earlier one, because GuardarParametroUsuario overwrites the
            // single stored value.
            string codigo = NuevoCodigo();
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                usuario = dalServices.GetUsuario(td, login)?.Usuario;
                if (usuario == null || string.IsNullOrEmpty(usuario.Email))
                    throw new ApplicationException("El usuario " + login + " no existe o no tiene correo");
                // Stored as code, '|', then the current time in round-trip ("o") format.
                // ValidarCodigoCambioPasswordUsuario splits on '|' and parses the time with
                // RoundtripKind.
                GuardarParametroUsuario(td, login, ParametroCodigoCambioPassword, codigo + "|" + DateTime.Now.ToString("o"));
                td.Transaction.Commit();
            }
            int? idEmpresa = null;
            // The rut is used only to look up IdEmpresa for the queued mail. An empty or unknown
            // rut leaves it null and does not stop the mail.
            if (!string.IsNullOrEmpty(rutEmpresa))
                using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(false))
                    idEmpresa = entidadesDal.GetEmpresaByRut(td, rutEmpresa)?.Id;
            // The mail is queued after the code is committed, so the stored code and the mailed
            // code are the same.
            EnviarCorreo(idEmpresa, usuario.Email, asunto, "Código para el usuario " + login + ": " + codigo);
        }

        public void ValidarCodigoCambioPasswordUsuario(string login, string codigo, string rut, bool validarFecha, RequestParameters request = null)
        {
            // Read-only transaction: a successful check does not clear the code.
            // ChangeUserForgetPassword clears it after the change.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var parametro = dalServices.GetParametroNvDeUsuario(td, login, ParametroCodigoCambioPassword);
                var partes = (parametro?.Valor ?? string.Empty).Split('|');
                DateTime fecha;
                // The check fails when the parameter is missing, the stored value lacks exactly
                // one '|', the given code is empty or different, or the time cannot be parsed.
                // With validarFecha true it also fails for a code older than 24 hours: one saved
                // 25 hours ago gives 25 h > 24 h and throws.
                bool valido = partes.Length == 2 && !string.IsNullOrEmpty(codigo) && partes[0] == codigo
                    && DateTime.TryParse(partes[1], null, System.Globalization.DateTimeStyles.RoundtripKind, out fecha)
                    && (!validarFecha || DateTime.Now - fecha <= VigenciaCodigoCambioPassword);
                if (!valido)
                {
                    // A wrong code reported with request data counts against the caller's IP, the
                    // same way a wrong password does.
                    var kernel = ObtenerKernel();
                    if (request != null && kernel != null)
                        kernel.RegistrarFalloDeAccesoIp(request);
                    throw new ApplicationException("El código de cambio de contraseña no es válido o venció");
                }
            }
        }

        #endregion

        #region Usuarios

        public Usuario GetUsuario(string login, bool cargarDatosEdicion = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Returns null for an unknown login instead of throwing.
                return dalServices.GetUsuario(td, login)?.Usuario;
            }
        }

        public Usuario GetUsuarioValidadoByMail(string mail)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUsuarioValidadoByMail(td, mail)?.Usuario;
            }
        }

        /// <summary>
        /// A login match wins over a mail match. The mail lookup is reached only when no user has
        /// that login.
        /// </summary>
        public Usuario GetUsuarioByLoginOrByMail(string loginOrMail)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var usuario = dalServices.GetUsuario(td, loginOrMail)?.Usuario;
                if (usuario != null)
                    return usuario;
                // By mail only when one user has it and may log in with it.
                var porMail = dalServices.GetUsuariosByMail(td, loginOrMail).Where(u => u.PuedeLoguearseConMail).ToList();
                return porMail.Count == 1 ? porMail[0] : null;
            }
        }

        public Usuario GetUsuarioByLoginOrByMailWithIp(string loginOrMail, RequestParameters request)
        {
            var kernel = ObtenerKernel();
            // The blocked IP is refused before the lookup, and a lookup that finds no user counts
            // as a failure for that IP.
            if (request != null && kernel != null && kernel.EstaBloqueadaIp(request.Ip))
                throw new ApplicationException("La dirección " + request.Ip + " está bloqueada temporalmente");
            var usuario = GetUsuarioByLoginOrByMail(loginOrMail);
            if (usuario == null && request != null && kernel != null)
                kernel.RegistrarFalloDeAccesoIp(request);
            return usuario;
        }

        /// <summary>
        /// Inserts with no scopes. Note that the parameter order here is password first, user
        /// second.
        /// </summary>
        public void InsertUsuario(string password, Usuario usuario)
        {
            InsertUsuarioConAlcanceDeVisionTd(usuario, password, null, null, null);
        }

        public void InsertUsuarioConAlcanceDeVision(Usuario usuario, string password, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos, List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas, List<AlcanceVisionSucursal> sucursales)
        {
            InsertUsuarioConAlcanceDeVisionTd(usuario, password, etiquetasCfeEmitidos, etiquetasCfeRecibidos, alcanceVisionEmpresas, sucursales);
        }

        /// <summary>
        /// Inserts the user and its scopes in the caller's security transaction (or a new one);
        /// with commitTransaction false the transaction is left open and returned, so the caller
        /// commits it with its own work.
        /// </summary>
        public ITransactionDescriptor InsertUsuarioConAlcanceDeVisionTd(Usuario usuario, string password, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos, List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas, List<AlcanceVisionSucursal> sucursales = null, ITransactionDescriptor securityTd = null, bool commitTransaction = true, bool requiereCambioDeClave = true)
        {
            // A caller-supplied descriptor lets the user be inserted inside the caller's own
            // security transaction.
            var td = securityTd ?? dalServices.GetTransactionDescriptor(true);
            try
            {
                // An existing login is refused before any insert.
                if (dalServices.GetUsuario(td, usuario.Login) != null)
                    throw new ApplicationException("El usuario " + usuario.Login + " ya existe");
                // The password is checked against the system policy, not a user policy, because
                // the user does not exist yet.
                var resultado = ReglasSeguridad.VerificarPoliticaClave(PoliticaSistema(td), password);
                if (!resultado.CambioExitoso)
                    throw new ApplicationException("La contraseña no cumple la política de seguridad");
                var hash = ReglasSeguridad.CalcularHash(password);
                dalServices.InsertUsuario(td, usuario, hash, requiereCambioDeClave);
                // The first password enters the history, so the policy's history check already
                // covers it at the first change.
                dalServices.InsertHistorialClaves(td, usuario.Login, DateTime.Now, hash);
                InsertarAlcances(td, usuario, etiquetasCfeEmitidos, etiquetasCfeRecibidos, alcanceVisionEmpresas, sucursales);
                // After commit the descriptor is disposed but still returned, so a caller passing
                // commitTransaction true must not use it afterwards.
                if (commitTransaction)
                {
                    td.Transaction.Commit();
                    td.Dispose();
                }
                return td;
            }
            catch
            {
                // On any failure the descriptor is disposed, including one the caller passed in,
                // and the exception is rethrown.
                td.Dispose();
                throw;
            }
        }

        public void InsertAdministradorConAlcanceVisionInstalacionesUcfe(Usuario usuario, string password, List<string> alcanceVisionInstalacionesUcfe)
        {
            // commitTransaction false keeps the user insert open, so the user and its installation
            // scopes are committed by the single commit below.
            var td = InsertUsuarioConAlcanceDeVisionTd(usuario, password, null, null, null, null, null, false);
            using (td)
            {
                // A null list adds no installation scopes.
                foreach (var id in alcanceVisionInstalacionesUcfe ?? new List<string>())
                    dalServices.InsertAlcanceVisionInstalacionesUcfe(td, usuario.Login, id);
                td.Transaction.Commit();
            }
        }

        public void UpdateUsuario(Usuario usuario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.UpdateUsuario(td, usuario);
                td.Transaction.Commit();
            }
        }

        public void UpdateUsuarioConAlcanceDeVision(Usuario usuario, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos, List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<AlcanceVisionSucursal> sucursales, List<string> alcanceVisionEmpresas)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The update, the deletion of old scopes and the insertion of new ones share one
                // transaction, so a failure keeps none of them. Deletion uses the RutEmpresa
                // carried by the given object.
                dalServices.UpdateUsuario(td, usuario);
                EliminarAlcances(td, usuario);
                InsertarAlcances(td, usuario, etiquetasCfeEmitidos, etiquetasCfeRecibidos, alcanceVisionEmpresas, sucursales);
                td.Transaction.Commit();
            }
        }

        public void UpdateAdministradorConAlcanceVisionInstalacionesUcfe(Usuario usuario, List<string> alcanceVisionInstalacionesUcfe)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.UpdateUsuario(td, usuario);
                // Installation scopes are replaced as a whole: all are deleted, then the given
                // ones inserted, and a null list leaves none.
                dalServices.EliminarAlcanceVisionInstalacionesUcfe(td, usuario.Login);
                foreach (var id in alcanceVisionInstalacionesUcfe ?? new List<string>())
                    dalServices.InsertAlcanceVisionInstalacionesUcfe(td, usuario.Login, id);
                td.Transaction.Commit();
            }
        }

        public void EliminarUsuario(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // An unknown login throws before anything is deleted.
                var usuario = dalServices.GetUsuario(td, login)?.Usuario;
                if (usuario == null)
                    throw new ApplicationException("El usuario " + login + " no existe");
                // Scopes are deleted before the user row, in the same transaction.
                EliminarAlcances(td, usuario);
                dalServices.EliminarAlcanceVisionInstalacionesUcfe(td, login);
                dalServices.EliminarUsuario(td, login);
                td.Transaction.Commit();
            }
            // Logged as an entity deletion only after the security commit succeeds.
            RegistrarBitacora(login, "Usuario eliminado", BitacoraUsuarioTiposEntrada.EliminacionEntidad, login);
        }

        public List<Usuario> GetUsuariosWithFilterFirst(UsuariosFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales = true)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The session user is passed to the DAL with the filter. totalRows is filled by
                // the DAL for paging, and later pages come from GetUsuariosWithFilterPage.
                return dalServices.GetUsuariosWithFilterFirst(td, filter, pageSize, GetSessionUser(), out totalRows);
            }
        }

        public List<Usuario> GetUsuariosWithFilterPage(UsuariosFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales = true)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUsuariosWithFilterPage(td, filter, pageSize, pageNumber, GetSessionUser());
            }
        }

        public List<Usuario> GetAllUsers(string rutEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetAllUsers(td, rutEmpresa);
            }
        }

        public void DeshabilitarOperadoresCylarixVencidos()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.DeshabilitarOperadoresCylarixVencidos(td);
                td.Transaction.Commit();
            }
        }

        public List<Features> GetUserFeatures(Usuario usuario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetUserFeatures(td, usuario);
            }
        }

        public Usuario GetUserSession()
        {
            return GetSessionUser();
        }

        public void SolicitarRecibirBoletines(string login, bool deseaRecibir)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // An unknown login throws instead of creating a user.
                var usuario = dalServices.GetUsuario(td, login)?.Usuario;
                if (usuario == null)
                    throw new ApplicationException("El usuario " + login + " no existe");
                usuario.RecibirBoletines = deseaRecibir;
                dalServices.UpdateUsuario(td, usuario);
                td.Transaction.Commit();
            }
        }

        public void VerificarDatosUsuario(string url, string emailIngresado)
        {
            // Requires a logged-in session: the session user's mail and verification date are
            // changed and then written.
            var sesion = GetSessionUser();
            if (sesion == null)
                throw new ApplicationException("No hay un usuario en sesión");
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                sesion.Email = emailIngresado;
                sesion.FechaVerificacionDatos = DateTime.Now;
                dalServices.UpdateUsuarioPorVerificacionDatos(td, sesion);
                td.Transaction.Commit();
            }
            // Runs after the commit, and VerificarCorreoUsuario reads the user back from the
            // database before queuing the mail.
            VerificarCorreoUsuario(sesion.Login, url, sesion.RecibirBoletines);
        }

        /// <summary>
        /// Mails the user a link (url plus a one-time key) that proves the address is theirs.
        /// </summary>
        public void VerificarCorreoUsuario(string login, string url, bool recibirBoletines)
        {
            Usuario usuario;
            // A fresh GUID in "N" form (32 hex digits, no dashes), so it needs no escaping in the
            // link.
            string llave = Guid.NewGuid().ToString("N");
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                usuario = dalServices.GetUsuario(td, login)?.Usuario;
                if (usuario == null || string.IsNullOrEmpty(usuario.Email))
                    throw new ApplicationException("El usuario " + login + " no existe o no tiene correo");
                // The key replaces any earlier one, so only the latest link validates.
                GuardarParametroUsuario(td, login, ParametroTokenVerificarCorreo, llave);
                td.Transaction.Commit();
            }
            // '&' when the url already has a query string, '?' otherwise. "verificar" gives
            // "verificar?login=…" and "verificar?x=1" gives "verificar?x=1&login=…".
            string separador = url != null && url.Contains("?") ? "&" : "?";
            // The login is escaped. The boletines value is written with bool.ToString, as True or
            // False.
            EnviarCorreo(null, usuario.Email, "Verificación de correo", url + separador + "login=" + Uri.EscapeDataString(login) + "&key=" + llave + "&boletines=" + recibirBoletines);
        }

        public bool ValidarTokenVerificarCorreo(string login, string key)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var parametro = dalServices.GetParametroNvDeUsuario(td, login, ParametroTokenVerificarCorreo);
                // An empty key always fails, so a key cleared to string.Empty by
                // CuentaVerificadaUsuario cannot match.
                return parametro != null && !string.IsNullOrEmpty(key) && parametro.Valor == key;
            }
        }

        /// <summary>
        /// Does not check a key itself. It marks any existing login as validated, sets the
        /// newsletter choice and clears the stored key in one commit.
        /// </summary>
        public Usuario CuentaVerificadaUsuario(string login, bool recibirBoletines)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var usuario = dalServices.GetUsuario(td, login)?.Usuario;
                if (usuario == null)
                    throw new ApplicationException("El usuario " + login + " no existe");
                usuario.CuentaValidada = true;
                usuario.RecibirBoletines = recibirBoletines;
                dalServices.UpdateUsuario(td, usuario);
                GuardarParametroUsuario(td, login, ParametroTokenVerificarCorreo, string.Empty);
                td.Transaction.Commit();
                return usuario;
            }
        }

        #endregion

        #region Ingreso al sistema

        public Usuario LoginToSystem(string login, string password, OktaTokenWrapper oktaTokenWrapper = null)
        {
            // Logs in with no company change: a null rut keeps the user's own company.
            return LoginToSystemCambiandoEmpresa(login, password, null, oktaTokenWrapper);
        }

        public Usuario LoginToSystemCambiandoEmpresa(string login, string password, string rutEmpresa, OktaTokenWrapper oktaTokenWrapper = null)
        {
            // Okta is an outside sign-in service that is not available here: a login by its
            // token is refused.
            if (oktaTokenWrapper != null && !string.IsNullOrEmpty(oktaTokenWrapper.Token))
                throw new ApplicationException("El ingreso con Okta no está disponible");
            // conDobleFactor false: a user with 2FA enabled is refused on this path.
            return Login(login, password, rutEmpresa, null, false);
        }

        public Usuario LoginToSystemConAutenticacionDobleFactor(string login, string password, string passwordDobleFactor)
        {
            // Without a rut the user stays in their own company.
            return Login(login, password, null, passwordDobleFactor, true);
        }

        public Usuario LoginToSystemConAutenticacionDobleFactorCambiandoEmpresa(string login, string password, string passwordDobleFactor, string rutEmpresa)
        {
            return Login(login, password, rutEmpresa, passwordDobleFactor, true);
        }

        public void Logout(string login)
        {
            // The session key comes from the request token. Without a token there is nothing to
            // end, and the method returns quietly.
            var llave = ReadAuthToken();
            if (string.IsNullOrEmpty(llave))
                return;
            // The session is removed from the in-memory cache before its database record is
            // discarded.
            SessionCache.GetInstance().RemoveSession(llave);
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.DescartarRegistroSesion(td, llave, DateTime.Now, null);
                td.Transaction.Commit();
            }
        }

        public bool LoginAdminQuery(string login, string password)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                try
                {
                    // Any ApplicationException becomes false. Failed attempts are still counted,
                    // because ValidarCredenciales commits them before throwing.
                    return ValidarCredenciales(td, login, password).Tipo == TipoUsuario.AdministradorDelSistema;
                }
                catch (ApplicationException)
                {
                    return false;
                }
            }
        }

        public bool ValidarUsuarioLogueado(string login, string password, int idEmpresa)
        {
            Usuario usuario;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                try
                {
                    usuario = ValidarCredenciales(td, login, password);
                }
                catch (ApplicationException)
                {
                    return false;
                }
                // A system administrator returns true for any idEmpresa without the company being
                // looked up.
                if (usuario.Tipo == TipoUsuario.AdministradorDelSistema)
                    return true;
                using (ITransactionDescriptor tdEmpresa = entidadesDal.GetTransactionDescriptor(false))
                {
                    var empresa = entidadesDal.GetEmpresa(tdEmpresa, idEmpresa);
                    // The company id is turned into a rut through the main database and then
                    // matched against the reachable companies. An unknown id gives false.
                    return empresa != null && EmpresasQuePuedeAcceder(td, usuario).Any(e => e.RutEmpresa == empresa.Rut);
                }
            }
        }

        /// <summary>
        /// No password is checked here. Unlike Login, the new company is saved with UpdateUsuario
        /// and a session is registered, and false is returned instead of throwing.
        /// </summary>
        public bool CambiarUsuarioDeEmpresa(string login, string rutEmpresa, string passwordAds)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var usuario = dalServices.GetUsuario(td, login)?.Usuario;
                if (usuario == null || !EmpresasQuePuedeAcceder(td, usuario).Any(e => e.RutEmpresa == rutEmpresa))
                    return false;
                usuario.RutEmpresa = rutEmpresa;
                dalServices.UpdateUsuario(td, usuario);
                RegisterSession(usuario, td);
                td.Transaction.Commit();
                return true;
            }
        }

        public void HabilitarAutenticacionDobleFactor(string login, string currentPassword, string secreto, string codigo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The current password is checked first. The code then shows the caller holds the
                // secret before it is stored.
                ValidarCredenciales(td, login, currentPassword);
                if (!Totp.Verify(secreto, codigo))
                    throw new ApplicationException("El código de doble factor no es válido");
                dalServices.HabilitarAutenticacionDobleFactor(td, login, secreto);
                td.Transaction.Commit();
            }
        }

        public void DeshabilitarAutenticacionDobleFactor(string login, string currentPassword)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                ValidarCredenciales(td, login, currentPassword);
                // Disabling by the user needs the current password.
                dalServices.DeshabilitarAutenticacionDobleFactor(td, login);
                td.Transaction.Commit();
            }
        }

        public void DeshabilitacionAdministrativaAutenticacionDobleFactor(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Needs no password. The change is logged after the commit.
                dalServices.DeshabilitarAutenticacionDobleFactor(td, login);
                td.Transaction.Commit();
            }
            RegistrarBitacora(login, "Doble factor deshabilitado administrativamente", BitacoraUsuarioTiposEntrada.Seguridad, login);
        }

        public bool UsuarioTieneAutenticacionDobleFactorAsociado(string login, string password)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // false means 2FA is off. A wrong password throws instead of returning false.
                return ValidarCredenciales(td, login, password).AutDobleFactHabilitado == true;
            }
        }

        /// <summary>
        /// The mobile app logs in like the portal and gets a session key and a refresh token;
        /// the refresh token is kept with the user so it can be exchanged once.
        /// </summary>
        public UserInfo LoginToMobileSystem(string login, string password, string rut, AuthenticatorAssertionResponse authenticatorAssertionResponse = null)
        {
            Usuario usuario;
            try
            {
                // Goes through the login without 2FA, so a user with 2FA enabled gets an error
                // response. Every ApplicationException is turned into a UserInfo with
                // AnErrorOcurred.
                usuario = LoginToSystemCambiandoEmpresa(login, password, rut);
            }
            catch (ApplicationException ex)
            {
                return new UserInfo { Success = false, LoginResponseCode = MobileLoginResponseCode.AnErrorOcurred, ErrorMessage = ex.Message };
            }
            // Checked after the login has already been committed, so last-login data is updated
            // even when mobile access is refused.
            if (!usuario.AccesoAppMovil)
                return new UserInfo { Success = false, LoginResponseCode = MobileLoginResponseCode.AnErrorOcurred, ErrorMessage = "El usuario no tiene acceso a la aplicación móvil" };
            // A null old token skips the stored-token check, which only happens right after a
            // successful login here.
            var tokens = UpdateRefreshToken(login, null);
            // The name is trimmed, so a missing surname leaves no trailing space.
            return new UserInfo
            {
                Success = true,
                LoginResponseCode = MobileLoginResponseCode.Ok,
                Token = tokens.Item1,
                RefreshToken = tokens.Item2,
                Name = (usuario.Nombres + " " + usuario.Apellidos).Trim(),
                Email = usuario.Email,
                CompanyRegisterNumber = usuario.RutEmpresa,
                CompanyName = usuario.NombreFantasiaEmpresa
            };
        }

        /// <summary>
        /// Exchanges the user's refresh token for a new token pair; oldRefreshToken must be the
        /// one kept (null only right after a login, from LoginToMobileSystem).
        /// </summary>
        public Tuple<string, string> UpdateRefreshToken(string login, string oldRefreshToken)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // A token given that differs from the stored one, or a login with no stored one,
                // throws before anything is written.
                if (oldRefreshToken != null)
                {
                    var guardado = dalServices.GetParametroNvDeUsuario(td, login, ParametroRefreshToken);
                    if (guardado == null || guardado.Valor != oldRefreshToken)
                        throw new ApplicationException("El token de refresco no es válido");
                }
                var token = Guid.NewGuid().ToString("N");
                var refresh = Guid.NewGuid().ToString("N");
                // Overwrites the stored refresh token, so the old one cannot be exchanged again.
                GuardarParametroUsuario(td, login, ParametroRefreshToken, refresh);
                // The new session key is recorded with a one-hour expiry, in the same transaction
                // as the new refresh token.
                dalServices.RegistrarSesion(td, new RegistroSesion { LlaveSesion = token, Login = login, FechaAlta = DateTime.Now, Expiracion = DateTime.Now.AddHours(1) });
                td.Transaction.Commit();
                return Tuple.Create(token, refresh);
            }
        }

        // WebAuthn (security keys) is an outside sign-in mechanism that this server does not
        // provide: registration and assertion are refused.
        public string MakeCredentialOptions(string username, string attType, string authType, bool requireResidentKey, string userVerification, string origin)
        {
            throw new ApplicationException("El registro de llaves de seguridad no está disponible");
        }

        public string MakeCredential(string attestationResponse, string username, string origin)
        {
            throw new ApplicationException("El registro de llaves de seguridad no está disponible");
        }

        public string AssertionOptionsPost(string username, string userVerification, string origin)
        {
            throw new ApplicationException("El ingreso con llaves de seguridad no está disponible");
        }

        public List<RequestParameters> ObtenerIpBloqueadas()
        {
            var kernel = ObtenerKernel();
            // An empty list stands in when no kernel is registered.
            return kernel == null ? new List<RequestParameters>() : kernel.ObtenerIpBloqueadas();
        }

        public void DesbloquearIp(string ip)
        {
            // Does nothing when no kernel is registered.
            ObtenerKernel()?.DesbloquearIp(ip);
        }

        /// <summary>
        /// Reads the system parameters prefix+"ClientId" and prefix+"ClientSecret"; "GmailOauth"
        /// reads "GmailOauthClientId". The secret is decrypted only when it is present, and a null
        /// or empty one is returned as it is.
        /// </summary>
        private Tuple<string, string> ClienteOauth(string prefijo)
        {
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(false))
            {
                var id = entidadesDal.GetParametroNvDeSistema(td, prefijo + "ClientId")?.Valor;
                var secreto = entidadesDal.GetParametroNvDeSistema(td, prefijo + "ClientSecret")?.Valor;
                return Tuple.Create(id, string.IsNullOrEmpty(secreto) ? secreto : CryptoHelper.DecryptToString(secreto));
            }
        }

        public Tuple<string, string> ObtenerClientIdSecretGmailOauth()
        {
            return ClienteOauth("GmailOauth");
        }

        public Tuple<string, string> ObtenerClientIdSecretMicrosoftOauth()
        {
            return ClienteOauth("MicrosoftOauth");
        }

        public Tuple<string, string> ObtenerClientIdSecretMercadoLibreOauth()
        {
            return ClienteOauth("MercadoLibreOauth");
        }

        public Tuple<string, string, string> ObtenerClientIdSecretURLOktaOauth()
        {
            // The client pair and the URL are read in two separate read transactions. The URL
            // parameter is returned as stored, not decrypted.
            var cliente = ClienteOauth("OktaOauth");
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(false))
                return Tuple.Create(cliente.Item1, cliente.Item2, entidadesDal.GetParametroNvDeSistema(td, "OktaOauthUrl")?.Valor);
        }

        #endregion

        #region Instalaciones y empresas

        public InstalacionUcfe InstalacionUcfeAsociadaAlUsuario(string login, string password)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                ValidarCredenciales(td, login, password);
                // The first installation in the DAL's list, or null when there is none.
                return dalServices.InstalacionesUcfeQuePuedeAccederUsuario(td, login).FirstOrDefault();
            }
        }

        public List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuarioNoAutenticado(string login, string password, RequestParameters request)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The request data makes blocked IPs refused and wrong passwords count against the
                // IP.
                ValidarCredenciales(td, login, password, request);
                return dalServices.InstalacionesUcfeQuePuedeAccederUsuario(td, login);
            }
        }

        public EmpresasQuePuedeAccederInfo EmpresasQuePuedeAccederUsuarioNoAutenticado(string login, string password, RequestParameters request, AuthenticatorAssertionResponse authenticatorAssertionResponse, string token)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Returns the reachable companies together with the rut the user is currently in.
                var usuario = ValidarCredenciales(td, login, password, request);
                return new EmpresasQuePuedeAccederInfo
                {
                    EmpresasQuePuedeAcceder = EmpresasQuePuedeAcceder(td, usuario),
                    EmpresaActualDelUsuario = usuario.RutEmpresa
                };
            }
        }

        public List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfeNoAutenticado(string login, string password, string patron)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // Unlike the two methods above, no request data is passed, so failures here do not
                // count against an IP.
                ValidarCredenciales(td, login, password);
                return dalServices.BusquedaPorPatronEmpresasEnInstalacionesUcfe(td, login, patron);
            }
        }

        public List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuarioAutenticado(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // No password is checked: the login is taken as already authenticated.
                return dalServices.InstalacionesUcfeQuePuedeAccederUsuario(td, login);
            }
        }

        public InstalacionUcfe GetInstalacionUcfe(string idInstalacionUcfe)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerInstalacionUcfe(td, idInstalacionUcfe);
            }
        }

        public List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAccederUsuarioAutenticado(string login, bool soloEditables = false)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var usuario = dalServices.GetUsuario(td, login)?.Usuario;
                if (usuario == null)
                    return new List<EmpresaPorInstalacionUcfe>();
                var empresas = EmpresasQuePuedeAcceder(td, usuario);
                // Editable are the companies the user holds a vision scope in (all, for the
                // system administrator).
                if (soloEditables && usuario.Tipo != TipoUsuario.AdministradorDelSistema)
                {
                    // The set of ruts where the user holds any vision scope. Only reachable
                    // companies among them are kept.
                    var conAlcance = new HashSet<string>(dalServices.ObtenerAlcancesVisionUsuario(td, login).Select(a => a.RutEmpresa));
                    empresas = empresas.Where(e => conAlcance.Contains(e.RutEmpresa)).ToList();
                }
                return empresas;
            }
        }

        public List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfeUsuarioAutenticado(string login, string patron)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.BusquedaPorPatronEmpresasEnInstalacionesUcfe(td, login, patron);
            }
        }

        public List<EmpresaPorInstalacionUcfe> EmpresasDeInstalacionUcfe(string idInstalacionUcfe)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.EmpresasDeInstalacionUcfe(td, idInstalacionUcfe);
            }
        }

        /// <summary>
        /// Leaves the security transaction open and returns it: the caller commits it together
        /// with the company it creates in the main database.
        /// </summary>
        public ITransactionDescriptor InsertEmpresaPorInstalacionUcfeTd(string rut, string idInstalacionUcfe, string nombreFantasia)
        {
            // On an insert failure the descriptor is disposed and the exception rethrown. On
            // success it stays open for the caller.
            var td = dalServices.GetTransactionDescriptor(true);
            try
            {
                dalServices.InsertEmpresaPorInstalacionUcfe(td, rut, idInstalacionUcfe, nombreFantasia);
                return td;
            }
            catch
            {
                td.Dispose();
                throw;
            }
        }

        public void InsertEmpresaPorInstalacionUcfe(string rut, string idInstalacionUcfe, string nombreFantasia)
        {
            // Commits on its own and disposes through the using.
            using (var td = InsertEmpresaPorInstalacionUcfeTd(rut, idInstalacionUcfe, nombreFantasia))
                td.Transaction.Commit();
        }

        public ITransactionDescriptor UpdateEmpresaPorInstalacionUcfe(string rut, string idInstalacionUcfe, string nombreFantasia)
        {
            // Like the Td insert, it returns an open transaction that the caller must commit and
            // dispose.
            var td = dalServices.GetTransactionDescriptor(true);
            try
            {
                dalServices.UpdateEmpresaPorInstalacionUcfe(td, rut, idInstalacionUcfe, nombreFantasia);
                return td;
            }
            catch
            {
                td.Dispose();
                throw;
            }
        }

        public void EliminarEmpresaPorInstalacionUcfe(string rut)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.EliminarEmpresaPorInstalacionUcfe(td, rut);
                td.Transaction.Commit();
            }
        }

        public EmpresaPorInstalacionUcfe ObtenerEmpresaPorInstalacionUcfe(string rut)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ObtenerEmpresaPorInstalacionUcfe(td, rut);
            }
        }

        #endregion

        #region Politicas de seguridad

        public PoliticaSeguridadUsuario GetPoliticaSeguridadUsuario(int idPoliticaSeguridadUsuario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetPoliticaSeguridadUsuario(td, idPoliticaSeguridadUsuario);
            }
        }

        public int ActualizarPoliticaSeguridadUsuarioSistema(PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            int id;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The policy is saved in the security database first, then its id is written to
                // the system parameters row in the main database.
                id = GuardarPolitica(td, politicaSeguridadUsuario);
                td.Transaction.Commit();
            }
            var parametros = ParametrosManager.GetInstance().GetParametros();
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(true))
            {
                entidadesDal.ActualizarIdPoliticaSeguridadUsuarioParametros(td, parametros.Id, id);
                td.Transaction.Commit();
            }
            // The cached parameters are updated too, so PoliticaSistema uses the new id without a
            // reload.
            parametros.IdPoliticaSeguridadUsuario = id;
            return id;
        }

        public int ActualizarPoliticaSeguridadUsuario(string login, PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The user's policy is checked against the system policy before it is saved and
                // linked to the login, all in one transaction.
                ReglasSeguridad.ValidarContraPoliticaSistema(PoliticaSistema(td), politicaSeguridadUsuario);
                int id = GuardarPolitica(td, politicaSeguridadUsuario);
                dalServices.ActualizarIdPoliticaSeguridadUsuario(td, login, id);
                td.Transaction.Commit();
                return id;
            }
        }

        public int ActualizarPoliticaSeguridadUsuarioEmpresa(Empresa empresa, PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            int id;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // The same check as for a user policy. The id is then stored on the company in the
                // main database, and the given Empresa object is updated to match.
                ReglasSeguridad.ValidarContraPoliticaSistema(PoliticaSistema(td), politicaSeguridadUsuario);
                id = GuardarPolitica(td, politicaSeguridadUsuario);
                td.Transaction.Commit();
            }
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(true))
            {
                entidadesDal.ActualizarIdPoliticaSeguridadUsuarioEmpresa(td, empresa.Id, id);
                td.Transaction.Commit();
            }
            empresa.IdPoliticaSeguridadUsuario = id;
            return id;
        }

        #endregion

        #region Bitacora de usuarios

        public long InsertBitacoraUsuario(BitacoraUsuario entidad)
        {
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(true))
            {
                // Returns the id the DAL assigns to the new entry.
                long id = entidadesDal.InsertBitacoraUsuario(td, entidad);
                td.Transaction.Commit();
                return id;
            }
        }

        public List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaFirst(BitacoraUsuarioFiltroFecha filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(false))
            {
                // The session user is handed to the DAL with the filter. totalRows is for paging
                // the later pages.
                return entidadesDal.GetBitacoraUsuarioWithFilterByFechaFirst(td, filter, pageSize, GetSessionUser(), out totalRows);
            }
        }

        public List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaPage(BitacoraUsuarioFiltroFecha filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = entidadesDal.GetTransactionDescriptor(false))
            {
                return entidadesDal.GetBitacoraUsuarioWithFilterByFechaPage(td, filter, pageSize, pageNumber, GetSessionUser());
            }
        }

        #endregion

        #region Alcance de vision

        public AlcanceVisionUsuario ObtenerAlcanceVisionUsuario(string rutEmpresa, string login)
        {
            // These scope readers each open a read-only security descriptor and return the DAL's
            // result unchanged.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcanceVisionUsuario(td, rutEmpresa, login);
        }

        public List<AlcanceVisionUsuario> ObtenerAlcancesVisionUsuario(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcancesVisionUsuario(td, login);
        }

        public List<int> ObtenerAlcanceVisionEtiquetaCfeEmitidos(string rutEmpresa, string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcanceVisionEtiquetaCfeEmitidos(td, rutEmpresa, login);
        }

        public List<int> ObtenerAlcanceVisionEtiquetaCfeRecibidos(string rutEmpresa, string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcanceVisionEtiquetaCfeRecibidos(td, rutEmpresa, login);
        }

        public List<int> ObtenerAlcanceVisionSucursal(string rutEmpresa, string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcanceVisionSucursal(td, rutEmpresa, login);
        }

        public List<AlcanceVisionSucursal> ObtenerAlcanceVisionSucursalGlobal(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcanceVisionSucursalGlobal(td, login);
        }

        public List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(td, login);
        }

        public List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(string login)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(td, login);
        }

        /// <summary>
        /// Replaces the company's debtor scopes: each login maps to the ids of the debtors it
        /// sees.
        /// </summary>
        public void UpdateAlcanceVisionDeudores(Dictionary<string, List<string>> alcanceVisionDeudores, string rutEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                // All debtor scopes of the company are removed first, so logins missing from the
                // dictionary lose theirs. A null dictionary clears them all.
                dalServices.EliminarAlcanceVisionDeudores(td, rutEmpresa);
                foreach (var alcance in alcanceVisionDeudores ?? new Dictionary<string, List<string>>())
                    foreach (var deudor in alcance.Value)
                        dalServices.InsertAlcanceVisionDeudores(td, alcance.Key, long.Parse(deudor), rutEmpresa);
                td.Transaction.Commit();
            }
        }

        public Dictionary<string, List<string>> ObtenerAlcanceVisionDeudores(string rutEmpresa, string login = null)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var alcances = dalServices.ObtenerAlcanceVisionDeudores(td, rutEmpresa, login);
                // The ids are turned back into strings to match UpdateAlcanceVisionDeudores. A
                // null result from the DAL returns null.
                return alcances?.ToDictionary(a => a.Key, a => a.Value.Select(d => d.ToString()).ToList());
            }
        }

        #endregion
    }
}
