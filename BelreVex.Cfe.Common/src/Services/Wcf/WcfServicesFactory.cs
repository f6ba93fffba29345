/*
 * Builds client proxies for five service contracts and hands out one proxy per contract for each
 * factory instance. Each getter creates its proxy on first use with double-checked locking on a
 * single shared lock. It uses a plain ChannelFactory bound to the contract's endpoint name, or a
 * ConfigurationNameChannelFactory when a configuration name was resolved. Every channel factory
 * gets a session-key behavior that calls back into this instance for GetSessionKey, plus a
 * trace-token behavior. Dispose frees and clears all five proxies under the same lock, so a later
 * getter call builds a fresh one.
 */
using System;
using System.ServiceModel;

namespace BelreVex.Cfe.Common.Services.Wcf
{
  public class WcfServicesFactory : IServicesFactory, ISessionKeyProvider, IDisposable
  {
    #region Private Variables
    /// <summary>
    /// Stays null with the parameterless constructor, which selects the plain ChannelFactory branch
    /// in every getter.
    /// </summary>
    private readonly string _endpointConfigurationName;
    /// <summary>
    /// Generated on first request and kept for the instance's lifetime; Dispose does not clear it.
    /// </summary>
    private string _sessionKey;
    #endregion
    #region Private Service Variables
    /// <summary>
    /// The five proxy fields are volatile so the unlocked first null check sees a fully published
    /// reference.
    /// </summary>
    private volatile IEntityServices _entityServices;
    private volatile IXmlServices _xmlServices;
    private volatile ISecurityServices _securityServices;
    private volatile IMonitorServices _monitorServices;
    private volatile ISystemServices _systemServices;
    /// <summary>
    /// Guards the session key, all five lazy creations and Dispose.
    /// </summary>
    private readonly object _syncRoot = new object();
    #endregion
    #region Constructor
    public WcfServicesFactory()
    {
    }
    public WcfServicesFactory(string configuracion, string nombreConfiguracion)
    {
      this._endpointConfigurationName = EndpointConfigurationHelper.GetEndpointConfigurationName(configuracion, nombreConfiguracion);
    }
    #endregion
    #region IServicesFactory Members
    /// <summary>
    /// Checking under the lock means concurrent first callers all receive the same key, an
    /// upper-case 36-character GUID string.
    /// </summary>
    public string GetSessionKey()
    {
      lock (_syncRoot)
      {
        if (String.IsNullOrEmpty(this._sessionKey))
          this._sessionKey = Guid.NewGuid().ToString().ToUpper();
        return this._sessionKey;
      }
    }
    public IEntityServices GetEntityServices()
    {
      // The outer check avoids the lock once the proxy exists, and the inner check stops a second
      // thread from building a duplicate after waiting on the lock.
      if (_entityServices == null)
      {
        lock (_syncRoot)
        {
          if (_entityServices == null)
          {
              var channelFactory = String.IsNullOrEmpty(this._endpointConfigurationName)
                                       ? new ChannelFactory<IEntityServices>("EntityServices")
                                       : new ConfigurationNameChannelFactory<IEntityServices>("EntityServices", this._endpointConfigurationName);
              // The behavior receives this factory, which implements ISessionKeyProvider, so every
              // call made through these channels shares one session key.
              channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
              channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
              // The field is assigned only after both behaviors are added, so no thread sees a
              // proxy whose endpoint lacks them.
              _entityServices = new WcfEntityServices(channelFactory);
          }
        }
      }
      return _entityServices;
    }
    /// <summary>
    /// Same lazy pattern as GetEntityServices, with the "XmlServices" endpoint.
    /// </summary>
    public IXmlServices GetXmlServices()
    {
      if (_xmlServices == null)
      {
        lock (_syncRoot)
        {
          if (_xmlServices == null)
          {
            var channelFactory = String.IsNullOrEmpty(this._endpointConfigurationName)
                                     ? new ChannelFactory<IXmlServices>("XmlServices")
                                     : new ConfigurationNameChannelFactory<IXmlServices>("XmlServices", this._endpointConfigurationName);
            channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
            channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
            _xmlServices = new WcfXmlServices(channelFactory);
          }
        }
      }
      return _xmlServices;
    }
    /// <summary>
    /// Same lazy pattern, with the "SecurityServices" endpoint.
    /// </summary>
    public ISecurityServices GetSecurityServices()
    {
      if (_securityServices == null)
      {
        lock (_syncRoot)
        {
          if (_securityServices == null)
          {
            var channelFactory = String.IsNullOrEmpty(this._endpointConfigurationName)
                                     ? new ChannelFactory<ISecurityServices>("SecurityServices")
                                     : new ConfigurationNameChannelFactory<ISecurityServices>("SecurityServices", this._endpointConfigurationName);
            channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
            channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
            _securityServices = new WcfSecurityServices(channelFactory);
          }
        }
      }
      return _securityServices;
    }
    /// <summary>
    /// Same lazy pattern, with the "MonitorServices" endpoint.
    /// </summary>
    public IMonitorServices GetMonitorServices()
    {
      if (_monitorServices == null)
      {
        lock (_syncRoot)
        {
          if (_monitorServices == null)
          {
            var channelFactory = String.IsNullOrEmpty(this._endpointConfigurationName)
                                     ? new ChannelFactory<IMonitorServices>("MonitorServices")
                                     : new ConfigurationNameChannelFactory<IMonitorServices>("MonitorServices", this._endpointConfigurationName);
            channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
            channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
            _monitorServices = new WcfMonitorServices(channelFactory);
          }
        }
      }
      return _monitorServices;
    }
    /// <summary>
    /// Same lazy pattern, with the "SystemServices" endpoint.
    /// </summary>
    public ISystemServices GetSystemServices()
    {
      if (_systemServices == null)
      {
        lock (_syncRoot)
        {
          if (_systemServices == null)
          {
            var channelFactory = String.IsNullOrEmpty(this._endpointConfigurationName)
                                     ? new ChannelFactory<ISystemServices>("SystemServices")
                                     : new ConfigurationNameChannelFactory<ISystemServices>("SystemServices", this._endpointConfigurationName);
            channelFactory.Endpoint.Behaviors.Add(new WcfAddSessionKeyEndpointBehavior(this));
            channelFactory.Endpoint.Behaviors.Add(new WcfAddTraceTokenEndpointBehavior());
            _systemServices = new WcfSystemServices(channelFactory);
          }
        }
      }
      return _systemServices;
    }
    #endregion
    #region IDisposable Members
    /// <summary>
    /// Exceptions from Dispose are swallowed so one failing proxy does not stop the others from
    /// being released.
    /// </summary>
    private void Free(IDisposable o)
    {
      if (o != null)
      {
        try
        {
          o.Dispose();
        }
        catch { }
      }
    }
    /// <summary>
    /// A proxy that does not implement IDisposable becomes null through the "as" cast and is
    /// skipped by Free, but its field is still cleared.
    /// </summary>
    public void Dispose()
    {
      lock (_syncRoot)
      {
        Free(_entityServices as IDisposable);
        _entityServices = null;
        Free(_xmlServices as IDisposable);
        _xmlServices = null;
        Free(_securityServices as IDisposable);
        _securityServices = null;
        Free(_monitorServices as IDisposable);
        _monitorServices = null;
        Free(_systemServices as IDisposable);
        _systemServices = null;
      }
    }
    #endregion
  }
}
