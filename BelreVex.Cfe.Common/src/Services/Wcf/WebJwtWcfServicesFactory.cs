/*
 * Hands out per-caller WCF service clients for five service kinds (entity, XML, security, monitor,
 * system) and caches them at two levels. Each Get*Services method keys the ASP.NET application
 * cache by a kind prefix plus the request's Authorization header. On a miss it takes one shared
 * lock, checks again, gets a configuration name from GetConfigurationName, and reuses or builds a
 * wrapper for that name, backed by one ChannelFactory per name. RegistrarConfiguracion stores a
 * caller's configuration name and evicts that caller's cached clients when the name changes.
 * GetSessionKey reads a value from the JWT payload in the same header, and every factory endpoint
 * gets a behavior holding this instance.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Web;

// ReSharper disable once CheckNamespace
namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary>
    /// Serves both as the source of service clients and, through ISessionKeyProvider, as the
    /// session key source handed to each endpoint's session key behavior. One instance keeps the
    /// per-configuration dictionaries for its whole lifetime, so every caller that resolves to the
    /// same configuration name shares the same clients and factories.
    /// </summary>
    public class WebJwtWcfServicesFactory : IServicesFactory, ISessionKeyProvider
    {

        /// <summary>
        /// Prefixes for application cache keys. Each entry key is the prefix plus the caller value:
        /// EntityServices with header value X gives "WcfEntityServicesX", so one caller's five
        /// kinds never collide.
        /// </summary>
        private const string EntityServices = "WcfEntityServices";
        private const string XmlServices = "WcfXmlServices";
        private const string SecurityServices = "WcfSecurityServices";
        private const string MonitorServices = "WcfMonitorServices";
        private const string SystemServices = "WcfSystemServices";
        private const string ConfigurationNameConstant = "WcfConfigurationName";
        /// <summary>
        /// GetConfigurationName returns this when no name is cached. The Get* methods compare
        /// against it to choose a plain ChannelFactory instead of PersonalizedChannelFactory.
        /// </summary>
        private const string DefaultConfigurationName = "@Default@";
        /// <summary>
        /// This header is read both as the per-caller cache key suffix in the Get* methods and as
        /// the JWT source in GetSessionKey.
        /// </summary>
        private const string AuthHeaderKey = "Authorization";

        /// <summary>
        /// Single lock shared by all five Get* methods. The Dictionary fields below are not
        /// thread-safe, so they are read and written only while this lock is held.
        /// </summary>
        private readonly Object _syncRoot = new Object();
        /// <summary>
        /// One ChannelFactory per configuration name and service kind. Entries are added once and
        /// never removed, so a factory outlives any eviction from the application cache.
        /// </summary>
        private readonly Dictionary<String, ChannelFactory<IEntityServices>> _entityServicesChannelFactories = 
                        new Dictionary<String, ChannelFactory<IEntityServices>>();
        private readonly Dictionary<String, ChannelFactory<IXmlServices>> _xmlServicesChannelFactories =
                        new Dictionary<String, ChannelFactory<IXmlServices>>();
        private readonly Dictionary<String, ChannelFactory<ISecurityServices>> _securityServicesChannelFactories = 
                        new Dictionary<String, ChannelFactory<ISecurityServices>>();
        private readonly Dictionary<String, ChannelFactory<IMonitorServices>> _monitorServicesChannelFactories = 
                        new Dictionary<String, ChannelFactory<IMonitorServices>>();
        private readonly Dictionary<String, ChannelFactory<ISystemServices>> _systemServicesChannelFactories =
                        new Dictionary<String, ChannelFactory<ISystemServices>>();

        /// <summary>
        /// Wrapper instances per configuration name. Callers that resolve to the same name get the
        /// same instance, and the application cache only holds references to these.
        /// </summary>
        private readonly Dictionary<String, IEntityServices> _entityServicesCache = new Dictionary<String, IEntityServices>();
        private readonly Dictionary<String, IXmlServices> _xmlServicesCache = new Dictionary<String, IXmlServices>();
        private readonly Dictionary<String, ISecurityServices> _securityServicesCache = new Dictionary<String, ISecurityServices>();
        private readonly Dictionary<String, IMonitorServices> _monitorServicesCache = new Dictionary<String, IMonitorServices>();
        private readonly Dictionary<String, ISystemServices> _systemServicesCache = new Dictionary<String, ISystemServices>();

        public WebJwtWcfServicesFactory()
        {}

        /// <summary>
        /// Records which configuration name the caller identified by rut should use; the name comes
        /// from MontajeConfiguracion.ObtenerNombreMontaje. If it equals the cached name nothing
        /// happens. Otherwise the new name is stored and the caller's five cached clients are
        /// removed. The application cache can also drop the stored name on its own, after which
        /// GetConfigurationName falls back to the default.
        /// </summary>
        public void RegistrarConfiguracion(String configuracion, String nombreConfiguracion, String rut)
        {
            var nombreConfiguracionHito = MontajeConfiguracion.ObtenerNombreMontaje(configuracion, nombreConfiguracion);
            var nombreConfiguracionCache = HttpContext.Current.Cache[ConfigurationNameConstant + rut] as String;
            if (nombreConfiguracionCache != nombreConfiguracionHito)
            {
                HttpContext.Current.Cache[ConfigurationNameConstant + rut] = nombreConfiguracionHito;
                // The Get* methods consult the configuration name only on a cache miss. Without
                // this eviction the caller would keep clients bound to the old name.
                HttpContext.Current.Cache.Remove(EntityServices + rut);
                HttpContext.Current.Cache.Remove(XmlServices + rut);
                HttpContext.Current.Cache.Remove(SecurityServices + rut);
                HttpContext.Current.Cache.Remove(MonitorServices + rut);
                HttpContext.Current.Cache.Remove(SystemServices + rut);
            }
        }


        /// <summary>
        /// Pulls the first field's value out of the JWT payload in the Authorization header.
        /// Returns null when the header is absent.
        /// </summary>
        public string GetSessionKey()
        {
            var authorization = HttpContext.Current.Request.Headers[AuthHeaderKey];
            if (authorization == null)
                return null;
            // Takes the middle (payload) segment of header.payload.signature. Any text before the
            // first '.', such as a scheme prefix, is discarded along with the header segment. A
            // header with no '.' throws IndexOutOfRangeException.
            authorization = authorization.Split('.')[1];
            // Converts base64url to standard base64 so that Convert.FromBase64String accepts it.
            authorization = authorization.Replace('-', '+').Replace('_', '/');

            // Base64url omits padding. A 22-character segment gives 22 % 4 = 2, so "==" is
            // appended to reach 24.
            while (authorization.Length % 4 != 0)
                authorization += "=";
            var outputB = Convert.FromBase64String(authorization);
            authorization = System.Text.Encoding.UTF8.GetString(outputB);
            // Reads the first field by plain string splitting rather than a JSON parser. For
            // {"sk":"abc","n":1} the first piece is {"sk":"abc", the part after ':' is "abc", and
            // stripping the quotes gives abc. A value containing ',' or ':' is cut at that
            // character.
            var parms = authorization.Split(',');
            return parms[0].Split(':')[1].Replace("\"", "");
        }

        /// <summary>
        /// Looks up the name RegistrarConfiguracion stored for rut. Null or empty maps to
        /// DefaultConfigurationName, so a caller that never registered uses the default endpoint
        /// configuration.
        /// </summary>
        public String GetConfigurationName(String rut)
        {
            string configurationName = HttpContext.Current.Cache[ConfigurationNameConstant + rut] as string;
            if (String.IsNullOrEmpty(configurationName))
                configurationName = DefaultConfigurationName;
            return configurationName;
        }


        /// <summary>
        /// Returns the entity client for the current request's caller using double-checked locking.
        /// The cache is first read without the lock, then read again under _syncRoot, so two
        /// concurrent misses build at most one entry. The other four Get* methods follow the same
        /// steps with their own prefix, dictionaries, endpoint name and wrapper type.
        /// </summary>
        public IEntityServices GetEntityServices()
        {
            // The caller key is the raw Authorization header value. When the header is missing the
            // value is null and the key is just the prefix, so all such requests share one entry
            // resolved through GetConfigurationName(null).
            var rut = HttpContext.Current.Request.Headers[AuthHeaderKey];
            var services = HttpContext.Current.Cache[EntityServices + rut] as IEntityServices;
            if (services == null)
            {
                lock (_syncRoot)
                {
                    // Read again inside the lock because another thread may have filled the entry
                    // between the first read and taking the lock.
                    services = HttpContext.Current.Cache[EntityServices + rut] as IEntityServices;
                    if (services == null)
                    {
                        String configuration = GetConfigurationName(rut);

                        // A wrapper already built for this configuration name is reused, even if
                        // it was first created for another caller.
                        if (_entityServicesCache.ContainsKey(configuration))
                            services = _entityServicesCache[configuration];
                        else
                        {
                            ChannelFactory<IEntityServices> cf;
                            if (_entityServicesChannelFactories.ContainsKey(configuration))
                                cf = _entityServicesChannelFactories[configuration];
                            else
                            {
                                // The default name uses the endpoint section as configured. Any
                                // other name goes to PersonalizedChannelFactory together with the
                                // configuration name.
                                if (configuration == DefaultConfigurationName)
                                    cf = new ChannelFactory<IEntityServices>("WcfEndpointEntityServices");
                                else
                                    cf = new PersonalizedChannelFactory<IEntityServices>("WcfEndpointEntityServices", configuration);
                                // Behaviors are added right after construction, before any wrapper
                                // can open the factory, because WCF rejects description changes
                                // once a ChannelFactory is open. Passing this gives the session
                                // key behavior an ISessionKeyProvider.
                                cf.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
                                cf.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
                                // The factory is stored before the wrapper is built. If the
                                // wrapper constructor throws, the next miss finds the factory here
                                // and does not create it again.
                                _entityServicesChannelFactories.Add(configuration, cf);
                            }
                            services = new WcfEntityServices(cf);
                            _entityServicesCache.Add(configuration, services);
                        }
                        // Points this caller's cache entry at the shared wrapper.
                        // RegistrarConfiguracion removes this entry to force a new lookup.
                        HttpContext.Current.Cache[EntityServices + rut] = services;
                    }
                }
            }
            return services;
        }

        /// <summary>
        /// Same flow as GetEntityServices for the XML kind, using the WcfEndpointXmlServices
        /// endpoint and the WcfXmlServices wrapper.
        /// </summary>
        public IXmlServices GetXmlServices()
        {
            var rut = HttpContext.Current.Request.Headers[AuthHeaderKey];
            var services = HttpContext.Current.Cache[XmlServices + rut] as IXmlServices;
            if (services == null)
            {
                lock (_syncRoot)
                {
                    services = HttpContext.Current.Cache[XmlServices + rut] as IXmlServices;
                    if (services == null)
                    {
                        String configuration = GetConfigurationName(rut);

                        if (_xmlServicesCache.ContainsKey(configuration))
                            services = _xmlServicesCache[configuration];
                        else
                        {
                            ChannelFactory<IXmlServices> cf;
                            if (_xmlServicesChannelFactories.ContainsKey(configuration))
                                cf = _xmlServicesChannelFactories[configuration];
                            else
                            {
                                if (configuration == DefaultConfigurationName)
                                    cf = new ChannelFactory<IXmlServices>("WcfEndpointXmlServices");
                                else
                                    cf = new PersonalizedChannelFactory<IXmlServices>("WcfEndpointXmlServices", configuration);
                                cf.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
                                cf.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
                                _xmlServicesChannelFactories.Add(configuration, cf);
                            }
                            services = new WcfXmlServices(cf);
                            _xmlServicesCache.Add(configuration, services);
                        }
                        HttpContext.Current.Cache[XmlServices + rut] = services;
                    }
                }
            }
            return services;
        }


        /// <summary>
        /// Same flow as GetEntityServices for the security kind, using the
        /// WcfEndpointSecurityServices endpoint and the WcfSecurityServices wrapper.
        /// </summary>
        public ISecurityServices GetSecurityServices()
        {
            var rut = HttpContext.Current.Request.Headers[AuthHeaderKey];
            var services = HttpContext.Current.Cache[SecurityServices + rut] as ISecurityServices;
            if (services == null)
            {
                lock (_syncRoot)
                {
                    services = HttpContext.Current.Cache[SecurityServices + rut] as ISecurityServices;
                    if (services == null)
                    {
                        String configuration = GetConfigurationName(rut);

                        if (_securityServicesCache.ContainsKey(configuration))
                            services = _securityServicesCache[configuration];
                        else
                        {
                            ChannelFactory<ISecurityServices> cf;
                            if (_securityServicesChannelFactories.ContainsKey(configuration))
                                cf = _securityServicesChannelFactories[configuration];
                            else
                            {
                                if (configuration == DefaultConfigurationName)
                                    cf = new ChannelFactory<ISecurityServices>("WcfEndpointSecurityServices");
                                else
                                    cf = new PersonalizedChannelFactory<ISecurityServices>("WcfEndpointSecurityServices", configuration);
                                cf.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
                                cf.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
                                _securityServicesChannelFactories.Add(configuration, cf);
                            }
                            services = new WcfSecurityServices(cf);
                            _securityServicesCache.Add(configuration, services);
                        }
                        HttpContext.Current.Cache[SecurityServices + rut] = services;
                    }
                }
            }
            return services;
        }


        /// <summary>
        /// Same flow as GetEntityServices for the monitor kind, using the
        /// WcfEndpointMonitorServices endpoint and the WcfMonitorServices wrapper.
        /// </summary>
        public IMonitorServices GetMonitorServices()
        {
            var rut = HttpContext.Current.Request.Headers[AuthHeaderKey];
            var services = HttpContext.Current.Cache[MonitorServices + rut] as IMonitorServices;
            if (services == null)
            {
                lock (_syncRoot)
                {
                    services = HttpContext.Current.Cache[MonitorServices + rut] as IMonitorServices;
                    if (services == null)
                    {
                        String configuration = GetConfigurationName(rut);

                        if (_monitorServicesCache.ContainsKey(configuration))
                            services = _monitorServicesCache[configuration];
                        else
                        {
                            ChannelFactory<IMonitorServices> cf;
                            if (_monitorServicesChannelFactories.ContainsKey(configuration))
                                cf = _monitorServicesChannelFactories[configuration];
                            else
                            {
                                if (configuration == DefaultConfigurationName)
                                    cf = new ChannelFactory<IMonitorServices>("WcfEndpointMonitorServices");
                                else
                                    cf = new PersonalizedChannelFactory<IMonitorServices>("WcfEndpointMonitorServices", configuration);
                                cf.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
                                cf.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
                                _monitorServicesChannelFactories.Add(configuration, cf);
                            }
                            services = new WcfMonitorServices(cf);
                            _monitorServicesCache.Add(configuration, services);
                        }
                        HttpContext.Current.Cache[MonitorServices + rut] = services;
                    }
                }
            }
            return services;
        }


        /// <summary>
        /// Same flow as GetEntityServices for the system kind, using the WcfEndpointSystemServices
        /// endpoint and the WcfSystemServices wrapper.
        /// </summary>
        public ISystemServices GetSystemServices()
        {
            var rut = HttpContext.Current.Request.Headers[AuthHeaderKey];
            var services = HttpContext.Current.Cache[SystemServices + rut] as ISystemServices;
            if (services == null)
            {
                lock (_syncRoot)
                {
                    services = HttpContext.Current.Cache[SystemServices + rut] as ISystemServices;
                    if (services == null)
                    {
                        String configuration = GetConfigurationName(rut);

                        if (_systemServicesCache.ContainsKey(configuration))
                            services = _systemServicesCache[configuration];
                        else
                        {
                            ChannelFactory<ISystemServices> cf;
                            if (_systemServicesChannelFactories.ContainsKey(configuration))
                                cf = _systemServicesChannelFactories[configuration];
                            else
                            {
                                if (configuration == DefaultConfigurationName)
                                    cf = new ChannelFactory<ISystemServices>("WcfEndpointSystemServices");
                                else
                                    cf = new PersonalizedChannelFactory<ISystemServices>("WcfEndpointSystemServices", configuration);

                                cf.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
                                cf.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
                                _systemServicesChannelFactories.Add(configuration, cf);
                            }
                            services = new WcfSystemServices(cf);
                            _systemServicesCache.Add(configuration, services);
                        }
                        // Without this entry, every later call from the same caller would take the
                        // lock and repeat the lookup.
                        HttpContext.Current.Cache[SystemServices + rut] = services;
                    }
                }
            }
            return services;
        }


    }
}
