using System;
using System.Collections.Specialized;

namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// What the printed-representation generator needs for one CFE: its signed XML and addenda,
    /// the DGI texts printed on it, where to write it and in which format, and free printer
    /// parameters.
    /// </summary>
    [Serializable]
    public class ParametrosBaseGenRepImpresa
    {
        /// <summary>
        /// Separates the printings in a printer setting ("printing;printing").
        /// </summary>
        public const char SeparadorParametrosImpresora = ';';

        /// <summary>
        /// Separates a parameter's name from its value ("name=value").
        /// </summary>
        public const char SeparadorNombreValorParametro = '=';

        /// <summary>
        /// Printer parameter with the number of copies.
        /// </summary>
        public const string ParametroCantidadCopias = "copias";

        public string Xml { get; set; }

        public string Adenda { get; set; }

        public string CodigoSeguridad { get; set; }

        public string ResolucionDgi { get; set; }

        public string SitioPublicacion { get; set; }

        public string UrlPublicacionCfeDgi { get; set; }

        public string RepImpresasDirectory { get; set; }

        public string CodigoComercio { get; set; }

        public FormatoRepresentacionImpresa FormatoPreferido { get; set; }

        public NameValueCollection Parametros { get; set; }

        public bool RechazadoPorDgi { get; set; }

        public bool LogoCentrado { get; set; }

        public bool EsImpresionDeTest { get; set; }

        public int? FormateoDecimales { get; set; }
    }
}
