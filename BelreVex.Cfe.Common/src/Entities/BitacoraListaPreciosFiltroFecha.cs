/*
 * Holds the price list, optional item and date range that select price-list log entries. The date
 * bounds are non-nullable, and the item id may be null.
 */
using System;
using System.Net.Mail;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
  [DataContractAttribute()]
  public partial class BitacoraListaPreciosFiltroFecha
  {
    #region Properties

    [DataMemberAttribute()]
    public int IdListaPrecios { get; set; }

    [DataMemberAttribute()]
    public Nullable<int> IdListaPreciosItem { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaDesde { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaHasta { get; set; }

    #endregion
  }
}
