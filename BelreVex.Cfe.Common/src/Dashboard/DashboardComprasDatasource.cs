/*
 * Builds the purchase rows for a dashboard. CreateData reads the company id from the web session
 * and takes a parameter string. It removes an optional ServiciosGenericos=1 marker and keeps it as
 * a flag, turns the rest into a date range through DashboardParametrosDatasource, and asks the
 * entity services for the matching rows. CreateDataServicios adds the marker and then reuses
 * CreateData. The three data-contract classes below carry the rows and parameter values that the
 * dashboards receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Common.Dashboard
{
    public class DashboardComprasDatasource
    {
        /// <summary>
        /// Returns null without querying when the session company id can't be read or the parameter
        /// string is null or empty.
        /// </summary>
        public static List<ItemCompraDashboard> CreateData(string parametros)
        {
            #region Validaciones
            int IdEmpresa = 0;
            // Any exception ends in null: no current request or session, a missing key, or a
            // stored value that is not an int.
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

            bool tipoComprasServicios = false;
            if (parametros != null && parametros.Contains("ServiciosGenericos=1"))
            {
                tipoComprasServicios = true;
                // The marker must be removed before date parsing. With "2023ServiciosGenericos=1",
                // the string left is "2023", which then parses as a whole year.
                parametros = parametros.Replace("ServiciosGenericos=1", string.Empty);
            }

            DateTime? fechaDesde;
            DateTime? fechaHasta;

            DashboardParametrosDatasource.CarcularDatetimesDesdeParametro(parametros, out fechaDesde, out fechaHasta);

            IEntityServices services = ServicesFactoryProvider.GetInstance().GetEntityServices();

            return services.ObtenerDetalleComprasParaDashboards(IdEmpresa, fechaDesde, fechaHasta, tipoComprasServicios);
        }

        /// <summary>
        /// Only the marker is appended, so "2023" becomes "2023ServiciosGenericos=1" and CreateData
        /// sets the services flag. An empty string still returns null.
        /// </summary>
        public static List<ItemCompraDashboard> CreateDataServicios(string parametros)
        {
            if (string.IsNullOrEmpty(parametros)) return null;
            parametros = parametros + "ServiciosGenericos=1";

            return CreateData(parametros);
        }
    }

    [Serializable()]
    [System.Runtime.Serialization.DataContract]
    public class ItemCompraDashboard
    {
        [System.Runtime.Serialization.DataMember]
        public string NombreProveedor { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string RutProveedor { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int TipoCfe { get; set; }

        [System.Runtime.Serialization.DataMember]
        public DateTime Fecha { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal Importe { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int Cantidad { get; set; }
    }

    [Serializable()]
    [System.Runtime.Serialization.DataContract]
    public class ItemVentaDashboard
    {
        [System.Runtime.Serialization.DataMember]
        public string Sucursal { get; set; }

        [System.Runtime.Serialization.DataMember]
        public decimal ImporteTotal { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int TipoCfe { get; set; }

        [System.Runtime.Serialization.DataMember]
        public DateTime FechaComprobante { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int Cantidad { get; set; }
    }

    [Serializable()]
    [System.Runtime.Serialization.DataContract]
    public class ParametroDashboard
    {
        [System.Runtime.Serialization.DataMember]
        public string Nombre { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int Posicion { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Valor { get; set; }
    }
}
