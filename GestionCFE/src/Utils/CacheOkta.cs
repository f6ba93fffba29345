/*
 * Caches the Okta client parameters for 24 hours in the process-wide default MemoryCache, and
 * issues random OAuth state values that stay retrievable for five minutes. A failed parameter
 * lookup is also cached, as an empty-string marker, so the service is not queried again until that
 * marker expires.
 */
using System;
using System.Runtime.Caching;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    public static class CacheOkta
    {
        /// <summary>
        /// MemoryCache.Default is shared by the whole process, so every caller sees the same
        /// entries and keys need distinct prefixes.
        /// </summary>
        private static ObjectCache memoryCache = MemoryCache.Default;

        public static Tuple<string, string, string> GetParametrosOkta()
        {
            string key = "Tordavio_GestionCFE_ParametrosOkta";

            // Verificar si el valor está en el caché
            var cachedValue = memoryCache.Get(key);
            if (cachedValue == null)
            {
                // Si no está en el caché, obtenerlo y guardarlo
                Tuple<string, string, string> parametrosOkta = ServiciosUcfe.ObtenerClientIdSecretURLOktaOauth();
                if (parametrosOkta != null)
                {
                    memoryCache.Set(key, parametrosOkta, new CacheItemPolicy { AbsoluteExpiration = DateTimeOffset.Now.AddHours(24) });
                    return (Tuple<string, string, string>)memoryCache.Get(key);
                }
                else
                {
                    // Guardar un valor vacío como marcador para evitar llamadas repetidas si no se encuentran parámetros
                    memoryCache.Set(key, "", new CacheItemPolicy { AbsoluteExpiration = DateTimeOffset.Now.AddHours(24) });
                    return null;
                }
            }
            else
            {
                // Si el valor es el marcador para "no se encontraron parámetros", devolver null
                if (cachedValue is string && (string)cachedValue == "")
                {
                    return null;
                }
                return (Tuple<string, string, string>)cachedValue;
            }
        }

        public static string GenerateAndCacheState()
        {
            string estado = GenerarEstado();
            // The state is keyed by its own value, so GetState finds it only within five minutes
            // and only by the exact string.
            memoryCache.Set(GetStateKey(estado), estado, new CacheItemPolicy { AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(5) });
            return estado;
        }

        public static string GetState(string state)
        {
            // The "as" cast yields null for missing or expired entries rather than throwing.
            return memoryCache.Get(GetStateKey(state)) as string;
        }

        private static string GenerarEstado()
        {
            // 32 random bytes encode to a 44-character Base64 string ending in one '=' pad,
            // because 32 mod 3 is 2.
            byte[] bytes = new byte[32];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes);
        }

        private static string GetStateKey(string state)
        {
            // The prefix keeps state entries apart from the parameters key in the shared cache.
            return "OktaState_" + state;
        }
    }
}
