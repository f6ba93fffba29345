/*
 * Defines one stock movement log entry for a product at a branch, with an entry date and a
 * separate valuation date. Paged reading goes through GetWithFilterFirst, which also returns the
 * total row count and two stock figures, and then through GetWithFilterPage for later pages.
 * Insert saves the entry and writes the returned key into Id. Two static methods hand report and
 * history exports to EntityServices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
  [DataContractAttribute()]
  public partial class BitacoraStock : EntityBase
  {

    #region Properties
    
    [DataMemberAttribute()]
    public long Id { get; set; }

    [DataMemberAttribute()]
    public long IdProducto { get; set; }

    [DataMemberAttribute()]
    public int IdSucursal { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaEntrada { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaValoracion { get; set; }

    [DataMemberAttribute()]
    public string Usuario { get; set; }

    [DataMemberAttribute()]
    public string Comentario { get; set; }

    [DataMemberAttribute()]
    public decimal StockIngresado { get; set; }

    /// <summary>
    /// Supplier id and unit cost are nullable, so an entry can have neither.
    /// </summary>
    [DataMemberAttribute()]
    public Nullable<int> IdProveedor { get; set; }

    [DataMemberAttribute()]
    public Nullable<decimal> CostoUnitario  { get; set; }
    
    [DataMemberAttribute()]
    public string NombreProveedor { get; set; }
    #endregion

    #region IEquatable
    /// <summary>
    /// Compares by Id alone, so two entries that have not been inserted yet, both holding 0,
    /// compare equal.
    /// </summary>
    public bool Equals(BitacoraStock other)
    {
      // Devuelve True si las propiedades tienen el mismo valor que en el objeto other
      if (other == null)
        return false;

      // Si los objetos referencian a la misma instancia de clase también lo consideran iguales
      if (Object.ReferenceEquals(this, other))
        return true;

      return other.Id == this.Id;
    }

    public override int GetHashCode()
    {
      return this.Id.GetHashCode();
    } 
    #endregion

    #region MetodosEstaticos

    /// <summary>
    /// Returns the first page together with totalRows, stockInicial and stockFinal. Only this call
    /// gives those three values, so a caller must keep them while it pages on.
    /// </summary>
    public static System.Collections.Generic.List<BitacoraStock> GetWithFilterFirst(BitacoraStockFilterByFechaValoracion filter, int pageSize, out int totalRows, out decimal stockInicial, out decimal stockFinal)
    {
      return EntityServices.GetBitacoraStockWithFilterFirst(filter, pageSize, out totalRows, out stockInicial, out stockFinal);
    }

    /// <summary>
    /// Returns rows only and relies on the caller passing the same filter and pageSize as the first
    /// call.
    /// </summary>
    public static System.Collections.Generic.List<BitacoraStock> GetWithFilterPage(BitacoraStockFilterByFechaValoracion filter, int pageSize, int pageNumber)
    {
      return EntityServices.GetBitacoraStockWithFilterPage(filter, pageSize, pageNumber);
    }

    /// <summary>
    /// Builds the stock report for one date and branch in the requested format and returns it as an
    /// ExportacionCfe.
    /// </summary>
    public static ExportacionCfe ExportarReporteStock(DateTime fecha, int idSucursal, FormatoGeneracionReporte formato)
    {
      return EntityServices.ExportarReporteStock(fecha, idSucursal, formato);
    }

    /// <summary>
    /// Overwrites Id with the value returned by EntityServices.
    /// </summary>
    public void Insert()
    {
      this.Id = EntityServices.InsertBitacoraStock(this);
    }

    /// <summary>
    /// Exports the history of one product at one branch between the two dates and returns a
    /// ResultadoExportacion, not the ExportacionCfe that the report export returns.
    /// </summary>
    public static ResultadoExportacion ExportarHistorialStock(long idProducto, int idSucursal, DateTime fechaDesde, DateTime fechaHasta)
    {
      return EntityServices.ExportarHistorialStock(idProducto, idSucursal, fechaDesde, fechaHasta);
    }

    #endregion
  }
}
