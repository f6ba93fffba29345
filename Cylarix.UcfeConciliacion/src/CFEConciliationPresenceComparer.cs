/*
 * Decides whether two CFEConciliation records count as equal by comparing Tipo_CFE, Serie and
 * Numero, and also Emisor when the comparer was built with received set to true.
 */
using System.Collections.Generic;

namespace Cylarix.UcfeConciliacion
{
  public class CFEConciliationPresenceComparer : System.Collections.Generic.IEqualityComparer<CFEConciliation>
  {
    private bool received;

    public CFEConciliationPresenceComparer(bool received)
    {
      this.received = received;
    }

    public bool Equals(CFEConciliation x, CFEConciliation y)
    {
      if (received &&
          x.Emisor == y.Emisor &&
          x.Tipo_CFE == y.Tipo_CFE &&
          x.Serie == y.Serie &&
          x.Numero == y.Numero) return true;
      // With received false, Emisor is ignored, so records that differ only in Emisor compare as
      // equal.
      if (!received &&
          x.Tipo_CFE == y.Tipo_CFE &&
          x.Serie == y.Serie &&
          x.Numero == y.Numero) return true;
      return false;
    }

    public int GetHashCode(CFEConciliation obj)
    {
      return obj.GetHashCode();
    }
  }
}
