using System.Threading;
using Trx.Messaging.Iso8583;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Entities;

namespace CfeInbox
{
    /// <summary>What a print worker gets: the CFE, where and how to print it, and the event it sets when done.</summary>
    internal class PrintingParameters
    {
        public Iso8583Message Msg { get; set; }
        public EstadoCfe EstadoCfe { get; set; }
        public string Adenda { get; set; }
        public string Impresora { get; set; }
        public PosCfe PosCfe { get; set; }
        public ManualResetEvent ManualResetEvent { get; } = new ManualResetEvent(false);
    }

    /// <summary>Error codes the handler puts in field 39.</summary>
    internal static class CodigoError
    {
        public const string CERR = "CERR";
        public const int MaximoLargoExcedido = 12;
    }
}
