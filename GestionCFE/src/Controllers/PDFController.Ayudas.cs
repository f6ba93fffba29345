using System;
using System.Collections.Specialized;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Xml;

namespace GestionCFE.Controllers
{
    /// <summary>Session keys of the PDF downloads: the login's user and company, and the server's answer to the last emission (CFEManager keeps it).</summary>
    internal static class PlaceHolder
    {
        public const string usuario = Constants.SessionUsuario;
        public const string idEmpresa = Constants.ViewBagIdEmpresa;
        public const string RespuestaDeUcfe = "RespuestaUCFE";
    }

    /// <summary>The audit line of a file the user downloads (the account statements and daily reports).</summary>
    internal static class RegistroAccesoController
    {
        public static void GrabarAccesoArchivos(string nombreArchivo)
        {
            var usuario = System.Web.HttpContext.Current?.Session?[Constants.SessionUsuario] as BelreVex.Cfe.Common.Entities.Usuario;
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("Descarga del archivo {0} por el usuario {1}", nombreArchivo, usuario?.Login));
        }
    }

    /// <summary>The audit entries of the PDF screens (the CFE preview).</summary>
    internal static class AccesoAuditoriaAttribute
    {
        public const string LDONG_PV = "VistaPreviaCfe";
    }

    // Helpers the PDF downloads call.
    public partial class PDFController : Controller
    {
        /// <summary>Audits an access of the CFE administration panel: the action and the document it shows.</summary>
        private static void accesoAuditoriaPanelAdministracionCfe(string accion, string tipoCfe, string serie, string numero, string rut)
        {
            RegistroAccesoController.GrabarAccesoArchivos(accion + tipoCfe + serie + numero + rut);
        }

        /// <summary>What every PDF download answers.</summary>
        private string ContentType => "application/pdf";

        /// <summary>The QR of a copy: the DGI's publication address and the security code of the last emission.</summary>
        private static void AgregaDatosQR(ParametrosBaseGenRepImpresa parametros)
        {
            parametros.UrlPublicacionCfeDgi = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPublicacionCfeDgi;
            var respuesta = System.Web.HttpContext.Current.Session[PlaceHolder.RespuestaDeUcfe] as RespuestaDeUcfe;
            if (respuesta != null) parametros.CodigoSeguridad = respuesta.CodigoSeguridad;
        }

        /// <summary>The document kind of the original a copy is printed as: "eTck" becomes "eTcknf" (the printing service's names).</summary>
        private static string ComprobanteOriginalADescargar(string tipoDocumento)
        {
            return tipoDocumento + "nf";
        }

        /// <summary>The document kind as the PDF's name shows it, from the DGI code its XML name ends with (n101: e-Ticket).</summary>
        private static string TransformarTipoDocParaMostrarEnPDF(string tipoDocumento)
        {
            return XmlUtils.DescripcionTipoCfe((CfeTypes)int.Parse(tipoDocumento.Substring(tipoDocumento.Length - 3)));
        }
        /// <summary>The printed representation of a document rebuilt from its XML: its parameters start empty.</summary>
        private static void prepararParametrosImpresionForTest(ParametrosBaseGenRepImpresa parametros)
        {
            if (parametros.Parametros == null) parametros.Parametros = new NameValueCollection();
        }
    }
}

namespace Trx.Cfe.Common
{
    /// <summary>Names the CFE preview (GetPdfCFEEmitidoPreview) passes to the printing service: the QR error parameter with its default, and the mark of a contingency document.</summary>
    public static class Constantes
    {
        public const string CODIGO_ERRROR_QR = "CodigoErrorQr";
        public const string CODIGO_ERRROR_DGI_DEFAULT = "0";
        public const string ESCONTINGENCIA = "EsContingencia";
    }
}
