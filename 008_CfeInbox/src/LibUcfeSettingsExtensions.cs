using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Trx.Logging;
using Trx.Utilities.Dom2Obj;
using Cylarix.LibUcfe.Entities;

namespace Cylarix.LibUcfe
{
    /// <summary>What the service reads from LibUcfeSettings and ConfiguracionPosCfe beyond their own members.</summary>
    internal static class LibUcfeSettingsExtensions
    {
        /// <summary>
        /// The custom configuration of one branch and terminal (an entry of
        /// ConfiguracionesPosCfePersonalizadas keyed "branch$$$terminal"), with the server, folder
        /// and timeouts of the global settings; null when there is none.
        /// </summary>
        public static ConfiguracionPosCfe ObtenerConfiguracionPosCfe(this LibUcfeSettings settings, string codigoSucursal, string codigoTerminal)
        {
            if (settings.ConfiguracionesPosCfePersonalizadas == null) return null;
            string clave = codigoSucursal + "$$$" + codigoTerminal;
            foreach (var personalizada in settings.ConfiguracionesPosCfePersonalizadas)
            {
                if (personalizada.Terminal != clave) continue;
                var configuracion = Digester.DigestString(personalizada.Configuracion) as ConfiguracionPosCfe;
                if (configuracion == null) return null;
                var global = settings.ObtenerConfiguracionPosCfe();
                configuracion.HostUcfe = global.HostUcfe;
                configuracion.HostUcfeEsBandejaWebService = global.HostUcfeEsBandejaWebService;
                configuracion.PuertoUcfe = global.PuertoUcfe;
                configuracion.CarpetaDeTrabajo = global.CarpetaDeTrabajo;
                configuracion.TimeOutEnvioCfeUsuario = global.TimeOutEnvioCfeUsuario;
                configuracion.TimeOutEnvioCfeCola = global.TimeOutEnvioCfeCola;
                return configuracion;
            }
            return null;
        }

        /// <summary>One log line of a terminal's configuration; the web-service key is masked when asked.</summary>
        public static string ConfiguracionPosCfeCifrada(this ConfiguracionPosCfe c, bool ocultarClaves)
        {
            return string.Format("Host: {0}, Puerto: {1}, BandejaWs: {2}, Usuario: {3}, Clave: {4}, Impresora: {5}, Formato: {6}, Copias: {7}",
                c.HostUcfe, c.PuertoUcfe, c.HostUcfeEsBandejaWebService, c.UsuarioBandejaWebServices,
                ocultarClaves && !string.IsNullOrEmpty(c.ClaveBandejaWebService) ? "****" : c.ClaveBandejaWebService,
                c.Impresora, c.FormatoImpresion, c.Copias);
        }
    }

    /// <summary>Archive of signed CFEs: one zip a day for each branch and terminal under the storage folder.</summary>
    internal static class Utils
    {
        /// <summary>The CFE with its addendum, in the CFE_Adenda envelope; the CFE alone when there is none.</summary>
        public static string CrearCfeAdenda(string xml, string adenda)
        {
            if (string.IsNullOrEmpty(adenda)) return xml;
            string cfe = xml.StartsWith("<?xml") ? xml.Substring(xml.IndexOf("?>") + 2) : xml;
            return "<CFE_Adenda>" + cfe + "<Adenda><![CDATA[" + adenda + "]]></Adenda></CFE_Adenda>";
        }

        public static bool GuardarArchivoEnZip(DateTime fecha, string nombreEntrada, string contenido, string carpeta, string codigoSucursal, string codigoTerminal, ILogger logger)
        {
            try
            {
                using (var zip = AbrirZip(fecha, carpeta, codigoSucursal, codigoTerminal))
                {
                    zip.GetEntry(nombreEntrada)?.Delete();
                    using (var writer = new StreamWriter(zip.CreateEntry(nombreEntrada).Open(), Encoding.UTF8))
                        writer.Write(contenido);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger?.Error("No se pudo guardar " + nombreEntrada + " en el archivo zip", ex);
                return false;
            }
        }

        public static void GuardarCertificadoEnZip(DateTime fecha, string certificado, string carpeta, string codigoSucursal, string codigoTerminal, ILogger logger)
        {
            if (string.IsNullOrEmpty(certificado)) return;
            try
            {
                using (var zip = AbrirZip(fecha, carpeta, codigoSucursal, codigoTerminal))
                {
                    if (zip.GetEntry("certificado.cer") != null) return;
                    using (var stream = zip.CreateEntry("certificado.cer").Open())
                    {
                        byte[] datos = Convert.FromBase64String(certificado);
                        stream.Write(datos, 0, datos.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.Error("No se pudo guardar el certificado en el archivo zip", ex);
            }
        }

        private static ZipArchive AbrirZip(DateTime fecha, string carpeta, string codigoSucursal, string codigoTerminal)
        {
            string directorio = Path.Combine(carpeta, codigoSucursal ?? string.Empty, codigoTerminal ?? string.Empty);
            Directory.CreateDirectory(directorio);
            return ZipFile.Open(Path.Combine(directorio, fecha.ToString("yyyyMMdd") + ".zip"), ZipArchiveMode.Update);
        }
    }
}
