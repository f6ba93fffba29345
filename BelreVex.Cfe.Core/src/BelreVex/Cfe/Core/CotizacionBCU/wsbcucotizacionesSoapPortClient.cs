// Client types of the BCU quotation web service (an outside server), written from ParametrosManager's calls:
// a plain WCF client whose endpoint comes from the settings (Parametros.UrlCotizacionBcuWs).
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BelreVex.Cfe.Core.CotizacionBCU
{
    /// <summary>
    /// Named List&lt;int&gt; that carries the currency codes in the request's Moneda.
    /// </summary>
    public class ArrayOfint : List<int>
    {
    }

    public class wsbcucotizacionesin
    {
        public ArrayOfint Moneda { get; set; }
        public string FechaDesde { get; set; }
        public string FechaHasta { get; set; }
        public int Grupo { get; set; }
    }

    public class respuestastatus
    {
        public int codigoerror { get; set; }
        public string mensaje { get; set; }
    }

    public class datoscotizacionesdato
    {
        public double TCC { get; set; }
    }

    public class wsbcucotizacionesout
    {
        public respuestastatus respuestastatus { get; set; }
        public List<datoscotizacionesdato> datoscotizaciones { get; set; }
    }

    /// <summary>
    /// With IsWrapped, the body becomes one element named wsbcucotizaciones.Execute in namespace
    /// Cotiza, which holds Entrada.
    /// </summary>
    [MessageContract(WrapperName = "wsbcucotizaciones.Execute", WrapperNamespace = "Cotiza", IsWrapped = true)]
    public class ExecuteRequest
    {
        [MessageBodyMember(Namespace = "Cotiza", Order = 0)]
        public wsbcucotizacionesin Entrada;
    }

    /// <summary>
    /// Salida is read from inside the wsbcucotizaciones.ExecuteResponse element, in namespace
    /// Cotiza.
    /// </summary>
    [MessageContract(WrapperName = "wsbcucotizaciones.ExecuteResponse", WrapperNamespace = "Cotiza", IsWrapped = true)]
    public class ExecuteResponse
    {
        [MessageBodyMember(Namespace = "Cotiza", Order = 0)]
        public wsbcucotizacionesout Salida;
    }

    public class wsbcucotizacionesSoapPortClient : ClientBase<wsbcucotizacionesSoapPort>
    {
        /// <summary>
        /// The caller supplies the binding and the address, so this client reads nothing from the
        /// configuration file.
        /// </summary>
        public wsbcucotizacionesSoapPortClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Hides the message contracts: the caller passes only the input and gets back only the
        /// output.
        /// </summary>
        public wsbcucotizacionesout Execute(wsbcucotizacionesin Entrada)
        {
            // Wraps the input in an ExecuteRequest, sends it through the channel, and returns the
            // unwrapped Salida; a fault from the server or the transport surfaces as an exception
            // from this call.
            return Channel.Execute(new ExecuteRequest { Entrada = Entrada }).Salida;
        }
    }
}
