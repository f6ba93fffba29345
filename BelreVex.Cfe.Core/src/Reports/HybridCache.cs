/*
 * Caches three kinds of data: request security parameters, lists of counter period dates keyed by
 * a caller string, and company status records keyed by Rut. The constructor picks one backend for
 * the process's lifetime, Redis hashes or in-process MemoryCache instances, and each Get/Set pair
 * tests the memory cache field for null to pick the matching path. Expiry works differently on the
 * two paths: memory entries get an absolute expiration when set, while Redis entries have none and
 * are checked against their stored timestamps when read. Redis connection failures are swallowed,
 * so getters return null and setters return false.
 */
using System;
using System.Collections.Generic;
using StackExchange.Redis;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Cache;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Cache;

using Newtonsoft.Json;

using System.Runtime.Caching;

namespace Reports
{
    class HybridCache
    {
        /// <summary>
        /// Created on first use by GetInstance; volatile so the double-checked read outside the
        /// lock never sees a partly built object.
        /// </summary>
        private static volatile HybridCache _instance;
        private readonly RedisConnection _redis;
        private readonly MemoryCache _companyStatusCache;
        private readonly string _companyStatusHashKey;
        private readonly MemoryCache _countersPeriodsCache;
        private readonly string _countersPeriodsHashKey;
        private readonly MemoryCache _securityConfigsCache;
        private readonly string _securityConfigsHashKey;
        private readonly string _securityConfigsField = "dynamic_security_configs_key";

        private HybridCache()
        {
            _redis = RedisConnection.GetInstance();
            // Only one side is set up: with Redis the hash keys are built and the memory caches
            // stay null, otherwise the reverse, so this branch alone decides where every later
            // call stores data.
            if (_redis.RedisEnabled)
            {
                // Example: with IdentificadorInstalacion "abc" the key becomes
                // "instancias.ucfe.ucfe.cache.abc.estadoSituacionEmpresa".
                _companyStatusHashKey = string.Format("{0}.ucfe.cache.{1}.estadoSituacionEmpresa", "instancias.ucfe", UcfeInfo.Settings.IdentificadorInstalacion);
                _countersPeriodsHashKey = string.Format("{0}.ucfe.cache.{1}.pasiveCountersPeriods", "instancias.ucfe", UcfeInfo.Settings.IdentificadorInstalacion);
                _securityConfigsHashKey = string.Format("{0}.ucfe.cache.{1}.dynamicSecurityConfigs", "instancias.ucfe", UcfeInfo.Settings.IdentificadorInstalacion);
            }
            else
            {
                _companyStatusCache = new MemoryCache("EstadoSituacionEmpresa");
                _countersPeriodsCache = new MemoryCache("PasiveCountersPeriodsCache");
                _securityConfigsCache = new MemoryCache("DynamicSecurityConfigs");
            }
        }

        public static HybridCache GetInstance()
        {
            if (_instance == null)
            {
                // The second null check inside the lock stops two threads that both saw null from
                // building two instances.
                lock (typeof(HybridCache))
                {
                    if (_instance == null)
                        _instance = new HybridCache();
                }
            }

            return _instance;
        }

        public Dictionary<string, RequestParameters> GetRequestParameters()
        {
            Dictionary<string, RequestParameters> result = null;
            try
            {
                if (_securityConfigsCache == null)
                {
                    var db = _redis.GetDatabase();
                    // A missing field yields null, so a miss and an empty store look the same to
                    // callers.
                    result = _redis.GetHashValue<Dictionary<string, RequestParameters>>(db, _securityConfigsHashKey, _securityConfigsField);
                }
                else
                {
                    result = _securityConfigsCache.Get(_securityConfigsField) as Dictionary<string, RequestParameters>;
                }
            }
            catch (RedisConnectionException)
            {
            }

            return result;
        }

        public bool SetRequestParameters(Dictionary<string, RequestParameters> parameters, int seconds)
        {
            try
            {
                // On the Redis path seconds is ignored and GetRequestParameters checks no age, so
                // the entry stays until overwritten.
                if (_securityConfigsCache != null)
                {
                    _securityConfigsCache.Set(new CacheItem(_securityConfigsField, parameters),
                                           new CacheItemPolicy { AbsoluteExpiration = new DateTimeOffset(DateTime.Now.AddSeconds(seconds)) });
                }
                else
                {
                    _redis.SetHashValue<Dictionary<string, RequestParameters>>(_redis.GetDatabase(), _securityConfigsHashKey, _securityConfigsField, parameters);
                }
            }
            catch (RedisConnectionException)
            {
                return false;
            }

            return true;
        }

