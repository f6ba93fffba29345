using System.Collections.Generic;

namespace Cylarix.UcfeConciliacion
{
  /// <summary>
  /// Compares receipts only by identity fields, so the same receipt found in both reconciliation
  /// lists counts as present in each.
  /// </summary>
  public class CFEConciliationPresenceComparer : System.Collections.Generic.IEqualityComparer<CFEConciliation>
  {
    private bool received;

    public CFEConciliationPresenceComparer(bool received)
    {
      this.received = received;
    }

    public bool Equals(CFEConciliation b1, CFEConciliation b2)
    {
      // Received receipts also match on issuer, because different issuers may reuse one type,
      // series and number.
      if (received &&
          b1.Emisor == b2.Emisor &&
          b1.Tipo_CFE == b2.Tipo_CFE &&
          b1.Serie == b2.Serie &&
          b1.Numero == b2.Numero) return true;
      // Issued receipts ignore the issuer field.
      if (!received &&
          b1.Tipo_CFE == b2.Tipo_CFE &&
          b1.Serie == b2.Serie &&
          b1.Numero == b2.Numero) return true;
      return false;
    }

    public int GetHashCode(CFEConciliation bx)
    {
      return bx.GetHashCode();
    }
  }
}
