using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Representa una entrada a la bitácora del sistema.
	/// </summary>
	[DataContract]
	public class BitacoraUsuario : EntityBase
	{
		/// <summary>
		/// Parameterless constructor leaves Id at zero until Insert assigns the value returned by
		/// the security services.
		/// </summary>
		public BitacoraUsuario()
		{
		}

		/// <summary>
		/// Builds an instance that carries only an Id, enough for Equals and GetHashCode, which
		/// compare nothing else.
		/// </summary>
		public BitacoraUsuario(long id)
		{
			this.Id = id;
		}

		/// <summary>
		/// Obtiene o establece el ID del registro
		/// </summary>
		[DataMember]
		public long Id { get; set; }

		/// <summary>
		/// Obtiene o establece el RUT de la empresa relacionada con la entrada de bitácora.
		/// </summary>
		[DataMember]
		public string RutEmpresa { get; set; }

		/// <summary>
		/// Obtiene o establece la fecha de la entrada de bitácora.
		/// </summary>
		[DataMember]
		public DateTime FechaEntrada { get; set; }

		/// <summary>
		/// Name of the user the entry is recorded for.
		/// </summary>
		[DataMember]
		public string Usuario { get; set; }

		/// <summary>
		/// Obtiene o establece el tipo de la entrada de bitácora.
		/// </summary>
		[DataMember]
		public BitacoraUsuarioTiposEntrada TipoEntrada { get; set; }

		/// <summary>
		/// Obtiene o establece el comentario de la entrada de bitácora.
		/// </summary>
		[DataMember]
		public string Comentario { get; set; }

		/// <summary>
		/// Nullable, so an entry may carry no user type.
		/// </summary>
		[DataMember]
		public TipoUsuario? TipoUsuario { get; set; }

        /// <summary>
        /// User affected by the action, kept apart from Usuario, the user recorded for the entry.
        /// </summary>
        [DataMember]
        public string UsuarioModificado { get; set; }

        /// <summary>
        /// Valida que la instancia del objeto indicado sea igual a la de este objeto.
        /// </summary>
        /// <param name="other">El otro objeto que se desea validar.</param>
        /// <returns>True si el otro objeto es igual que este, false en caso contrario.</returns>
        public bool Equals(BitacoraUsuario other)
		{
			if (other == null)
			{
				return false;
			}

			// The same reference is equal without comparing Ids.
			if (Object.ReferenceEquals(this, other))
				return true;

			// Equality rests on Id alone, so two unsaved entries with Id zero compare equal.
			return other.Id == this.Id;
		}

		/// <summary>
		/// Retorna el código hash del objeto.
		/// </summary>
		/// <returns>El código hash del objeto.</returns>
		public override int GetHashCode()
		{
			// Hash uses only Id, matching Equals; changing Id while the object sits in a hash set
			// or dictionary key loses it there.
			return this.Id.GetHashCode();
		}

		/// <summary>
		/// Inserta un nuevo registro en la bitácora.
		/// </summary>
		public void Insert()
		{
			// Id is overwritten with the value returned by the insert, so the entry should be
			// inserted once.
			this.Id = EntityBase.SecurityServices.InsertBitacoraUsuario(this);
		}

		/// <summary>
		/// Obtiene las entradas de bitácora que coinciden con el filtro especificado.
		/// </summary>
		/// <param name="filter">El filtro a aplicar.</param>
		/// <param name="pageSize">El tamaño de la página a retornar.</param>
		/// <param name="totalRows">La cantidad total de filas para el filtro dado.</param>
		/// <returns>
		/// El listado de entradas de bitácora que coinciden con el criterio indicado.
		/// </returns>
		public static List<BitacoraUsuario> GetWithFilterByFechaFirst(BitacoraUsuarioFiltroFecha filter, int pageSize, out int totalRows)
		{
			// totalRows is the count for the whole filter, letting the caller work out how many
			// pages of pageSize exist before asking for later pages.
			return EntityBase.SecurityServices.GetBitacoraUsuarioWithFilterByFechaFirst(filter, pageSize, out totalRows);
		}

		/// <summary>
		/// Obtiene las entradas de bitácora que coinciden con el filtro especificado.
		/// </summary>
		/// <param name="filter">El filtro a aplicar.</param>
		/// <param name="pageSize">El tamaño de la página a retornar.</param>
		/// <param name="pageNumber">Número de la página a retornar.</param>
		/// <returns>
		/// El listado de entradas de bitácora que coinciden con el criterio indicado
		/// en la página especificada.
		/// </returns>
		public static List<BitacoraUsuario> GetWithFilterByFechaPage(BitacoraUsuarioFiltroFecha filter, int pageSize, int pageNumber)
		{
			// Later pages carry no total; it comes from GetWithFilterByFechaFirst with the same
			// filter and pageSize.
			return EntityBase.SecurityServices.GetBitacoraUsuarioWithFilterByFechaPage(filter, pageSize, pageNumber);
		}
	}
}
