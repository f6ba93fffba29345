using System;
using System.IO;
using System.ServiceModel;
using Certificates;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary>
    /// Turns a client configuration text (a .config with a system.serviceModel section) and its
    /// name into the path of a file holding it, which the channel factories below read their
    /// endpoint from. An empty configuration gives null: the application's own configuration.
    /// </summary>
    public static class EndpointConfigurationHelper
    {
        public static string GetEndpointConfigurationName(string configuracion, string nombreConfiguracion)
        {
            if (string.IsNullOrEmpty(configuracion))
                return null;
            string nombre = nombreConfiguracion ?? string.Empty;
            foreach (char c in Path.GetInvalidFileNameChars())
                nombre = nombre.Replace(c, '_');
            string directorio = Path.Combine(Path.GetTempPath(), "UcfeWcfConfig");
            Directory.CreateDirectory(directorio);
            string archivo = Path.Combine(directorio, nombre + "-" + ((uint)configuracion.GetHashCode()).ToString("X8") + ".config");
            File.WriteAllText(archivo, configuracion);
            return archivo;
        }
    }

    /// <summary>
    /// Configuration name used by the web factories: the file path, or "@Default@" for the
    /// application's own configuration.
    /// </summary>
    public static class WebWcfFactoryUtil
    {
        public const string DefaultConfigurationName = "@Default@";

        public static string NormalizarNombreConfiguracion(string configuracion, string nombreConfiguracion)
        {
            return EndpointConfigurationHelper.GetEndpointConfigurationName(configuracion, nombreConfiguracion) ?? DefaultConfigurationName;
        }
    }

    public static class MontajeConfiguracion
    {
        public static string ObtenerNombreMontaje(string configuracion, string nombreConfiguracion)
        {
            return WebWcfFactoryUtil.NormalizarNombreConfiguracion(configuracion, nombreConfiguracion);
        }
    }

    /// <summary>
    /// ConfiguredChannelFactory under the names its callers use: the endpoint named
    /// endpointConfigurationName is read from the config file at configurationName.
    /// </summary>
    internal class ConfigurationNameChannelFactory<T> : ConfiguredChannelFactory<T>
    {
        public ConfigurationNameChannelFactory(string endpointConfigurationName, string configurationName)
            : base(endpointConfigurationName, configurationName)
        {
        }
    }

    internal class CannelFactoryExConfigurationName<T> : ConfigurationNameChannelFactory<T>
    {
        public CannelFactoryExConfigurationName(string endpointConfigurationName, string configurationName)
            : base(endpointConfigurationName, configurationName)
        {
        }
    }

    internal class PersonalizedChannelFactory<T> : ConfigurationNameChannelFactory<T>
    {
        public PersonalizedChannelFactory(string endpointConfigurationName, string configurationName)
            : base(endpointConfigurationName, configurationName)
        {
        }
    }
}
