/*
 * Holds optional search criteria for product stock per branch, which the StockProductoSucursal
 * filter and paging methods take as input. Every criterion is nullable so a caller can leave it
 * unset, and data-contract serialization goes through the DataMember properties.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// An representation of a "StockProductoSucursalFilter" entity.
    /// </summary>
    [DataContract]
    public class StockProductoSucursalFilter
    {
        // fields
        [NonSerialized]
        private long? _IdProducto;
        [NonSerialized]
        private int? _IdSucursal;
        [NonSerialized]
        private decimal? _StockMin;
        [NonSerialized]
        private decimal? _StockMax;

        /// <summary>
        /// Constructor.
        /// </summary>
        public StockProductoSucursalFilter()
        { }

        // public properties
        [DataMember]
        public long? IdProducto { get { return _IdProducto; } set { _IdProducto = value; } }
        [DataMember]
        public int? IdSucursal { get { return _IdSucursal; } set { _IdSucursal = value; } }
        /// <summary>
        /// StockMin and StockMax are set independently, and nothing in this class checks that
        /// StockMin does not exceed StockMax.
        /// </summary>
        [DataMember]
        public decimal? StockMin { get { return _StockMin; } set { _StockMin = value; } }
        [DataMember]
        public decimal? StockMax { get { return _StockMax; } set { _StockMax = value; } }
    }
}
