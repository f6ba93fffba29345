/*
 * Keeps per-request counts and a per-session list of received CFNE documents in the current
 * HttpContext. Counts sit in a dictionary in HttpContext.Items and are discarded when the request
 * ends. The list is stored in Session and persists across requests.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Web;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Models
{
    public static class CfneCache
    {
        private const string KeyCacheValue = "B08E5DF5-4D10-45C7-B4F1-C95EB2FE69C8";
        private const string KeyCacheCfne = "KeyCacheCfne";

        static HttpContext context => HttpContext.Current;
        /// <summary>
        /// Returns the dictionary already in Items, or stores a new one and returns it, so every
        /// call within one request shares a single instance.
        /// </summary>
        static Dictionary<string, int> cache => context.Items[KeyCacheValue] as Dictionary<string, int> ?? (context.Items[KeyCacheValue] = new Dictionary<string, int>())
            as Dictionary<string, int>;


        /// <summary>
        /// Returns false with count set to zero when the key has not been saved during this
        /// request.
        /// </summary>
        public static bool TryGetCount(string key, out int count)
        {
            count = 0;
            if (!cache.ContainsKey(key)) return false;
            count = cache[key];
            return true;
        }

        public static void SaveCount(string key, int count)
        {
            cache[key] = count;
        }

        public static void SaveCfne(List<CfneRecibido> facturas)
        {
            context.Session[KeyCacheCfne] = facturas;
        }

        public static List<CfneRecibido> Cfnes
        {
            get
            {
                // The empty list returned here is not stored, so additions to it are lost unless
                // passed to SaveCfne.
                if (context.Session[KeyCacheCfne] == null) {
                    return new List<CfneRecibido>();

                }
                return (List<CfneRecibido>)context.Session[KeyCacheCfne];
            }
        }
    }
}
