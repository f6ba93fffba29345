using System;
using System.IO;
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
}
