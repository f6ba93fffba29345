/*
 * Data contract that tracks one company's export-and-delete process. It records creation,
 * first-run and finish times, the month to migrate, the run count, total minutes and the primary
 * and secondary stage. Identity rests on Id alone.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class ProcesoExportacionEliminacionEmpresa : EntityBase
    {
		[DataMember]
		public Int64 Id { get; set; }

		[DataMember]
		public int IdEmpresa { get; set; }

		[DataMember]
		public DateTime FechaAlta { get; set; }

		[DataMember]
		public DateTime? FechaPrimeraEjecucion { get; set; }

		[DataMember]
		public DateTime? FechaFinalizacion { get; set; }

		[DataMember]
		public DateTime? FechaMesMigrar { get; set; }

		[DataMember]
		public int? CantidadEjecuciones { get; set; }

		[DataMember]
		public int? TiempoTotalEjecucionEnMin { get; set; }

		[DataMember]
		public BelreVex.Cfe.Entities.EtapaExportacionEmpresa EtapaProceso { get; set; }

		[DataMember]
		public BelreVex.Cfe.Entities.EtapaExportacionEmpresaSecundaria EtapaProcesoSecundaria { get; set; }

        /// <summary>
        /// Two instances with the same Id are equal even when every other field differs, and null
        /// is never equal.
        /// </summary>
        public Boolean Equals(ProcesoExportacionEliminacionEmpresa other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Id == this.Id;
        }

        /// <summary>
        /// Casting Id to int keeps only its low 32 bits in the default unchecked context, so
        /// distinct ids can share a hash code, while Equals still separates them.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this.Id;
        }
    }
}
