/*
 * Client for IXmlServices that sends each XML operation to a channel from the base class, in the
 * same way as WcfSystemServices: get a proxy, call the operation of the same name, Abort and
 * rethrow on any exception, and Close in finally.
 */
using System.ServiceModel;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Homologacion;
namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary> Cliente del servicio de XML</summary>
    public class WcfXmlServices : WcfBaseServices<IXmlServices>, IXmlServices
    {
        /// <summary>Constructor</summary>
        public WcfXmlServices(ChannelFactory<IXmlServices> channelFactory)
            : base(channelFactory)
        { }

        public Cae GetCaeFromXml(string xml)
        {
            IXmlServices proxy = CreateChannel();
            try
            {
                return proxy.GetCaeFromXml(xml);
            }
            catch (System.Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }

        /// <summary>
        /// desdeIntegracion defaults to false when callers of this class omit it; idSucursal and
        /// entregadoHasta are nullable and forwarded unchanged, so null reaches the service as
        /// null.
        /// </summary>
        public Cae ImportCae(string xml, int? idSucursal, int? entregadoHasta, bool desdeIntegracion = false)
        {
            IXmlServices proxy = CreateChannel();
            try
            {
                return proxy.ImportCae(xml, idSucursal, entregadoHasta, desdeIntegracion);
            }
            catch (System.Exception)
            {
                Abort(proxy);
                throw;
            }
            finally
            {
                Close(proxy);
            }
        }
    }
}
