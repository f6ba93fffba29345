/*
 * Implements the user-administration API: it creates and edits user accounts, unlocks them,
 * resolves and saves security policies, lists tag and branch scopes, checks whether a login is
 * free, and toggles per-user parameters. Most actions read the caller from
 * Session[Constants.SessionUser] and run an Autorizador check on installations or companies before
 * touching data. Create and update follow the same path. Installation and company lists arrive as
 * JSON strings inside UsuarioVM and are deserialized with JavaScriptSerializer. After the
 * authorization check they become AlcanceVisionEtiqueta and AlcanceVisionSucursal records,
 * filtered to the chosen companies, and are passed to Insert or Update. GetUsuario serializes
 * those same lists back into the JSON fields that PostUsuario and PutUsuario later read.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// These class-level filters wrap every action below. Most actions cast
    /// Session[Constants.SessionUser] to the acting Usuario and use it for logging and for the
    /// admin-type rules.
    /// </summary>
    [GestionCFE.Utils.SessionExpireFilter]
    [ExceptionHandling]
    public class ApiUsuarioController : System.Web.Http.ApiController
    {
        /// <summary>
        /// CTH is the password given to Insert when the request carries none. PutUsuario reads it
        /// as "keep the current password". TestUsuarioDisponible and GetUsuario refuse it as a
        /// login.
        /// </summary>
        private readonly string CTH = "⌑";

        /// <summary>
        /// Creates a user and returns Respuestas.OK on success. On any exception it returns the
        /// exception's message instead, so the response is always a string and success is
        /// recognized only by matching Respuestas.OK.
        /// </summary>
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ABM_USUARIO)]

        public string PostUsuario(UsuarioVM usuario)
        {
            try
            {
                // This is the acting user. Its Tipo and CreaAdminSistema decide both which
                // authorization check runs and whether the new user may create system admins.
                var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Solicitado agregar usuario {usuario.Nombres} para empresa {usuario.NombreFantasiaEmpresa} por {usuarioAux.Login}.");

                // The password arrives URL-encoded and is decoded here before it reaches Insert,
                // where a null value falls back to CTH.
                usuario.nuevaContra = System.Web.HttpUtility.UrlDecode(usuario.nuevaContra);
                string[] instalaciones = null;
                var javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Instances is a JSON array string. For example, ["A","B"] yields two installation
                // ids. A blank or whitespace value leaves instalaciones null.
                if (!string.IsNullOrWhiteSpace(usuario.Instances))
                {
                    instalaciones = javaScriptSerializer.Deserialize<string[]>(usuario.Instances);
                }
                string[] empresas = null;
                // Empresas is a JSON array of company RUTs and is handled the same way as
                // Instances. A blank value leaves empresas null.
                if (!string.IsNullOrWhiteSpace(usuario.Empresas))
                {
                    empresas = javaScriptSerializer.Deserialize<string[]>(usuario.Empresas);
                }
                // Installations are authorized only when both the caller and the new user are
                // admin type. In every other combination the company list is authorized instead,
                // including when empresas is null.
                if (usuarioAux.Tipo == TipoUsuario.USUARIO_ADM && usuario.Tipo == TipoUsuario.USUARIO_ADM)
                {
                    Autorizador.autorizarInstancias(instalaciones);
                }
                else
                {
                    Autorizador.autorizarEmpresas(empresas);
                }

                // Only these fields are copied from the request. CreaAdminSistema, Permisos,
                // RutEmpresa and the scope lists are decided below by rules, not taken as sent.
                var nuevoUsuario = new BelreVex.Cfe.Common.Entities.Usuario
                {
                    Login = usuario.Login,
                    Nombres = usuario.Nombres,
                    Apellidos = usuario.Apellidos,
                    Email = usuario.Email,
                    FechaUltimoIngreso = usuario.FechaUltimoIngreso,
                    NombreFantasiaEmpresa = usuario.NombreFantasiaEmpresa,
                    Tipo = usuario.Tipo,
                    Bloqueado = usuario.Bloqueado,
                    AccesoAppMovil = usuario.AccesoAppMovil,
                };

                // The system-admin creation flag passes through only when an admin caller who
                // holds CreaAdminSistema creates another admin. For example, an admin caller
                // without that flag who sends CreaAdminSistema=true for a new admin still stores
                // false.
                if (usuarioAux.Tipo == TipoUsuario.USUARIO_ADM && usuarioAux.CreaAdminSistema && usuario.Tipo == TipoUsuario.USUARIO_ADM)
                {
                    nuevoUsuario.CreaAdminSistema = usuario.CreaAdminSistema;
                }
                else
                {
                    nuevoUsuario.CreaAdminSistema = false;
                }

                // Only external users keep an explicit permission set, normalized by
                // PermisosBrowserWindows. Every other type is stored with an empty Features array.
                if (usuario.Tipo == TipoUsuario.USUARIO_EXTERNO)
                {
                    nuevoUsuario.Permisos = PermisosBrowserWindows(usuario.Permisos);
                }
                else
                {
                    nuevoUsuario.Permisos = new Features[0];
                }

                List<string> emp = null;
                // Admin users are stored with installations rather than companies. emp stays null
                // when instalaciones is null or empty, so Insert receives null rather than an
                // empty list.
                if (nuevoUsuario.Tipo == TipoUsuario.USUARIO_ADM)
                {
                    if (instalaciones != null && instalaciones.Any()) emp = instalaciones.ToList();
                    nuevoUsuario.Insert(usuario.nuevaContra ?? CTH, emp);
                }
                else
                {
                    List<AlcanceVisionEtiqueta> etiquetasUsr = null;
                    List<AlcanceVisionEtiqueta> etiquetasEmp = null;
                    List<AlcanceVisionSucursal> sucursales = null;
                    // When no companies were sent, emp and all three scope lists stay null, and
                    // neither AlcanceEtiquetas nor AlcanceSucursales is deserialized.
                    if (empresas != null && empresas.Any())
                    {
                        emp = empresas.ToList();
                        //Cuando se cree usuario, se asigna rut de empresa
                        nuevoUsuario.RutEmpresa = emp[0];
                        // AlcanceEtiquetas holds every tag the form showed, each with its
                        // Seleccionada and Emitido flags, not only the chosen ones.
                        var etiquetas = javaScriptSerializer.Deserialize<List<EtiquetaUsuario>>(usuario.AlcanceEtiquetas);
                        if (etiquetas != null)
                        {

                            // Selected tags on issued documents (Emitido true) become user-level
                            // tag scope. A tag is kept only if its RutEmpresa is one of the
                            // requested companies. For example, a selected tag of company X is
                            // dropped when X is not in empresas.
                            etiquetasUsr = etiquetas.Where(EtiquetaUsuario => EtiquetaUsuario.Emitido && EtiquetaUsuario.Seleccionada && empresas.Contains(EtiquetaUsuario.RutEmpresa))
                                .Select(EtiquetaUsuario => new AlcanceVisionEtiqueta
                                {
                                    IdEtiqueta = EtiquetaUsuario.Id,
                                    Login = usuario.Login,
                                    RutEmpresa = EtiquetaUsuario.RutEmpresa
                                })
                                .ToList();
                            // Selected tags with Emitido false go to the second list. Both lists
                            // use the same company filter, so each selected tag lands in exactly
                            // one of them.
                            etiquetasEmp = etiquetas.Where(EtiquetaUsuario => !EtiquetaUsuario.Emitido && EtiquetaUsuario.Seleccionada && empresas.Contains(EtiquetaUsuario.RutEmpresa))
                                .Select(EtiquetaUsuario => new AlcanceVisionEtiqueta
                                {
                                    IdEtiqueta = EtiquetaUsuario.Id,
                                    Login = usuario.Login,
                                    RutEmpresa = EtiquetaUsuario.RutEmpresa
                                })
                                .ToList();
                        }
                        // Branch scope follows the same pattern: only selected branches of
                        // requested companies are kept, each tagged with the new user's login and
                        // the branch's RutEmpresa.
                        var sucursalesUsuario = javaScriptSerializer.Deserialize<List<SucursalUsuario>>(usuario.AlcanceSucursales);
                        if (sucursalesUsuario != null)
                        {
                            sucursales = sucursalesUsuario.Where(sucursal => sucursal.Seleccionada && empresas.Contains(sucursal.RutEmpresa))
                                .Select(sucursal => new AlcanceVisionSucursal
                                {
                                    IdSucursal = sucursal.Id,
                                    Login = usuario.Login,
                                    RutEmpresa = sucursal.RutEmpresa
                                })
                                .ToList();
                        }
                    }
                    // This Insert overload takes the company list before the branches. The Update
                    // call in PutUsuario takes them in the opposite order.
                    nuevoUsuario.Insert(usuario.nuevaContra ?? CTH, etiquetasUsr, etiquetasEmp, emp, sucursales);
                }

                var loginUsuario = nuevoUsuario.Login;
                // Each new user gets the AlertaOpcionDeErpPorNotificarACompras parameter set to
                // "false". FuncionesErpNotificadas later writes the same name and value.
                var parametro = new ParametroNvDeUsuario
                {
                    Login = loginUsuario,
                    Nombre = "AlertaOpcionDeErpPorNotificarACompras",
                    Valor = "false"
                };
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Generado parámetro: AlertaOpcionDeErpPorNotificarACompras para usuario id: {loginUsuario}.");
                // The parameter is inserted after the user row. If this insert throws, the user
                // already exists and the method still returns the exception message.
                parametro.Insert();
                return Respuestas.OK;
            }
            catch (Exception ex)
            {
                // The catch only reads request fields, so it can still log when the session user
                // or the deserialization caused the failure.
                string mensaje = $@"Error al agregar usuario {usuario.Login} para empresa {usuario.NombreFantasiaEmpresa}.";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Unlocks an account that was locked by failed logins. The stored lock is cleared and the
        /// in-memory failed-attempt counter is removed, so the next login attempt starts counting
        /// again from zero.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public void DesbloquearUsuario(string login)
        {
            var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Solicitado desbloquear usuario {login} por {usuarioAux.Login}.");
            // Clearing only the stored flag would leave the cached counter in place. Both steps
            // run, first the stored flag and then the cache entry.
            BelreVex.Cfe.Common.Entities.Usuario.DesbloquearUsuarioBloqueadoPorFallosDeLogin(login);
            GestionCFE.Utils.CacheIntentosFallidosLogin.RemoveValue(login);
        }

        /// <summary>
        /// Returns the user's own security policy, marked with origin ENTIDAD, when one is
        /// assigned. Otherwise it returns a new, otherwise empty policy object that carries only
        /// the origin of the effective policy, or SIN_CONFIGURAR when there is none.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public PoliticaSeguridadUsuario GetPoliticaSeguridad(string entidad)
        {
            var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Resquest de Política de seguridad de la entidad {entidad} por {usuarioAux.Login}.");
            BelreVex.Cfe.Common.Entities.Usuario usuario = BelreVex.Cfe.Common.Entities.Usuario.Get(entidad, false);
            // The managed company id is cast to int? so a missing session value is passed on as
            // null instead of failing the cast.
            Utils.Autorizador.autorizarEmpresa((int?)System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada]);

            if (usuario.IdPoliticaSeguridadUsuario.HasValue)
            {
                var politica = BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario.Get(usuario.IdPoliticaSeguridadUsuario.Value);
                // The origin is set on the fetched object before it is returned, so the client
                // always sees ENTIDAD for a directly assigned policy.
                politica.OrigenPoliticaSeguridadUsuario = OrigenPoliticaSeguridadUsuario.ENTIDAD;
                return politica;
            }

            BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario ps = usuario.ObtenerPoliticaSeguridadUsuarioEfectiva();

            // In this branch only OrigenPoliticaSeguridadUsuario is filled in. The effective
            // policy's rules are not returned here; ImportPoliticaSeguridad returns them.
            return new BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario
            {
                OrigenPoliticaSeguridadUsuario = ps != null ? ps.OrigenPoliticaSeguridadUsuario : OrigenPoliticaSeguridadUsuario.SIN_CONFIGURAR
            };
        }   

        /// <summary>
        /// Returns the user's effective policy with all its settings, falling back to the
        /// system-wide policy when ObtenerPoliticaSeguridadUsuarioEfectiva yields null.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario ImportPoliticaSeguridad(string entidad)
        {
            var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Resquest de Importar Política de seguridad de la entidad {entidad} por {usuarioAux.Login}.");
            BelreVex.Cfe.Common.Entities.Usuario usuario = BelreVex.Cfe.Common.Entities.Usuario.Get(entidad, false);
            Utils.Autorizador.autorizarEmpresa((int?)System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada]);
            BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario politicaSeg = usuario.ObtenerPoliticaSeguridadUsuarioEfectiva();

            return politicaSeg ?? BelreVex.Cfe.Common.Entities.ServiciosUcfe.ObtenerPoliticaSeguridadUsuarioSistema();
        }

        /// <summary>
        /// Resolves which policy applies to the user in three steps. First, the policy of the
        /// company managed in the session, if any. Next, for non-admin users, the policy of their
        /// own company. Last, the system policy.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public PoliticaSeguridadUsuario VerPoliticaSeguridad(string entidad)
        {
            var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Resquest de Política de seguridad de la entidad {entidad} por {usuarioAux.Login}.");
            BelreVex.Cfe.Common.Entities.Usuario usuario = BelreVex.Cfe.Common.Entities.Usuario.Get(entidad, false);
            Utils.Autorizador.autorizarEmpresa((int?)System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada]);

            // A managed company in session decides the result before the user's type is looked at.
            if (System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada] != null)
            {
                //USUARIO DE INSTALACIÓN
                var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get((int) System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada]);
                // A company policy is returned only when the company has one and it is Habilitado.
                // A disabled or missing policy falls through to the system policy. The policy is
                // fetched again for the return.
                if (empresa.IdPoliticaSeguridadUsuario.HasValue && BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario.Get(empresa.IdPoliticaSeguridadUsuario.Value).Habilitado)
                    return BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario.Get(empresa.IdPoliticaSeguridadUsuario.Value);
                return BelreVex.Cfe.Common.Entities.ServiciosUcfe.ObtenerPoliticaSeguridadUsuarioSistema();
            }

            // Non-admin users are resolved through the company named by their RutEmpresa, with the
            // same enabled check as above.
            if (usuario.Tipo != BelreVex.Cfe.Common.TipoUsuario.USUARIO_ADM)
            {
                BelreVex.Cfe.Common.Entities.Empresa empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(usuario.RutEmpresa);
                if (empresa.IdPoliticaSeguridadUsuario.HasValue && BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario.Get(empresa.IdPoliticaSeguridadUsuario.Value).Habilitado)
                    return BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario.Get(empresa.IdPoliticaSeguridadUsuario.Value);

                return BelreVex.Cfe.Common.Entities.ServiciosUcfe.ObtenerPoliticaSeguridadUsuarioSistema();
            }

            //Usuario de tipo USUARIO_ADM, pertenecientes a la instalación de ABM Usuarios
            return BelreVex.Cfe.Common.Entities.ServiciosUcfe.ObtenerPoliticaSeguridadUsuarioSistema();
        }

        /// <summary>
        /// Stores a new security policy on the user named by politica.Entidad. It returns the
        /// string "false" on success and the exception message on failure.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string SavePoliticaSeguridad(PoliticaSeguridadUsuarioVM politica)
        {
            var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            // usuario is declared outside the try so the catch can log its login. The
            // null-conditional handles a failure that happened before Get returned.
            BelreVex.Cfe.Common.Entities.Usuario usuario = null;
            try
            {
                usuario = BelreVex.Cfe.Common.Entities.Usuario.Get(politica.Entidad, false);
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Solicitado actualizar parámetro AlertaOpcionDeErpPorNotificarACompras usuario {usuario.Login} por {usuarioAux.Login}.");
                Utils.Autorizador.autorizarEmpresa((int?)System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada]);
                // The policy is written only after the company authorization above has passed
                // without throwing.
                usuario.ActualizarPoliticaSeguridadUsuario(politica.Politica);
                return "false";
            }
            catch (Exception ex)
            {
                var mensaje = $@"Error al actualizar parámetro AlertaOpcionDeErpPorNotificarACompras usuario {usuario?.Login} de empresa {usuario?.NombreFantasiaEmpresa} por {usuarioAux.Login}.";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Updates an existing user from the request. It follows PostUsuario's structure and
        /// returns Respuestas.OK or the exception message. The stored user is loaded and its fields
        /// overwritten, so fields the request does not set keep their stored values.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]

        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        public string PutUsuario(UsuarioVM usuarioDatosNuevos)
        {
            try
            {
                var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Solicitado actualizar usuario {usuarioDatosNuevos.Login} para empresa {usuarioDatosNuevos.NombreFantasiaEmpresa} por {usuarioAux.Login}.");
                // The password is URL-decoded as in PostUsuario. A null or CTH value below means
                // the password stays unchanged.
                usuarioDatosNuevos.nuevaContra = System.Web.HttpUtility.UrlDecode(usuarioDatosNuevos.nuevaContra);
                string[] instalaciones = null;
                if (!string.IsNullOrWhiteSpace(usuarioDatosNuevos.Instances))
                {
                    var javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    instalaciones = javaScriptSerializer.Deserialize<string[]>(usuarioDatosNuevos.Instances);
                }
                string[] empresas = null;
                if (!string.IsNullOrWhiteSpace(usuarioDatosNuevos.Empresas))
                {
                    var javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    empresas = javaScriptSerializer.Deserialize<string[]>(usuarioDatosNuevos.Empresas);
                }

                var javaScriptSerializer2 = new System.Web.Script.Serialization.JavaScriptSerializer();
                // The authorization rule is the same as in PostUsuario. Only the lists checked
                // here are passed to autorizarInstancias or autorizarEmpresas, and entries the
                // caller may not manage are added back afterwards.
                if (usuarioAux.Tipo == TipoUsuario.USUARIO_ADM && usuarioDatosNuevos.Tipo == TipoUsuario.USUARIO_ADM)
                {
                    Autorizador.autorizarInstancias(instalaciones);
                    if (instalaciones != null)
                    {
                        // InstalacionesNoPermitidas lists installations the form showed but the
                        // caller may not edit. For example, instalaciones ["A"], not-permitted
                        // ["X","Y"] and stored access to ["X"] give ["A","X"], so the caller keeps
                        // X but cannot add Y.
                        if (!string.IsNullOrWhiteSpace(usuarioDatosNuevos.InstalacionesNoPermitidas))
                        {
                            var instalacionesNoPermitidas = javaScriptSerializer2.Deserialize<string[]>(usuarioDatosNuevos.InstalacionesNoPermitidas);
                            // Only installations the stored user already holds are kept.
                            if (instalacionesNoPermitidas != null && instalacionesNoPermitidas.Any())
                                instalaciones = instalaciones.Concat(instalacionesNoPermitidas.Intersect(usuarioDatosNuevos.InstalacionesUcfeQuePuedeAcceder().Select(i => i.Id))).ToArray();
                        }
                    }
                }
                else
                {
                    Autorizador.autorizarEmpresas(empresas);
                    if (empresas != null)
                    {
                        // EmpresasOtrasInstalaciones is merged the same way. For example, empresas
                        // ["R1"] and other-installation ["R2","R3"], with the stored user holding
                        // only R2, become ["R1","R2"].
                        if (!string.IsNullOrWhiteSpace(usuarioDatosNuevos.EmpresasOtrasInstalaciones))
                        {
                            var empresasNoPermitidas = javaScriptSerializer2.Deserialize<string[]>(usuarioDatosNuevos.EmpresasOtrasInstalaciones);
                            // Only companies the stored user already holds (as GetUsuario lists them) are kept.
                            if (empresasNoPermitidas != null && empresasNoPermitidas.Any())
                                empresas = empresas.Concat(empresasNoPermitidas.Intersect(usuarioDatosNuevos.EmpresasQuePuedeAcceder(true).Select(e => e.RutEmpresa))).ToArray();
                        }
                    }
                }

                // The stored user is loaded by the request's login. That login is also written
                // back below, so this action cannot rename a user.
                BelreVex.Cfe.Common.Entities.Usuario usuario = BelreVex.Cfe.Common.Entities.Usuario.Get(usuarioDatosNuevos.Login, true);
                // The stored user's own company, not only the ones the request names, must be the admin's.
                Autorizador.autorizarEmpresas(usuario.RutEmpresa);

                // A real new password (not null and not CTH) is set administratively, and
                // RequiereCambioClave is forced to true. Without one, the admin's
                // RequiereCambioClave choice from the request is stored.
                if (usuarioDatosNuevos.nuevaContra != null && usuarioDatosNuevos.nuevaContra != CTH)
                {
                    // Verifico si el usuario resetea la contraseña entonces le marco que requiere cambio de clave obligatorio
                    BelreVex.Cfe.Common.Entities.Usuario.AdministrativeChangePassword(usuarioDatosNuevos.Login, usuarioDatosNuevos.nuevaContra);
                    usuario.RequiereCambioClave = true;
                }
                else
                {
                    //Actualizo la opción que tiene ADM para forzarlo a cambiar clave en el próximo login
                    usuario.RequiereCambioClave = usuarioDatosNuevos.RequiereCambioClave;
                }
                // The unlock date is stamped only on the transition from blocked to unblocked.
                // This check must run before Bloqueado is overwritten further down, or the stored
                // state would be lost.
                if (!usuarioDatosNuevos.Bloqueado && usuario.Bloqueado)
                {
                    //Estaba bloqueado y lo voy a desbloquear
                    usuario.FechaUltimoDesbloqueo = DateTime.Now;
                }
                usuario.Login = usuarioDatosNuevos.Login;
                usuario.Nombres = usuarioDatosNuevos.Nombres;
                usuario.Apellidos = usuarioDatosNuevos.Apellidos;
                usuario.Email = usuarioDatosNuevos.Email;
                usuario.FechaUltimoIngreso = usuarioDatosNuevos.FechaUltimoIngreso;
                usuario.NombreFantasiaEmpresa = usuarioDatosNuevos.NombreFantasiaEmpresa;
                usuario.Tipo = usuarioDatosNuevos.Tipo;

                // The permissions rule is the same as in PostUsuario: external users get
                // normalized permissions, every other type gets an empty array.
                if (usuarioDatosNuevos.Tipo == TipoUsuario.USUARIO_EXTERNO)
                {
                    usuario.Permisos = PermisosBrowserWindows(usuarioDatosNuevos.Permisos);
                }
                else
                {
                    usuario.Permisos = new Features[0];
                }

                usuario.Bloqueado = usuarioDatosNuevos.Bloqueado;
                usuario.CuentaValidada = usuarioDatosNuevos.CuentaValidada;
                usuario.PuedeLoguearseConMail = usuarioDatosNuevos.PuedeLoguearseConMail;
                usuario.RecibirBoletines = usuarioDatosNuevos.RecibirBoletines;
                usuario.AccesoAppMovil = usuarioDatosNuevos.AccesoAppMovil;

                // The system-admin creation flag is applied with the same rule as in PostUsuario.
                if (usuarioAux.Tipo == TipoUsuario.USUARIO_ADM && usuarioAux.CreaAdminSistema && usuarioDatosNuevos.Tipo == TipoUsuario.USUARIO_ADM)
                {
                    usuario.CreaAdminSistema = usuarioDatosNuevos.CreaAdminSistema;
                }
                else
                {
                    usuario.CreaAdminSistema = false;
                }

                // When callers edit themselves, the session's company-by-installation list is
                // trimmed to the companies still in empresas. A null empresas keeps every entry,
                // and a missing session list becomes an empty one.
                if (usuarioAux.Login == usuarioDatosNuevos.Login)
                {
                    var empresasInstUcfe = (List<EmpresaPorInstalacionUcfe>)System.Web.HttpContext.Current.Session[Constants.SessionUserUcfes];
                    var usuarioLuegoDeEdicionUbicacionUcfe = new List<EmpresaPorInstalacionUcfe>();
                    if (empresasInstUcfe != null)
                    {
                        foreach (var u in empresasInstUcfe)
                        {
                            if (empresas == null || empresas.Contains(u.RutEmpresa))
                            {
                                usuarioLuegoDeEdicionUbicacionUcfe.Add(u);
                            }
                        }
                    }
                    System.Web.HttpContext.Current.Session[Constants.SessionUserUcfes] = usuarioLuegoDeEdicionUbicacionUcfe;
                }

                List<string> emp = null;
                // Admin users lose their company: RutEmpresa is cleared and only the installation
                // list, possibly null, is saved.
                if (usuario.Tipo == TipoUsuario.USUARIO_ADM)
                {
                    if (instalaciones != null) emp = instalaciones.ToList();
                    usuario.RutEmpresa = null;
                    usuario.Update(emp);
                }
                else
                {
                    List<AlcanceVisionEtiqueta> etiquetasUsr = null;
                    List<AlcanceVisionEtiqueta> etiquetasEmp = null;
                    List<AlcanceVisionSucursal> sucursales = null;
                    if (empresas != null && empresas.Any())
                    {
                        emp = empresas.ToList();
                        //Si le quité un alcance a la empresa a la que pertenece el usuario, debe cambiar a una del alcance
                        if (!emp.Contains(usuario.RutEmpresa))
                        {
                            // The first requested company becomes the new home company. For
                            // example, a stored RutEmpresa of R9 with empresas ["R1","R2"] becomes
                            // R1.
                            usuario.RutEmpresa = emp[0];
                        }
                        // Tag and branch scopes are rebuilt with the same filters as in
                        // PostUsuario, using the login from the request.
                        var etiquetas = javaScriptSerializer2.Deserialize<List<EtiquetaUsuario>>(usuarioDatosNuevos.AlcanceEtiquetas);
                        if (etiquetas != null)
                        {

                            etiquetasUsr = etiquetas.Where(EtiquetaUsuario => EtiquetaUsuario.Emitido && EtiquetaUsuario.Seleccionada && empresas.Contains(EtiquetaUsuario.RutEmpresa))
                                .Select(EtiquetaUsuario => new AlcanceVisionEtiqueta
                                {
                                    IdEtiqueta = EtiquetaUsuario.Id,
                                    Login = usuarioDatosNuevos.Login,
                                    RutEmpresa = EtiquetaUsuario.RutEmpresa
                                })
                                .ToList();
                            etiquetasEmp = etiquetas.Where(EtiquetaUsuario => !EtiquetaUsuario.Emitido && EtiquetaUsuario.Seleccionada && empresas.Contains(EtiquetaUsuario.RutEmpresa))
                                .Select(EtiquetaUsuario => new AlcanceVisionEtiqueta
                                {
                                    IdEtiqueta = EtiquetaUsuario.Id,
                                    Login = usuarioDatosNuevos.Login,
                                    RutEmpresa = EtiquetaUsuario.RutEmpresa
                                })
                                .ToList();
                        }
                        var sucursalesUsuario = javaScriptSerializer2.Deserialize<List<SucursalUsuario>>(usuarioDatosNuevos.AlcanceSucursales);
                        if (sucursalesUsuario != null)
                        {
                            sucursales = sucursalesUsuario.Where(sucursal => sucursal.Seleccionada && empresas.Contains(sucursal.RutEmpresa))
                                .Select(sucursal => new AlcanceVisionSucursal
                                {
                                    IdSucursal = sucursal.Id,
                                    Login = usuarioDatosNuevos.Login,
                                    RutEmpresa = sucursal.RutEmpresa
                                })
                                .ToList();
                        }
                    }
                    // Update receives branches before the company list, the reverse of the Insert
                    // order in PostUsuario. When empresas is empty, all four arguments are null.
                    usuario.Update(etiquetasUsr, etiquetasEmp, sucursales, emp);
                }

                return Respuestas.OK;
            }
            catch (Exception ex)
            {
                string mensaje = $@"Error al agregar usuario {usuarioDatosNuevos.Login} para empresa {usuarioDatosNuevos.NombreFantasiaEmpresa}.";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Normalizes an external user's window permissions. First it adds features that come with
        /// a granted parent. Then it removes three dependents whose parent is absent. Last, it
        /// strips seven features that are never stored for this user type. The input array is
        /// copied into a list and not changed.
        /// </summary>
        private Features[] PermisosBrowserWindows(Features[] permisos)
        {
            List<Features> list = permisos.ToList();

            #region Permisos que se agregan junto con el permiso del que dependen
            // WIN_EMISION_CONFIGURAR brings three dependents: DESCUENTO_RECARGO here,
            // CFE_INGRESADO and CFE_PENDIENTE below. WIN_EMISION_CONFIGURAR_VARIABLES_TABLERO
            // brings EN_PROGRESO and VT_VARIABLES_TABLERO.
            if (list.Contains(Features.WIN_EMISION_CONFIGURAR) && !list.Contains(Features.WIN_EDICION_VT_CFE_DESCUENTO_RECARGO))
            {
                list.Add(Features.WIN_EDICION_VT_CFE_DESCUENTO_RECARGO);
            }

            if (list.Contains(Features.WIN_EMISION_CONFIGURAR_VARIABLES_TABLERO) && !list.Contains(Features.WIN_EDICION_VT_EN_PROGRESO))
            {
                list.Add(Features.WIN_EDICION_VT_EN_PROGRESO);
            }

            if (list.Contains(Features.WIN_EMISION_CONFIGURAR) && !list.Contains(Features.WIN_EDICION_VT_CFE_INGRESADO))
            {
                list.Add(Features.WIN_EDICION_VT_CFE_INGRESADO);
            }

            // WIN_EDICION and WIN_EDICION_VT_CAMBIAR_ESTADO_DGI_CFE each add the other, so after
            // these two checks either both are present or neither is.
            if (list.Contains(Features.WIN_EDICION_VT_CAMBIAR_ESTADO_DGI_CFE) && !list.Contains(Features.WIN_EDICION))
            {
                list.Add(Features.WIN_EDICION);
            }

            if (list.Contains(Features.WIN_EDICION) && !list.Contains(Features.WIN_EDICION_VT_CAMBIAR_ESTADO_DGI_CFE))
            {
                list.Add(Features.WIN_EDICION_VT_CAMBIAR_ESTADO_DGI_CFE);
            }

            if (list.Contains(Features.WIN_EMISION_CONFIGURAR) && !list.Contains(Features.WIN_EDICION_VT_CFE_PENDIENTE))
            {
                list.Add(Features.WIN_EDICION_VT_CFE_PENDIENTE);
            }

            if (list.Contains(Features.WIN_EMISION_CONFIGURAR_VARIABLES_TABLERO) && !list.Contains(Features.WIN_EDICION_VT_VARIABLES_TABLERO))
            {
                list.Add(Features.WIN_EDICION_VT_VARIABLES_TABLERO);
            }
            #endregion

            #region Permisos que se quitan si falta el permiso del que dependen
            // This removal pass covers DESCUENTO_RECARGO, EN_PROGRESO and CFE_INGRESADO.
            // CFE_PENDIENTE and VT_VARIABLES_TABLERO stay even when their parent is missing.
            // Because the additions ran first, a dependent is removed only when its parent was
            // absent from the input.
            if (!list.Contains(Features.WIN_EMISION_CONFIGURAR) && list.Contains(Features.WIN_EDICION_VT_CFE_DESCUENTO_RECARGO))
            {
                list.Remove(Features.WIN_EDICION_VT_CFE_DESCUENTO_RECARGO);
            }

            if (!list.Contains(Features.WIN_EMISION_CONFIGURAR_VARIABLES_TABLERO) && list.Contains(Features.WIN_EDICION_VT_EN_PROGRESO))
            {
                list.Remove(Features.WIN_EDICION_VT_EN_PROGRESO);
            }

            if (!list.Contains(Features.WIN_EMISION_CONFIGURAR) && list.Contains(Features.WIN_EDICION_VT_CFE_INGRESADO))
            {
                list.Remove(Features.WIN_EDICION_VT_CFE_INGRESADO);
            }
            #endregion

            // These seven features are dropped unconditionally, every occurrence, after all the
            // rules above, so no external user keeps them whatever the request sent.
            list.RemoveAll(a => a == Features.WIN_ESQUEMA_INTERCAMBIO_CONFIG
                || a == Features.WIN_ANULAR
                || a == Features.WIN_BUSQUEDA_RANGOS_ANULAR
                || a == Features.WIN_INFORME_ERRORES
                || a == Features.WIN_CONFIGURACION_SERVIDOR
                || a == Features.WIN_CERTIFICADOS
                || a == Features.WIN_RESPALDO);

            return list.ToArray();
        }

        /// <summary>
        /// Returns true only when the login is non-empty, is not CTH, and no stored user has it. An
        /// empty or null login reports the name as unavailable.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO_CONSULTA)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public bool TestUsuarioDisponible(string login)
        {
            if (!string.IsNullOrEmpty(login))
            {
                if (login.Equals(CTH))
                {
                    return false;
                }
                else if (BelreVex.Cfe.Common.Entities.Usuario.Get(login, false) == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else return false;
        }

        [AuthorizeApi(feature = Features.FICHAS_ABM_USUARIOS_LISTADO)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public List<DropDownListItemString> getUsuariosForDropDownList()
        {
            // Builds dropdown items for every user of the company managed in this session. The
            // session id is cast directly to int, so this action needs a managed company in the
            // session.
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Listado de usuarios para dropdown por {usuario.Login}.");

            var idEmpresaGestionada = (int)System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada];
            var empresaGestionada = Empresa.Get(idEmpresaGestionada);
            var rutEmpresaGestionada = empresaGestionada.Rut;
            List<BelreVex.Cfe.Common.Entities.Usuario> usuarios = BelreVex.Cfe.Common.Entities.Usuario.GetAllUsers(rutEmpresaGestionada);

            List<DropDownListItemString> listaUsuarios = new List<DropDownListItemString>();

            foreach (var u in usuarios)
            {
                // The item value is the login and the text is given name plus surname joined by
                // one space.
                DropDownListItemString aux = new DropDownListItemString(u.Login, u.Nombres + " " + u.Apellidos, null);
                listaUsuarios.Add(aux);
            }

            return listaUsuarios;
        }

        //GET api/ApiUsuario/GetUsuario
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ABM_USUARIO_CONSULTA)]
        public UsuarioVM GetUsuario(string login)
        {
            // Returns an empty UsuarioVM for an empty login or CTH. Otherwise it loads the user,
            // authorizes the managed company, and fills the JSON field that PutUsuario reads back:
            // Instances for admin users and Empresas for all others.
            var usuarioAux = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, $@"Obtención de los datos de usuario {login} por {usuarioAux.Login}.");

            if (!string.IsNullOrEmpty(login))
            {
                if (login.Equals(CTH))
                {
                    return new UsuarioVM();
                }
                else
                { 
                    BelreVex.Cfe.Common.Entities.Usuario usuario = BelreVex.Cfe.Common.Entities.Usuario.Get(login, true);
                    Utils.Autorizador.autorizarEmpresa((int?)System.Web.HttpContext.Current.Session[Constants.IDEmpresaGestionada]);

                    var usuarioResponse = new UsuarioVM(usuario);

                    var javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    if (usuarioResponse.Tipo == BelreVex.Cfe.Common.TipoUsuario.USUARIO_ADM)
                    {
                        var instalacionesUcfeUsuario = usuarioResponse.InstalacionesUcfeQuePuedeAcceder();
                        // The accessible installations are serialized into Instances. The matching
                        // list in PutUsuario's merge comes from the same
                        // InstalacionesUcfeQuePuedeAcceder call.
                        usuarioResponse.Instances = javaScriptSerializer.Serialize((dynamic)instalacionesUcfeUsuario);
                    }
                    else
                    {
                        var empresas = usuarioResponse.EmpresasQuePuedeAcceder(true);
                        // The companies are serialized from EmpresasQuePuedeAcceder(true), the
                        // same call PutUsuario intersects EmpresasOtrasInstalaciones against.
                        usuarioResponse.Empresas = javaScriptSerializer.Serialize((dynamic)empresas);
                    }

                    return usuarioResponse;

                }
            }
            else
            {
                return new UsuarioVM();
            }
        }

        /// <summary>
        /// Lists tags for the requested companies, each marked against the user's stored scope and
        /// the form's previous selection. RUTs with no company in this installation are returned
        /// separately in ListEmpresasNoInstancia.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        public EtiquetasWrapper GetEtiquetasUsuario(AlcanceParameters parameters)
        {
            var js = new System.Web.Script.Serialization.JavaScriptSerializer();
            // parameters.Empresas is a JSON array of company RUTs, processed in order.
            var empresas = js.Deserialize<string[]>(parameters.Empresas);

            EtiquetasWrapper etiquetasWrapper = new EtiquetasWrapper()
            {
                ListEtiqueta = new List<EtiquetaUsuario>(),
                ListEmpresasNoInstancia = new List<string>()
            };

            List<AlcanceVisionUsuario> alcanceVisionUsr = null;
            // For a new user, Login is null, so there is no stored scope and every tag is built
            // with no stored selection.
            if (parameters.Login != null)
            {
                var usrACambiarAlcance = BelreVex.Cfe.Common.Entities.Usuario.Get(parameters.Login, false);
                alcanceVisionUsr = usrACambiarAlcance?.ObtenerAlcancesVision();
            }

            // AlcancePrevio is the tag list the form already held. It is passed to every
            // EtiquetaUsuario so that selections still in the form carry over.
            var alcancePrevio = parameters.AlcancePrevio == null ? null : js.Deserialize<List<EtiquetaUsuario>>(parameters.AlcancePrevio);

            foreach (string rutEmpresa in empresas)
            {
                var empresaEnInstAct = BelreVex.Cfe.Common.Entities.Empresa.Get(rutEmpresa);
                //Saco tag de empresas de otras instalaciones
                if (empresaEnInstAct != null)
                {
                    var etiquetasEmitidosEmpresa = BelreVex.Cfe.Common.Entities.EtiquetaCfeEmitido.GetParaEmpresa(empresaEnInstAct.Id);
                    var etiquetasRecibidosEmpresa = BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido.GetParaEmpresa(empresaEnInstAct.Id);
                    // alcanceEmpresa is null when the user has no scope for this company. Issued
                    // tags then receive null, while received tags receive an empty list.
                    var alcanceEmpresa = alcanceVisionUsr?.Find(alcanceDeEmp => alcanceDeEmp.RutEmpresa == empresaEnInstAct.Rut);
                    if (etiquetasEmitidosEmpresa != null)
                        etiquetasWrapper.ListEtiqueta.AddRange(
                            etiquetasEmitidosEmpresa
                                .Select(tem => new EtiquetaUsuario(tem,
                                alcanceEmpresa?.AlcanceVisionEtiquetaCfeEmitidos(), rutEmpresa, empresaEnInstAct.NombreFantasia, alcancePrevio))
                            );
                    if (etiquetasRecibidosEmpresa != null)
                        etiquetasWrapper.ListEtiqueta.AddRange(
                         etiquetasRecibidosEmpresa
                             .Select(ter => new EtiquetaUsuario(ter,
                             alcanceEmpresa != null ? alcanceEmpresa.AlcanceVisionEtiquetaCfeRecibidos() : new List<int>(), rutEmpresa, empresaEnInstAct.NombreFantasia, alcancePrevio))
                         );
                }
                else
                {
                    etiquetasWrapper.ListEmpresasNoInstancia.Add(rutEmpresa);
                }
            }
            // OrderBy on !Emitido puts issued tags (false sorts first) before received ones, then
            // groups each by RutEmpresa.
            etiquetasWrapper.ListEtiqueta = etiquetasWrapper.ListEtiqueta.OrderBy(EtiquetaUsuario => !EtiquetaUsuario.Emitido)
                            .ThenBy(EtiquetaUsuario => EtiquetaUsuario.RutEmpresa)
                            .ToList();

            return etiquetasWrapper;
        }

        /// <summary>
        /// Lists branches for the requested companies in the same way as GetEtiquetasUsuario,
        /// marking each against stored and previous selection. The result is sorted by RutEmpresa
        /// only.
        /// </summary>
        [AuthorizeApi(feature = Features.ABM_USUARIO)]
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        public SucursalesWrapper GetSucursalesUsuario(AlcanceParameters parameters)
        {
            var js = new System.Web.Script.Serialization.JavaScriptSerializer();
            var empresas = js.Deserialize<string[]>(parameters.Empresas);

            SucursalesWrapper sucursalesWrapper = new SucursalesWrapper()
            {
                ListSucursal = new List<SucursalUsuario>(),
                ListEmpresasNoInstancia = new List<string>()
            };
            List<AlcanceVisionUsuario> alcanceVisionUsr = null;
            if (parameters.Login != null)
            {
                var usrACambiarAlcance = BelreVex.Cfe.Common.Entities.Usuario.Get(parameters.Login, false);
                alcanceVisionUsr = usrACambiarAlcance?.ObtenerAlcancesVision();
            }

            // AlcancePrevio here deserializes as SucursalUsuario items, not tags.
            var alcancePrevio = parameters.AlcancePrevio == null ? null : js.Deserialize<List<SucursalUsuario>>(parameters.AlcancePrevio);

            foreach (string rutEmpresa in empresas)
            {
                var empresaEnInstAct = BelreVex.Cfe.Common.Entities.Empresa.Get(rutEmpresa);
                //Saco tag de empresas de otras instalaciones
                if (empresaEnInstAct != null)
                {
                    var sucsEmpresa = BelreVex.Cfe.Common.Entities.Sucursal.GetByEmpresa(empresaEnInstAct.Id, null);
                    // With no stored scope for the company, each SucursalUsuario receives null as
                    // its stored branch list.
                    var alcanceEmp = alcanceVisionUsr?.Find(alcanceDeEmp => alcanceDeEmp.RutEmpresa == empresaEnInstAct.Rut);
                    if (sucsEmpresa != null)
                        sucursalesWrapper.ListSucursal.AddRange(
                            sucsEmpresa
                            .Select(s => new SucursalUsuario(s,
                            alcanceEmp != null ? alcanceEmp.AlcanceVisionSucursal() : null, rutEmpresa, empresaEnInstAct.NombreFantasia, alcancePrevio))
                        );
                }
                else
                {
                    sucursalesWrapper.ListEmpresasNoInstancia.Add(rutEmpresa);
                }
            }
            sucursalesWrapper.ListSucursal = sucursalesWrapper.ListSucursal.OrderBy(sucursalUsuario => sucursalUsuario.RutEmpresa).ToList();

            return sucursalesWrapper;
        }

        /// <summary>
        /// Sets the caller's AlertaOpcionDeErpPorNotificarACompras to "false", inserting or
        /// updating as needed. Its plain Authorize attribute lets any signed-in user call it, not
        /// only those with a feature.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Authorize]
        public void FuncionesErpNotificadas()
        {
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            var parametro = new ParametroNvDeUsuario();
            parametro.Login = usuario.Login;
            parametro.Nombre = "AlertaOpcionDeErpPorNotificarACompras";
            parametro.Valor = "false";

            // The lookup decides between Insert and Update, because the parameter may not exist
            // yet for users created before PostUsuario added it.
            if (BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(usuario.Login, "AlertaOpcionDeErpPorNotificarACompras") == null)
            {
                parametro.Insert();
            }
            else
            {
                parametro.Update();
            }

        }

        //Cambio la vista de la gestión
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        public bool CambiarVistaDeLaGestion()
        {
            // Toggles the caller's VesteVersion2 parameter, stores it, and mirrors the new bool in
            // the session under the same key. It returns true whenever it completes.
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session[Constants.SessionUser];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, "Solicitar cambio de vista de Gestión para usuario: " + usuario.Login + ".");

            var parametro = new ParametroNvDeUsuario();
            parametro.Login = usuario.Login;
            parametro.Nombre = "VesteVersion2";

            var viejo = BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(usuario.Login, parametro.Nombre);
            // A missing parameter or any value other than "true" (case-insensitive) gives true.
            // For example, stored "True" gives false, written as "False"; a missing parameter
            // gives "True".
            var nuevoValor = viejo == null || !string.Equals(viejo.Valor, "true", StringComparison.OrdinalIgnoreCase);

            parametro.Valor = nuevoValor.ToString();

            // The parameter is looked up again to choose Insert or Update, which matches the null
            // check on viejo.
            if (BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(usuario.Login, "VesteVersion2") == null)
            {
                parametro.Insert();
            }
            else
            {
                parametro.Update();
            }
            // The session value is a bool, while the stored value is its text form.
            System.Web.HttpContext.Current.Session["VesteVersion2"] = nuevoValor;

            return true;
        }
    }
}
