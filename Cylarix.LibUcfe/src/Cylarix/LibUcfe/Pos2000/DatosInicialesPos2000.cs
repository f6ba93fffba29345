/*
 * Extracts four card-related values from fixed positions of a split POS 2000 message and renders
 * the non-empty ones as an XML fragment. Only AnalizarDesdeMensajePos fills the properties, since
 * their setters are private; ToXml then reads them.
 */
using System.Text;
using CaeRanges;

namespace Cylarix.LibUcfe.Pos2000 {
  public class DatosInicialesPos2000 {

    public DatosInicialesPos2000() {
    }

    public string DatosAdicionales {
      get;
      private set;
    }

    public string CodigoEmisor {
      get;
      private set;
    }

    public string NumeroDeTarjeta {
      get;
      private set;
    }

    public string TipoIngresoTarjeta {
      get;
      private set;
    }

    /// <summary>
    /// Each index is read only when the array is long enough and the entry is non-empty; e.g. a
    /// 24-element array fills DatosAdicionales and CodigoEmisor only, leaving the rest null.
    /// </summary>
    public static DatosInicialesPos2000 AnalizarDesdeMensajePos(string[] campos) {
      var datosIniciales = new DatosInicialesPos2000();
      if (campos.Length > 19 && !string.IsNullOrEmpty(campos[19]))
        datosIniciales.DatosAdicionales = CardResponse.RemoveNullChars(campos[19]);
      if (campos.Length > 23 && !string.IsNullOrEmpty(campos[23]))
        datosIniciales.CodigoEmisor = CardResponse.RemoveNullChars(campos[23]);
      if (campos.Length > 24 && !string.IsNullOrEmpty(campos[24]))
        datosIniciales.NumeroDeTarjeta = CardResponse.RemoveNullChars(campos[24]);
      if (campos.Length > 26 && !string.IsNullOrEmpty(campos[26]))
        datosIniciales.TipoIngresoTarjeta = CardResponse.RemoveNullChars(campos[26]);
      return datosIniciales;
    }

    /// <summary>
    /// Elements come out in fixed order and are skipped when null or empty, so a fresh instance
    /// yields an empty string.
    /// </summary>
    public string ToXml() {
      StringBuilder mensaje = new StringBuilder();
      if (!string.IsNullOrEmpty(DatosAdicionales))
        mensaje.Append(string.Format("<DatosAdicionales>{0}</DatosAdicionales>", DatosAdicionales));
      if (!string.IsNullOrEmpty(CodigoEmisor))
        mensaje.Append(string.Format("<CodigoEmisor>{0}</CodigoEmisor>", CodigoEmisor));
      if (!string.IsNullOrEmpty(NumeroDeTarjeta))
        mensaje.Append(string.Format("<NumeroDeTarjeta>{0}</NumeroDeTarjeta>", NumeroDeTarjeta));
      if (!string.IsNullOrEmpty(TipoIngresoTarjeta))
        mensaje.Append(string.Format("<TipoIngresoTarjeta>{0}</TipoIngresoTarjeta>", TipoIngresoTarjeta));
      return mensaje.ToString();
    }
  }
}
