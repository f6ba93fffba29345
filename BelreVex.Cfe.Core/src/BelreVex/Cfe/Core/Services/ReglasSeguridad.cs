using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// The password and security-policy rules that the security and entity services apply:
    /// the stored hash, the policy's password rules, expiry, blocking after failures, and the
    /// rule that a company's or user's policy is never weaker than the system's.
    /// </summary>
    public static class ReglasSeguridad
    {
        /// <summary>
        /// SHA-256 of the UTF-8 password: the hash the users table stores.
        /// </summary>
        public static byte[] CalcularHash(string password)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
        }

        /// <summary>
        /// Checks the password against each rule of the policy; each rule it breaks is false in
        /// the result, and CambioExitoso is false when any is. No policy, or a disabled one,
        /// accepts any password.
        /// </summary>
        public static ResultadoCambioPassword VerificarPoliticaClave(PoliticaSeguridadUsuario politica, string password)
        {
            var resultado = new ResultadoCambioPassword { Politica = politica };
            if (politica == null || !politica.Habilitado)
                return resultado;
            password = password ?? string.Empty;
            resultado.LargoMinimoClave = password.Length >= politica.LargoMinimoClave;
            resultado.CantMinimaLetrasClave = password.Count(char.IsLetter) >= politica.CantMinimaLetrasClave;
            resultado.CantMinimaMinuscClave = password.Count(char.IsLower) >= politica.CantMinimaMinuscClave;
            resultado.CantMinimaMayusClave = password.Count(char.IsUpper) >= politica.CantMinimaMayusClave;
            resultado.CantMinimaDigitosClave = password.Count(char.IsDigit) >= politica.CantMinimaDigitosClave;
            resultado.CantMinimaSimbolosClave = password.Count(c => !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c)) >= politica.CantMinimaSimbolosClave;
            resultado.CambioExitoso = resultado.LargoMinimoClave && resultado.CantMinimaLetrasClave && resultado.CantMinimaMinuscClave
                && resultado.CantMinimaMayusClave && resultado.CantMinimaDigitosClave && resultado.CantMinimaSimbolosClave;
            return resultado;
        }

        /// <summary>
        /// The password has expired when the policy sets days of validity and the last change
        /// (or, with none, the user's creation) is older than that.
        /// </summary>
        public static bool ClaveVencida(Usuario usuario, PoliticaSeguridadUsuario politica, DateTime ahora)
        {
            if (politica == null || !politica.Habilitado || politica.DiasVencimientoClave <= 0)
                return false;
            var cambio = usuario.FechaUltimoCambioClave ?? usuario.FechaGeneracionClave;
            return !cambio.HasValue || cambio.Value.AddDays(politica.DiasVencimientoClave) < ahora;
        }

        /// <summary>
        /// Blocking time after a failed login: the policy's when this failure reaches its count,
        /// else none.
        /// </summary>
        public static DateTime? BloqueoPorFallos(int fallosPrevios, PoliticaSeguridadUsuario politica, DateTime ahora)
        {
            if (politica == null || !politica.Habilitado || politica.CantidadErroresParaBloqueo <= 0)
                return null;
            return fallosPrevios + 1 >= politica.CantidadErroresParaBloqueo ? ahora.AddMinutes(politica.DuracionBloqueoEnMinutos) : (DateTime?)null;
        }

        /// <summary>
        /// A company's or user's policy may only be as strict as the system's or stricter: each
        /// requirement weaker than the system's is listed in the ApplicationException thrown.
        /// </summary>
        public static void ValidarContraPoliticaSistema(PoliticaSeguridadUsuario sistema, PoliticaSeguridadUsuario politica)
        {
            if (sistema == null || !sistema.Habilitado || politica == null)
                return;
            var faltas = new List<string>();
            if (!politica.Habilitado)
                faltas.Add("la política debe estar habilitada");
            if (politica.LargoMinimoClave < sistema.LargoMinimoClave)
                faltas.Add("largo mínimo de clave " + sistema.LargoMinimoClave);
            if (politica.CantMinimaLetrasClave < sistema.CantMinimaLetrasClave)
                faltas.Add("letras mínimas " + sistema.CantMinimaLetrasClave);
            if (politica.CantMinimaMinuscClave < sistema.CantMinimaMinuscClave)
                faltas.Add("minúsculas mínimas " + sistema.CantMinimaMinuscClave);
            if (politica.CantMinimaMayusClave < sistema.CantMinimaMayusClave)
                faltas.Add("mayúsculas mínimas " + sistema.CantMinimaMayusClave);
            if (politica.CantMinimaDigitosClave < sistema.CantMinimaDigitosClave)
                faltas.Add("dígitos mínimos " + sistema.CantMinimaDigitosClave);
            if (politica.CantMinimaSimbolosClave < sistema.CantMinimaSimbolosClave)
                faltas.Add("símbolos mínimos " + sistema.CantMinimaSimbolosClave);
            if (politica.CantidadHistorialClaves < sistema.CantidadHistorialClaves)
                faltas.Add("historial de claves " + sistema.CantidadHistorialClaves);
            // Zero days means the password never expires, the weakest value.
            if (sistema.DiasVencimientoClave > 0 && (politica.DiasVencimientoClave == 0 || politica.DiasVencimientoClave > sistema.DiasVencimientoClave))
                faltas.Add("vencimiento de clave a lo sumo " + sistema.DiasVencimientoClave + " días");
            if (sistema.CantidadErroresParaBloqueo > 0 && (politica.CantidadErroresParaBloqueo == 0 || politica.CantidadErroresParaBloqueo > sistema.CantidadErroresParaBloqueo))
                faltas.Add("bloqueo a lo sumo tras " + sistema.CantidadErroresParaBloqueo + " errores");
            if (politica.DuracionBloqueoEnMinutos < sistema.DuracionBloqueoEnMinutos)
                faltas.Add("bloqueo de al menos " + sistema.DuracionBloqueoEnMinutos + " minutos");
            if (sistema.RequiereAutDobleFactor && !politica.RequiereAutDobleFactor)
                faltas.Add("autenticación de doble factor");
            if (sistema.RequiereAutDobleFactorAdmin && !politica.RequiereAutDobleFactorAdmin)
                faltas.Add("autenticación de doble factor para administradores");
            if (faltas.Count > 0)
                throw new ApplicationException("La política es menos estricta que la del sistema: " + string.Join(", ", faltas));
        }
    }
}
