using System;
using System.Runtime.Caching;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Password recovery per login, kept a day in MemoryCache.Default: the attempts or the code
    /// sent (CacheRecuperarContrasenia), and the RUT a code was last sent for
    /// (CacheReenvioCodigoRecuperarContraseña); null when none.
    /// </summary>
    public static class CacheRecuperarContrasenia
    {
        const string Prefijo = "GestionCFE_RecuperarContrasenia_";

        public static string GetValue(string login)
        {
            return MemoryCache.Default.Get(Prefijo + login) as string;
        }

        public static void AddValue(string login, string valor)
        {
            MemoryCache.Default.Set(Prefijo + login, valor, DateTimeOffset.Now.AddDays(1));
        }
    }

    public static class CacheReenvioCodigoRecuperarContraseña
    {
        const string Prefijo = "GestionCFE_ReenvioCodigoRecuperarContrasenia_";

        public static string GetValue(string login)
        {
            return MemoryCache.Default.Get(Prefijo + login) as string;
        }

        public static void AddValue(string login, string rut)
        {
            MemoryCache.Default.Set(Prefijo + login, rut, DateTimeOffset.Now.AddDays(1));
        }
    }
}
