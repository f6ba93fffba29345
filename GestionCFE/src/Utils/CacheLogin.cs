using System;
using System.Runtime.Caching;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Failed login attempts per login, kept a day in MemoryCache.Default; past the security
    /// policy's limit the login asks for a captcha.
    /// </summary>
    public static class CacheIntentosFallidosLogin
    {
        const string Prefijo = "GestionCFE_IntentosFallidosLogin_";

        public static int GetValue(string login)
        {
            return MemoryCache.Default.Get(Prefijo + login) as int? ?? 0;
        }

        public static void AddValue(string login, int intentos)
        {
            MemoryCache.Default.Set(Prefijo + login, intentos, DateTimeOffset.Now.AddDays(1));
        }

        public static void RemoveValue(string login)
        {
            MemoryCache.Default.Remove(Prefijo + login);
        }
    }

    /// <summary>
    /// Logins that passed the first step of a login (captcha already solved) and go on to a
    /// second step (two-factor code, installation choice); null when none.
    /// </summary>
    public static class CacheCaptchaPrimerLogin
    {
        const string Prefijo = "GestionCFE_CaptchaPrimerLogin_";

        public static string GetValue(string login)
        {
            return MemoryCache.Default.Get(Prefijo + login) as string;
        }

        public static void AddValue(string login)
        {
            MemoryCache.Default.Set(Prefijo + login, login, DateTimeOffset.Now.AddMinutes(30));
        }

        public static void RemoveValue(string login)
        {
            MemoryCache.Default.Remove(Prefijo + login);
        }
    }
}
