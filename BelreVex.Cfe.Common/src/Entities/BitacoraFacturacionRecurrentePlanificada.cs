/*
 * Stores one log entry (entry date, user, comment) linked to a planned recurring billing record
 * through IdFacturacionRecurrentePlanificada. Entries are written with Insert and read back as a
 * list per parent id through EntityServices, and the class has no Update. Equality and hashing use
 * the long Id alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Bitacora de cambios para facturacion recurrente planificada
	/// </summary>
	[DataContract()]
	public class BitacoraFacturacionRecurrentePlanificada : EntityBase
	{

		#region Constructores

		public BitacoraFacturacionRecurrentePlanificada() { }

		/// <summary>
		/// Sets only Id and leaves the other fields at their defaults, which is enough for Equals
		/// and GetHashCode.
		/// </summary>
		public BitacoraFacturacionRecurrentePlanificada(long id)
		{
			this.Id = id;
		}
		#endregion

		#region Atributos

		protected long _Id;
		[DataMember()]
    public long Id
    {
			get { return _Id; }
			set { _Id = value; }
    }

		protected int _IdFacturacionRecurrentePlanificada;
		[DataMember()]
    public int IdFacturacionRecurrentePlanificada
    {
			get { return _IdFacturacionRecurrentePlanificada; }
			set { _IdFacturacionRecurrentePlanificada = value; }
    }

		protected DateTime _FechaEntrada;
		[DataMember()]
    public DateTime FechaEntrada
    {
			get { return _FechaEntrada; }
			set { _FechaEntrada = value; }
    }

		protected string _Usuario;
		[DataMember()]
    public string Usuario
    {
			get { return _Usuario; }
			set { _Usuario = value; }
    }

		protected string _Comentario;
		[DataMember()]
    public string Comentario
    {
			get { return _Comentario; }
			set { _Comentario = value; }
    }

		#endregion

		#region Operaciones
		public bool Equals(BitacoraFacturacionRecurrentePlanificada other)
		{
			if (other == null)
			    return false;

			if (ReferenceEquals(this, other))
			    return true;

			return other.Id == this.Id;
		}

		public override int GetHashCode()
		{
			return this.Id.GetHashCode();
		}

		/// <summary>
		/// The argument is the parent record's id, not an entry Id; the result holds every entry
		/// the service returns for that parent.
		/// </summary>
		public static List<BitacoraFacturacionRecurrentePlanificada> GetByIdFacturacionRecurrentePlanificada(int id)
		{
			return EntityServices.GetBitacoraParaFacturacionRecurrentePlanificada(id);
		}

		/// <summary>
		/// Overwrites Id, including one passed to the constructor, with the key returned by the
		/// service.
		/// </summary>
		public void Insert()
		{
		 this.Id=EntityServices.InsertBitacoraFacturacionRecurrentePlanificada(this);
		}
		#endregion
	}
}
