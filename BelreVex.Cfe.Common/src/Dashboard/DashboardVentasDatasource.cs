/*
 * Builds the sales rows for a dashboard. The company id comes from the web session, the parameter
 * string becomes a date range through DashboardParametrosDatasource, and the entity services
 * return the rows.
 */
using System;
using System.Collections.Generic;
using System.Web;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Common.Dashboard
{
    public class DashboardVentasDatasource
    {
        /// <summary>
        /// Returns null when the session company id can't be read as an int or the parameter string
        /// is null or empty.
        /// </summary>
        public static List<ItemVentaDashboard> CreateData(string parametros)
        {
            #region Validaciones
            int IdEmpresa = 0;
            try
            {
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
            }
            catch (Exception)
            {
                return null;
            }
            if (string.IsNullOrEmpty(parametros)) return null;
            #endregion

            DateTime? fechaDesde;
            DateTime? fechaHasta;

            DashboardParametrosDatasource.CarcularDatetimesDesdeParametro(parametros, out fechaDesde, out fechaHasta);

            IEntityServices services = ServicesFactoryProvider.GetInstance().GetEntityServices();

            return services.ObtenerDetalleVentasParaDashboard(IdEmpresa, fechaDesde, fechaHasta);
        }
    }        
}
