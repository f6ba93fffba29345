using System;
using System.Xml;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Dal;
using Cylarix.LibUcfe.Pos2000;

namespace CfeInbox
{
    /// <summary>
    /// The service's link to a POS2000 terminal gateway. These sources hold no gateway protocol
    /// and the handler never creates one (its requests answer that the POS2000 is not linked).
    /// </summary>
    internal class InboxService
    {
        private static Exception NoGateway() => new NotSupportedException("POS2000 gateway protocol not available");

        public DatosInicialesPos2000 ObtenerDatosIniciales(string codigoTerminal, int sucursalCasaMatriz) => throw NoGateway();
        public bool EnviarArchivoCfe(PosCfe posCfe, int sucursalCasaMatriz, CfeFile archivo) => throw NoGateway();
        public Pos2000Document ObtenerXmlVent0200(string codigoTerminal, int sucursalCasaMatriz, string codigoPuntoVenta) => throw NoGateway();
        public bool VerificarArchivoCfe(PosCfe posCfe, string codigoPuntoVenta) => throw NoGateway();
        public TransaccionTarjeta ObtenerTarjeta(PosCfe posCfe) => throw NoGateway();
        public TerminalInfo ObtenerPosSec(string codigoTerminal, int numeroPos) => throw NoGateway();
        public bool AceptarPrimerNumeroSerie(PosCfe posCfe, string codigoPos) => throw NoGateway();
    }

    /// <summary>A CFE sent to a POS2000 point of sale: its XML and the point of sale's code.</summary>
    internal class CfeFile
    {
        public XmlDocument Xml { get; private set; }
        public string CodigoPuntoVenta { get; private set; }

        public static CfeFile FromXml(XmlDocument xml, string codigoPuntoVenta) => new CfeFile { Xml = xml, CodigoPuntoVenta = codigoPuntoVenta };
    }

    /// <summary>A POS2000 document as the gateway returns it.</summary>
    internal class Pos2000Document
    {
        public string Xml { get; set; }

        public string ToXml() => Xml;
        public string DevolverString() => Xml;

        public static Pos2000Document GetDatosPos(TransaccionTarjeta tarjeta) => throw new NotSupportedException("POS2000 gateway protocol not available");
    }

    /// <summary>A POS2000 terminal as the gateway returns it.</summary>
    internal class TerminalInfo
    {
        public string Xml { get; set; }

        public string DevolverString() => Xml;
    }

    /// <summary>Answers of the POS2000 requests, in the handler's s-data form.</summary>
    internal static class WSResources
    {
        public const string AceptarExisteCaeIdTransaccionResponse = "<idTransaccion>{0}</idTransaccion>";
        public const string AceptarExisteCaeResponse = "<s-data><accion>{0}</accion><s-r>{1}</s-r><s-message>{2}</s-message><respose>{3}</respose></s-data>";
        public const string AceptarExisteCaeException = "AceptarExisteCae";
        public const string AceptarExisteCae_Exception = "Error al consultar la transacción de tarjeta.";
        public const string AceptarNroEmisionResponse = "<s-data><accion>{0}</accion><s-r>{1}</s-r><s-message>{2}</s-message><respose>{3}</respose></s-data>";
        public const string AceptarNroEmisionException = "CfeAceptarNroEmision";
        public const string AceptarNroEmision_Exception = "Error al consultar el punto de venta.";
    }
}
