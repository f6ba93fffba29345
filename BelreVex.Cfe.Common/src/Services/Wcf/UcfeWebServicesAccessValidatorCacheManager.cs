namespace BelreVex.Cfe.Common.Services.Wcf
{
    using System.Runtime.Caching;
    using Trx.Logging;

    /// <summary>
    /// Implementa el patrón Singleton para el manejador de caché.
    /// </summary>
    public class UcfeWebServicesAccessValidatorCacheManager
    {
        /// <summary>
        /// Instancia única para implementar el singleton.
        /// </summary>
        private volatile static UcfeWebServicesAccessValidatorCacheManager instance;

        /// <summary>
        /// Caché para las credenciales.
        /// </summary>
        private MemoryCache credenciales;

        /// <summary>
        /// Objeto de instancia única utilizado para sincronizar el acceso al caché de las credenciales.
        /// </summary>
        private readonly object cacheLock = new object();

        /// <summary>
        /// Constructor por defecto.
        /// </summary>
        private UcfeWebServicesAccessValidatorCacheManager()
        {
        }

        /// <summary>
        /// Encapsula el caché de las credenciales.
        /// </summary>
        public MemoryCache Credenciales
        {
            // The cache is created lazily on first access. The second null check under cacheLock
            // stops two threads from each creating a cache.
            get
            {
                if (credenciales == null)
                {
                    lock (cacheLock)
                    {
                        if (credenciales == null)
                        {
                            // This is a named MemoryCache of its own, separate from
                            // MemoryCache.Default, so its entries and expirations do not mix with
                            // other caches.
                            credenciales = new MemoryCache("Credenciales");
                        }
                    }
                }
                return credenciales;
            }
        }

        #region MÉTODOS

        /// <summary>
        /// Obtiene la instancia única del manejador de caché.
        /// </summary>
        public static UcfeWebServicesAccessValidatorCacheManager GetInstance()
        {
            // The volatile field lets the unlocked first check see a fully constructed instance.
            // The lock ensures only one instance is ever created.
            if (instance == null)
            {
                lock (typeof(UcfeWebServicesAccessValidatorCacheManager))
                {
                    if (instance == null)
                        instance = new UcfeWebServicesAccessValidatorCacheManager();
                }
            }
            return instance;
        }

        #endregion

        #region MANEJADORES DE EVENTOS

        /// <summary>
        /// Captura el evento cuando una entrada es removida del caché.
        /// </summary>
        /// <param name="arguments">Información del evento asociado como el objeto que contiene el elemento removido, la razón para 
        /// removerlo, el tiempo de expiración absoluta y el tiempo de expiración deslizante.</param>
        internal static void OnCacheEntryRemoved(CacheEntryRemovedArguments arguments)
        {
            // The same message is logged whatever arguments.RemovedReason is, so the log does not
            // tell expiry apart from other removals.
            var logger = LogManager.GetLogger();
            logger.Info($"Entrada expirada {arguments.CacheItem.Key}");
        }

        #endregion
    }
}
