/*
 * Keeps a connect token and per-plan feature lists in the process-wide MemoryCache.Default. Each
 * entry expires an absolute number of seconds after its setter runs, however often it is read.
 * Getters return null when the key is absent or has expired, so callers must fetch fresh data and
 * call the matching setter themselves.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Web;
using Sumpays;
using Newtonsoft.Json;


namespace GestionCFE.Utils
{
    public static class CacheSumpays {
        private static ObjectCache _ch = MemoryCache.Default;

        public static string GetConnectTokenValue() {
            CacheItem item = _ch.GetCacheItem("ConnectTokenSumpays", null);
            if (item == null)  {
                return null;
            }

            return item.Value.ToString();
        }

        public static void SetConnectTokenValue(string token, int expiresInSeconds) {
            _ch.Set("ConnectTokenSumpays", token, DateTimeOffset.Now.AddSeconds(expiresInSeconds), null);
        }

        public static List<FeatureSumpays> GetFeaturesValue(int planId) {
            CacheItem item = _ch.GetCacheItem("SumpaysFeature_" + planId.ToString(), null);
            if (item == null) {
                return null;
            }

            return JsonConvert.DeserializeObject<List<FeatureSumpays>>(item.Value.ToString());
        }

        public static void SetFeatureValue(int planId, List<FeatureSumpays> list, int expiresInSeconds) {
            // Lists are stored as JSON strings under keys such as "SumpaysFeature_7" for planId 7,
            // so each get returns a newly deserialized list and never the instance that was set.
            _ch.Set("SumpaysFeature_" + planId.ToString(), JsonConvert.SerializeObject(list), DateTimeOffset.Now.AddSeconds(expiresInSeconds), null);
        }
    }
}
