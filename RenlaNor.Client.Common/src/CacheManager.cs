/*
 * Gives the process one shared object holding a lazily created, named MemoryCache and a nullable
 * flag. GetInstance creates that object on first call, and the cache getter and the flag setter
 * both lock on its instance lock.
 */
using System.Runtime.Caching;

namespace RenlaNor.Client.Common
{
    public class CacheManager
    {
        private readonly object _lockObj = new object();
        private static volatile CacheManager _instance;
        private MemoryCache _endpoints;
        private bool? _esInstanciaDeTest;
        public MemoryCache PrintingEndpoints
        {
            get
            {
                if (_endpoints == null)
                {
                    lock (_lockObj)
                    {
                        // The second null check stops two threads that both passed the outer check
                        // from each creating a cache.
                        if (_endpoints == null) _endpoints = new MemoryCache("PrintingEndpointsCacheManager");
                    }
                }
                return _endpoints;
            }
        }

        public bool? EsInstanciaDeTest
        {
            get
            {
                return _esInstanciaDeTest;
            }
            set
            {
                lock (_lockObj)
                {
                    _esInstanciaDeTest = value;
                }
            }
        }

        private CacheManager()
        {
        }

        public static CacheManager GetInstance()
        {
            if (_instance == null)
            {
                // Locks on the type because no instance, and so no instance lock, exists yet.
                lock (typeof(CacheManager))
                {
                    if (_instance == null) _instance = new CacheManager();
                }
            }
            return _instance;
        }
    }
}
