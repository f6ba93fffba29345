/*
 * Declares the WCF contract that ConsultaCfe implements: list and count queries by company, branch
 * or register, stylesheet-rendered lookups with optional security-code and amount checks, and PDF
 * or image generation. Each method is exposed as its own operation.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace BelreVex.Cfe.WebServices
{
    /// <summary>
    /// The contract namespace becomes part of the WCF message names, so changing it breaks existing
    /// clients.
    /// </summary>
    [ServiceContract(Namespace = @"http://consulta.example/")]
    public interface IConsultaCfe
    {
        [OperationContract]
        Comprobante[] ComprobantesPorEmpresaDenegadosPorDgi(string rut, DateTime fechaComprobante);

        [OperationContract]
        int ComprobantesPorEmpresaPorSerEnviadosADgi(string rut, DateTime fechaComprobante);

        [OperationContract]
        Comprobante[] ComprobantesPorSucursalDenegadosPorDgi(string codigoComercio, DateTime fechaComprobante);

        [OperationContract]
        int ComprobantesPorSucursalPorSerEnviadosADgi(string codigoComercio, DateTime fechaComprobante);

        [OperationContract]
        Comprobante[] ComprobantesPorCajaDenegadosPorDgi(string codigoTerminal, DateTime fechaComprobante);

        [OperationContract]
        int ComprobantesPorCajaPorSerEnviadosADgi(string codigoTerminal, DateTime fechaComprobante);

        [OperationContract]
        string ConsultaHtmlPorNumero(string rut, int tipoCfe, string serieCfe, int numeroCfe);

        [OperationContract]
        string ConsultaHtmlConMontoYCodigo(string rut, int tipoCfe, string serieCfe, int numeroCfe, string monto, string codigoSeguridad);

        [OperationContract]
        RespuestaConsultaCfe ConsultaAvanzadaConMontoYCodigo(string rut, int tipoCfe, string serieCfe, int numeroCfe, string monto, string codigoSeguridad);

        /// <summary>
        /// WCF operation names must be unique in a contract, so the form without parameters has its
        /// own name instead of an overload.
        /// </summary>
        [OperationContract]
        byte[] ObtenerPdf(string rut, int tipoCfe, string serieCfe, int numeroCfe);

        [OperationContract]
        List<byte[]> GenerarImagen(string rut, int tipoCfe, string serieCfe, int numeroCfe,
            string formato, int dpiX, int dpiY);

        [OperationContract]
        byte[] ObtenerPdfConParametros(string rut, int tipoCfe, string serieCfe, int numeroCfe,
            string[] nombreParametros, string[] valoresParametros);

        [OperationContract]
        List<byte[]> GenerarImagenConParametros(string rut, int tipoCfe, string serieCfe, int numeroCfe,
            string formato, int dpiX, int dpiY, string[] nombreParametros, string[] valoresParametros);

    }
}
