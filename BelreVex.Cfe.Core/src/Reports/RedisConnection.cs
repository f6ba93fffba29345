/*
 * Wraps a lazily opened Redis connection for the cache layer, storing values as JSON strings in
 * plain keys or hash fields. The constructor requires loaded settings and fixes whether Redis is
 * enabled, and GetDatabase returns null when it is not. On each GetDatabase call the installation
 * registers itself in the shared "instancias.ucfe" hash if it has no entry yet, and the first
 * entry read is kept as InstanceInfo.
 */
using Newtonsoft.Json;
using StackExchange.Redis;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Core.Cache;

namespace Reports
{
    class RedisConnection
    {
        private static volatile RedisConnection _instance;
        private volatile ConnectionMultiplexer _multiplexer;
        private readonly bool _redisEnabled;
        private InfoInstanciaUcfe _instanceInfo;
        private const string InstancesKey = "instancias.ucfe";
        private readonly object _syncRoot = new object();

        private RedisConnection()
        {
            // Settings are loaded here if needed; if they are still null afterwards, construction
            // throws.
            if (UcfeInfo.Settings == null)
                UcfeInfo.LoadSettings();
            if (UcfeInfo.Settings == null)
                throw new Trx.Exceptions.BugException();
            _redisEnabled = UcfeInfo.Settings.HabilitarIntegracionRedis;
        }

        public bool RedisEnabled
        {
            get { return _redisEnabled; }
        }

        public InfoInstanciaUcfe InstanceInfo
        {
            get { return _instanceInfo; }
        }

        public static RedisConnection GetInstance()
        {
            if (_instance == null)
            {
                lock (typeof(RedisConnection))
                {
                    if (_instance == null)
                        _instance = new RedisConnection();
                }
            }

            return _instance;
        }

        public T GetValue<T>(IDatabase db, string key)
        where T : class
        {
            RedisValue value = db.StringGet(key);
            // T is constrained to class, so default(T) is null on a missing key.
            if (!value.HasValue)
                return default(T);
            return JsonConvert.DeserializeObject<T>(value);
        }

        public T GetHashValue<T>(IDatabase db, string key, string field)
        where T : class
        {
            RedisValue value = db.HashGet(key, field);
            if (!value.HasValue)
                return default(T);
            return JsonConvert.DeserializeObject<T>(value);
        }

        public void SetHashValue<T>(IDatabase db, string key, string field, T item)
        where T : class
        {
            // The HashSet result is not used; an existing field is overwritten.
            bool added = db.HashSet(key, field, JsonConvert.SerializeObject(item));
        }

        public IDatabase GetDatabase()
        {
            // Callers on the Redis path must not run with Redis disabled, or they receive null.
            if (!_redisEnabled)
                return null;


            if (_multiplexer == null)
            {
                // Only the first caller connects; later calls reuse the same multiplexer.
                lock (_syncRoot)
                {
                    if (_multiplexer == null)
                    {
                        // The true argument ignores unknown options in the connection string; a
                        // non-empty ClaveRedis replaces any password it contains.
                        var options = ConfigurationOptions.Parse(UcfeInfo.Settings.CadenaConexionRedis, true);
                        if (!string.IsNullOrEmpty(UcfeInfo.Settings.ClaveRedis))
                            options.Password = UcfeInfo.Settings.ClaveRedis;
                        _multiplexer = ConnectionMultiplexer.Connect(options);
                    }
                }
            }

            var db = _multiplexer.GetDatabase();

            // This registry lookup runs on every call, not only when connecting, so each call
            // costs an extra round trip.
            var info = GetHashValue<InfoInstanciaUcfe>(db, "instancias.ucfe", UcfeInfo.Settings.IdentificadorInstalacion);
            if (info == null)
            {
                info = new InfoInstanciaUcfe { Nombre = UcfeInfo.Settings.ServiceInstanceName };
                SetHashValue(db, "instancias.ucfe", UcfeInfo.Settings.IdentificadorInstalacion, info);
            }

            // InstanceInfo keeps the first value seen and is not refreshed on later calls.
            if (_instanceInfo == null)
                _instanceInfo = info;


            return db;
        }
    }
}
