/*
 * Turns each call on the ISecurityServices contract into a WCF round trip. Every member gets a
 * fresh channel from the base class, passes its arguments unchanged and in the same order to the
 * same-named channel operation, and returns whatever comes back. The class keeps no state between
 * calls apart from what the base class builds from the channel factory given to the constructor,
 * so callers may make these calls in any order. Every method uses the same lifecycle:
 * CreateChannel before the try, the remote call inside it, Abort and a rethrow on any exception,
 * and Close in finally. Close therefore runs after Abort on failure as well as after a normal
 * return.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Trx.Messaging;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mobile;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary>
    /// The class implements ISecurityServices itself, so callers that hold the interface get the
    /// same signatures whether they talk to this proxy or to another implementation.
    /// </summary>
    public class WcfSecurityServices : WcfBaseServices<ISecurityServices>, ISecurityServices
    {
        /// <summary>
        /// The constructor only hands the factory to the base class and stores nothing itself, so
        /// every channel these methods use comes from that one factory.
        /// </summary>
        public WcfSecurityServices(ChannelFactory<ISecurityServices> channelFactory)
            : base(channelFactory) { }

        #region ISecurityServices members

        /// <summary>
        /// This is the template that every other member repeats. The string is sent as is and the
        /// encrypted string from the remote side is returned without change.
        /// </summary>
        public string EncryptPassword(string password)
        {
            // CreateChannel sits outside the try, so if it throws, neither Abort nor Close is
            // reached and the exception goes straight to the caller.
            var channel = CreateChannel();
            try
            {
                // The return value is captured before the finally block runs, so Close has already
                // executed by the time the caller receives the string.
                return channel.EncryptPassword(password);
            }
            catch (Exception)
            {
                // Abort runs only on the failure path. The finally block still follows, so Close
                // is then called on the same channel after Abort.
                Abort(channel);
                // A bare throw rethrows the original exception with its stack trace intact, so
                // callers see the remote or transport error itself rather than a wrapper.
                throw;
            }
            finally
            {
                // This runs on both paths. If Close itself throws, that exception propagates in
                // place of the return value or of the exception being rethrown.
                Close(channel);
            }
        }

        /// <summary>
        /// The password arrives as a byte array but the result is still a string. This method
        /// neither reads nor changes the array before handing it to the channel.
        /// </summary>
        public string EncryptBinaryPassword(byte[] password)
        {
            var channel = CreateChannel();
            try
            {
                return channel.EncryptBinaryPassword(password);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The only difference from EncryptPassword is which remote operation runs. The wrapper
        /// adds no processing of its own to the input or the result.
        /// </summary>
        public string EncryptPasswordPublicacionWeb(string password)
        {
            var channel = CreateChannel();
            try
            {
                return channel.EncryptPasswordPublicacionWeb(password);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// cargarDatosEdicion defaults to false here. C# takes default values from the compile-time
        /// type, so a caller that holds the ISecurityServices interface gets that interface's
        /// default instead. The resolved value is then passed explicitly to the channel.
        /// </summary>
        public Usuario GetUsuario(string login, bool cargarDatosEdicion = false)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUsuario(login, cargarDatosEdicion);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The lookup is keyed by mail alone. The returned Usuario is neither checked nor changed
        /// here, so a null result or a fault comes from the remote operation.
        /// </summary>
        public Usuario GetUsuarioValidadoByMail(string mail)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUsuarioValidadoByMail(mail);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// One string serves as either a login or a mail. Nothing here decides which it is; the
        /// string goes to the channel unchanged.
        /// </summary>
        public Usuario GetUsuarioByLoginOrByMail(string loginOrMail)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUsuarioByLoginOrByMail(loginOrMail);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This does the same lookup as GetUsuarioByLoginOrByMail and also sends a
        /// RequestParameters object. The wrapper neither inspects nor fills that object.
        /// </summary>
        public Usuario GetUsuarioByLoginOrByMailWithIp(string loginOrMail, RequestParameters request)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUsuarioByLoginOrByMailWithIp(loginOrMail, request);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Nothing is returned, so success shows only as a normal return, and failure as the
        /// rethrown exception after Abort and Close. Here password comes before usuario, the
        /// reverse of the overloads below.
        /// </summary>
        public void InsertUsuario(string password, Usuario usuario)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertUsuario(password, usuario);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// There are four collections besides the entity. The two etiquetas lists share a type, so
        /// swapping them here or in the contract would still compile but would put emitted and
        /// received labels in each other's places.
        /// </summary>
        public void InsertUsuarioConAlcanceDeVision(Usuario usuario, string password, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos,
            List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas, List<AlcanceVisionSucursal> sucursales)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertUsuarioConAlcanceDeVision(usuario, password, etiquetasCfeEmitidos, etiquetasCfeRecibidos, alcanceVisionEmpresas, sucursales);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Unlike the plain insert, this takes an ITransactionDescriptor as securityTd and returns
        /// one. sucursales and securityTd default to null, and commitTransaction and
        /// requiereCambioDeClave default to true. All nine arguments are forwarded in order, so the
        /// defaults that apply are those of the caller's compile-time type.
        /// </summary>
        public ITransactionDescriptor InsertUsuarioConAlcanceDeVisionTd(Usuario usuario, string password, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos,
            List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<string> alcanceVisionEmpresas, List<AlcanceVisionSucursal> sucursales = null
            , ITransactionDescriptor securityTd = null, bool commitTransaction = true, bool requiereCambioDeClave = true)
        {
            var channel = CreateChannel();
            try
            {
                // The two trailing booleans sit next to each other with the same type. Exchanging
                // them would compile yet send commitTransaction where requiereCambioDeClave is
                // expected.
                return channel.InsertUsuarioConAlcanceDeVisionTd(usuario, password, etiquetasCfeEmitidos, etiquetasCfeRecibidos, alcanceVisionEmpresas, sucursales
                    , securityTd, commitTransaction, requiereCambioDeClave);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The scope is a plain list of strings rather than the typed lists of the other inserts.
        /// The order is usuario, password, then the list.
        /// </summary>
        public void InsertAdministradorConAlcanceVisionInstalacionesUcfe(Usuario usuario, string password, List<string> alcanceVisionInstalacionesUcfe)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertAdministradorConAlcanceVisionInstalacionesUcfe(usuario, password, alcanceVisionInstalacionesUcfe);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Only the entity is sent. Unlike InsertUsuario, this wrapper forwards no password
        /// argument.
        /// </summary>
        public void UpdateUsuario(Usuario usuario)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateUsuario(usuario);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The order differs from InsertUsuarioConAlcanceDeVision: here sucursales comes before
        /// alcanceVisionEmpresas, and there is no password. The channel call keeps this same order.
        /// </summary>
        public void UpdateUsuarioConAlcanceDeVision(Usuario usuario, List<AlcanceVisionEtiqueta> etiquetasCfeEmitidos,
            List<AlcanceVisionEtiqueta> etiquetasCfeRecibidos, List<AlcanceVisionSucursal> sucursales, List<string> alcanceVisionEmpresas)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateUsuarioConAlcanceDeVision(usuario, etiquetasCfeEmitidos, etiquetasCfeRecibidos, sucursales, alcanceVisionEmpresas);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This is the update counterpart of InsertAdministradorConAlcanceVisionInstalacionesUcfe.
        /// It takes the entity and the list of strings but no password.
        /// </summary>
        public void UpdateAdministradorConAlcanceVisionInstalacionesUcfe(Usuario usuario, List<string> alcanceVisionInstalacionesUcfe)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateAdministradorConAlcanceVisionInstalacionesUcfe(usuario, alcanceVisionInstalacionesUcfe);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Login and password go over the channel exactly as given, and a single InstalacionUcfe
        /// comes back. How they are carried depends on the binding the factory was built with.
        /// </summary>
        public InstalacionUcfe InstalacionUcfeAsociadaAlUsuario(string login, string password)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InstalacionUcfeAsociadaAlUsuario(login, password);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The remote boolean is returned directly. A transport failure is never turned into false;
        /// it surfaces as an exception after Abort and Close.
        /// </summary>
        public bool UsuarioTieneAutenticacionDobleFactorAsociado(string login, string password)
        {
            var channel = CreateChannel();
            try
            {
                return channel.UsuarioTieneAutenticacionDobleFactorAsociado(login, password);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// oktaTokenWrapper defaults to null and is sent even when null. This method does not
        /// branch on it, so a login with or without it takes the same path here.
        /// </summary>
        public Usuario LoginToSystem(string login, string password, OktaTokenWrapper oktaTokenWrapper = null)
        {
            var channel = CreateChannel();
            try
            {
                return channel.LoginToSystem(login, password, oktaTokenWrapper);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// rutEmpresa is added between password and the optional token. It is sent without
        /// validation, and the same default rules apply to the token as in LoginToSystem.
        /// </summary>
        public Usuario LoginToSystemCambiandoEmpresa(string login, string password, string rutEmpresa, OktaTokenWrapper oktaTokenWrapper = null)
        {
            var channel = CreateChannel();
            try
            {
                return channel.LoginToSystemCambiandoEmpresa(login, password, rutEmpresa, oktaTokenWrapper);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The second-factor code travels as a separate string after the password. This overload
        /// has no token parameter.
        /// </summary>
        public Usuario LoginToSystemConAutenticacionDobleFactor(string login, string password, string passwordDobleFactor)
        {
            var channel = CreateChannel();
            try
            {
                return channel.LoginToSystemConAutenticacionDobleFactor(login, password, passwordDobleFactor);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This combines the second-factor login with a company change. Four string parameters
        /// follow one another, so only their position tells them apart on the channel.
        /// </summary>
        public Usuario LoginToSystemConAutenticacionDobleFactorCambiandoEmpresa(string login, string password, string passwordDobleFactor,
            string rutEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                return channel.LoginToSystemConAutenticacionDobleFactorCambiandoEmpresa(login, password, passwordDobleFactor, rutEmpresa);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Logout is keyed only by login. This class holds no session of its own, so nothing local
        /// is cleared; the whole effect is remote.
        /// </summary>
        public void Logout(string login)
        {
            var channel = CreateChannel();
            try
            {
                channel.Logout(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Both arguments are strings with url first, so an argument-order change in the contract
        /// would compile silently. The method returns nothing on success.
        /// </summary>
        public void VerificarDatosUsuario(string url, string emailIngresado)
        {
            var channel = CreateChannel();
            try
            {
                channel.VerificarDatosUsuario(url, emailIngresado);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// login, currentPassword, secreto and codigo are all strings and are forwarded in exactly
        /// this order.
        /// </summary>
        public void HabilitarAutenticacionDobleFactor(string login, string currentPassword, string secreto, string codigo)
        {
            var channel = CreateChannel();
            try
            {
                channel.HabilitarAutenticacionDobleFactor(login, currentPassword, secreto, codigo);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This path requires currentPassword, unlike
        /// DeshabilitacionAdministrativaAutenticacionDobleFactor, which sends only the login.
        /// </summary>
        public void DeshabilitarAutenticacionDobleFactor(string login, string currentPassword)
        {
            var channel = CreateChannel();
            try
            {
                channel.DeshabilitarAutenticacionDobleFactor(login, currentPassword);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Only the login is sent, with no credential check on this side. Whatever checks apply
        /// happen in the remote operation.
        /// </summary>
        public void DeshabilitacionAdministrativaAutenticacionDobleFactor(string login)
        {
            var channel = CreateChannel();
            try
            {
                channel.DeshabilitacionAdministrativaAutenticacionDobleFactor(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// No current password is sent, in contrast to UserChangePassword. The new password travels
        /// as given.
        /// </summary>
        public void AdministrativeChangePassword(string login, string newPassword)
        {
            var channel = CreateChannel();
            try
            {
                channel.AdministrativeChangePassword(login, newPassword);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// newPassword comes before currentPassword; both are strings, so keeping this order
        /// matters. The ResultadoCambioPassword is returned as received.
        /// </summary>
        public ResultadoCambioPassword UserChangePassword(string login, string newPassword, string currentPassword)
        {
            var channel = CreateChannel();
            try
            {
                return channel.UserChangePassword(login, newPassword, currentPassword);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This takes four strings, login, rut, password and key, forwarded in that order. It
        /// returns the same result type as UserChangePassword.
        /// </summary>
        public ResultadoCambioPassword ChangeUserForgetPassword(string login, string rut, string password, string key)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ChangeUserForgetPassword(login, rut, password, key);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Only the login is sent and nothing is returned; success is a normal return.
        /// </summary>
        public void DesbloquearUsuarioBloqueadoPorFallosDeLogin(string login)
        {
            var channel = CreateChannel();
            try
            {
                channel.DesbloquearUsuarioBloqueadoPorFallosDeLogin(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// totalRows is assigned by the channel call. If that call throws, the method leaves by
        /// exception and the caller never reads the value. Of this pair, only this overload reports
        /// a total.
        /// </summary>
        public List<Usuario> GetUsuariosWithFilterFirst(UsuariosFilter filter, int pageSize, out int totalRows, bool cargarDatosAdicionales)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUsuariosWithFilterFirst(filter, pageSize, out totalRows, cargarDatosAdicionales);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// pageNumber goes in place of the out total of GetUsuariosWithFilterFirst. The same filter
        /// and pageSize must be passed to both for the pages to match that total.
        /// </summary>
        public List<Usuario> GetUsuariosWithFilterPage(UsuariosFilter filter, int pageSize, int pageNumber, bool cargarDatosAdicionales)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUsuariosWithFilterPage(filter, pageSize, pageNumber, cargarDatosAdicionales);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The list is keyed by rutEmpresa and returned as received. An empty or null list passes
        /// through untouched.
        /// </summary>
        public List<Usuario> GetAllUsers(string rutEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetAllUsers(rutEmpresa);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This takes only the policy object, with no login or company, and returns the remote int
        /// unchanged.
        /// </summary>
        public int ActualizarPoliticaSeguridadUsuarioSistema(PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ActualizarPoliticaSeguridadUsuarioSistema(politicaSeguridadUsuario);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This does the same as ActualizarPoliticaSeguridadUsuarioSistema but is scoped by login.
        /// The int result is passed back as is.
        /// </summary>
        public int ActualizarPoliticaSeguridadUsuario(string login, PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ActualizarPoliticaSeguridadUsuario(login, politicaSeguridadUsuario);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This is scoped by an Empresa entity rather than a rut string. The whole object is sent
        /// to the channel.
        /// </summary>
        public int ActualizarPoliticaSeguridadUsuarioEmpresa(Empresa empresa, PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ActualizarPoliticaSeguridadUsuarioEmpresa(empresa, politicaSeguridadUsuario);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Credentials and the RequestParameters are forwarded with no local check. The resulting
        /// list of InstalacionUcfe is returned as received.
        /// </summary>
        public List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuarioNoAutenticado(string login, string password, RequestParameters request)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InstalacionesUcfeQuePuedeAccederUsuarioNoAutenticado(login, password, request);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// There are five arguments, including an AuthenticatorAssertionResponse and a token
        /// string, all sent even when null. The EmpresasQuePuedeAccederInfo comes back unchanged.
        /// </summary>
        public EmpresasQuePuedeAccederInfo EmpresasQuePuedeAccederUsuarioNoAutenticado(string login, string password, 
            RequestParameters request, AuthenticatorAssertionResponse authenticatorAssertionResponse, string token)
        {
            var channel = CreateChannel();
            try
            {
                return channel.EmpresasQuePuedeAccederUsuarioNoAutenticado(login, password, request, authenticatorAssertionResponse, token);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// patron is forwarded as given; any matching rules belong to the remote operation.
        /// </summary>
        public List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfeNoAutenticado(string login, string password, string patron)
        {
            var channel = CreateChannel();
            try
            {
                return channel.BusquedaPorPatronEmpresasEnInstalacionesUcfeNoAutenticado(login, password, patron);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// passwordAds comes last, after rutEmpresa; all three are strings. The boolean result is
        /// returned directly.
        /// </summary>
        public bool CambiarUsuarioDeEmpresa(string login, string rutEmpresa, string passwordAds)
        {
            var channel = CreateChannel();
            try
            {
                return channel.CambiarUsuarioDeEmpresa(login, rutEmpresa, passwordAds);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This is the authenticated counterpart of
        /// InstalacionesUcfeQuePuedeAccederUsuarioNoAutenticado. It sends only the login, with no
        /// password or request data.
        /// </summary>
        public List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuarioAutenticado(string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InstalacionesUcfeQuePuedeAccederUsuarioAutenticado(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// One InstalacionUcfe is fetched by its id string and returned as received, including a
        /// null.
        /// </summary>
        public InstalacionUcfe GetInstalacionUcfe(string idInstalacionUcfe)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetInstalacionUcfe(idInstalacionUcfe);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// soloEditables defaults to false, and the same rule about compile-time defaults applies
        /// as in GetUsuario.
        /// </summary>
        public List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAccederUsuarioAutenticado(string login, bool soloEditables = false)
        {
            var channel = CreateChannel();
            try
            {
                return channel.EmpresasQuePuedeAccederUsuarioAutenticado(login, soloEditables);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This searches by patron for an already authenticated login. There is no password
        /// argument, unlike the unauthenticated search.
        /// </summary>
        public List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfeUsuarioAutenticado(string login, string patron)
        {
            var channel = CreateChannel();
            try
            {
                return channel.BusquedaPorPatronEmpresasEnInstalacionesUcfeUsuarioAutenticado(login, patron);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The companies are keyed by installation id rather than by user.
        /// </summary>
        public List<EmpresaPorInstalacionUcfe> EmpresasDeInstalacionUcfe(string idInstalacionUcfe)
        {
            var channel = CreateChannel();
            try
            {
                return channel.EmpresasDeInstalacionUcfe(idInstalacionUcfe);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The three strings are forwarded as rut, idInstalacionUcfe, nombreFantasia. Nothing is
        /// returned, unlike InsertEmpresaPorInstalacionUcfeTd.
        /// </summary>
        public void InsertEmpresaPorInstalacionUcfe(string rut, string idInstalacionUcfe, string nombreFantasia)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertEmpresaPorInstalacionUcfe(rut, idInstalacionUcfe, nombreFantasia);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This sends the same arguments as InsertEmpresaPorInstalacionUcfe but returns the
        /// ITransactionDescriptor from the remote side.
        /// </summary>
        public ITransactionDescriptor InsertEmpresaPorInstalacionUcfeTd(string rut, string idInstalacionUcfe, string nombreFantasia)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertEmpresaPorInstalacionUcfeTd(rut, idInstalacionUcfe, nombreFantasia);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Although named as an update, it returns an ITransactionDescriptor just like the Td
        /// insert, with identical parameter order.
        /// </summary>
        public ITransactionDescriptor UpdateEmpresaPorInstalacionUcfe(string rut, string idInstalacionUcfe, string nombreFantasia)
        {
            var channel = CreateChannel();
            try
            {
                return channel.UpdateEmpresaPorInstalacionUcfe(rut, idInstalacionUcfe, nombreFantasia);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Only the rut is sent. Nothing is returned, so success shows only as a normal return.
        /// </summary>
        public void EliminarEmpresaPorInstalacionUcfe(string rut)
        {
            var channel = CreateChannel();
            try
            {
                channel.EliminarEmpresaPorInstalacionUcfe(rut);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This looks up the record by rut alone and returns it as received.
        /// </summary>
        public EmpresaPorInstalacionUcfe ObtenerEmpresaPorInstalacionUcfe(string rut)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerEmpresaPorInstalacionUcfe(rut);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Both strings go to the channel in login, rutEmpresa order.
        /// </summary>
        public void RecuperarPasswordUsuario(string login, string rutEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                channel.RecuperarPasswordUsuario(login, rutEmpresa);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This has the same signature and argument order as RecuperarPasswordUsuario but calls a
        /// different remote operation.
        /// </summary>
        public void NuevaPasswordUsuario(string login, string rutEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                channel.NuevaPasswordUsuario(login, rutEmpresa);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// validarFecha and the RequestParameters are forwarded with the code. Nothing is returned,
        /// so a rejected code can show only as an exception.
        /// </summary>
        public void ValidarCodigoCambioPasswordUsuario(string login, string codigo, string rut, bool validarFecha, RequestParameters request)
        {
            var channel = CreateChannel();
            try
            {
                channel.ValidarCodigoCambioPasswordUsuario(login, codigo, rut, validarFecha, request);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The policy is fetched by its integer id, which is sent without range checks.
        /// </summary>
        public PoliticaSeguridadUsuario GetPoliticaSeguridadUsuario(int idPoliticaSeguridadUsuario)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetPoliticaSeguridadUsuario(idPoliticaSeguridadUsuario);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The remote side returns a long, which comes back unchanged.
        /// </summary>
        public long InsertBitacoraUsuario(BitacoraUsuario entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraUsuario(entidad);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This works like GetUsuariosWithFilterFirst, but for BitacoraUsuario rows. totalRows is
        /// set only when the channel call returns normally.
        /// </summary>
        public List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaFirst(BitacoraUsuarioFiltroFecha filter, int pageSize, out int totalRows)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraUsuarioWithFilterByFechaFirst(filter, pageSize, out totalRows);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This is the page counterpart of GetBitacoraUsuarioWithFilterByFechaFirst; pass the same
        /// filter and pageSize used for that call.
        /// </summary>
        public List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaPage(BitacoraUsuarioFiltroFecha filter, int pageSize, int pageNumber)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraUsuarioWithFilterByFechaPage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// A single scope is fetched for one company and one login. The argument order is
        /// rutEmpresa first.
        /// </summary>
        public AlcanceVisionUsuario ObtenerAlcanceVisionUsuario(string rutEmpresa, string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionUsuario(rutEmpresa, login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This returns every scope for a login, with no company argument.
        /// </summary>
        public List<AlcanceVisionUsuario> ObtenerAlcancesVisionUsuario(string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcancesVisionUsuario(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The result is a list of int, not the AlcanceVisionEtiqueta entities returned by the
        /// Global variant.
        /// </summary>
        public List<int> ObtenerAlcanceVisionEtiquetaCfeEmitidos(string rutEmpresa, string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionEtiquetaCfeEmitidos(rutEmpresa, login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This mirrors ObtenerAlcanceVisionEtiquetaCfeEmitidos for received documents, with the
        /// same argument order and result type.
        /// </summary>
        public List<int> ObtenerAlcanceVisionEtiquetaCfeRecibidos(string rutEmpresa, string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionEtiquetaCfeRecibidos(rutEmpresa, login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This also returns plain ints, scoped by rutEmpresa and login.
        /// </summary>
        public List<int> ObtenerAlcanceVisionSucursal(string rutEmpresa, string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionSucursal(rutEmpresa, login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Keyed by login only, this returns full AlcanceVisionSucursal entities instead of ints.
        /// </summary>
        public List<AlcanceVisionSucursal> ObtenerAlcanceVisionSucursalGlobal(string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionSucursalGlobal(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This is the login-wide counterpart of ObtenerAlcanceVisionEtiquetaCfeEmitidos and
        /// returns entities.
        /// </summary>
        public List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This does the same as ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal, but for received
        /// documents.
        /// </summary>
        public List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(string login)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The whole Usuario entity is sent, not just its login.
        /// </summary>
        public List<Features> GetUserFeatures(Usuario usuario)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUserFeatures(usuario);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Only the login is sent; a normal return is the only sign of success.
        /// </summary>
        public void EliminarUsuario(string login)
        {
            var channel = CreateChannel();
            try
            {
                channel.EliminarUsuario(login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The dictionary maps strings to lists of strings and is sent whole with rutEmpresa. This
        /// method does not read or copy it.
        /// </summary>
        public void UpdateAlcanceVisionDeudores(Dictionary<string, List<string>> alcanceVisionDeudores, string rutEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateAlcanceVisionDeudores(alcanceVisionDeudores, rutEmpresa);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// login defaults to null, so the remote side receives null when it is omitted. The
        /// returned dictionary has the same shape as the one UpdateAlcanceVisionDeudores takes.
        /// </summary>
        public Dictionary<string, List<string>> ObtenerAlcanceVisionDeudores(string rutEmpresa, string login = null)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerAlcanceVisionDeudores(rutEmpresa, login);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// No arguments are sent. The Usuario returned depends entirely on the remote operation.
        /// </summary>
        public Usuario GetUserSession()
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetUserSession();
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The boolean flag goes with the login, and nothing is returned.
        /// </summary>
        public void SolicitarRecibirBoletines(string login, bool deseaRecibir)
        {
            var channel = CreateChannel();
            try
            {
                channel.SolicitarRecibirBoletines(login, deseaRecibir);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// url sits between login and the flag, and all three are forwarded in that order.
        /// </summary>
        public void VerificarCorreoUsuario(string login, string url, bool recibirBoletines)
        {
            var channel = CreateChannel();
            try
            {
                channel.VerificarCorreoUsuario(login, url, recibirBoletines);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The boolean result is passed straight back. A failed call raises an exception rather
        /// than returning false.
        /// </summary>
        public bool ValidarTokenVerificarCorreo(string login, string key)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ValidarTokenVerificarCorreo(login, key);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This takes the same flag as VerificarCorreoUsuario and returns the Usuario produced
        /// remotely.
        /// </summary>
        public Usuario CuentaVerificadaUsuario(string login, bool recibirBoletines)
        {
            var channel = CreateChannel();
            try
            {
                return channel.CuentaVerificadaUsuario(login, recibirBoletines);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// idEmpresa is an int here, while most company-scoped members take a rut string.
        /// </summary>
        public bool ValidarUsuarioLogueado(string login, string password, int idEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ValidarUsuarioLogueado(login, password, idEmpresa);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        #region LoginAdminQuery

        /// <summary>
        /// The method returns only a boolean; no Usuario comes back, unlike LoginToSystem.
        /// </summary>
        public bool LoginAdminQuery(string login, string password)
        {
            var channel = CreateChannel();
            try
            {
                return channel.LoginAdminQuery(login, password);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        #endregion LoginAdminQuery

        #region Mobile

        /// <summary>
        /// The result is a UserInfo rather than a Usuario. authenticatorAssertionResponse defaults
        /// to null and is sent even when absent.
        /// </summary>
        public UserInfo LoginToMobileSystem(string login, string password, string rut, AuthenticatorAssertionResponse authenticatorAssertionResponse = null)
        {
            var channel = CreateChannel();
            try
            {
                return channel.LoginToMobileSystem(login, password, rut, authenticatorAssertionResponse);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Both strings are sent and a two-string tuple comes back unchanged. The wrapper does not
        /// read or store either item.
        /// </summary>
        public Tuple<string, string> UpdateRefreshToken(string login, string oldRefreshToken)
        {
            var channel = CreateChannel();
            try
            {
                return channel.UpdateRefreshToken(login, oldRefreshToken);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        #endregion Mobile

        #region FIDO 2 / U2F
        /// <summary>
        /// Six arguments, five strings and a boolean, are forwarded in this order. The string
        /// result is passed back as received, without parsing.
        /// </summary>
        public string MakeCredentialOptions(string username, string attType, string authType, bool requireResidentKey, string userVerification, string origin)
        {
            var channel = CreateChannel();
            try
            {
                return channel.MakeCredentialOptions(username, attType, authType, requireResidentKey, userVerification, origin);

            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The attestation string comes first, then username and origin. The returned string is not
        /// inspected.
        /// </summary>
        public string MakeCredential(string attestationResponse, string username, string origin)
        {
            var channel = CreateChannel();
            try
            {
                return channel.MakeCredential(attestationResponse, username, origin);

            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This takes three strings and returns the remote string unchanged, with the same
        /// lifecycle as the other members.
        /// </summary>
        public string AssertionOptionsPost(string username, string userVerification, string origin)
        {
            var channel = CreateChannel();
            try
            {
                return channel.AssertionOptionsPost(username, userVerification, origin);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }
        #endregion FIDO 2 / U2F

        /// <summary>
        /// Only the ip string is sent, and nothing is returned.
        /// </summary>
        public void DesbloquearIp(string ip)
        {
            var channel = CreateChannel();
            try
            {
                channel.DesbloquearIp(ip);
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// There are no arguments. The list of RequestParameters is returned as received, so the
        /// caller must handle an empty or null list.
        /// </summary>
        public List<RequestParameters> ObtenerIpBloqueadas()
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerIpBloqueadas();
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// A two-string tuple is returned untouched, and this class does not cache it, so each call
        /// makes a new round trip.
        /// </summary>
        public Tuple<string, string> ObtenerClientIdSecretGmailOauth()
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerClientIdSecretGmailOauth();
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This has the same shape as ObtenerClientIdSecretGmailOauth: no arguments and a
        /// two-string tuple, fetched fresh on every call.
        /// </summary>
        public Tuple<string, string> ObtenerClientIdSecretMicrosoftOauth()
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerClientIdSecretMicrosoftOauth();
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This is another two-string tuple from a call with no arguments, passed back without
        /// caching.
        /// </summary>
        public Tuple<string, string> ObtenerClientIdSecretMercadoLibreOauth()
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerClientIdSecretMercadoLibreOauth();
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The only member returning a three-item tuple. Callers must read Item3 as well, and
        /// nothing here names the items.
        /// </summary>
        public Tuple<string, string, string> ObtenerClientIdSecretURLOktaOauth()
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerClientIdSecretURLOktaOauth();
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// There are no arguments and no result, so the whole effect is remote. A failure surfaces
        /// only as the rethrown exception.
        /// </summary>
        public void DeshabilitarOperadoresCylarixVencidos()
        {
            var channel = CreateChannel();
            try
            {
                channel.DeshabilitarOperadoresCylarixVencidos();
            }
            catch (Exception)
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }
        #endregion ISecurityServices members
    }
}
