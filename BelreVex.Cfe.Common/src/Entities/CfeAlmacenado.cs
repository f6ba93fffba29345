using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

// The SQL Server DAL fills Id, Serie and Numero (internal set) when it reads and inserts rows.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BelreVex.Cfe.Dal.SqlServer")]


namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Representa un CFE almacenado por EFACT.
	/// </summary>
    [DataContract]
	public class CfeAlmacenado : EntityBase
	{
		public CfeAlmacenado()
		{
            // DateTime.MinValue marks "not set"; Insertar replaces it with the current time, so an
            // explicit creation date must differ from it to survive.
            this.FechaCreacion = DateTime.MinValue;
		}

		/// <summary>
		/// Chains to the parameterless constructor so FechaCreacion keeps its not-set marker.
		/// </summary>
		public CfeAlmacenado(long id) : this()
		{
			this.Id = id;
		}

		/// <summary>
		/// Obtiene el identificador único del CFE almacenado.
		/// Lo asigna automáticamente EFACT.
		/// </summary>
        [DataMember]
        public long Id { get; internal set; }

		/// <summary>
		/// Obtiene el nombre del modelo al cual pertenece este CFE.
		/// </summary>
        [DataMember]
        public string Modelo { get; set; }

		/// <summary>
		/// Obtiene la versión del modelo al cual pertenece este CFE.
		/// </summary>
        [DataMember]
        public string VersionModelo { get; set; }

		/// <summary>
		/// Obtiene el ID de la empresa que dio de alta este CFE.
		/// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }


		/// <summary>
		/// Obtiene el estado del CFE almacenado.
		/// </summary>
        [DataMember]
        public EstadoCfeAlmacenado Estado { get; set; }

		/// <summary>
		/// Obtiene un título para CFE almacenado.
		/// </summary>
        [DataMember]
        public string Titulo { get; set; }


		/// <summary>
		/// Obtiene el tipo de CFE.
		/// </summary>
        [DataMember]
        public CfeTypes TipoCfe { get; set; }

		/// <summary>
		/// Obtiene la serie del CFE almacenado, sólo en caso de haber sido dado de alta definitiva.
		/// </summary>
        [DataMember]
        public string Serie { get; internal set; }

		/// <summary>
		/// Obtiene el número del CFE almacenado, sólo en caso de haber sido dado de alta definitiva.
		/// </summary>
        [DataMember]
        public int? Numero { get; internal set; }

		/// <summary>
		/// Obtiene un valor que indica si este CFE almacenado está eliminado.
		/// </summary>
        [DataMember]
        public bool Eliminado { get; set; }

		/// <summary>
		/// Obtiene o establece la fecha de creación del CFE almacenado.
		/// </summary>
        [DataMember]
        public DateTime FechaCreacion { get; set; }

		/// <summary>
		/// Obtiene o establece el nombre del usuario que creó el CFE almacenado.
		/// </summary>
        [DataMember]
        public string UsuarioCreacion { get; set; }

		/// <summary>
		/// Obtiene o establece la fecha de la última actualización.
		/// </summary>
        [DataMember]
        public DateTime? FechaUltimaActualizacion { get; set; }

		/// <summary>
		/// Obtiene o establece el nombre del usuario que realizó la última actualización
		/// del CFE almacenado.
		/// </summary>
        [DataMember]
        public string UsuarioUltimaActualizacion { get; set; }

        /// <summary>
        /// Valida que la instancia del objeto indicado sea igual a la de este objeto.
        /// </summary>
        /// <param name="other">El otro objeto que se desea validar.</param>
        /// <returns>True si el otro objeto es igual que este, false en caso contrario.</returns>
        public bool Equals(CfeAlmacenado other)
		{
			if (other == null)
			{
				return false;
			}

			if (Object.ReferenceEquals(this, other))
				return true;

			return other.Id == this.Id;
		}

		/// <summary>
		/// Retorna el código hash del objeto.
		/// </summary>
		/// <returns>El código hash del objeto.</returns>
		public override int GetHashCode()
		{
			return this.Id.GetHashCode();
		}

		/// <summary>
		/// Obtiene un CFE almacenado.
		/// </summary>
		/// <param name="id">el id de CFE almacenado</param>
		/// <param name="obtenerModelo">true para obtener el modelo de CFE almacenado.</param>
		/// <returns>El CFE almacenado.</returns>
		public static CfeAlmacenado Get(long id, bool obtenerModelo)
		{
			return EntityBase.EntityServices.GetCfeAlmacenado(id, obtenerModelo);
		}

		/// <summary>
		/// Shared insert path; null terminal and branch codes mean the stored CFE is inserted
		/// without them.
		/// </summary>
		void Insertar(string codigoTerminal, string codigoSucursal, List<Int32> leyendas)
		{
			// Model name is required before any store, update or copy.
			if (string.IsNullOrEmpty(this.Modelo))
				throw new Trx.Exceptions.BugException(Literales.ModelNullOrEmpty);

			if (FechaCreacion == DateTime.MinValue)
			{
				FechaCreacion = DateTime.Now;
			}

			// Id becomes the value returned by the insert, replacing any earlier one.
			this.Id = EntityBase.EntityServices.InsertCfeAlmacenado(
				this, codigoTerminal, codigoSucursal, leyendas);
		}

		/// <summary>
		/// Inserts without terminal and branch, so Serie and Numero are not reloaded.
		/// </summary>
		public void Insert(List<Int32> leyendas)
		{
			Insertar(null, null, leyendas);
		}

		public void Insert(string codigoTerminal, string codigoSucursal, List<Int32> leyendas)
		{
			// Terminal and branch are both required here; empty strings throw too, as
			// ArgumentNullException without a parameter name.
			if (string.IsNullOrEmpty(codigoTerminal))
				throw new ArgumentNullException();

			if (string.IsNullOrEmpty(codigoSucursal))
				throw new ArgumentNullException();

			Insertar(codigoTerminal, codigoSucursal, leyendas);

			// Reloads the saved row because series and number are set by the store and cannot be
			// set from outside this assembly.
			CfeAlmacenado cfeAlmacenado = CfeAlmacenado.Get(this.Id, false);

			this.Serie = cfeAlmacenado.Serie;
			this.Numero = cfeAlmacenado.Numero;
		}

		/// <summary>
		/// FechaUltimaActualizacion is stamped with local time before the update is sent, so the
		/// stored row carries it.
		/// </summary>
		void ActualizarCfeAlmacenado(string codigoTerminal, string codigoSucursal, string comentario, List<Int32> leyendas)
		{
            if (string.IsNullOrEmpty(Modelo))
                throw new Trx.Exceptions.BugException(Literales.ModelNullOrEmpty);

			this.FechaUltimaActualizacion = DateTime.Now;

			EntityBase.EntityServices.UpdateCfeAlmacenado(this, codigoTerminal, codigoSucursal, comentario, leyendas);
		}

		/// <summary>
		/// Actualiza un CFE almacenado.
		/// </summary>
		/// <param name="comentario">El comentario a agregar a la bitácora de cambios.</param>
		public void Update(string comentario, List<Int32> leyendas)
		{
			// Null terminal and branch; Serie and Numero are left as they were on this instance.
			ActualizarCfeAlmacenado(null, null, comentario, leyendas);
		}

		/// <summary>
		/// Actualiza un CFE almacenado.
		/// </summary>
		/// <param name="comentario">El comentario a agregar a la bitácora de cambios.</param>
		public void Update(string codigoTerminal, string codigoSucursal, string comentario, List<Int32> leyendas)
		{
			// After the update the row is read back so Serie and Numero reflect any number
			// assigned during it.
			ActualizarCfeAlmacenado(codigoTerminal, codigoSucursal, comentario, leyendas);

			// Get is called with false, so the model is not loaded for this read.
			CfeAlmacenado cfeAlmacenado = CfeAlmacenado.Get(this.Id, false);

			this.Serie = cfeAlmacenado.Serie;
			this.Numero = cfeAlmacenado.Numero;
		}

		/// <summary>
		/// Obtiene el registro de bitácora para este CFE almacenado.
		/// </summary>
		/// <returns>
		/// El registro de bitácora para este CFE almacenado.
		/// </returns>
		public List<BitacoraCfeAlmacenado> ObtenerRegistrosBitacora()
		{
			return BitacoraCfeAlmacenado.GetByIdCfeAlmacenado(this.Id);
		}

		/// <summary>
		/// Obtiene el listado de CFE almacenado que coinciden con el filtro especificado.
		/// </summary>
		/// <param name="filter">El filtro aplicar.</param>
		/// <param name="pageSize">El tamaño de la página a retornar.</param>
		/// <param name="totalRows">La cantidad total de filas para el filtro dado.</param>
		/// <returns>
		/// El listado de CFE almacenado que coinciden con el criterio indicado.
		/// </returns>
        public static List<CfeAlmacenado> ListadoConFiltroPrimeraPagina(CfeAlmacenadoFiltroPorUsuario filter, int pageSize,
            out int totalRows)
		{
			return EntityBase.EntityServices.GetCfeAlmacenadosWithFilterFirst(filter, pageSize, out totalRows);
		}

		/// <summary>
		/// Obtiene un página del listado de CFE almacenado que coinciden con el filtro especificado.
		/// </summary>
		/// <param name="filter">El filtro aplicar.</param>
		/// <param name="pageSize">El tamaño de la página a retornar.</param>
		/// <param name="pageNumber">Número de la página a retornar.</param>
		/// <returns>
		/// Una página del listado de CFE almacenado que coinciden con el criterio indicado.
		/// </returns>
        public static List<CfeAlmacenado> ListadoConFiltroOtraPagina(CfeAlmacenadoFiltroPorUsuario filter, int pageSize, int pageNumber)
		{
			return EntityBase.EntityServices.GetCfeAlmacenadosWithFilterPage(filter, pageSize, pageNumber);
		}

		/// <summary>
		/// Copy is produced by the entity services and returned as a new object; this instance is
		/// left as it was.
		/// </summary>
		CfeAlmacenado CopiarCfeAlmacenado(string usuarioCreacion, string codigoTerminal, string codigoSucursal)
		{
			if (string.IsNullOrEmpty(this.Modelo))
				throw new Trx.Exceptions.BugException(Literales.ModelNullOrEmpty);

			return EntityBase.EntityServices.CopiarCfeAlmacenado(this, usuarioCreacion, codigoTerminal, codigoSucursal);
		}

		public CfeAlmacenado Copiar(string usuarioCreacion)
		{
			// Copy without terminal and branch.
			return CopiarCfeAlmacenado(usuarioCreacion, null, null);
		}

		public CfeAlmacenado Copiar(string usuarioCreacion, string codigoTerminal, string codigoSucursal)
		{
			return CopiarCfeAlmacenado(usuarioCreacion, codigoTerminal, codigoSucursal);
		}

		public void Eliminar(string usuario)
		{
			// Only the Id and the user name are sent; this instance's Eliminado flag is not
			// changed here.
			EntityBase.EntityServices.EliminarCfeAlmacenado(this.Id, usuario);
		}
	}
}
