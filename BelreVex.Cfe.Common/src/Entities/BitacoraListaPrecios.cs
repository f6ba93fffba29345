/*
 * Defines one price-list log entry as a serializable entity and gives it paged lookups that pass
 * straight through to EntityServices. A caller calls GetWithFilterFirst once to get the first page
 * and the total row count, then calls GetWithFilterPage for later pages with the same filter and
 * page size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
  [DataContractAttribute()]
  public partial class BitacoraListaPrecios: EntityBase
  {
    #region Properties
    
    [DataMemberAttribute()]
    public long Id { get; set; }

    [DataMemberAttribute()]
    public int IdListaPrecios { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaEntrada { get; set; }

    [DataMemberAttribute()]
    public string Usuario { get; set; }

    [DataMemberAttribute()]
    public string Comentario { get; set; }

    /// <summary>
    /// Nullable, so an entry may carry no item id.
    /// </summary>
    [DataMemberAttribute()]
    public Nullable<int> IdListaPreciosItem { get; set; }

    [DataMemberAttribute()]
    public string NombreProducto { get; set; }
    #endregion

    #region IEquatable
    /// <summary>
    /// Equality rests on Id alone, so two entries with different text but the same Id compare
    /// equal, and so do two entries that both still hold the default Id of 0.
    /// </summary>
    public bool Equals(BitacoraListaPrecios other)
    {
      // Devuelve True si las propiedades tienen el mismo valor que en el objeto other
      if (other == null)
        return false;

      // Si los objetos referencian a la misma instancia de clase también lo consideran iguales
      if (Object.ReferenceEquals(this, other))
        return true;

      return other.Id == this.Id;
    }

    /// <summary>
    /// Hashes only Id so that the hash agrees with Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return this.Id.GetHashCode();
    } 
    #endregion

    #region MetodosEstaticos

    /// <summary>
    /// Only this call of the pair reports totalRows, so a caller needs it before it can work out
    /// how many pages to request.
    /// </summary>
    public static System.Collections.Generic.List<BitacoraListaPrecios> GetWithFilterFirst(BitacoraListaPreciosFiltroFecha filter, int pageSize, out int totalRows)
    {
      return EntityServices.GetBitacoraListaPreciosWithFilterFirst(filter, pageSize, out totalRows);
    }

    /// <summary>
    /// Takes no totalRows and relies on the caller using the same filter and pageSize as the first
    /// call.
    /// </summary>
    public static System.Collections.Generic.List<BitacoraListaPrecios> GetWithFilterPage(BitacoraListaPreciosFiltroFecha filter, int pageSize, int pageNumber)
    {
      return EntityServices.GetBitacoraListaPreciosWithFilterPage(filter, pageSize, pageNumber);
    }

    #endregion
  }
}
