/*
 * Product record for one company, holding its name, unit, price, currency, up to five code pairs,
 * stock fields and lists of prices, retentions and mandatory legends. Every DataMember property is
 * part of the serialized data contract. Identity rests on Id alone, in both Equals and
 * GetHashCode. Each load, save, search, paging and export method passes straight to
 * EntityServices, and Insert is the only one that writes a value back onto the object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class Producto : EntityBase
    {
        /// <summary>The branch whose stock an update or delete of the product refers to (007 ProductController sets it from the session).</summary>
        [DataMember]
        public int? IdSucursalOrigenStock { get; set; }

        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public int? IndicadorFacturacion { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string UnidadMedida { get; set; }

        [DataMember]
        public decimal? PrecioUnitario { get; set; }

        [DataMember]
        public string DescripcionAdicional { get; set; }

        [DataMember]
        public string TipoCodigo1 { get; set; }

        [DataMember]
        public string Codigo1 { get; set; }

        [DataMember]
        public string TipoCodigo2 { get; set; }

        [DataMember]
        public string Codigo2 { get; set; }

        [DataMember]
        public string TipoCodigo3 { get; set; }

        [DataMember]
        public string Codigo3 { get; set; }

        [DataMember]
        public string TipoCodigo4 { get; set; }

        [DataMember]
        public string Codigo4 { get; set; }

        [DataMember]
        public string TipoCodigo5 { get; set; }

        [DataMember]
        public string Codigo5 { get; set; }

        [DataMember]
        public int? IdFamilia { get; set; }

        [DataMember]
        public bool? ControlarStock { get; set; }

        [DataMember]
        public bool? PermitirVentaSinStock { get; set; }

        [DataMember]
        public string Familias { get; set; }

        [DataMember]
        public int? IdSucursalStock { get; set; }

        [DataMember]
        public int? IdStockProductoSucursal { get; set; }

        [DataMember]
        public decimal? StockEnSucursal { get; set; }

        [DataMember]
        public string TipoMoneda { get; set; }

        [DataMember]
        public bool ListaUnica { get; set; }

        [DataMember]
        public bool? PrecioModificable { get; set; }

        [DataMember]
        public List<PrecioProducto> Precios { get; set; }

        [DataMember]
        public List<RetencionPercepcionProducto> Retenciones { get; set; }

        [DataMember]
        public List<LeyendaObligatoria> LeyendasObligatorias { get; set; }

        /// <summary>
        /// Equal when both are the same reference or share the same Id, whatever the other fields
        /// hold; a null argument gives false, and two unsaved products that both still have Id 0
        /// compare equal.
        /// </summary>
        public bool Equals(Producto other)
        {
            if (other == null)
                return false;

            if (object.ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }

        /// <summary>
        /// Hashes on Id only, matching Equals; because Insert reassigns Id, the hash of a product
        /// changes across that call, so it should not be held in a hash-based set or used as a
        /// dictionary key while being inserted.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Both load flags default to false, so a plain Get(id) asks EntityServices for the product
        /// without requesting its price or retention lists.
        /// </summary>
        public static Producto Get(long id, bool cargarPrecios = false, bool cargarRetenciones = false)
        {
            return EntityServices.GetProducto(id, cargarPrecios, cargarRetenciones);
        }

        public static Producto GetForMobileInvoice(long id, int idEmpresa, long? idCliente, string codigoComercio, string moneda = null)
        {
            return EntityServices.GetProductoForMobileInvoice(id, idEmpresa, idCliente, codigoComercio, moneda);
        }

        /// <summary>
        /// Overwrites Id with the value returned by EntityServices.InsertProducto, discarding
        /// whatever Id was set before the call.
        /// </summary>
        public void Insert()
        {
            Id = EntityServices.InsertProducto(this);
        }

        public void Update()
        {
            EntityServices.UpdateProducto(this);
        }

        public void Delete()
        {
            EntityServices.DeleteProducto(this);
        }

        /// <summary>
        /// Unlike Insert, this leaves Id untouched and reports the outcome only through the
        /// returned ResultadoImportacion.
        /// </summary>
        public ResultadoImportacion Import(bool permitirCodigosRepetidos, int? idListaPrecios)
        {
            return EntityServices.ImportProducto(this, permitirCodigosRepetidos, idListaPrecios);
        }

        public static List<Producto> BuscarProductos(ProductosFilter filtro)
        {
            return EntityServices.BuscarProductos(filtro);
        }

        public static Producto BuscarProductoPorCodigoNombre(int idEmpresa, string codigo, string nombre = null, int? idSucursal = default(int?), bool? cargarRetenciones = false)
        {
            return EntityServices.BuscarProductoPorCodigoNombre(idEmpresa, codigo, nombre, idSucursal, cargarRetenciones);
        }

        /// <summary>
        /// Returns the first page and sets the total row count through the out parameter; later
        /// pages come from GetWithFilterPage with the same filter and page size, which gives no
        /// count, so totalRows must be kept from this call (45 rows at pageSize 20 means three
        /// pages).
        /// </summary>
        public static List<Producto> GetWithFilterFirst(ProductosFilter filter , int pageSize, out int totalRows)
        {
            return EntityServices.GetProductosWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<Producto> GetWithFilterPage(ProductosFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetProductosWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Takes a column selection for the spreadsheet, whereas Exportar takes general export
        /// parameters; both apply the same product filter.
        /// </summary>
        public static ResultadoExportacion ExportarExcel(ProductoColumnasReporte columnas, ProductosFilter filter)
        {
            return EntityServices.ExportarProductosExcel(columnas, filter);
        }

        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, ProductosFilter filter)
        {
            return EntityServices.ExportarProductos(parametros, filter);
        }

        public static List<Producto> GetWithFilterPagePorCodigoNombre(int idEmpresa, string codigoNombre, int pageSize, int pageNumber)
        {
            return EntityServices.GetWithFilterPagePorCodigoNombre(idEmpresa, codigoNombre, pageSize, pageNumber);
        }
    }
}
