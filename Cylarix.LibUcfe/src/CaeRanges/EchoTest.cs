/*
 * Holds an echo test's date and acquirer identity, rendering the acquirer fields as a rootless XML
 * fragment.
 */
using System;
using System.Text;

namespace CaeRanges {
  internal class EchoTest {
    public EchoTest() { }

    public DateTime Fecha { get; set; }
    public string IdAdquirente { get; set; }
    public string NombreAdquirente { get; set; }

    /// <summary>
    /// Fecha is not emitted; both fields empty yields an empty string.
    /// </summary>
    public string ToXml() {
      var sb = new StringBuilder();
      if (!String.IsNullOrEmpty(IdAdquirente))
        sb.Append(String.Format("<IdAdquirente>{0}</IdAdquirente>", IdAdquirente));
      if (!String.IsNullOrEmpty(NombreAdquirente))
        sb.Append(String.Format("<NombreAdquirente>{0}</NombreAdquirente>", NombreAdquirente));
      return sb.ToString();
    }
  }
}
