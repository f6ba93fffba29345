/*
 * Builds WCF client endpoints from a named client configuration file rather than the application's
 * own, taking binding, address, identity and behaviors from that file. ApplyEndpointConfiguration
 * loads the file's serviceModel section group once per path into a shared cache guarded by a
 * reader-writer lock. ConfigureEndpoint then picks the client endpoint element whose contract
 * matches and fills in only the parts of the endpoint that are still unset. Private helpers turn
 * configuration elements into a binding, an endpoint identity and behavior instances.
 * SaveToIsolatedStorage separately writes text into machine-scoped isolated storage and returns a
 * file path.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.IO.IsolatedStorage;
using System.Threading;
using Trx.Exceptions;

namespace Certificates
{
    static class ConfigurationEndpointResolver
    {
        /// <summary>
        /// Guards SectionsByExeName: readers look up cached sections concurrently, and only a
        /// thread loading a new file takes the writer lock.
        /// </summary>
        private static readonly ReaderWriterLock SectionLock = new ReaderWriterLock();
        /// <summary>
        /// Parsed section groups keyed by the exact path string, so two spellings of the same file
        /// are loaded separately; entries are never removed.
        /// </summary>
        private static readonly Dictionary<string, ServiceModelSectionGroup> SectionsByExeName = new Dictionary<string, ServiceModelSectionGroup>();


        #region MÉTODOS PÚBLICOS

        /// <summary>
        /// Aplica el archivo de configuración del cliente al cliente (canal) de servicio WCF.
        /// </summary>
        public static void ApplyEndpointConfiguration(string configFile, ServiceEndpoint endpoint, string configurationName)
        {
            // A null or empty path leaves the endpoint exactly as the caller built it.
            if (string.IsNullOrEmpty(configFile))
            {
                return;
            }

            var section = GetSectionGroup(configFile);
            var serviceEndpoint = ConfigureEndpoint(endpoint, configurationName, section);
        }

        public static ServiceEndpoint ConfigureEndpoint(ServiceEndpoint endpoint, string endpointConfigurationName, ServiceModelSectionGroup section)
        {
            // The name "*" selects the first client endpoint for the contract regardless of its
            // name attribute.
            bool isDefaultEndpoint = string.Equals(endpointConfigurationName, "*", StringComparison.Ordinal);
            // Example: with endpoints A and B both for contract IFoo, "*" returns A, "B" returns
            // B, and "C" returns null.
            var endpointConfiguration = GetEndpointConfiguration(section, endpointConfigurationName, endpoint.Contract.ConfigurationName, isDefaultEndpoint);

            // no matching endpoint found
            if (endpointConfiguration == null)
            {
                // No match leaves the endpoint untouched and returns null.
                return null;
            }

            // Each piece is filled only while still missing, so values set in code take precedence
            // over the file.
            if (endpoint.Binding == null)
            {
                endpoint.Binding = GetBinding(section, endpointConfiguration.Binding, endpointConfiguration.BindingConfiguration);
            }

            if (endpoint.Address == null)
            {
                // The address carries the identity and the headers declared in the same endpoint
                // element.
                endpoint.Address = new EndpointAddress(endpointConfiguration.Address, GetIdentity(endpointConfiguration.Identity), endpointConfiguration.Headers.Headers);
            }

            // Configured behaviors are added only when the endpoint has none, so any behavior
            // added in code suppresses the whole configured set instead of merging with it.
            if (endpoint.Behaviors.Count == 0 && !string.IsNullOrEmpty(endpointConfiguration.BehaviorConfiguration))
            {
                AddBehaviors(section, endpointConfiguration.BehaviorConfiguration, endpoint);
            }

            // The endpoint is named after the element's contract attribute, not its name
            // attribute.
            endpoint.Name = endpointConfiguration.Contract;

            return endpoint;
        }

        public static string SaveToIsolatedStorage(string content, string name)
        {
            // Machine-scoped store for this assembly, shared by every user of the machine.
            var store = IsolatedStorageFile.GetMachineStoreForAssembly();

            var directoryName = System.IO.Path.Combine(store.GetType().GetField("m_Permission", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(store).ToString(), name);
            // If a file with this name already exists, its path is returned and the new content is
            // not written.
            if (System.IO.File.Exists(directoryName))
            {
                return directoryName;
            }

            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(name, System.IO.FileMode.Create, store))
            {
                StreamWriter sw = new StreamWriter(stream);
                sw.WriteLine(content);
                sw.Close();
                stream.Close();
                // The full on-disk path is read from the stream's non-public field; if that field
                // does not exist, BugException is thrown.
                var fi = stream.GetType().GetField("m_FullPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (fi != null)
                    return fi.GetValue(stream).ToString();
                else
                    throw new BugException();
            }
        }

        #endregion


        #region MÉTODOS PRIVADOS

        private static ServiceModelSectionGroup GetSectionGroup(string configFile)
        {
            // Infinite timeout: a caller waits as long as a writer holds the lock.
            SectionLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                ServiceModelSectionGroup serviceModelSectionGroup;
                if (SectionsByExeName.TryGetValue(configFile, out serviceModelSectionGroup))
                {
                    return serviceModelSectionGroup;
                }
            }
            finally
            {
                SectionLock.ReleaseReaderLock();
            }

            // The reader lock is released before the writer lock is taken, so another thread may
            // load the same file in between; the second lookup catches that.
            SectionLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // already written by another thread
                if (SectionsByExeName.TryGetValue(configFile, out var serviceModelSectionGroup))
                {
                    return serviceModelSectionGroup;
                }

                // must write to dictionary
                var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configFile };
                // ConfigurationUserLevel.None reads the mapped file without merging per-user
                // configuration.
                var uall = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                serviceModelSectionGroup = ServiceModelSectionGroup.GetSectionGroup(uall);
                // The add runs only under the writer lock after the re-check, so it cannot hit a
                // duplicate key.
                SectionsByExeName.Add(configFile, serviceModelSectionGroup);
                return serviceModelSectionGroup;
            }
            finally
            {
                SectionLock.ReleaseWriterLock();
            }
        }

        private static ChannelEndpointElement GetEndpointConfiguration(ServiceModelSectionGroup section, string endpointConfigurationName, string contract, bool isDefaultEndpoint)
        {
            // Elements are scanned in file order and the first match wins.
            foreach (ChannelEndpointElement endpoint in section.Client.Endpoints)
            {
                if (endpoint.Contract == contract && (endpoint.Name == endpointConfigurationName || isDefaultEndpoint))
                {
                    return endpoint;
                }
            }

            return null;
        }

        //https://social.msdn.microsoft.com/Forums/en-US/0c07c4cd-8d94-4ce5-9437-3b66ee59631a/selecting-custom-wcf-binding-using-configuration-file?forum=wcf
        private static Binding GetBinding(ServiceModelSectionGroup section, string bindingType, string configurationName)
        {
            // bindingType is the binding collection name from the endpoint element, such as
            // netTcpBinding.
            var bindingSection = section.Bindings[bindingType];
            // A binding type with no named configurations yields null, even for built-in bindings
            // that would work with defaults.
            if (bindingSection.ConfiguredBindings.Count == 0)
            {
                return null;
            }

            // If no configuration has this name, configuration is null, the helper below returns
            // null as well and no binding is set.
            var configuration = bindingSection.ConfiguredBindings.FirstOrDefault(c => c.Name == configurationName);
            var binding = GetBinding(configuration);
            
            if (configuration != null)
            {
                // Copies the file's settings onto the freshly created default binding.
                configuration.ApplyConfiguration(binding);
            }

            return binding;
        }

        private static EndpointIdentity GetIdentity(IdentityElement identity)
        {
            var properties = identity.ElementInformation.Properties;
            // Identity kinds are tried in a fixed order and the first one written explicitly in
            // the file wins; with both dns and certificate set, the DNS identity is used.
            if (properties["userPrincipalName"] != null && properties["userPrincipalName"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateUpnIdentity(identity.UserPrincipalName.Value);
            }
            if (properties["servicePrincipalName"] != null && properties["servicePrincipalName"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateSpnIdentity(identity.ServicePrincipalName.Value);
            }
            if (properties["dns"] != null && properties["dns"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateDnsIdentity(identity.Dns.Value);
            }
            if (properties["rsa"] != null && properties["rsa"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateRsaIdentity(identity.Rsa.Value);
            }
            if (properties["certificate"] != null && properties["certificate"].ValueOrigin != PropertyValueOrigin.Default)
            {
                var supportingCertificates = new System.Security.Cryptography.X509Certificates.X509Certificate2Collection();
                // The certificate value is base64 text holding one or more certificates.
                supportingCertificates.Import(Convert.FromBase64String(identity.Certificate.EncodedValue));
                if (supportingCertificates.Count == 0)
                {
                    // An encoded value that decodes to no certificate cannot form an identity.
                    throw new System.InvalidOperationException("UnableToLoadCertificateIdentity");
                }
                // The first certificate becomes the primary identity; the rest are passed along as
                // supporting certificates.
                var primaryCertificate = supportingCertificates[0];
                supportingCertificates.RemoveAt(0);
                return EndpointIdentity.CreateX509CertificateIdentity(primaryCertificate, supportingCertificates);
            }
            // With no identity set, the address is built without one.
            return null;
        }

        private static void AddBehaviors(ServiceModelSectionGroup section, string behaviorConfiguration, ServiceEndpoint endpoint)
        {
            // Looks up the named endpoint behavior set from the file.
            var behaviorExtensions = section.Behaviors.EndpointBehaviors[behaviorConfiguration];
            for (var i = 0; i < behaviorExtensions.Count; i++)
            {
                var behavior = behaviorExtensions[i];
                // CreateBehavior is not public on configuration elements, so it is invoked by
                // reflection to obtain the runtime behavior object.
                var extension = behavior.GetType().InvokeMember("CreateBehavior", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                                                                   null, behavior, null, System.Globalization.CultureInfo.InvariantCulture);
                if (extension != null)
                {
                    // Behaviors are added in file order; a result that is not an IEndpointBehavior
                    // makes the cast throw.
                    endpoint.Behaviors.Add((IEndpointBehavior)extension);
                }
            }
        }


        /// <summary>
        /// Maps the configuration element's type to a new binding with default settings, which the
        /// caller then overwrites with the element's values; a null or unlisted element returns
        /// null.
        /// </summary>
        private static Binding GetBinding(IBindingConfigurationElement bindingElement)
        {
            if (bindingElement is NetTcpBindingElement)
            {
                return new NetTcpBinding();
            }
            if (bindingElement is NetMsmqBindingElement)
            {
                return new NetMsmqBinding();
            }
            if (bindingElement is BasicHttpBindingElement)
            {
                return new BasicHttpBinding();
            }
            if (bindingElement is NetNamedPipeBindingElement)
            {
                return new NetNamedPipeBinding();
            }
            if (bindingElement is NetPeerTcpBindingElement)
            {
                return new NetPeerTcpBinding();
            }
            if (bindingElement is WSDualHttpBindingElement)
            {
                return new WSDualHttpBinding();
            }
            if (bindingElement is WSHttpBindingElement)
            {
                return new WSHttpBinding();
            }
            if (bindingElement is WSFederationHttpBindingElement)
            {
                return new WSFederationHttpBinding();
            }
            if (bindingElement is CustomBindingElement)
            {
                return new CustomBinding();
            }

            return null;
        }
        #endregion
    }

}
