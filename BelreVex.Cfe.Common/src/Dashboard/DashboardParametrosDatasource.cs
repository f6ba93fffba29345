/*
 * Turns a dashboard parameter string into an optional date range and fetches the values of a named
 * dashboard parameter from the entity services. Year-based ranges run from January 1 of the start
 * year to January 1 of the year after the end year.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Common.Dashboard
{
    public class DashboardParametrosDatasource
    {
        internal static void CarcularDatetimesDesdeParametro(string parametro, out DateTime? fechaDesde, out DateTime? fechaHasta)
        {
            fechaDesde = null;
            fechaHasta = null;

            int ano;
            if (Int32.TryParse(parametro, out ano))
            {
                fechaDesde = new DateTime(ano, 1, 1);
                fechaHasta = new DateTime(ano + 1, 1, 1);
            }
            else
            {
                int anoDesde;
                int anoHasta;
                if (parametro.IndexOf("AñoDesdeAno=") != -1
                         && parametro.IndexOf("AñoHastaAno=") != -1)
                {
                    // Dropping the start key leaves "2020 AñoHastaAno=2022". The text before the
                    // end key is then the start year and the text after it is the end year, giving
                    // 2020-01-01 to 2023-01-01.
                    string trozoFinal = parametro.Replace("AñoDesdeAno=", string.Empty).Trim();
                    string strAnoDesde = trozoFinal.Substring(0, trozoFinal.IndexOf("AñoHastaAno=")).Trim();
                    string strAnoHasta = trozoFinal.Substring(trozoFinal.IndexOf("AñoHastaAno=") + "AñoHastaAno=".Length).Trim();

                    bool ok1 = Int32.TryParse(strAnoDesde, out anoDesde);
                    bool ok2 = Int32.TryParse(strAnoHasta, out anoHasta);
                    fechaDesde = new DateTime(anoDesde, 1, 1);
                    fechaHasta = new DateTime(anoHasta + 1, 1, 1);
                }

                if (parametro.IndexOf("UltimosDoceMeses") != -1)
                {
                    DateTime temp = DateTime.Now.AddMonths(-12);
                    DateTime actual = DateTime.Now;
                    // Both bounds fall on the first of a month, so a run in March 2024 gives
                    // 2023-03-01 to 2024-03-01.
                    fechaDesde = new DateTime(temp.Year, temp.Month, 1);
                    fechaHasta = new DateTime(DateTime.Now.Year, actual.Month, 1);
                }

                if (parametro.IndexOf("TodosLosAños") != -1)
                {
                    fechaDesde = null;
                    fechaHasta = null;
                }

            }
        }

        public static List<ParametroDashboard> CreateData(string tipoReporte, string nombreParametro)
        {
            IEntityServices services = ServicesFactoryProvider.GetInstance().GetEntityServices();
            return services.ObtenerValoresDeUnParametroDashboard(tipoReporte, nombreParametro);
        }
    }
}
