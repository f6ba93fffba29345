using System.Collections.Generic;
using System.Linq;
using Reports;
using BelreVex.Cfe.Common.Entities;


namespace BelreVex.Cfe.Core
{
    public static partial class ReportGenerator
    {
        /// <summary>
        /// Adds one entry for each field that is zero in every row of cuts, so a field that is
        /// nonzero for any single client adds nothing. A null cuts list throws, and so does a null
        /// row.
        /// </summary>
        private static List<string> GetMandanteOmittedFields(List<ComprobanteTotalesPorMandante> cuts)
        {
            // Entries appear in the order the checks run below, one entry at most per field.
            List<string> omittedFields = new List<string>();

            // With an empty cuts list every count is 0 == 0, so all fifteen entries are added.
            if (cuts.Where(x => x.MontoExportacionYAsimilados == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(33950));
            if (cuts.Where(x => x.MontoImpuestoPercibido == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34005));
            if (cuts.Where(x => x.MontoIvaEnSuspenso == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34050));
            if (cuts.Where(x => x.MontoNetoIvaOtraTasa == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34087));
            if (cuts.Where(x => x.MontoNetoIvaTasaBasica == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34128));
            if (cuts.Where(x => x.MontoNetoIvaTasaMinima == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34173));
            if (cuts.Where(x => x.MontoNoFacturable == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34218));
            if (cuts.Where(x => x.MontoNoGravado == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34253));
            if (cuts.Where(x => x.MontoTotal == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34282));
            if (cuts.Where(x => x.MontoTotalAPagar == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34303));
            if (cuts.Where(x => x.TotalCreditosFiscales == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34336));
            if (cuts.Where(x => x.TotalIvaOtraTasa == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34379));
            if (cuts.Where(x => x.TotalIvaTasaBasica == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34412));
            if (cuts.Where(x => x.TotalIvaTasaMinima == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34449));
            if (cuts.Where(x => x.TotalMontoRetenido == 0).ToList().Count == cuts.Count)
                omittedFields.Add(StringTable.GetString(34486));

            return omittedFields;
        }
    }
}
