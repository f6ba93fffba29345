/*
 * Hands out WCF clients for five service contracts, one per ASP.NET session, built from the
 * endpoint configuration whose name the session holds. Each Get method first looks in the session,
 * then takes a shared lock and looks again. On a miss it reuses the client cached in this instance
 * for that configuration name, or else builds one. Building means creating a channel factory,
 * adding the session-key and trace-token behaviors and caching both factory and client.
 * RegistrarConfiguracion has to run before the Get calls to take effect, because it clears the
 * session-held clients. The factory passes itself to the session-key behavior as the
 * ISessionKeyProvider whose GetSessionKey supplies each session's GUID.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Web;

namespace BelreVex.Cfe.Common.Services.Wcf
{
	public class WebWcfServicesFactory : IServicesFactory, ISessionKeyProvider
	{
		/// <summary>
		/// Each of these strings is both the session key holding that contract's client and the
		/// endpoint name handed to its channel factory.
		/// </summary>
		private const string ApiEntityServicesKey = "WcfEntityServices";

		private const string ApiXmlServicesKey = "WcfXmlServices";

		private const string ApiSecurityServicesKey = "WcfSecurityServices";

		private const string ApiMonitorServicesKey = "WcfMonitorServices";

		private const string ApiSystemServicesKey = "WcfSystemServices";

		/// <summary>
		/// Session slot for the per-session GUID returned by GetSessionKey.
		/// </summary>
		private const string SessionKey = "WcfSessionKey";

		private const string ConfigurationNameKey = "WcfConfigurationName";

		/// <summary>
		/// Sentinel meaning no named configuration: the plain ChannelFactory is built from the
		/// endpoint name alone.
		/// </summary>
		private const string DefaultConfigurationName = "@Default@";

		/// <summary>
		/// One lock guards all ten dictionaries and the double-checked session lookups, for every
		/// contract and every session using this instance.
		/// </summary>
		private readonly object _lockSessionEnd = new object();

		/// <summary>
		/// Channel factories keyed by configuration name, one dictionary per contract, so a factory
		/// and its behaviors are set up once per name.
		/// </summary>
		private readonly Dictionary<string, ChannelFactory<IEntityServices>> _cacheChannelFactoryIEntityServices = new Dictionary<string, ChannelFactory<IEntityServices>>();

		private readonly Dictionary<string, ChannelFactory<IXmlServices>> _cacheChannelFactoryIXmlServices = new Dictionary<string, ChannelFactory<IXmlServices>>();

		private readonly Dictionary<string, ChannelFactory<ISecurityServices>> _cacheChannelFactoryISecurityServices = new Dictionary<string, ChannelFactory<ISecurityServices>>();

		private readonly Dictionary<string, ChannelFactory<IMonitorServices>> _cacheChannelFactoryIMonitorServices = new Dictionary<string, ChannelFactory<IMonitorServices>>();

		private readonly Dictionary<string, ChannelFactory<ISystemServices>> _cacheChannelFactoryISystemServices = new Dictionary<string, ChannelFactory<ISystemServices>>();

		/// <summary>
		/// Clients keyed by configuration name; a cached client is shared by every session that
		/// asks this instance for the same name.
		/// </summary>
		private readonly Dictionary<string, IEntityServices> _cacheManagersIEntityServices = new Dictionary<string, IEntityServices>();

		private readonly Dictionary<string, IXmlServices> _cacheManagersIXmlServices = new Dictionary<string, IXmlServices>();

		private readonly Dictionary<string, ISecurityServices> _cacheManagersISecurityServices = new Dictionary<string, ISecurityServices>();

		private readonly Dictionary<string, IMonitorServices> _cacheManagersIMonitorServices = new Dictionary<string, IMonitorServices>();

		private readonly Dictionary<string, ISystemServices> _cacheManagersISystemServices = new Dictionary<string, ISystemServices>();

		/// <summary>
		/// Stores the normalized name and drops the five session-held clients, so the next Get call
		/// in this session looks up or builds a client for the new name. The instance caches are
		/// left intact, so clients for earlier names stay reusable.
		/// </summary>
		public void RegistrarConfiguracion(string configuracion, string nombreConfiguracion)
		{
			string value = WebWcfFactoryUtil.NormalizarNombreConfiguracion(configuracion, nombreConfiguracion);
			HttpContext.Current.Session.Add("WcfConfigurationName", value);
			HttpContext.Current.Session.Remove("WcfEntityServices");
			HttpContext.Current.Session.Remove("WcfXmlServices");
			HttpContext.Current.Session.Remove("WcfSecurityServices");
			HttpContext.Current.Session.Remove("WcfMonitorServices");
			HttpContext.Current.Session.Remove("WcfSystemServices");
		}

		/// <summary>
		/// The first call in a session, or any call after the slot is missing or empty, creates an
		/// uppercase 36-character hyphenated GUID and stores it; later calls return that same
		/// string.
		/// </summary>
		public string GetSessionKey()
		{
			if (!(HttpContext.Current.Session["WcfSessionKey"] is string text) || string.IsNullOrEmpty(text))
			{
				text = System.Guid.NewGuid().ToString().ToUpper();
				HttpContext.Current.Session.Add("WcfSessionKey", text);
			}
			return text;
		}

		public string GetConfigurationName()
		{
			if (!(HttpContext.Current.Session["WcfConfigurationName"] is string text) || string.IsNullOrEmpty(text))
			{
				text = "@Default@";
			}
			return text;
		}

		/// <summary>
		/// The unlocked check serves repeat calls from the session cheaply. The second check inside
		/// the lock keeps two concurrent requests from both building and adding a client, which
		/// would make Dictionary.Add throw on the duplicate key.
		/// </summary>
		public IEntityServices GetEntityServices()
		{
			if (!(HttpContext.Current.Session["WcfEntityServices"] is IEntityServices entities))
			{
				lock (_lockSessionEnd)
				{
					entities = (HttpContext.Current.Session["WcfEntityServices"] as IEntityServices);
					if (entities == null)
					{
						string configurationName = GetConfigurationName();
						// A client already built for this configuration by any session is reused
						// instead of creating a new channel factory.
						if (_cacheManagersIEntityServices.ContainsKey(configurationName))
						{
							entities = _cacheManagersIEntityServices[configurationName];
						}
						else
						{
							ChannelFactory<IEntityServices> channelFactory;
							if (_cacheChannelFactoryIEntityServices.ContainsKey(configurationName))
							{
								channelFactory = _cacheChannelFactoryIEntityServices[configurationName];
							}
							else
							{
								// For "@Default@" the endpoint name "WcfEntityServices" is used
								// directly; any other name goes to
								// CannelFactoryExConfigurationName along with the endpoint name.
								channelFactory = ((!(configurationName == "@Default@")) ? ((ChannelFactory<IEntityServices>)new CannelFactoryExConfigurationName<IEntityServices>("WcfEntityServices", configurationName)) : new ChannelFactory<IEntityServices>("WcfEntityServices"));
								// Behaviors are attached once, when the factory is created and
								// before the client wrapper uses it; the session-key behavior
								// receives this factory as its key provider.
								channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
								_cacheChannelFactoryIEntityServices.Add(configurationName, channelFactory);
							}
							entities = new WcfEntityServices(channelFactory);
							_cacheManagersIEntityServices.Add(configurationName, entities);
						}
						// Saving the client in the session lets later calls from this session
						// return at the unlocked check.
						HttpContext.Current.Session.Add("WcfEntityServices", entities);
					}
				}
			}
			return entities;
		}

		/// <summary>
		/// Same double-checked session, client-cache and factory-cache sequence as
		/// GetEntityServices, for the XML contract.
		/// </summary>
		public IXmlServices GetXmlServices()
		{
			if (!(HttpContext.Current.Session["WcfXmlServices"] is IXmlServices xml))
			{
				lock (_lockSessionEnd)
				{
					xml = (HttpContext.Current.Session["WcfXmlServices"] as IXmlServices);
					if (xml == null)
					{
						string configurationName = GetConfigurationName();
						if (_cacheManagersIXmlServices.ContainsKey(configurationName))
						{
							xml = _cacheManagersIXmlServices[configurationName];
						}
						else
						{
							ChannelFactory<IXmlServices> channelFactory;
							if (_cacheChannelFactoryIXmlServices.ContainsKey(configurationName))
							{
								channelFactory = _cacheChannelFactoryIXmlServices[configurationName];
							}
							else
							{
								// Default or named configuration is chosen exactly as for the
								// entity services, here with endpoint name "WcfXmlServices".
								channelFactory = ((!(configurationName == "@Default@")) ? ((ChannelFactory<IXmlServices>)new CannelFactoryExConfigurationName<IXmlServices>("WcfXmlServices", configurationName)) : new ChannelFactory<IXmlServices>("WcfXmlServices"));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
								_cacheChannelFactoryIXmlServices.Add(configurationName, channelFactory);
							}
							xml = new WcfXmlServices(channelFactory);
							_cacheManagersIXmlServices.Add(configurationName, xml);
						}
						HttpContext.Current.Session.Add("WcfXmlServices", xml);
					}
				}
			}
			return xml;
		}

		/// <summary>
		/// Same lookup and build sequence for the security contract, keyed by the current
		/// configuration name.
		/// </summary>
		public ISecurityServices GetSecurityServices()
		{
			if (!(HttpContext.Current.Session["WcfSecurityServices"] is ISecurityServices security))
			{
				lock (_lockSessionEnd)
				{
					security = (HttpContext.Current.Session["WcfSecurityServices"] as ISecurityServices);
					if (security == null)
					{
						string configurationName = GetConfigurationName();
						if (_cacheManagersISecurityServices.ContainsKey(configurationName))
						{
							security = _cacheManagersISecurityServices[configurationName];
						}
						else
						{
							ChannelFactory<ISecurityServices> channelFactory;
							if (_cacheChannelFactoryISecurityServices.ContainsKey(configurationName))
							{
								channelFactory = _cacheChannelFactoryISecurityServices[configurationName];
							}
							else
							{
								// Named configurations go through
								// CannelFactoryExConfigurationName; "@Default@" uses endpoint
								// "WcfSecurityServices" directly.
								channelFactory = ((!(configurationName == "@Default@")) ? ((ChannelFactory<ISecurityServices>)new CannelFactoryExConfigurationName<ISecurityServices>("WcfSecurityServices", configurationName)) : new ChannelFactory<ISecurityServices>("WcfSecurityServices"));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
								_cacheChannelFactoryISecurityServices.Add(configurationName, channelFactory);
							}
							security = new WcfSecurityServices(channelFactory);
							_cacheManagersISecurityServices.Add(configurationName, security);
						}
						HttpContext.Current.Session.Add("WcfSecurityServices", security);
					}
				}
			}
			return security;
		}

		/// <summary>
		/// Same lookup and build sequence for the monitor contract; the session slot is cleared by
		/// RegistrarConfiguracion.
		/// </summary>
		public IMonitorServices GetMonitorServices()
		{
			if (!(HttpContext.Current.Session["WcfMonitorServices"] is IMonitorServices monitor))
			{
				lock (_lockSessionEnd)
				{
					monitor = (HttpContext.Current.Session["WcfMonitorServices"] as IMonitorServices);
					if (monitor == null)
					{
						string configurationName = GetConfigurationName();
						if (_cacheManagersIMonitorServices.ContainsKey(configurationName))
						{
							monitor = _cacheManagersIMonitorServices[configurationName];
						}
						else
						{
							ChannelFactory<IMonitorServices> channelFactory;
							if (_cacheChannelFactoryIMonitorServices.ContainsKey(configurationName))
							{
								channelFactory = _cacheChannelFactoryIMonitorServices[configurationName];
							}
							else
							{
								// Factory choice follows the "@Default@" rule, with endpoint name
								// "WcfMonitorServices".
								channelFactory = ((!(configurationName == "@Default@")) ? ((ChannelFactory<IMonitorServices>)new CannelFactoryExConfigurationName<IMonitorServices>("WcfMonitorServices", configurationName)) : new ChannelFactory<IMonitorServices>("WcfMonitorServices"));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
								_cacheChannelFactoryIMonitorServices.Add(configurationName, channelFactory);
							}
							monitor = new WcfMonitorServices(channelFactory);
							_cacheManagersIMonitorServices.Add(configurationName, monitor);
						}
						HttpContext.Current.Session.Add("WcfMonitorServices", monitor);
					}
				}
			}
			return monitor;
		}

		/// <summary>
		/// Same lookup and build sequence for the system contract, sharing the one lock with the
		/// other four methods.
		/// </summary>
		public ISystemServices GetSystemServices()
		{
			if (!(HttpContext.Current.Session["WcfSystemServices"] is ISystemServices system))
			{
				lock (_lockSessionEnd)
				{
					system = (HttpContext.Current.Session["WcfSystemServices"] as ISystemServices);
					if (system == null)
					{
						string configurationName = GetConfigurationName();
						if (_cacheManagersISystemServices.ContainsKey(configurationName))
						{
							system = _cacheManagersISystemServices[configurationName];
						}
						else
						{
							ChannelFactory<ISystemServices> channelFactory;
							if (_cacheChannelFactoryISystemServices.ContainsKey(configurationName))
							{
								channelFactory = _cacheChannelFactoryISystemServices[configurationName];
							}
							else
							{
								// Factory choice follows the "@Default@" rule, with endpoint name
								// "WcfSystemServices".
								channelFactory = ((!(configurationName == "@Default@")) ? ((ChannelFactory<ISystemServices>)new CannelFactoryExConfigurationName<ISystemServices>("WcfSystemServices", configurationName)) : new ChannelFactory<ISystemServices>("WcfSystemServices"));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
								channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
								_cacheChannelFactoryISystemServices.Add(configurationName, channelFactory);
							}
							system = new WcfSystemServices(channelFactory);
							_cacheManagersISystemServices.Add(configurationName, system);
						}
						// After this, the session holds the client until RegistrarConfiguracion
						// removes it.
						HttpContext.Current.Session.Add("WcfSystemServices", system);
					}
				}
			}
			return system;
		}
	}
}
