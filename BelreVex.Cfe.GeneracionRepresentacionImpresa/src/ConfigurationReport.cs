namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// Plain settings holder with no logic or validation: every value stays at the type default (0,
    /// false or null) until a caller sets it, so consumers must treat zero counts and sizes as
    /// unset rather than as real limits.
    /// </summary>
    public class ConfigurationReport
    {
        /// <summary>
        /// (Tkt Local (no fisco)). Cantidad maxima de items en la última página. El limite puede ser
        /// menor dependiendo de la cantidad de items que ocupen más de una línea)
        /// </summary>
        public int cantItemsLastPage { set; get; }
        /// <summary>
        /// Cantidad de Items por pagina (Tkt Local no fisco))
        /// </summary>
        public int cantItemsPerPage { set; get; }
        /// <summary>
        ///  Ancho de página configurado en el reporte
        /// </summary>
        public int pageWidth { set; get; }
        /// <summary>
        ///  Alto de página configurado en el reporte
        /// </summary>
        public int pageHeight { set; get; }
        /// <summary>
        /// Tamaño fijo máximo de página, en el caso que sea más largo el ticket se dividirá en más de una página, el siguiente será igual a este.
        /// </summary>
        public int fixedPageSize { set; get; }
        /// <summary>
        /// Cantidad de paǵinas con el fixedPageSize
        /// </summary>
        public int fixedPageSizePages { set; get; }
        /// <summary>
        /// Se utiliza como tamaño en caracteres aproximado del item (línea), para calcular el tamaño total y determinar si se debe achicar el tamaño de la fuente
        /// </summary>
        public int fixedSizeItems { set; get; }
        /// <summary>
        /// Valor leido del atributo UsarPDF
        /// </summary>
        public bool UsePDFPrinting { set; get; }
        /// <summary>
        /// Adenda de parte de cliente (Leido del archivo de configuración)
        /// </summary>
        public bool Adenda { set; get; }
        /// <summary>
        /// Indica la altura de los items, cuando hay forzado de páginas.
        /// </summary>
        public int RollItemHeight { set; get; }
        /// <summary>
        /// Indica el extra logo de la altura en la primera página.
        /// </summary>
        public int RollIExtraHeight { set; get; }
        /// <summary>
        /// Indica el ancho del tiket
        /// </summary>
        public int RollIWidth { set; get; }
        /// <summary>
        /// Indica el ancho del tiket al seleccionar desde 2 "79 mm (3.15 pulgadas) ancho máximo del área imprimible"
        /// </summary>
        public int RollIWidth2 { set; get; }
        /// <summary>
        /// Switch for using the standard currency type; nothing here reads it, so its effect
        /// depends entirely on the layout code that consumes this configuration.
        /// </summary>
        public bool TipoMonedaEstandar { set; get; }
        /// <summary>
        /// Issuer's tax ID kept as a string, which preserves any leading zeros or formatting; null
        /// until assigned.
        /// </summary>
        public string RutEmisor { set; get; }

        /// <summary>
        /// Indica el margen negativo.
        /// </summary>
        public string NegativeMargin { set; get; }

        /// <summary>
        /// Utilizado con un tinyInt para indicar la posición de la imagen
        /// </summary>
        public int CenterImage { set; get; }

        /// <summary>
        /// Utilizado para indicar el tamaño de la columna de los items
        /// </summary>
        public int DescItemWidth { set; get; }

        /// <summary>
        /// Utilizado en caso de que el ticket no tenga visible el borde izquierdo.
        /// </summary>
        public int LeftMargin { set; get; }

        /// <summary>
        /// Utilizado para forzar la utilización del GDI
        /// </summary>
        public bool UseGdiPrint { set; get; }

        /// <summary>
        /// Checked por sentencia FWD "REFERENCIAS"
        /// </summary>
        public bool ReferenciasResguardo { set; get; }
    }
}
