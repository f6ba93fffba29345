using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    ///     Clase de entidad lógica que representa una lista de precios.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ListaPrecios : EntityBase
    {
        #region Constructors

        /// <summary>
        ///     Constructor.
        /// </summary>
        public ListaPrecios()
        {
        }

        #endregion

        /// <summary>
        ///      Identificador de la lista de precios.
        /// </summary>
        [DataMember]
        public Int32 Id { get; set; }

        /// <summary>
        ///     Identificador de la empresa a la que pertenece la lista de precios.
        /// </summary>
        [DataMember]
        public Int32 IdEmpresa { get; set; }

        /// <summary>
        ///     Nombre de la lista de precios.
        /// </summary>
        [DataMember]
        public String Nombre { get; set; }

        /// <summary>
        ///     Descripción de la lista de precios.
        /// </summary>
        [DataMember]
        public String Descripcion { get; set; }

        /// <summary>
        /// Tipo de lista de precios: Norma (sin base referencia), Basada (Base referencia), Margen.
        /// En la versión inicial del producto es usado es Norma.
        /// </summary>
        [DataMember]
        public TipoListaPrecios? Tipo { get; set; }

        /// <summary>
        /// Identificador de la lista de precios en que esta basada.
        /// Solo en caso de que el tipo sea Basada o Margen.
        /// En la versión inicial del producto no es usado.
        /// </summary>
        [DataMember]
        public Int32? BasadaEn { get; set; }
        
        /// <summary>
        ///     Lista de items de la lista de precios.
        /// </summary>
        [DataMember]
        public List<ListaPreciosItem> Items { get; set; }

        /// <summary>
        ///     Todas las Sucursales separadas por comas (adicionalmente en el origen cada una se encuentra entre parentesis)..
        /// </summary>
        [DataMember]
        public String Sucursales { get; set; }

        /// <summary>
        ///     Todos los Clientes separados por comas (adicionalmente en el origen cada uno se encuentra entre comillas).
        /// </summary>
        [DataMember]
        public String Clientes { get; set; }

        /// <summary>
        /// Obtiene o establece si es la lista de precios por defecto.
        /// </summary>
        [DataMember]
        public Boolean ListaPorDefecto { get; set; }

        #region IEquatable<ListaPrecios> Members

        /// <summary>
        ///     Indica si dos instancias de esa clase representan el mismo objeto.
        /// </summary>
        /// <param name="other">La otra instancia a comparar.</param>
        /// <returns>Devuelve true si son iguales.</returns>
        public Boolean Equals(ListaPrecios other)
        {
            // Only a null argument returns false; a non-null list of any Id is compared by Id
            // alone, so two unsaved lists that both still hold the default Id of zero count as
            // equal.
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Id == Id;
        }

        #endregion

        /// <summary>
        ///     obtiene un hash code en función del identificador.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same Id as Equals, so equal lists share a hash; changing Id after
            // an Insert moves the list to a new hash, and a copy already held in a hash set or
            // dictionary key will no longer be found.
            return Id.GetHashCode();
        }


        #region Static Methods

        /// <summary>
        ///     Obtiene una lista de precios en función de su identificador.
        /// </summary>
        /// <param name="id">Identificador de la lista de precios.</param>
        /// <param name="cargarItems">Cargar items</param>
        /// <returns>Una lista de precios.</returns>
        public static ListaPrecios Get(Int32 id, Boolean cargarItems = false)
        {
            // With cargarItems left false the Items list is not requested, so code reading Items
            // on the result must ask for them explicitly.
            return EntityServices.GetListaPrecios(id, cargarItems);
        }

        /// <summary>
        ///     Obtiene una lista con las listas de precios que satisfacen los filtros.
        /// </summary>
        /// <param name="filter">Filtro de lista de precios.</param>
        /// <param name="pageSize">Número máximo de items para la página.</param>
        /// <param name="totalRows">Total de filas al aplicar el filtro independientemente de la cantidad de items en la página.</param>
        /// <returns>Una lista con las listas de precios que satisfacen los filtros.</returns>
        public static List<ListaPrecios> GetWithFilterFirst(ListaPreciosFilter filter, Int32 pageSize, out Int32 totalRows)
        {
            // This fetches the first page and returns the total row count through totalRows;
            // callers use that count to size the paging before calling GetWithFilterPage for the
            // later pages.
            return EntityServices.GetListaPreciosWithFilterFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        ///     Obtiene todas las listas de precios que satisfacen el filtro.
        /// </summary>
        /// <param name="filter">Filtro de datos.</param>
        /// <param name="pageSize">Número máximo de items por página.</param>
        /// <param name="pageNumber">Número de página siguiendo con la página pasada.</param>
        /// <returns>Una lista de listas de precios.</returns>
        public static List<ListaPrecios> GetWithFilterPage(ListaPreciosFilter filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetListaPreciosWithFilterPage(filter, pageSize, pageNumber);
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Inserta una nueva lista de precios.
        /// </summary>
        public void Insert(String tipoMoneda = null, decimal porcentaje = 0)
        {
            // The Id returned by the service overwrites this instance's Id, so the instance is
            // only usable for Update or Delete after Insert returns. tipoMoneda and porcentaje are
            // passed through unchanged; by default they are null and zero.
            Id = EntityServices.InsertListaPrecios(this, tipoMoneda, porcentaje);
        }

        /// <summary>
        ///     Actualiza la lista de precios con los datos de la instancia actual.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateListaPrecios(this);
        }

        /// <summary>
        ///     Elimina la lista de precios.
        /// </summary>
        public void Delete()
        {
            // The default list is rejected here before the service is called, so nothing is
            // removed; the message is a resource key rather than display text.
            if (ListaPorDefecto) throw new ApplicationException("ListaPrecios_ListaPrecioPorDefecto_ExceptionEliminarListaPrecios");

            EntityServices.DeleteListaPrecios(this);
        }

        /// <summary>
        /// Actualiza en masa los precios en la lista de precios dada.
        /// </summary>
        public static void ActualizarPrecioListaPrecios(int id, decimal porcentaje, string tipoMoneda, int? basadaEn)
        {
            // This static call works by Id without loading the list; porcentaje, tipoMoneda and
            // basadaEn go straight to the service, which applies the bulk change.
            EntityServices.ActualizarPrecioListaPrecios(id, porcentaje, tipoMoneda, basadaEn);
        }

        #endregion
    }
}
