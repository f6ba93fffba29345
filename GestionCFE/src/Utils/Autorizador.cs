using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Checks of what the session's user may see and do.
    /// </summary>
    public static class Autorizador
    {
        /// <summary>True when this portal is the maker's own instance (appSettings EsInstanciaDeCylarix).</summary>
        public static bool EsInstanciaDeCylarix()
        {
            return string.Equals(ConfigurationManager.AppSettings["EsInstanciaDeCylarix"], "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when this portal is the maker's cloud service (appSettings EsServicioEnLaNubeCylarix).</summary>
        public static bool EsServicioEnLaNubeCylarix()
        {
            return string.Equals(ConfigurationManager.AppSettings["EsServicioEnLaNubeCylarix"], "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when the session's user holds the feature.</summary>
        public static bool autorizarFeatureUsuario(Features feature)
        {
            var session = HttpContext.Current?.Session;
            return session != null && AuthorizeUser.TienePermiso(new HttpSessionStateWrapper(session), feature, null);
        }

        /// <summary>
        /// Throws UnauthorizedAccessException unless the session's user is a system administrator
        /// or every RUT given is its own company or one the login let it choose.
        /// </summary>
        public static void autorizarEmpresas(params string[] ruts)
        {
            var session = HttpContext.Current?.Session;
            var usuario = session?[Constants.SessionUsuario] as Usuario;
            if (usuario == null) throw new UnauthorizedAccessException("No hay usuario en la sesión.");
            if (usuario.Tipo == TipoUsuario.AdministradorDelSistema) return;
            var permitidas = new HashSet<string> { usuario.RutEmpresa };
            if (session[Constants.ViewBagEmpresasQuePuedeAcceder] is IEnumerable<EmpresaPorInstalacionUcfe> empresas)
                permitidas.UnionWith(empresas.Select(e => e.RutEmpresa));
            foreach (var rut in ruts)
                if (!permitidas.Contains(rut)) throw new UnauthorizedAccessException("No está autorizado a acceder a la empresa " + rut + ".");
        }

        /// <summary>
        /// Throws UnauthorizedAccessException unless the session's user is a system administrator
        /// or every installation id given is one the login let it choose; none given checks none.
        /// </summary>
        public static void autorizarInstancias(string[] instalaciones)
        {
            var session = HttpContext.Current?.Session;
            var usuario = session?[Constants.SessionUsuario] as Usuario;
            if (usuario == null) throw new UnauthorizedAccessException("No hay usuario en la sesión.");
            if (usuario.Tipo == TipoUsuario.AdministradorDelSistema || instalaciones == null) return;
            var permitidas = new HashSet<string>();
            if (session[Constants.InstalacionSesion] is InstalacionUcfe actual) permitidas.Add(actual.Id);
            if (session[Constants.ViewBagInstalacionesQuePuedeAcceder] is IEnumerable<InstalacionUcfe> lista)
                permitidas.UnionWith(lista.Select(i => i.Id));
            foreach (var id in instalaciones)
                if (!permitidas.Contains(id)) throw new UnauthorizedAccessException("No está autorizado a acceder a la instalación " + id + ".");
        }

        /// <summary>autorizarEmpresas for the company of this id; no id names no company to check.</summary>
        public static void autorizarEmpresa(int? idEmpresa)
        {
            if (idEmpresa == null) return;
            var usuario = HttpContext.Current?.Session?[Constants.SessionUsuario] as Usuario;
            if (usuario != null && usuario.Tipo == TipoUsuario.AdministradorDelSistema) return;
            autorizarEmpresas(Empresa.Get(idEmpresa.Value).Rut);
        }

        /// <summary>autorizarEmpresa for a company id held as long.</summary>
        public static void autorizarEmpresa(long? idEmpresa)
        {
            autorizarEmpresa((int?)idEmpresa);
        }

        /// <summary>True when the session's user is of the role (TipoUsuario) with this code.</summary>
        public static bool autorizarRol(int rol)
        {
            var usuario = HttpContext.Current?.Session?[Constants.SessionUsuario] as Usuario;
            return usuario != null && (int)usuario.Tipo == rol;
        }

        /// <summary>The server's testing-installation flag, as the home page cached it (CacheParametrosSistema).</summary>
        public static bool EsInstalacionDeTesting()
        {
            return CacheParametrosSistema.GetCacheEsInstalacionDeTesting();
        }

        /// <summary>The server's homologation-installation flag, as the home page cached it (CacheParametrosSistema).</summary>
        public static bool EsInstalacionDeHomologacion()
        {
            return CacheParametrosSistema.GetCacheEsInstalacionDeHomologacion();
        }
    }
}
