/*
 * Channel factory that takes its endpoint settings from a given configuration file instead of the
 * application's configuration, via ConfigurationEndpointResolver.
 */
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.IO.IsolatedStorage;

namespace Certificates
{
    class ConfiguredChannelFactory<T> : ChannelFactory<T>
    {
        private readonly string _configFile;

        public ConfiguredChannelFactory(string endpointConfigurationName, string configFile)
            : base(typeof(T))
        {
            // Must be set before InitializeEndpoint, which calls ApplyConfiguration and so reads
            // this path.
            _configFile = configFile;
            this.InitializeEndpoint(endpointConfigurationName, null);
        }

        protected override void ApplyConfiguration(string endpointConfigurationName)
        {
            ConfigurationEndpointResolver.ApplyEndpointConfiguration(_configFile, Endpoint, endpointConfigurationName);
        }
    }
}
