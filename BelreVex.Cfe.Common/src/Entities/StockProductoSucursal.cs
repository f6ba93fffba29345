using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// An representation of a "StockProductoSucursal" entity.
    /// </summary>
    [DataContract]
    public class StockProductoSucursal : EntityBase
    {
        // fields
        [NonSerialized]
        private int _Id;
        [NonSerialized]
        private long _IdProducto;
        [NonSerialized]
        private int _IdSucursal;
        [NonSerialized]
        private decimal _Stock;

        // constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public StockProductoSucursal()
        { }

        // public properties
        [DataMember]
        public int Id { get { return _Id; } set { _Id = value; } }
        [DataMember]
        public long IdProducto { get { return _IdProducto; } set { _IdProducto = value; } }
        [DataMember]
        public int IdSucursal { get { return _IdSucursal; } set { _IdSucursal = value; } }
        /// <summary>
        /// Stock is a decimal, so fractional quantities are allowed. A transfer may leave it
        /// negative.
        /// </summary>
        [DataMember]
        public decimal Stock { get { return _Stock; } set { _Stock = value; } }

        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="other">A StockProductoSucursal object.</param>
        /// <returns><c>true</c> if this and the passed object are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(StockProductoSucursal other)
        {
            if (other == null)
                return false;
            if (Object.ReferenceEquals(this, other))
                return true;
            // Equality is by Id only. Two records for the same product and branch that have
            // different Ids are not equal, and two unsaved records with Id 0 are.
            return other.Id == this.Id;
        }

        /// <summary>
        /// Returns an hash code for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the same Id as Equals.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Gets StockProductoSucursal with specified id.
        /// </summary>
        /// <param name="id">Id of the StockProductoSucursal.</param>
        /// <returns>StockProductoSucursal with specified id, <c>null</c> if not found.</returns>
        public static StockProductoSucursal Get(int id)
        {
            return EntityServices.GetStockProductoSucursal(id);
        }

        /// <summary>
        /// Get a limited list of StockProductoSucursal that satisfy the conditions of supplied filter using pagination.
        /// </summary>
        /// <param name="filter">Filter to apply when searching.</param>
        /// <param name="pageSize">The desired page size.</param>
        /// <param name="totalRows">Total number of StockProductoSucursal that satisfy the supplied filter.</param>
        /// <returns>A List of StockProductoSucursal with supplied filter, pageSize.</returns>
        /// <remarks>The first page is returned.</remarks>
        public static List<StockProductoSucursal> GetWithFilterFirst(StockProductoSucursalFilter filter, int pageSize, out int totalRows)
        {
            // totalRows counts every match for the filter, not just the rows in the returned first
            // page, so callers can size their paging from it.
            return EntityServices.GetStockProductoSucursalWithFilterFirst(filter, pageSize, out totalRows);
        }

        /// <summary>
        /// Get specified page of a list of StockProductoSucursal that satisfy the conditions of supplied filter using pagination.
        /// </summary>
        /// <param name="filter">Filter to apply when searching.</param>
        /// <param name="pageSize">The desired page size.</param>
        /// <param name="pageNumber">The desired page number, zero = first page.</param>
        /// <returns>The requested page of StockProductoSucursal with supplied filter, pageSize.</returns>
        public static List<StockProductoSucursal> GetWithFilterPage(StockProductoSucursalFilter filter, int pageSize, int pageNumber)
        {
            // pageNumber is zero based. For example, pageSize 20 and pageNumber 2 ask for the
            // third page.
            return EntityServices.GetStockProductoSucursalWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Get all StockProductoSucursal that satisfy the conditions of supplied filter.
        /// </summary>
        /// <param name="filter">Filter to apply when searching.</param>
        /// <returns>All StockProductoSucursal with supplied filter.</returns>
        public static List<StockProductoSucursal> GetWithFilter(StockProductoSucursalFilter filter)
        {
            // This returns every match with no paging, so a broad filter can load the whole table.
            return EntityServices.GetStockProductoSucursalWithFilter(filter);
        }

        /// <summary>
        /// Insert this StockProductoSucursal object.
        /// </summary>
        public void Insert()
        {
            // The key produced by the insert is written back into Id. This must happen before
            // Update or Delete is called on this instance.
            Id = EntityServices.InsertStockProductoSucursal(this);
        }

        /// <summary>
        /// Update this StockProductoSucursal object.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateStockProductoSucursal(this);
        }
        /// <summary>
        /// Delete this StockProductoSucursal object.
        /// </summary>
        public void Delete()
        {
            EntityServices.DeleteStockProductoSucursal(this);
        }

        /// <summary>
        /// Transfiere stock entre sucursales, si existe el producto en la sucursal origen los decrementa, en esta última
        /// inserta o actualiza según corresponda.
        /// Puede dejar el stock negativo.
        /// </summary>
        /// <param name="idProducto">Producto que se va a ajustar</param>
        /// <param name="idSucursalOrigen">Sucursal desde donde se transfiere</param>
        /// <param name="idSucursalDestino">Sucursal destino</param>
        /// <param name="cantidad">Cantidad a transferir</param>
        public static void TransferirStockEntreSucursales(
            long idProducto, int idSucursalOrigen, int idSucursalDestino, decimal cantidad)
        {
            // A transfer from a branch to itself is skipped entirely and no call is made. Neither
            // the sign of cantidad nor stock sufficiency is checked here.
            if (idSucursalOrigen != idSucursalDestino)
                EntityServices.TransferirStockEntreSucursales(
                    idProducto, idSucursalOrigen, idSucursalDestino, cantidad);
        }

    }
}
