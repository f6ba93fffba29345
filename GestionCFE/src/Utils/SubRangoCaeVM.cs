/*
 * Copies a SubRangoCae entity into a view-model that pages can bind to, and prebuilds the markup
 * for a delete-sub-rango-cae element in InputAnular. The entity constructor leaves IdEmpresa
 * unset.
 */
using System;
using System.Web;
using Comun = BelreVex.Cfe.Common;
using Entities = BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
   public class SubRangoCaeVM
    {
        public SubRangoCaeVM() { }

        public SubRangoCaeVM(Entities.SubRangoCae src) 
        {
            Desde = src.Desde;
            Hasta = src.Hasta;
            PuntoDeEmision = src.PuntoDeEmision;
            Estado = src.Estado;
            Reporte = src.Reporte;
            Comentarios = src.Comentarios;
            TipoCfe = src.TipoCfe;
            Serie = src.Serie;
            // TipoCfe is written as its integer value and Estado as its enum name; for example,
            // type 101, serie A and range 1 to 100 give idTipoCfe="101" serie="A" desde="1"
            // hasta="100".
            InputAnular = String.Format("<delete-sub-rango-cae idTipoCfe=\"{0}\" serie=\"{1}\" desde=\"{2}\" hasta=\"{3}\" estado=\"{4}\">", (int)TipoCfe, Serie, Desde, Hasta, Estado);
        }

        public int Desde { get; set; }

        public int Hasta { get; set; }
        
        public string PuntoDeEmision { get; set; }
        
        public Entities.EstadoSubRangoCae Estado { get; set; }
        
        public DateTime? Reporte { get; set; }

        public string Comentarios { get; set; }

        public Comun.CfeTypes TipoCfe { get; set; }

        public string Serie { get; set; }

        public string InputAnular { get; set; }

        public int? IdEmpresa { get; set; }
    }
}
