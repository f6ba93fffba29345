using System;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// Administra las sesiones de los usuarios del UCFE.
    /// </summary>
    class SessionCache
    {
        #region Métodos estáticos

        /// <summary>
        /// Obtiene la instancia para administrar las sesiones en el UCFE.
        /// </summary>
        /// <returns> Instancia para administrar las sesiones en el UCFE. </returns>
        public static SessionCache GetInstance()
        {
            //
            // Chequea el objeto singleton.
            //
            if (_Singleton == null)
            {
                // The volatile field plus the second check inside the lock ensure only one
                // instance is ever built.
                lock (typeof(SessionCache))
                {
                    //
                    // Chequea el objeto singleton (Doble verificación).
                    //
                    if (_Singleton == null)
                        _Singleton = new SessionCache();
                }
            }

            return _Singleton;
        }
        #endregion

        #region Variables Privadas
        //
        // Objeto singleton.
        //
        private static volatile SessionCache _Singleton;

        // Servicios a nivel de datos.
        private volatile IDalServices _DalServices;
        // Configuración del UCFE.
        private volatile UcfeSettings _Settings;

        // Sincronización en la inicialización.
        private readonly Object _Sincronizacion = new Object();

        // Sesiones.
        private readonly MemoryCache _Sesiones = new MemoryCache("Sesiones", null);

        // Logger.
        private ILogger _Logger;
        #endregion

        #region Propiedades

        /// <summary>
        /// Nombre del Logger.
        /// </summary>
        public string LoggerName { get; set; }

        /// <summary>
        /// Logger.
        /// </summary>
        public ILogger Logger
        {
            get
            {
                // The logger is created on first use, so LoggerName has an effect only if it is
                // set before then.
                if (_Logger == null)
                    _Logger = LogManager.GetLogger(LoggerName == null ? "BelreVex.Cfe.Core.UserSessionManager" : LoggerName);

                return _Logger;
            }
        }
        #endregion

        #region Constructores

        /// <summary>
        /// Constructor para singleton.
        /// </summary>
        private SessionCache()
        {
            // Configuración
            var settings = UcfeSettings.Deserialize(UcfeInfo.GetSettingsPath());
            // The settings are read once. If deserializing throws, GetInstance throws too and
            // _Singleton stays null, so the next call tries again.
            _Settings = settings;
        }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Obtiene los servicios a nivel de datos.
        /// </summary>
        /// <returns> Servicios a nivel de datos. </returns>
        private IDalServices GetDalServices()
        {
            if (_DalServices == null)
            {
                lock (_Sincronizacion)
                {
                    //
                    // Chequea el objeto singleton (Doble verificación).
                    //
                    if (_DalServices == null)
                        _DalServices = DalFactoryProvider.GetInstance().GetSecurityDalServices(); 
                }
            }

            return _DalServices;
        }

        /// <summary>
        /// Verifica si la sesión está o no por expirar.
        /// </summary>
        /// <param name="llaveSesion"> Llave de sesión a verificar. </param>
        /// <param name="session"> Sesión a chequear. </param>
        private void VerificarSesionSiPorExpirar(string llaveSesion, CachedSession session)
        {
            var now = DateTime.Now;

            // Chequea si hay que actualizar la sesión en la base de datos cada cierto tiempo.
            if ((now - session.UltimoRefresh).TotalMinutes > 10)
            {
                // The time is stamped before the database attempt, so a failing database is tried
                // again only after another ten minutes, not on every call.
                session.UltimoRefresh = now;

                Logger.Info($"El login en el UCFE {llaveSesion} del usuario {session.Usuario.Login} se está por expirar." );

                // Errors are swallowed, so the cached session keeps working even when the database
                // expiry can't be updated.
                try
                {
                    using (var transaction = GetDalServices().GetTransactionDescriptor(IsolationLevel.ReadCommitted))
                    {
                        GetDalServices().ActualizarExpiracionRegistroSesion(transaction, llaveSesion, now.Add(TimeSpan.FromDays(10)), _Settings.IdentificadorInstalacion);
                        transaction.Transaction.Commit();
                    }
                }
                catch
                {
                    // No hacer nada.
                }
            }

        }

        /// <summary>
        /// Crea una sesión.
        /// </summary>
        /// <param name="llaveSesion"> Llave de sesión. </param>
        /// <param name="usuario"> Usuario para crear la sesión. </param>
        /// <param name="windowSliding"> Ventana deslizable. </param>
        /// <param name="ultimaLlamada"> Última llamada. </param>
        private void CrearSesion(string llaveSesion, Usuario usuario, TimeSpan windowSliding, DateTime ultimaLlamada)
        {
            var session = new CachedSession
            {
                Usuario = usuario,
                UltimoRefresh = ultimaLlamada
            };

            Logger.Info($"Creando la sesión en el UCFE {llaveSesion} para el usuario {session.Usuario.Login} con una vida media de {windowSliding}.");

            // Set replaces any entry under the same key and starts a new ten-day sliding window.
            // Each Get pushes expiry back, and SesionRemovida runs on every removal, whatever the
            // reason.
            _Sesiones.Set(new CacheItem(llaveSesion, session), new CacheItemPolicy
            {
                SlidingExpiration = windowSliding,
                RemovedCallback = SesionRemovida
            });

            // With ultimaLlamada equal to now, the difference is zero and nothing is written.
            // TouchSession passes the older refresh time, so a session last refreshed more than
            // ten minutes ago gets its database expiry updated right away.
            VerificarSesionSiPorExpirar(llaveSesion, session);
        }

        /// <summary>
        /// Registra una sesión.
        /// </summary>
        /// <param name="llaveSesion"> Llave de sesión. </param>
        /// <param name="usuario"> Usuario para registrar la sesión. </param>
        /// <param name="transaccion"> Descriptor de transacción.</param>
        public void RegisterSession(string llaveSesion, Usuario usuario, ITransactionDescriptor transaccion)
        {
            TimeSpan windowSliding = TimeSpan.FromDays(10);
            var ultimaLlamada = DateTime.Now;
            // The same instant feeds FechaAlta and Expiracion. Example: registered at 10:00 on day
            // 1, it expires at 10:00 on day 11.
            CrearSesion(llaveSesion, usuario, windowSliding, ultimaLlamada);

            // Runs in the caller's transaction and isn't committed here.
            GetDalServices().RegistrarSesion(transaccion, new RegistroSesion
            {
                LlaveSesion = llaveSesion,
                Login = usuario.Login,
                IdInstalacionUcfe = _Settings.IdentificadorInstalacion,
                FechaAlta = ultimaLlamada,
                Expiracion = ultimaLlamada.Add(windowSliding)
            });
        }

        /// <summary>
        /// Descarta el registro de la sesión en la base de datos.
        /// </summary>
        /// <param name="llaveSesion"> Llave de sesión. </param>
        private void EliminarRegistroSesion(string llaveSesion)
        {
            try
            {
                using (var transaction = GetDalServices().GetTransactionDescriptor(IsolationLevel.ReadCommitted))
                {
                    GetDalServices().DescartarRegistroSesion(transaction, llaveSesion, DateTime.Now, _Settings.IdentificadorInstalacion);
                    transaction.Transaction.Commit();
                }
            }
            catch
            {
                // No hacer nada.
            }
        }

        /// <summary>
        /// Sesión removida.
        /// </summary>
        /// <param name="arguments"> Argumentoss </param>
        private void SesionRemovida(CacheEntryRemovedArguments arguments)
        {
            var session = arguments.CacheItem.Value as CachedSession;
            if (session != null)
            {
                Logger.Info($"La sesión removida {arguments.CacheItem.Key} para el usuario ({session.Usuario.Login}), fue removida por {arguments.RemovedReason} desde {session.UltimoRefresh}.");
                if (arguments.RemovedReason != CacheEntryRemovedReason.Removed)
                    EliminarRegistroSesion(arguments.CacheItem.Key);
            }
        }

        /// <summary>
        /// Descarta una sesión.
        /// </summary>
        /// <param name="llaveSesion"> Llave de sesión. </param>
        public void RemoveSession(string llaveSesion)
        {
            Logger.Info($"El usuario ha cerrado la sesión: {llaveSesion}.");
            // Remove returns null when the key isn't cached, so an unknown key is only logged and
            // its database record is left alone.
            var session = _Sesiones.Remove(llaveSesion) as CachedSession;
            if (session == null)
                Logger.Error($"La sesión {llaveSesion} no está en la caché");
            else
                EliminarRegistroSesion(llaveSesion);
        }

        /// <summary>
        /// Refresca la sesión que el realiza un login en el UCFE.
        /// </summary>
        /// <param name="llaveSesion"> LLave de sesión. </param>
        /// <param name="usuario"> Usuario. </param>
        public void TouchSession(string llaveSesion, Usuario usuario)
        {
            var session = _Sesiones.Get(llaveSesion) as CachedSession;

            DateTime ultimaLlamada = DateTime.Now;
            if (session != null)
            {
                // A key already held by a different login is treated as a program error rather
                // than switching the session's user.
                if (session.Usuario.Login != usuario.Login)
                    throw new BugException();
                // Keeps the earlier refresh time so that re-creating the entry doesn't restart the
                // ten-minute database schedule.
                ultimaLlamada = session.UltimoRefresh;
            }

            CrearSesion(llaveSesion, usuario, TimeSpan.FromDays(10), ultimaLlamada);
        }

        /// <summary>
        /// Obtiene el usuario para una sesión en el UCFE.
        /// </summary>
        /// <param name="llaveSesion"> Llave de sesión. </param>
        /// <returns> Usuario. </returns>
        public Usuario GetSessionUser(string llaveSesion)
        {
            var session = _Sesiones.Get(llaveSesion) as CachedSession;
            Usuario usuario = null;

            if (session != null)
                usuario = session.Usuario;

            // Reached when nothing is cached under the key, or when the cached entry has no user.
            // In both cases the session is rebuilt from the database.
            if (usuario == null)
            {
                IDalServices dalServices = GetDalServices();
                using (var transaccion = dalServices.GetTransactionDescriptor(false))
                {
                    // Reconstrucción de la sesión a partir de la base de datos.
                    var registro = dalServices.ObtenerRegistroSesion(transaccion, llaveSesion);

                    if (registro != null)
                    {
                        // A discarded record is refused even when its expiry is still in the
                        // future.
                        if (registro.Descartada.HasValue)
                        {
                            // La sesión ha sido descartada.
                            Logger.Warn($"La sesión en el UCFE {llaveSesion} para el usuario {registro.Login} ha sido descartada.");
                            return null;
                        }

                        // A record whose expiry has passed is refused. An expiry equal to now is
                        // still accepted.
                        if (registro.Expiracion < DateTime.Now)
                        {
                            // La sesión ha expirado.
                            Logger.Warn($"La sesión en el UCFE {llaveSesion} para el usuario {registro.Login} está en el registro de sesiones pero la misma ha expirado {registro.Expiracion}.");
                            return null;
                        }

                        var usr = dalServices.GetUsuario(transaccion, registro.Login);
                        // Permissions are loaded only when the user was found. If GetUserFeatures
                        // returns null, Permisos stays null.
                        if (usr?.Usuario != null)
                        {
                            usr.Usuario.Permisos = dalServices.GetUserFeatures(transaccion, usr.Usuario)?.ToArray();
                        }

                        if (usr == null)
                        {
                            // Este caso NO DEBERÍA ocurrir.
                            Logger.Error($"La sesión en el UCFE {llaveSesion} para el usuario {registro.Login} está en el registro de sesiones pero el usuario no está en la DB.");
                            return null;
                        }

                        usuario = usr.Usuario;

                        // A rebuilt session gets a fresh ten-day window, both in the cache and in
                        // the database record. UltimoRefresh is now, so CrearSesion writes nothing
                        // further.
                        var now = DateTime.Now;
                        TimeSpan windowSliding = TimeSpan.FromDays(10);
                        // LA SESIÓN ESTÁ LA DB: RECONSTRUIR.
                        CrearSesion(llaveSesion, usuario, windowSliding, now);
                        // A failed expiry update doesn't block the rebuild, and the user is still
                        // returned.
                        try
                        {
                            GetDalServices().ActualizarExpiracionRegistroSesion(transaccion, llaveSesion, now.Add(windowSliding), _Settings.IdentificadorInstalacion);
                        }
                        catch
                        {
                            // No hacer nada.
                        }
                    }
                }
            }
            else
            {
                // The Get above already slid the cache window. This only keeps the database record
                // in step with it.
                VerificarSesionSiPorExpirar(llaveSesion, session);
            }
            return usuario;
        }

        #endregion

        #region Clases Privadas

        /// <summary>
        /// Sesión.
        /// </summary>
        private class CachedSession
        {
            /// <summary>
            /// Usuario.
            /// </summary>
            public Usuario Usuario { get; set; }

            /// <summary>
            /// Fecha y hora de última llamada al servicio GetSessionUser.
            /// </summary>
            public DateTime UltimoRefresh { get; set; }
        }

        #endregion
    }
}
