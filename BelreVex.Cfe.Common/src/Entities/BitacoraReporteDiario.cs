/*
 * Stores one log entry (entry date, user, comment) for a daily report, linked by IdReporte. Insert
 * writes it and stores the returned key, GetByIdReporteDiario lists the entries for one report,
 * and Equals and GetHashCode compare only Id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Bitacora de cambios para reporte diario
	/// </summary>
	[DataContract()]
	public class BitacoraReporteDiario : EntityBase
	{

		#region Constructores

		public BitacoraReporteDiario() { }

		public BitacoraReporteDiario(long id)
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

		/// <summary>
		/// A long, unlike the int parent ids of the billing logs; GetByIdReporteDiario takes the
		/// same long type.
		/// </summary>
		protected long _IdReporte;
		[DataMember()]
    public long IdReporte
    {
			get { return _IdReporte; }
			set { _IdReporte = value; }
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
		public bool Equals(BitacoraReporteDiario other)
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
		/// The argument is the report id matched against IdReporte, not an entry Id.
		/// </summary>
		public static List<BitacoraReporteDiario> GetByIdReporteDiario(long id)
		{
			return EntityServices.GetBitacoraParaReporteDiario(id);
		}

		public void Insert()
		{
		 // Id is replaced by the key returned from EntityServices.
		 this.Id=EntityServices.InsertBitacoraReporteDiario(this);
		}
		#endregion
	}
}
