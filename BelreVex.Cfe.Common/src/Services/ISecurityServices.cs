/*
 * Declares the WCF service contract for user security: password encryption, user lookup and
 * maintenance, several login paths (plain, company switch, two-factor, mobile, and credential
 * creation and assertion steps), password change and recovery, visibility scopes, audit-log
 * paging, IP unblocking and retrieval of OAuth client credentials. Every operation carries the
 * same attribute pair: MapExceptionToFault from ApplicationException to ApplicationFault, and
 * FaultContract(ApplicationFault), so ApplicationFault is published as the typed fault for each
 * one. Paged queries come in First/Page pairs, and several writes have variants that return an
 * ITransactionDescriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using System.ServiceModel;
using BelreVex.Cfe.Common.Mobile;

namespace BelreVex.Cfe.Common.Services
{
	/// <summary>
	/// Interface for our Web Service, all Web Methods will come from this interface
	/// </summary>
	[ServiceContract]
	public interface ISecurityServices
	{
		/// <summary>
		/// FaultContract puts ApplicationFault into the contract metadata for this operation, so
		/// WCF clients can catch it as FaultException&lt;ApplicationFault&gt;. The same two
		/// attributes appear on every operation below, and new operations should carry both to
		/// match.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		string EncryptPassword(string password);

		/// <summary>
		/// Takes the password as raw bytes instead of a string; the data contract serializer sends
		/// a byte array as base64 in the message.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		string EncryptBinaryPassword(byte[] password);

		/// <summary>
		/// Encripta la password de acceso a Publicacion Web y convierte el ":" en ";"
		/// </summary>
		/// <param name="password">en texto plano</param>
		/// <returns>Devuelve la password encriptada y convertida</returns>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		string EncryptPasswordPublicacionWeb(string password);

		/// <summary>
		/// The default of false for cargarDatosEdicion is applied by the C# compiler at the call
		/// site, so it only helps callers compiled against this interface; a generated proxy may
		/// require the argument.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario GetUsuario(string login, bool cargarDatosEdicion = false);

		/// <summary>
		/// Looks a user up by mail alone, with no login and no password.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario GetUsuarioValidadoByMail(string mail);

		/// <summary>
		/// One string parameter accepts either identifier; the contract itself doesn't say which is
		/// tried first.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario GetUsuarioByLoginOrByMail(string loginOrMail);

		/// <summary>
		/// Same lookup as GetUsuarioByLoginOrByMail, with a RequestParameters added; that type is
		/// also what ObtenerIpBloqueadas returns.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario GetUsuarioByLoginOrByMailWithIp(string loginOrMail, RequestParameters request);

		/// <summary>
		/// Password comes before the user here, but after it in InsertUsuarioConAlcanceDeVision;
		/// the types differ, so a swapped call fails to compile rather than passing the wrong
		/// value.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void InsertUsuario(string password, Usuario usuario);

		/// <summary>
		/// etiquetasCfeEmitidos and etiquetasCfeRecibidos share the type
		/// List&lt;AlcanceVisionEtiqueta&gt; and sit side by side, so swapping them still compiles
		/// and silently inverts the two scopes.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void InsertUsuarioConAlcanceDeVision(Usuario usuario, string password, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos
			, List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas
			, List<AlcanceVisionSucursal> sucursales);

		/// <summary>
		/// Transactional form of the insert: it returns an ITransactionDescriptor, can join an
		/// existing one through securityTd, and commitTransaction chooses whether it commits.
		/// Trailing defaults are sucursales null, securityTd null, commitTransaction true and
		/// requiereCambioDeClave true.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		ITransactionDescriptor InsertUsuarioConAlcanceDeVisionTd(Usuario usuario, string password, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos
			, List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas, List<AlcanceVisionSucursal> sucursales = null, ITransactionDescriptor securityTd = null, bool commitTransaction = true, bool requiereCambioDeClave = true);

		/// <summary>
		/// Administrators get their scope as a list of installation identifiers as strings, not as
		/// labels, companies or branches.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void InsertAdministradorConAlcanceVisionInstalacionesUcfe(Usuario usuario, string password, List<string> alcanceVisionInstalacionesUcfe);

		/// <summary>
		/// Plain update; scope lists have their own operation below.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void UpdateUsuario(Usuario usuario);

		/// <summary>
		/// Unlike both inserts, sucursales comes before alcanceVisionEmpresas here. Their types
		/// differ, so that swap is caught at compile time, but the two label lists can still be
		/// swapped silently.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void UpdateUsuarioConAlcanceDeVision(Usuario usuario, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos
			, List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<AlcanceVisionSucursal> sucursales
			, List<string> alcanceVisionEmpresas);

		/// <summary>
		/// Update counterpart of InsertAdministradorConAlcanceVisionInstalacionesUcfe, taking the
		/// same string list of installation identifiers.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void UpdateAdministradorConAlcanceVisionInstalacionesUcfe(Usuario usuario, List<string> alcanceVisionInstalacionesUcfe);

		/// <summary>
		/// Removes a user identified only by login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void EliminarUsuario(string login);

		/// <summary>
		/// Takes a password alongside the login, unlike the lookup operations that take a login
		/// only.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		InstalacionUcfe InstalacionUcfeAsociadaAlUsuario(string login, string password);

		/// <summary>
		/// Returns true or false for a login and password pair, before any two-factor code is
		/// supplied.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		bool UsuarioTieneAutenticacionDobleFactorAsociado(string login, string password);

		/// <summary>
		/// oktaTokenWrapper defaults to null, so callers compiled against this interface can log in
		/// with login and password only.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario LoginToSystem(string login, string password, OktaTokenWrapper oktaTokenWrapper = null);

		/// <summary>
		/// Adds a rutEmpresa string to LoginToSystem, naming the company to switch to.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario LoginToSystemCambiandoEmpresa(string login, string password, string rutEmpresa, OktaTokenWrapper oktaTokenWrapper = null);

		/// <summary>
		/// Adds passwordDobleFactor to the login and password; it has no token-wrapper parameter.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario LoginToSystemConAutenticacionDobleFactor(string login, string password, string passwordDobleFactor);

		/// <summary>
		/// Two-factor login combined with a company switch; argument order is login, password,
		/// second-factor code, company RUT, all strings, so positions must be kept exactly.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario LoginToSystemConAutenticacionDobleFactorCambiandoEmpresa(string login, string password, string passwordDobleFactor, string rutEmpresa);

		/// <summary>
		/// Takes only the login, no password or token.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void Logout(string login);

		/// <summary>
		/// Enabling asks for the current password plus a secret and a code, four adjacent strings
		/// where a misordered argument still compiles.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void HabilitarAutenticacionDobleFactor(string login, string currentPassword, string secreto, string codigo);

		/// <summary>
		/// Self-service disabling requires the current password.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void DeshabilitarAutenticacionDobleFactor(string login, string currentPassword);

		/// <summary>
		/// Administrative disabling takes only the login, with no password check in its signature.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void DeshabilitacionAdministrativaAutenticacionDobleFactor(string login);

		/// <summary>
		/// Sets a new password without the current one, unlike UserChangePassword.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void AdministrativeChangePassword(string login, string newPassword);

		/// <summary>
		/// newPassword comes before currentPassword; both are strings, so swapping them compiles
		/// and sends the passwords reversed.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		ResultadoCambioPassword UserChangePassword(string login, string newPassword, string currentPassword);

		/// <summary>
		/// Forgotten-password change with four string parameters in the order login, rut, password,
		/// codigo; it returns the same ResultadoCambioPassword type as UserChangePassword.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		ResultadoCambioPassword ChangeUserForgetPassword(string login, string rut, string password, string codigo);

		/// <summary>
		/// Takes only a login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void DesbloquearUsuarioBloqueadoPorFallosDeLogin(string login);
		
		/// <summary>
		/// Takes a URL and the email the user entered, and returns nothing.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void VerificarDatosUsuario(string url, string emailIngresado);

		/// <summary>
		/// Only this First call reports totalRows; WCF sends the out value back in the reply
		/// alongside the list. cargarDatosAdicionales defaults to true here and in the Page call.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<Usuario> GetUsuariosWithFilterFirst(UsuariosFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales = true);

		/// <summary>
		/// Returns one page without a total, so paging code has to keep the count from
		/// GetUsuariosWithFilterFirst for the same filter and page size.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<Usuario> GetUsuariosWithFilterPage(UsuariosFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales = true);

		/// <summary>
		/// Keyed by company RUT and not paged.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<Usuario> GetAllUsers(string rutEmpresa);

		/// <summary>
		/// Policy update at system scope; the int it returns is not described by this contract.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		int ActualizarPoliticaSeguridadUsuarioSistema(PoliticaSeguridadUsuario politicaSeguridadUsuario);

		/// <summary>
		/// Same policy update, applied to one login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		int ActualizarPoliticaSeguridadUsuario(string login, PoliticaSeguridadUsuario politicaSeguridadUsuario);

		/// <summary>
		/// Same policy update, taking a whole Empresa instead of a RUT.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		int ActualizarPoliticaSeguridadUsuarioEmpresa(Empresa empresa, PoliticaSeguridadUsuario politicaSeguridadUsuario);

		/// <summary>
		/// Unauthenticated variant: it takes the password and request data, while
		/// InstalacionesUcfeQuePuedeAccederUsuarioAutenticado takes only the login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuarioNoAutenticado(string login, string password, RequestParameters request);

		/// <summary>
		/// Besides login and password, it takes an AuthenticatorAssertionResponse and a token
		/// string, and returns an EmpresasQuePuedeAccederInfo instead of a plain list.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		EmpresasQuePuedeAccederInfo EmpresasQuePuedeAccederUsuarioNoAutenticado(string login, string password, RequestParameters request, AuthenticatorAssertionResponse authenticatorAssertionResponse, string token);

		/// <summary>
		/// Pattern search over companies for a caller identified by login and password.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfeNoAutenticado(string login, string password, string patron);

		/// <summary>
		/// The switch needs a passwordAds argument and reports the outcome as a bool.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		bool CambiarUsuarioDeEmpresa(string login, string rutEmpresa, string passwordAds);

		/// <summary>
		/// Identifies the company by an int idEmpresa, while most other operations use a rutEmpresa
		/// string.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		bool ValidarUsuarioLogueado(string login, string password, int idEmpresa);

		/// <summary>
		/// Has no parameters or return value; it acts on whatever the implementation selects.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void DeshabilitarOperadoresCylarixVencidos();

		/// <summary>
		/// Authenticated counterpart of the installations query, taking only the login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuarioAutenticado(string login);

		/// <summary>
		/// Installation identifiers are strings in this contract.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		InstalacionUcfe GetInstalacionUcfe(string idInstalacionUcfe);

		/// <summary>
		/// soloEditables defaults to false, returning all accessible companies unless the caller
		/// narrows the list.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAccederUsuarioAutenticado(string login, bool soloEditables = false);

		/// <summary>
		/// Authenticated counterpart of the unauthenticated pattern search, without a password.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfeUsuarioAutenticado(string login, string patron);

		/// <summary>
		/// Lists the companies of one installation, with no user parameter.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<EmpresaPorInstalacionUcfe> EmpresasDeInstalacionUcfe(string idInstalacionUcfe);

		/// <summary>
		/// Td variant of the insert returns an ITransactionDescriptor; the next operation takes the
		/// same arguments and returns nothing.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		ITransactionDescriptor InsertEmpresaPorInstalacionUcfeTd(string rut, string idInstalacionUcfe, string nombreFantasia);

		/// <summary>
		/// Same arguments as InsertEmpresaPorInstalacionUcfeTd but with no descriptor returned.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void InsertEmpresaPorInstalacionUcfe(string rut, string idInstalacionUcfe, string nombreFantasia);

		/// <summary>
		/// Returns an ITransactionDescriptor even though its name lacks the Td suffix.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		ITransactionDescriptor UpdateEmpresaPorInstalacionUcfe(string rut, string idInstalacionUcfe, string nombreFantasia);

		/// <summary>
		/// Removal and the lookup below take only the RUT, so a company's mapping is addressed by
		/// RUT without the installation.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void EliminarEmpresaPorInstalacionUcfe(string rut);

		/// <summary>
		/// Fetches the installation mapping for a company by RUT.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		EmpresaPorInstalacionUcfe ObtenerEmpresaPorInstalacionUcfe(string rut);

		/// <summary>
		/// Shares its exact signature with NuevaPasswordUsuario; only the operation name tells them
		/// apart.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void RecuperarPasswordUsuario(string login, string rutEmpresa);

		/// <summary>
		/// Same login and RUT parameters as RecuperarPasswordUsuario.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void NuevaPasswordUsuario(string login, string rutEmpresa);

		/// <summary>
		/// validarFecha has no default, while request defaults to null.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void ValidarCodigoCambioPasswordUsuario(string login, string codigo, string rut, bool validarFecha, RequestParameters request = null);

		/// <summary>
		/// Policies are fetched by int id here, though the update operations take the policy object
		/// itself.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		PoliticaSeguridadUsuario GetPoliticaSeguridadUsuario(int idPoliticaSeguridadUsuario);

		/// <summary>
		/// Returns a long for the inserted audit entry.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		long InsertBitacoraUsuario(BitacoraUsuario entidad);

		/// <summary>
		/// First call of the audit-log paging pair; only it reports totalRows.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaFirst(BitacoraUsuarioFiltroFecha filter, int pageSize, out int totalRows);

		/// <summary>
		/// Later pages of the audit log, with no total returned.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaPage(BitacoraUsuarioFiltroFecha filter, int pageSize, int pageNumber);

		/// <summary>
		/// Scope for one company and login; the next operation returns every company's scope for a
		/// login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		AlcanceVisionUsuario ObtenerAlcanceVisionUsuario(string rutEmpresa, string login);

		/// <summary>
		/// Returns a list of scope objects for a single login, across companies.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<AlcanceVisionUsuario> ObtenerAlcancesVisionUsuario(string login);

		/// <summary>
		/// Per-company scope queries like this one return bare int lists, while the Global queries
		/// below take only a login and return entity lists.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<int> ObtenerAlcanceVisionEtiquetaCfeEmitidos(string rutEmpresa, string login);

		/// <summary>
		/// Counterpart of the emitted-label query, for received CFE labels.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<int> ObtenerAlcanceVisionEtiquetaCfeRecibidos(string rutEmpresa, string login);

		/// <summary>
		/// Branch scope for one company, returned as int values.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<int> ObtenerAlcanceVisionSucursal(string rutEmpresa, string login);

		/// <summary>
		/// Global form of the branch scope: all companies for one login, returned as
		/// AlcanceVisionSucursal entities.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<AlcanceVisionSucursal> ObtenerAlcanceVisionSucursalGlobal(string login);
		
		/// <summary>
		/// Global emitted-label scope for one login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(string login);

		/// <summary>
		/// Global received-label scope for one login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(string login);

		/// <summary>
		/// Takes a whole Usuario rather than a login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<Features> GetUserFeatures(Usuario usuario);

		/// <summary>
		/// The dictionary maps string keys to string lists and is applied for one company RUT;
		/// there is no login parameter.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void UpdateAlcanceVisionDeudores(Dictionary<String, List<String>> alcanceVisionDeudores, string rutEmpresa);

		/// <summary>
		/// login defaults to null, so the company RUT alone is enough for callers compiled against
		/// this interface.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Dictionary<String, List<String>> ObtenerAlcanceVisionDeudores(string rutEmpresa, string login = null);

		/// <summary>
		/// Takes no arguments, so which user it returns depends on state held by the
		/// implementation, not on the message.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario GetUserSession();

		/// <summary>
		/// Stores the opt-in flag for one login.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void SolicitarRecibirBoletines(string login, bool deseaRecibir);

		/// <summary>
		/// Takes the login, a URL and the newsletter preference.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void VerificarCorreoUsuario(string login, string url, bool recibirBoletines);

		/// <summary>
		/// Checks a key for a login and returns a bool.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		bool ValidarTokenVerificarCorreo(string login, string key);

		/// <summary>
		/// Takes the newsletter flag again and returns a Usuario.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Usuario CuentaVerificadaUsuario(string login, bool recibirBoletines);

		/// <summary>
		/// Returns a bool for a login and password pair.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		bool LoginAdminQuery(string login, string password);

		/// <summary>
		/// Mobile login returns UserInfo from the Mobile namespace; authenticatorAssertionResponse
		/// defaults to null.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		UserInfo LoginToMobileSystem(string login, string password, string rut, AuthenticatorAssertionResponse authenticatorAssertionResponse = null);

		/// <summary>
		/// Returns an unnamed pair of strings; callers depend on Item1 and Item2 positions, which
		/// the contract does not label.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Tuple<string, string> UpdateRefreshToken(string login, string oldRefreshToken);

		/// <summary>
		/// Takes six arguments, five of them strings; only requireResidentKey is typed, so string
		/// arguments can be misordered without a compile error.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		string MakeCredentialOptions(string username, string attType, string authType, bool requireResidentKey, string userVerification, string origin);

		/// <summary>
		/// Takes the attestation response as a string and returns a string.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		string MakeCredential(string attestationResponse, string username, string origin);

		/// <summary>
		/// Builds assertion options from the username, user verification setting and origin.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		string AssertionOptionsPost(string username, string userVerification, string origin);

		/// <summary>
		/// Blocked IPs are returned as RequestParameters entries.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		List<RequestParameters> ObtenerIpBloqueadas();

		/// <summary>
		/// Unblocks by a plain IP string.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		void DesbloquearIp(string ip);

		/// <summary>
		/// Each client-credential query returns an unlabelled Tuple, so the order of its items is
		/// part of the contract.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Tuple<string, string> ObtenerClientIdSecretGmailOauth();

		/// <summary>
		/// Same pair shape as the Gmail query, for the Microsoft provider.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Tuple<string, string> ObtenerClientIdSecretMicrosoftOauth();

		/// <summary>
		/// Same pair shape as the Gmail query, for the MercadoLibre provider.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Tuple<string, string> ObtenerClientIdSecretMercadoLibreOauth();

		/// <summary>
		/// Returns three strings where the other providers return two; code that reads these tuples
		/// must not be shared blindly between providers.
		/// </summary>
		[OperationContract, MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
		[FaultContract(typeof(ApplicationFault))]
		Tuple<string, string, string> ObtenerClientIdSecretURLOktaOauth();
	}
}
