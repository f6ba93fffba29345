/*
 * Carries one CAE (a company's authorized number range for one CFE type and series, with its
 * authorization data and dates) as a plain view model. The copy constructor lifts each field from
 * the Cae entity so the CAE screen can show it before import. The empty constructor lets an
 * instance be built blank and filled property by property, as MVC model binding needs.
 */
using System;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    /// <summary>
    /// CAE read from an uploaded DGI file, as the CAE screen shows it before it is imported.
    /// </summary>
    public class CaeVM
    {
        public CaeVM() { }

        /// <summary>
        /// Copies field by field, so src must not be null, since the first read dereferences it;
        /// later changes to src's properties do not reach this copy.
        /// </summary>
        public CaeVM(Cae src)
        {
            Id = src.Id;
            IdEmpresa = src.IdEmpresa;
            IdSucursal = src.IdSucursal;
            TipoCfe = src.TipoCfe;
            Serie = src.Serie;
            NumeroDesde = src.NumeroDesde;
            NumeroHasta = src.NumeroHasta;
            EntregadoHasta = src.EntregadoHasta;
            NumeroAutorizacion = src.NumeroAutorizacion;
            TipoAutorizacion = src.TipoAutorizacion;
            FechaEmision = src.FechaEmision;
            FechaVencimiento = src.FechaVencimiento;
        }

        public int Id { get; set; }
        public int IdEmpresa { get; set; }
        public int? IdSucursal { get; set; }
        public CfeTypes TipoCfe { get; set; }
        public string Serie { get; set; }
        public int NumeroDesde { get; set; }
        public int NumeroHasta { get; set; }
        public int? EntregadoHasta { get; set; }
        public long NumeroAutorizacion { get; set; }
        public string TipoAutorizacion { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime FechaVencimiento { get; set; }
    }
}
