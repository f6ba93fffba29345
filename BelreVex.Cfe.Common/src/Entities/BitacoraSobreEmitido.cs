/*
 * Defines one log entry for an issued envelope as a serializable entity. An entry is built, filled
 * in, then saved with Insert, which stores the returned key in Id. GetByIdSobreEmitido reads back
 * the entries tied to a given envelope id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
  [DataContractAttribute()]
  public partial class BitacoraSobreEmitido : EntityBase
  {

    #region Constructors

    public BitacoraSobreEmitido() { }

    /// <summary>
    /// Sets only Id; all other properties keep their defaults.
    /// </summary>
    public BitacoraSobreEmitido(long id)
    {
      this.Id = id;
    }

    #endregion

    #region Properties
    
    [DataMemberAttribute()]
    public long Id { get; set; }

    [DataMemberAttribute()]
    public long IdSobreEmitido { get; set; }

    [DataMemberAttribute()]
    public System.DateTime FechaEntrada { get; set; }

    [DataMemberAttribute()]
    public string Usuario { get; set; }

    [DataMemberAttribute()]
    public string Comentario { get; set; }
    #endregion

    #region IEquatable
    /// <summary>
    /// Compares by Id alone, so entries that have not been inserted yet all hold 0 and compare
    /// equal to one another.
    /// </summary>
    public bool Equals(BitacoraSobreEmitido other)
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
    /// The id given here is matched as an envelope id, not as the entry's own Id.
    /// </summary>
    public static System.Collections.Generic.List<BitacoraSobreEmitido> GetByIdSobreEmitido(long id)
    {
      return EntityServices.GetBitacoraParaSobreEmitido(id);
    }

    /// <summary>
    /// Overwrites Id with the value returned by EntityServices, so any Id set before the call is
    /// replaced.
    /// </summary>
    public void Insert()
    {
      this.Id = EntityServices.InsertBitacoraSobreEmitido(this);
    }

    #endregion
  }
}
