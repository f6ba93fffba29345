using System.Collections.Generic;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// Interface para generar la representación impresa
    /// </summary>
    public interface IGeneradorRepresentacionImpresa
    {
        /// <summary>
        /// Cancela la generacion de la representacion impresa.
        /// </summary>
        void Timeout();

        /// <summary>
        /// Generar representación impresa
        /// </summary>
        byte[] Generar(ParametrosBaseGenRepImpresa parametrosGeneracion, bool esImpresionDeTest = false);

        /// <summary>
        /// Generar imagen a partir de representación impresa.
        /// </summary>
        /// <returns>List&lt;byte[]&gt;</returns>
        List<byte[]> GenerarImagen(ParametrosBaseGenRepImpresa parametrosGeneracion, string formato, int dpiX, int dpiY, bool esImpresionDeTest = false);

        /// <summary>
        /// Imprimirá la representación impresa.
        /// </summary>
        /// <param name="impresora">Impresora en donde se desea imprimir</param>
        void Imprimir(ParametrosBaseGenRepImpresa parametrosGeneracion, string impresora, int copias, bool esImpresionDeTest = false);
    }
}
