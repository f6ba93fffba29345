using System;

namespace Cylarix.UcfeConciliacion
{
    /// <summary>
    /// One CFE of a reconciliation, as read from an ERP, UCFE or DGI line: the fields that
    /// identify it, the messages its comparison builds and its CSV line.
    /// </summary>
    public interface CFEConciliation
    {
        string MensajeError { get; set; }

        string MensajeErrorCsv { get; set; }

        string Emisor { get; set; }

        DateTime Fecha_Firma { get; set; }

        int Tipo_CFE { get; set; }

        string Serie { get; set; }

        int Numero { get; set; }

        string ToStringCsv(string tipoEntrada);
    }
}
