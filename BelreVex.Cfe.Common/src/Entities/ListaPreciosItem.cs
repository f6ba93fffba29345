using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    ///     Clase de entidad lógica que representa un item de lista de precios.
    /// </summary>
    [DataContract]
    public class ListaPreciosItem : EntityBase
    {

        /// <summary>
        ///     Identificador del item de lista de precios.
        /// </summary>
        [DataMember]
        public Int32 Id { get; set; }

        /// <summary>
        ///     Identificador de la lista de precios a la que pertenece.
        /// </summary>
        [DataMember]
        public Int32 IdListaPrecios { get; set; }

        /// <summary>
        ///     Identificador del producto.
        /// </summary>
        [DataMember]
        public Int64 IdProducto { get; set; }

        /// <summary>
        ///     Precio del producto en la lista de precios.
        /// </summary>
        [DataMember]
        public Decimal? Precio { get; set; }

        /// <summary>
        ///     Tipo de moneda en la que se encuentra el precio del producto en la lista de precios.
        /// </summary>
        [DataMember]
        public String TipoMoneda { get; set; }

        /// <summary>
        /// Indica si el precio del producto se puede modificar en el sistema TRX.
        /// In la versión inicial del producto no es usado.
        /// </summary>
        [DataMember]
        public Boolean PrecioModificablePorUsuario { get; set; }

        /// <summary>
        /// Producto relacionado.
        /// </summary>
        [DataMember]
        public Producto Producto { get; set; }

        /// <summary>
        ///     Precio del producto según el artículo.
        /// </summary>
        [DataMember]
        public Decimal? PrecioDefecto { get; set; }
        #region IEquatable<ListaPrecios> Members

        /// <summary>
        ///     Indica si dos instancias de esa clase representan el mismo objeto.
        /// </summary>
        /// <param name="other">La otra instancia a comparar.</param>
        /// <returns>Devuelve true si son iguales.</returns>
        public Boolean Equals(ListaPrecios other)
        {
            // This overload takes a ListaPrecios, not a ListaPreciosItem, so it compares this
            // item's Id with a price list's Id; only a null argument returns false.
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
            // The hash depends only on Id, which Insert overwrites, so an item must not sit in a
            // hash set or dictionary key while it is being inserted.
            return Id.GetHashCode();
        }


        #region Static Methods

        /// <summary>
        ///     Obtiene una información de un item de una lista de precios en función de su identificador.
        /// </summary>
        /// <param name="id">Identificador del item de una lista de precios.</param>
        /// <returns>Una información de un item de una lista de precios.</returns>
        public static ListaPreciosItem Get(Int32 id)
        {
            return EntityServices.GetListaPreciosItem(id);
        }


        /// <summary>
        ///     Obtiene una información de un item de una lista de precios en función del identificador de la lista de precios y del producto.
        /// </summary>
        /// <param name="idListaPrecios">Identificador de la lista de precios.</param>
        /// <param name="idProducto">Identificador del producto.</param>
        /// <returns>Una información de un item de una lista de precios.</returns>
        public static ListaPreciosItem Get(Int32 idListaPrecios, Int64 idProducto)
        {
            // This looks an item up by the pair of price list and product; the signature shows no
            // way to report a duplicate pair.
            return EntityServices.GetListaPreciosItemByListaPreciosProducto(idListaPrecios, idProducto);
        }
        
        /// <summary>
        ///     Obtiene una lista con las listas de precios que satisfacen los filtros.
        /// </summary>
        /// <param name="filter">Filtro de lista de precios.</param>
        /// <param name="pageSize">Número máximo de items para la página.</param>
        /// <param name="totalRows">Total de filas al aplicar el filtro independientemente de la cantidad de items en la página.</param>
        /// <returns>Una lista con las listas de precios que satisfacen los filtros.</returns>
        public static List<ListaPreciosItem> GetWithFilterFirst(ListaPreciosItemFilter filter, Int32 pageSize, out Int32 totalRows)
        {
            // totalRows carries the full filtered count, independent of pageSize, so the caller
            // can work out the number of pages.
            return EntityServices.GetListaPreciosItemWithFilterFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        ///     Obtiene todas las listas de precios que satisfacen el filtro.
        /// </summary>
        /// <param name="filter">Filtro de datos.</param>
        /// <param name="pageSize">Número máximo de items por página.</param>
        /// <param name="pageNumber">Número de página siguiendo con la página pasada.</param>
        /// <returns>Una lista de listas de precios.</returns>
        public static List<ListaPreciosItem> GetWithFilterPage(ListaPreciosItemFilter filter, Int32 pageSize, Int32 pageNumber)
        {
            return EntityServices.GetListaPreciosItemWithFilterPage(filter, pageSize, pageNumber);
        }


        #endregion

        #region Public Methods

        /// <summary>
        ///     Inserta un nuevo item de lista de precios.
        /// </summary>
        public void Insert()
        {
            // The new Id comes back from the service and replaces the one on this instance; it has
            // to be set before Update or Delete target the stored row.
            Id = EntityServices.InsertListaPreciosItem(this);
        }

        /// <summary>
        ///     Actualiza el item de la lista de precios según los datos de la instancia.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateListaPreciosItem(this);
        }

        /// <summary>
        ///     Elimina el item de la lista de precios.
        /// </summary>
        public void Delete()
        {
            // Unlike ListaPrecios.Delete, no check is made here before the service is called.
            EntityServices.DeleteListaPreciosItem(this);
        }


        /// <summary>
        /// Exportar listado de items de lista de precios a excel.
        /// </summary>
        /// <param name="filter">Filtro de aplicaciones.</param>
        public static Exportation.ResultadoExportacion ExportarExcel(ListaPreciosItemFilter filter)
        {
            // The filter applied to paging is reused for the export, so the spreadsheet holds the
            // filtered rows and is not limited to a single page.
            return EntityServices.ExportarListaPreciosItemExcel(filter);
        }
        #endregion
    }
}
