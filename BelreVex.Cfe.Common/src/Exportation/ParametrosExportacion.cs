#region Usings

using System.Runtime.Serialization;

#endregion

namespace BelreVex.Cfe.Common.Exportation
{
    [DataContract]
    public sealed class ParametrosExportacion
    {
        /// <summary>
        /// Process-wide default read by every later constructor call, so changing it changes the
        /// default for all new instances.
        /// </summary>
        public static char SeparadorCamposPorDefecto = '\t';

        /// <summary>
        /// Deserialized instances do not run this constructor, so any member absent from the
        /// message arrives as false or '\0' rather than these defaults.
        /// </summary>
        public ParametrosExportacion()
        {
            SeparadorCampos = SeparadorCamposPorDefecto;
            // Compression is on by default. Turning it off makes the export come back as
            // ResultadoExportacionFlat.
            ComprimirResultado = true;
        }

        /// <summary>
        ///     Caracter usado en el archivo para separar los distintos campos
        /// </summary>
        [DataMember]
        public char SeparadorCampos { get; set; }

        /// <summary>
        ///     Indica si la primera línea del archivo contiene los títulos de las columnas
        /// </summary>
        [DataMember]
        public bool PrimeraLineaConEncabezado { get; set; }

        /// <summary>
        ///     Indica si se debe comprimir el resultado o no
        ///     (si el parámetro es falso, la exportación se retorna con
        ///     el tipo <see cref="ResultadoExportacionFlat" />).
        /// </summary>
        [DataMember]
        public bool ComprimirResultado { get; set; }

        /// <summary>
        ///     Indica si se debe entregar los datos exportados mediante
        ///     un file transfer
        /// </summary>
        [DataMember]
        public bool EntregarViaFileTransfer { get; set; }

        /// <summary>
        ///     Indica si el proceso debe hacerse de manera diferida
        /// </summary>
        [DataMember]
        public bool Diferir { get; set; }
    }
}
