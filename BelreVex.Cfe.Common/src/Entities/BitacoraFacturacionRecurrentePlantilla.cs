/*
 * Stores one log entry (entry date, user, comment) for a recurring billing template, linked
 * through IdFacturacionRecurrentePlantilla. It follows the same pattern as the planned billing
 * log: Insert writes an entry and keeps the returned key, a static call reads the list for a
 * template, and identity rests on Id alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Bitacora de cambios para facturacion recurrente plantillas
	/// </summary>
	[DataContract()]
	public class BitacoraFacturacionRecurrentePlantilla : EntityBase
	{

		#region Constructores

		public BitacoraFacturacionRecurrentePlantilla() { }

		/// <summary>
		/// Only Id is set, so an instance built this way compares equal to a loaded entry with the
		/// same Id.
		/// </summary>
		public BitacoraFacturacionRecurrentePlantilla(long id)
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

		protected int _IdFacturacionRecurrentePlantilla;
		[DataMember()]
    public int IdFacturacionRecurrentePlantilla
    {
			get { return _IdFacturacionRecurrentePlantilla; }
			set { _IdFacturacionRecurrentePlantilla = value; }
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
		public bool Equals(BitacoraFacturacionRecurrentePlantilla other)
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
		/// Looks entries up by the template's int id, which is a different key from the long Id of
		/// each entry.
		/// </summary>
		public static List<BitacoraFacturacionRecurrentePlantilla> GetByIdFacturacionRecurrentePlantilla(int id)
		{
			return EntityServices.GetBitacoraParaFacturacionRecurrentePlantilla(id);
		}

		public void Insert()
		{
		 // Takes the key from EntityServices and replaces whatever Id held before.
		 this.Id=EntityServices.InsertBitacoraFacturacionRecurrentePlantilla(this);
		}
		#endregion
	}
}
