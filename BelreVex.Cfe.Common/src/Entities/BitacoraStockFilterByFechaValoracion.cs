/*
 * Selects the stock log rows of one product at one branch by valuation date. All four properties
 * are non-nullable, so a serialized filter always sends each of them.
 */
using System;
using System.Net.Mail;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
  [DataContractAttribute()]
  public partial class BitacoraStockFilterByFechaValoracion
  {
    #region Properties

    [DataMemberAttribute()]
    public long IdProducto { get; set; }

    [DataMemberAttribute()]
    public int IdSucursal { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaValoracionDesde { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaValoracionHasta { get; set; }

    #endregion
  }
}
