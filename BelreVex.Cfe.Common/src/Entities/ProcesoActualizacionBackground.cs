/*
 * Records one background update process: its name, creation, first-run and finish dates, free-text
 * comments, and tracking data. The tracking data includes a target and a reached position as
 * nullable longs, a run count and the total run time in minutes. Most timing and progress fields
 * are nullable, so they can stay unset before the process runs. Equality and hashing both rest on
 * Id alone.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class ProcesoActualizacionBackground : EntityBase
	{
		#region Propiedades

		[DataMember]
		public int Id
		{
			get; set;
		}

		[DataMember]
		public string Nombre
		{
			get; set;
		}
		
		[DataMember]
		public DateTime FechaAlta
		{
			get; set;
		}
		
		[DataMember]
		public DateTime? FechaPrimeraEjecucion
		{
			get; set;
		}
		
		[DataMember]
		public DateTime? FechaFinalizacion
		{
			get; set;
		}

		[DataMember]
		public string Comentarios
		{
			get; set;
		}
		
		[DataMember]
		public long? EjecutarHasta
		{
			get; set;
		}
		
		[DataMember]
		public long? EjecutadoHasta
		{
			get; set;
		}
		
		[DataMember]
		public string DatoAdicionalDeSeguimiento
		{
			get; set;
		}

		[DataMember]
		public int? CantidadEjecuciones
		{
			get; set;
		}

		[DataMember]
		public int? TiempoTotalEjecucionEnMin
		{
			get; set;
		}

		#endregion Propiedades

		public ProcesoActualizacionBackground() { }
		
		/// <summary>
		/// Returns false for null and true for the same reference or a matching Id, whatever the
		/// other fields hold.
		/// </summary>
		public bool Equals(ProcesoActualizacionBackground other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return other.Id == Id;
		}

		public override int GetHashCode()
		{
			// Returns Id itself as the hash, so instances that Equals matches share a hash.
			return Id;
		}
	}
}
