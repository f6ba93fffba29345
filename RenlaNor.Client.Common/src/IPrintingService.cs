/*
 * Declares the WCF service contract a client uses to call a remote printing service. It can
 * render, print or export documents built from an XML payload, an adenda and a security code, and
 * it can produce reports. It also keeps logos, colors and custom printed layouts per rutEmpresa,
 * with some logos also per codigoComercio. The interface holds no state, and the contract sets no
 * order of calls.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace RenlaNor.Client.Common
{
    /// <summary>
    /// Client and service must declare the same Namespace value, because it sets the XML namespace
    /// of every message in this contract.
    /// </summary>
    [ServiceContract(Namespace = "http://printing-service.example/PrintingService/2013")]
    public interface IPrintingService
    {
        [OperationContract]
        byte[] Generar(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string urlPublicacionCfeDgi, string repImpresasDirectory, string[] parametros, bool esImpresionDeTest, bool rechazadoPorDgi, int? formateoDecimales, string codigoComercio, bool logoCentrado);

        /// <summary>
        /// The shared parameters come in a different order than in Generar: here parametros comes
        /// before formato and repImpresasDirectory, while Generar puts it after
        /// repImpresasDirectory. Positional callers must follow each signature. This operation also
        /// takes no rechazadoPorDgi flag.
        /// </summary>
        [OperationContract]
        List<byte[]> GenerarImagen(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string urlPublicacionCfeDgi, string[] parametros, string formato, string repImpresasDirectory, int dpiX, int dpiY, bool esImpresionDeTest, int? formateoDecimales, string codigoComercio, bool logoCentrado);

        /// <summary>
        /// Returns nothing to the client. In place of bytes it takes a printer name (impresora) and
        /// a copy count.
        /// </summary>
        [OperationContract]
        void Imprimir(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string impresora, int copias, string urlPublicacionCfeDgi, string repImpresasDirectory, string[] parametros, bool esImpresionDeTest, bool rechazadoPorDgi, int? formateoDecimales, string codigoComercio, bool logoCentrado);

        [OperationContract]
        byte[] GenerarReporteRangos(string reporte);

        [OperationContract]
        byte[] GenerarReporteTotales(string reporte);

		/// <summary>
		/// Unlike Generar, it returns a string and takes no test, rechazadoPorDgi or logoCentrado
		/// argument.
		/// </summary>
		[OperationContract]
		string GenerarRollo(string xml, string adenda, string codigoSeguridad, FormatoRepresentacionImpresa formatoPreferido, string resolucionDgi, string sitioPublicacion, string urlPublicacionCfeDgi, string repImpresasDirectory, string[] parametros, int? formateoDecimales, string codigoComercio);

        [OperationContract]
        void GuardarLogo(string logo, string rutEmpresa);

		[OperationContract]
		void EliminarLogo(string rutEmpresa);

		[OperationContract]
		string ObtenerLogo(string rutEmpresa);

		[OperationContract]
		string ObtenerColor(string rutEmpresa);

		[OperationContract]
		void ActualizarColor (string color, string rutEmpresa);

		[OperationContract]
		string ObtenerColorLetra(string rutEmpresa);

		[OperationContract]
		void ActualizarColorLetra (string color, string rutEmpresa);

		/// <summary>
		/// The branch logo operations add codigoComercio, so one rutEmpresa can hold a separate
		/// logo per codigoComercio.
		/// </summary>
		[OperationContract]
		void GuardarLogoSucursal(string logo, string rutEmpresa, string codigoComercio);

		[OperationContract]
		void EliminarLogoSucursal(string rutEmpresa, string codigoComercio);

		[OperationContract]
		string ObtenerLogoSucursal(string rutEmpresa, string codigoComercio);

		[OperationContract]
		string TieneRepresentacionPersonalizada(string rutEmpresa);

		[OperationContract]
		string RepresentacionesPersonalizadas(string rutEmpresa);

		/// <summary>
		/// The result is a Stream rather than a byte array. The personalizada flag selects which
		/// version is downloaded.
		/// </summary>
		[OperationContract]
		Stream DescargarRepresentacionImpresa(string rutEmpresa, string nombreReporte, bool personalizada);

		[OperationContract]
		string CargarRepresentacionImpresa(string rutEmpresa, byte[] reportes);

		[OperationContract]
		void EliminarRepresentacionImpresa(string rutEmpresa, string nombreReporte);

		/// <summary>
		/// Takes the totals as a list of entities and two System.DateTime bounds, fechaFrom and
		/// fechaTo.
		/// </summary>
		[OperationContract]
		byte[] GenerarReporteTotalesCfePorFechaComprobante(List<CfeEmitidoTotalesFechaComprobante> reporteTotalesCfe, bool detallado, System.DateTime fechaFrom, System.DateTime fechaTo);

	}
}
