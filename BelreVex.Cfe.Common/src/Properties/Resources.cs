using System;
using System.IO;
using System.Reflection;

namespace BelreVex.Cfe.Common.Properties
{
    /// <summary>
    /// Root and intermediate certificates of the Uruguayan certification authorities, as DER
    /// bytes. They are not part of this code base: each is read from Certificados/NAME.cer beside
    /// the assembly, and a missing file raises FileNotFoundException.
    /// </summary>
    internal static class Resources
    {
        internal static byte[] CorreoUruguayoRootCA { get { return Leer("CorreoUruguayoRootCA"); } }
        internal static byte[] CorreoUruguayoCA { get { return Leer("CorreoUruguayoCA"); } }
        internal static byte[] AgesicRootCA { get { return Leer("AgesicRootCA"); } }
        internal static byte[] CorreoUruguayoCAAcreditada { get { return Leer("CorreoUruguayoCAAcreditada"); } }
        internal static byte[] AbitabRootCAAcreditada { get { return Leer("AbitabRootCAAcreditada"); } }
        internal static byte[] TuIDCA { get { return Leer("TuIDCA"); } }

        private static byte[] Leer(string nombre)
        {
            string dir = Path.GetDirectoryName(typeof(Resources).Assembly.Location) ?? Directory.GetCurrentDirectory();
            return File.ReadAllBytes(Path.Combine(Path.Combine(dir, "Certificados"), nombre + ".cer"));
        }
    }

    /// <summary>
    /// Texts of the certificate utilities.
    /// </summary>
    internal static class Lang
    {
        internal const string No_se_puede_instalar_el_certificado_raiz_insuficientes_privilegios = "No se puede instalar el certificado raíz: privilegios insuficientes. Ejecute la aplicación como administrador.";
        internal const string Error = "Error";

        /// <summary>
        /// Subject attribute names (upper case) of the certificate holder's serial number, which
        /// carries the RUT or document, and of its common name.
        /// </summary>
        internal const string SN = "SERIALNUMBER";
        internal const string CN = "CN";
    }
}
