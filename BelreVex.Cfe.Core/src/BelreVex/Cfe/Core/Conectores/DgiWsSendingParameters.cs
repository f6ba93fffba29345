/*
 * Supplies the WCF endpoint addresses and custom bindings for three DGI web service endpoints. The
 * three bindings are built once, when the object is created. Each address getter reads its URL
 * again from the ParametrosManager parameters on every access. It builds a new EndpointAddress
 * only when that URL differs from the one it cached last, so a changed parameter takes effect
 * without creating a new instance.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using Reports;
using Trx.Logging;

namespace BelreVex.Cfe.Core.Conectores
{
  public class DgiWsSendingParameters
  {
    private readonly CustomBinding _dgiWsBinding;

    private EndpointAddress _dgiWsAddress;

    private string _dgiWsUrl;

    private readonly CustomBinding _dgiWsConsultaBinding;

    private EndpointAddress _dgiWsConsultaAddress;

    private string _dgiWsConsultaUrl;

    private readonly CustomBinding _dgiWsConsultaRutBinding;

    private EndpointAddress _dgiWsConsultaRutAddress;

    private string _dgiWsConsultaRutUrl;

    private readonly ParametrosManager _pm = ParametrosManager.GetInstance();

    /// <summary>
    /// Only the main address is built here; the other two are built the first time their getters
    /// run. All three bindings get the same StringDecryptor and identical arguments, so they are
    /// separate objects with the same setup.
    /// </summary>
    private DgiWsSendingParameters(ILogger logger)
    {
      _dgiWsUrl = _pm.GetParametros().UrlWebServiceDgi;
      _dgiWsAddress = new EndpointAddress(_dgiWsUrl);

      var sec = new StringDecryptor();

      _dgiWsBinding = DgiWsWcfUtils.SetupBinding(logger, sec, false, true);

      _dgiWsConsultaBinding = DgiWsWcfUtils.SetupBinding(logger, sec, false, true);

      _dgiWsConsultaRutBinding = DgiWsWcfUtils.SetupBinding(logger, sec, false, true);
    }

    /// <summary>
    /// An unchanged URL returns the same EndpointAddress object as before, so callers can compare
    /// or reuse it between reads.
    /// </summary>
    public EndpointAddress DgiWsAddress
    {
      get
      {
        var currentUrl = _pm.GetParametros().UrlWebServiceDgi;
        if (currentUrl != _dgiWsUrl)
        {
          _dgiWsUrl = currentUrl;
          _dgiWsAddress = new EndpointAddress(_dgiWsUrl);
        }

        return _dgiWsAddress;
      }
    }

    public CustomBinding DgiWsBinding => _dgiWsBinding;

    /// <summary>
    /// The cached URL starts as null, so the first read builds the address. If the parameter itself
    /// is null, it matches the field and the getter returns null.
    /// </summary>
    public EndpointAddress DgiWsConsultaAddress
    {
      get
      {
        var currentUrl = _pm.GetParametros().UrlWebServiceConsultaDgi;
        if (currentUrl != _dgiWsConsultaUrl)
        {
          _dgiWsConsultaUrl = currentUrl;
          _dgiWsConsultaAddress = new EndpointAddress(_dgiWsConsultaUrl);
        }

        return _dgiWsConsultaAddress;
      }
    }

    public CustomBinding DgiWsConsultaBinding => _dgiWsConsultaBinding;

    public EndpointAddress DgiWsConsultaRutAddress
    {
      get
      {
        var currentUrl = _pm.GetParametros().UrlServicioWebDgiConsultaRut;
        if (currentUrl != _dgiWsConsultaRutUrl)
        {
          _dgiWsConsultaRutUrl = currentUrl;
          _dgiWsConsultaRutAddress = new EndpointAddress(_dgiWsConsultaRutUrl);
        }

        return _dgiWsConsultaRutAddress;
      }
    }

    public CustomBinding DgiWsConsultaRutBinding => _dgiWsConsultaRutBinding;

    /// <summary>
    /// The constructor is private, so this is the only way to create an instance.
    /// </summary>
    public static DgiWsSendingParameters NewInstance(ILogger logger)
    {
      return new DgiWsSendingParameters(logger);
    }
  }
}
