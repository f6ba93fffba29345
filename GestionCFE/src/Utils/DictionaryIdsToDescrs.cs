using System;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Descriptions of the header fields of the printed formats (EmpresaController). The table
    /// is in no file here, so a job that needs it stops.
    /// </summary>
    public static class DictionaryIdsToDescrs
    {
        public static string getCampoEncabezado(TipoCampoEncabezadoPDF campo)
        {
            throw new NotSupportedException("La descripción de los campos de encabezado no está en ningún archivo.");
        }
    }
}
