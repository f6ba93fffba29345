// Stand-ins for the Okta sign-in of the portal (user lookup by mail, the Okta-side user session and
// the user info endpoint): a sign-in service is not rebuilt here. No user is found and no
// Okta session is opened.
using System;
using System.Collections.Generic;
using System.Data;

namespace GestionCFE.BLL
{
    public class ReglasUsuario
    {
        /// <summary>Users (rows with IdUsuario, NombreUsuario, Clave, Rut) whose mail is correo; none here.</summary>
        public List<DataRow> ObtenerPs(bool soloActivos, string correo)
        {
            return new List<DataRow> { null };
        }
    }
}

namespace Cylarix.Entities
{
    public class DatosPersona
    {
        public long Rut { get; private set; }

        public DatosPersona(long rut)
        {
            Rut = rut;
        }
    }
}

namespace Cylarix.Lib.Security
{
    public class ResultadoAutenticacion
    {
        public int CodigoRetorno { get; set; }
    }

    public static class UcfeUsuario
    {
        public static long Id { get; private set; }
        public static string CodigoUsuario { get; private set; }
        public static object DatosUsuario { get; private set; }

        /// <summary>Answers -5 (error al autenticar): no Okta session is opened here.</summary>
        public static ResultadoAutenticacion AuthenticateOkta(long idUsuario, string nombreUsuario, string clave)
        {
            return new ResultadoAutenticacion { CodigoRetorno = -5 };
        }

        public static void InicializarSesion()
        {
            throw new InvalidOperationException("No hay sesión de Okta.");
        }
    }
}

namespace GestionCFE.Utils
{
    public class DatosUsuarioOkta
    {
        public string correoElectronico { get; set; }
    }

    public static class OktaHelper
    {
        /// <summary>The user's mail from the Okta tokens; null here, as no Okta is reached.</summary>
        public static DatosUsuarioOkta ObtenerDatosUsuario(string idToken, string accessToken)
        {
            return null;
        }
    }
}