        public List<DateTime> GetDateList(string key, int seconds)
        {
            List<DateTime> result = null;
            try
            {
                if (_countersPeriodsCache == null)
                {
                    var db = _redis.GetDatabase();
                    result = _redis.GetHashValue<List<DateTime>>(db, _countersPeriodsHashKey, key);
                    // Age is judged by the last date in the list. Example: seconds 60, last date
                    // 10:00:00, now 10:01:30; 10:01:00 is earlier than now, so the list counts as
                    // expired.
                    if (result != null && result[result.Count - 1].AddSeconds(seconds) < DateTime.Now)
                    {
                        result = null;
                        // The stale field is removed so later reads miss directly; the delete
                        // result is not used.
                        var deleted = db.HashDelete(_countersPeriodsHashKey, key);
                    }
                }
                else
                {
                    result = _countersPeriodsCache.Get(key) as List<DateTime>;
                }
            }
            catch (RedisConnectionException)
            {
            }

            return result;
        }

        public bool SetDateList(List<DateTime> dates, string key, int seconds)
        {
            try
            {
                if (_countersPeriodsCache != null)
                {
                    _countersPeriodsCache.Set(new CacheItem(key, dates),
                                           new CacheItemPolicy { AbsoluteExpiration = new DateTimeOffset(DateTime.Now.AddSeconds(seconds)) });
                }
                else
                {
                    // No expiry is stored here; GetDateList applies the seconds it is given when
                    // it reads the list back.
                    _redis.SetHashValue<List<DateTime>>(_redis.GetDatabase(), _countersPeriodsHashKey, key, dates);
                }
            }
            catch (RedisConnectionException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true even when the key was absent; false only on a Redis connection failure.
        /// </summary>
        public bool RemoveDateList(string key)
        {
            try
            {
                if (_countersPeriodsCache != null)
                {
                    object removed = _countersPeriodsCache.Remove(key);
                }
                else
                {
                    IDatabase db = _redis.GetDatabase();
                    bool deleted = db.HashDelete(_countersPeriodsHashKey, key);
                }
            }
            catch (RedisConnectionException)
            {
                return false;
            }

            return true;
        }

        public EstadoSituacionEmpresa GetCompanyStatus(string rut)
        {
            EstadoSituacionEmpresa result = null;
            try
            {
                if (_companyStatusCache == null)
                {
                    var db = _redis.GetDatabase();
                    result = _redis.GetHashValue<EstadoSituacionEmpresa>(db, _companyStatusHashKey, rut);
                    var parametros = ParametrosManager.GetInstance();
                    if (result != null)
                    {
                        bool expired;
                        // Example: with MinutosCacheEstadoSituacionEmpresa 30, FechaCreacion 09:00
                        // and now 09:31, 31 minutes is more than 30, so the record is dropped and
                        // deleted.
                        expired = (DateTime.Now - result.FechaCreacion).TotalMinutes > parametros.MinutosCacheEstadoSituacionEmpresa();

                        if (expired)
                        {
                            result = null;
                            var deleted = db.HashDelete(_companyStatusHashKey, rut);
                        }
                    }
                }
                else
                {
                    result = _companyStatusCache.Get(rut) as EstadoSituacionEmpresa;
                    // Callers get the result of Clone, not the instance held in the cache.
                    result = result?.Clone() as EstadoSituacionEmpresa;
                }
            }
            catch (RedisConnectionException)
            {
            }

            return result;
        }

        public bool SetCompanyStatus(EstadoSituacionEmpresa status)
        {
            try
            {
                // The field name is status.Rut, matching the rut argument GetCompanyStatus reads
                // by; expiry is left to its FechaCreacion check.
                if (_companyStatusCache == null)
                    _redis.SetHashValue(_redis.GetDatabase(), _companyStatusHashKey, status.Rut, status);
                else
                {
                    var parametros = ParametrosManager.GetInstance();
                    // The memory entry's lifetime uses the same minutes setting that the Redis
                    // path checks on read.
                    _companyStatusCache.Set(new CacheItem(status.Rut, status),
                                           new CacheItemPolicy { AbsoluteExpiration = new DateTimeOffset(DateTime.Now.AddMinutes(parametros.MinutosCacheEstadoSituacionEmpresa())) });
                }
            }
            catch (RedisConnectionException)
            {
                return false;
            }

            return true;
        }

    }
}
