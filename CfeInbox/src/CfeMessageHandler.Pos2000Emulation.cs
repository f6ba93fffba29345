/*
 * Handles POS2000 emulation requests. Each method takes the request XmlDocument, gets the
 * terminal's PosCfe through ResolvePosCfe, checks the element values it needs and returns an
 * s-data XML reply string. When ResolvePosCfe returns a null message, the method starts from a
 * default success reply, but a null PosCfe ends the request with that reply. Element reads and
 * work on one PosCfe run under a lock on that object, so requests for the same terminal wait for
 * each other. The methods that call cfeService return ApplicationException texts to the client and
 * log any other exception behind a generic error text.
 */
using System;
using System.IO;
using System.Xml;
using Trx.Messaging.Iso8583;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Pos2000;
using Trx.Messaging;
using Trx.Utilities;

namespace CfeInbox
{
  internal partial class CfeMessageHandler
  {
    /// <summary>
    /// Sets the certificate password on the terminal's PosCfe. It refuses when the configuration
    /// does not require a password or one is already loaded. Otherwise it reads CertificadoClave
    /// and returns whatever AsignarClaveDeCertificado gives back, formatted into respose.
    /// </summary>
    private string ResolveCertificateKey(XmlDocument xml)
    {
      Logger.Debug("[LUCFE] ==> ObtenerVent0200Emulacion()");
      PosCfe cfe;
      string respuestaAutomatica = ResolvePosCfe(xml, "Get_VENT0200_VarsWithCaeEmulacion", out cfe);
      if (respuestaAutomatica == null)
      {
        respuestaAutomatica = BuildResultMessage(true, "Get_VENT0200_VarsWithCaeEmulacion");
      }
      // Without a PosCfe nothing else can run, so the message from ResolvePosCfe, or the default
      // success reply built above, is the whole answer.
      if (cfe == null) return respuestaAutomatica;

      if (!cfe.Configuracion.RequiereClaveCertificado)
      {
        respuestaAutomatica = BuildResultMessage(false, "Get_VENT0200_VarsWithCaeEmulacion", "La configuración del terminal POS2000 no requiere clave.");
        return respuestaAutomatica;
      }

      // A password is accepted only once, so a second request gets a failure reply instead of
      // replacing the loaded one.
      if (cfe.ClaveCertificadoCargada)
      {
        respuestaAutomatica = BuildResultMessage(false, "Get_VENT0200_VarsWithCaeEmulacion", "Clave del certificado ya cargada.");
        return respuestaAutomatica;
      }

      try
      {
        lock (cfe)
        {
          string clave = GetXmlElementText(xml, "CertificadoClave");
          if (string.IsNullOrEmpty(clave)) return BuildResultMessage(false, "Get_VENT0200_VarsWithCaeEmulacion", "No se proporcionó la clave del certificado.");
          // The return value of AsignarClaveDeCertificado is written through string.Format, so its
          // ToString text is what the client sees, while s-r is always OK here.
          return string.Format("<s-data><accion>{0}</accion><s-r>OK</s-r><s-message></s-message><respose>{1}</respose></s-data>", "Get_VENT0200_VarsWithCaeEmulacion", cfe.AsignarClaveDeCertificado(clave));
        }
      }
      catch (Exception exc)
      {
        // Any exception, including one thrown inside the lock, is logged and turned into a generic
        // failure reply for the same tag.
        Logger.Error("[LUCFE] ==> ObtenerVent0200Emulacion()", exc);
        return BuildResultMessage(false, "Get_VENT0200_VarsWithCaeEmulacion", "Se produjo un error.");
      }
    }
    
    /// <summary>
    /// Genera el código QR del ticket y lo graba en el archivo indicado.
    /// </summary>
    private string SaveQrCodeToFile(XmlDocument xml)
    {
      PosCfe cfe;
      string respuestaAutomatica = ResolvePosCfe(xml, "Obtener_VENT0600_Qr_Emulacion", out cfe);
      if (respuestaAutomatica == null)
      {
        respuestaAutomatica = BuildResultMessage(true, "Obtener_VENT0600_Qr_Emulacion");
      }
      if (cfe == null) return respuestaAutomatica;

      try
      {
        lock (cfe)
        {
          // TICKeT, SupuestoX and QrImageFileNamePath are checked in this order, and the first
          // missing or invalid one decides the error text.
          string ticketSerializado = GetXmlElementText(xml, "TICKeT");
          if (string.IsNullOrEmpty(ticketSerializado)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "Datos del Ticket a generar QR faltantes.");

          string textoSupuestoX = GetXmlElementText(xml, "SupuestoX");
          if (string.IsNullOrEmpty(textoSupuestoX)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "N. de supuesto X faltante.");

          int supuestoX;
          // SupuestoX only has to parse as an int, so zero and negative values pass this check and
          // go on to ObtenerQrCode.
          if (!int.TryParse(textoSupuestoX, out supuestoX)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "N. de supuesto X faltante o inválido.");
          string ruta = GetXmlElementText(xml, "QrImageFileNamePath");
          if (string.IsNullOrEmpty(ruta)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "Ruta para grabar archivo QR faltante.");
          // The image is written only inside the terminal's working folder: a plain file name
          // lands there, and a path that resolves outside it is refused.
          string carpeta = Path.GetFullPath(cfe.Configuracion.CarpetaDeTrabajo).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
          // For example, with working folder C:\Trabajo the prefix is C:\Trabajo\. A name qr.png
          // becomes C:\Trabajo\qr.png and is written, while ..\qr.png resolves to C:\qr.png and is
          // refused. An absolute path replaces the folder in Path.Combine, so it passes only if it
          // already lies inside it.
          ruta = Path.GetFullPath(Path.Combine(carpeta, ruta));
          // The trailing separator added to carpeta keeps a sibling such as C:\Trabajo2\qr.png
          // from matching the prefix C:\Trabajo. The comparison ignores case.
          if (!ruta.StartsWith(carpeta, StringComparison.OrdinalIgnoreCase)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "Ruta para grabar archivo QR fuera de la carpeta de trabajo.");

          // The static ObtenerQrCode builds the image from the ticket text and SupuestoX, and
          // WriteAllBytes then creates the file or overwrites an existing one.
          byte[] imagenQr = PosCfe.ObtenerQrCode(ticketSerializado, supuestoX);
          System.IO.File.WriteAllBytes(ruta, imagenQr);
          return string.Format("<s-data><accion>{0}</accion><s-r>OK</s-r><s-message></s-message></s-data>", "Obtener_VENT0600_Qr_Emulacion");
        }
      }
      catch (Exception exc)
      {
        Logger.Error("[LUCFE] ==> ObtenerQrVent0600EmulacionCompat()", exc);
        return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "Se produjo un error.");
      }
    }

    /// <summary>
    /// Takes the same inputs and checks as SaveQrCodeToFile, except the file path. It returns the
    /// QR image bytes as Base64 inside respose instead of writing them to disk. This reply carries
    /// no s-r or s-message element.
    /// </summary>
    private string GetQrCodeBase64(XmlDocument xml)
    {
      PosCfe cfe;
      string respuestaAutomatica = ResolvePosCfe(xml, "Obtener_VENT0600_Qr_Emulacion", out cfe);
      if (respuestaAutomatica == null)
      {
        respuestaAutomatica = BuildResultMessage(true, "Obtener_VENT0600_Qr_Emulacion");
      }
      if (cfe == null) return respuestaAutomatica;

      try
      {
        lock (cfe)
        {
          string ticketSerializado = GetXmlElementText(xml, "TICKeT");
          if (string.IsNullOrEmpty(ticketSerializado)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "Datos del Ticket a generar QR faltantes.");

          string textoSupuestoX = GetXmlElementText(xml, "SupuestoX");
          if (string.IsNullOrEmpty(textoSupuestoX)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "N. de supuesto X faltante.");

          int supuestoX;
          if (!int.TryParse(textoSupuestoX, out supuestoX)) return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "N. de supuesto X faltante o inválido.");

          byte[] imagenQr = PosCfe.ObtenerQrCode(ticketSerializado, supuestoX);
          return string.Format("<s-data><accion>{0}</accion><respose>{1}</respose></s-data>", "Obtener_VENT0600_Qr_Emulacion", Convert.ToBase64String(imagenQr));
        }
      }
      catch (Exception exc)
      {
        Logger.Error("[LUCFE] ==> ObtenerQrVent0600EmulacionCompat()", exc);
        return BuildResultMessage(false, "Obtener_VENT0600_Qr_Emulacion", "Se produjo un error.");
      }
    }

    /// <summary>
    /// Asks cfeService for the POS2000 initial data. It passes the terminal code from the PosCfe
    /// configuration and the branch number given in DG2000_CasaMatriz, and returns the data's XML
    /// in respose.
    /// </summary>
    private string GetPos2000InitialData(XmlDocument xml)
    {
      Logger.Debug("[LUCFE] ==> ObtenerDc2000Emulacion()");
      PosCfe cfe;
      string respuestaAutomatica = ResolvePosCfe(xml, "Obtener_DC2000_emulacion", out cfe);
      if (respuestaAutomatica == null)
      {
        respuestaAutomatica = BuildResultMessage(true, "Obtener_DC2000_emulacion");
      }
      if (cfe == null) return respuestaAutomatica;

      if (cfeService == null) return BuildResultMessage(false, "Obtener_DC2000_emulacion", "El terminal POS2000 está conectado.");

      try
      {
        // The configured terminal code is checked before the lock is taken, because it comes from
        // configuration rather than from the request.
        if (string.IsNullOrEmpty(cfe.Configuracion.CodigoTerminalPos2000)) return BuildResultMessage(false, "Obtener_DC2000_emulacion", "Configuración del POS2000 faltante.");

        lock (cfe)
        {
          string textoCasaMatriz = GetXmlElementText(xml, "DG2000_CasaMatriz");
          if (string.IsNullOrEmpty(textoCasaMatriz)) return BuildResultMessage(false, "Obtener_DC2000_emulacion", "Código de Casa Matriz / Nro Sucursal faltante.");

          int sucursalCasaMatriz;
          // The branch must parse and be non-zero, so both 0 and abc get the invalid-value reply,
          // while a negative number such as -3 is passed on.
          if (!int.TryParse(textoCasaMatriz, out sucursalCasaMatriz) || sucursalCasaMatriz == 0) return BuildResultMessage(false, "Obtener_DC2000_emulacion", "N. Código de Casa Matriz / Nro Sucursal faltante o inválido.");

          DatosInicialesPos2000 r = cfeService.ObtenerDatosIniciales(cfe.Configuracion.CodigoTerminalPos2000, sucursalCasaMatriz);

          // s-r receives the bool r != null and s-message receives r == null, both printed by
          // string.Format as True or False. When the service returns null, respose is left empty.
          return string.Format("<s-data><accion>{0}</accion><s-r>{1}</s-r><s-message>{2}</s-message><respose>{3}</respose></s-data>",
            "Obtener_DC2000_emulacion",
            r != null,
            r == null,
            r != null ? r.ToXml() : string.Empty);
        }
      }
      catch (ApplicationException exc)
      {
        // ApplicationException texts from the service go to the client unchanged and are not
        // logged, unlike the exceptions caught below.
        return BuildResultMessage(false, "Obtener_DC2000_emulacion", exc.Message);
      }
      catch (Exception exc)
      {
        Logger.Error("[LUCFE] ==> ObtenerDc2000Emulacion()", exc);
        return BuildResultMessage(false, "Obtener_DC2000_emulacion", "Se produjo un error.");
      }
    }

    /// <summary>
    /// Sends a CFE file built from the request to the POS2000 service. It needs the point-of-sale
    /// code in DG2000_codigo and a non-zero branch number, and it replies whether the send
    /// succeeded.
    /// </summary>
    private string SendCfeFileToPos2000(XmlDocument xml)
    {
      Logger.Debug("[LUCFE] ==> EnviarCfePos2000()");
      PosCfe cfe;
      string respuestaAutomatica = ResolvePosCfe(xml, "Enviar_CFE_POS2000", out cfe);
      if (respuestaAutomatica == null)
      {
        respuestaAutomatica = BuildResultMessage(true, "Enviar_CFE_POS2000");
      }
      if (cfe == null) return respuestaAutomatica;

      if (cfeService == null) return BuildResultMessage(false, "Obtener_DC2000_emulacion", "El terminal POS2000 está conectado.");

      try
      {
        if (string.IsNullOrEmpty(cfe.Configuracion.CodigoTerminalPos2000)) return BuildResultMessage(false, "Enviar_CFE_POS2000", "Configuración del POS2000 faltante.");

        lock (cfe)
        {
          string codigoPuntoVenta = GetXmlElementText(xml, "DG2000_codigo");
          if (string.IsNullOrEmpty(codigoPuntoVenta)) return BuildResultMessage(false, "Enviar_CFE_POS2000", "Código de punto de venta faltante.");
          // The point-of-sale code is refused if it contains any character from
          // Path.GetInvalidFileNameChars, such as '/', before it is passed to CfeFile.FromXml.
          if (codigoPuntoVenta.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return BuildResultMessage(false, "Enviar_CFE_POS2000", "El código de punto de venta contiene caracteres inválidos.");

          string textoCasaMatriz = GetXmlElementText(xml, "DG2000_CasaMatriz");
          if (string.IsNullOrEmpty(textoCasaMatriz)) return BuildResultMessage(false, "Enviar_CFE_POS2000", "Código de Casa Matriz / Nro Sucursal faltante.");

          int sucursalCasaMatriz;
          if (!int.TryParse(textoCasaMatriz, out sucursalCasaMatriz) || sucursalCasaMatriz == 0) return BuildResultMessage(false, "Enviar_CFE_POS2000", "N. Código de Casa Matriz / Nro Sucursal faltante o inválido.");

          // CfeFile is built from the whole request document plus the point-of-sale code.
          // EnviarArchivoCfe receives the PosCfe itself rather than the terminal code.
          CfeFile archivo = CfeFile.FromXml(xml, codigoPuntoVenta);
          bool enviado = cfeService.EnviarArchivoCfe(cfe, sucursalCasaMatriz, archivo);

          // s-r carries enviado and s-message its negation, so a failed send prints False and
          // True.
          return string.Format("<s-data><accion>{0}</accion><s-r>{1}</s-r><s-message>{2}</s-message></s-data>",
            "Enviar_CFE_POS2000",
            enviado,
            !enviado);
        }
      }
      catch (ApplicationException exc)
      {
        return BuildResultMessage(false, "Enviar_CFE_POS2000", exc.Message);
      }
      catch (Exception exc)
      {
        Logger.Error("[LUCFE] ==> EnviarCfePos2000()", exc);
        return BuildResultMessage(false, "Enviar_CFE_POS2000", "Se produjo un error.");
      }
    }
    
    /// <summary>
    /// Fetches a VENT0200 document from cfeService for the configured terminal code, the branch and
    /// the point-of-sale code, and returns its XML in respose.
    /// </summary>
    private string QueryPos2000Document(XmlDocument xml)
    {
      Logger.Debug("[LUCFE] ==> ObtenerXmlVent0200Emulacion()");
      PosCfe cfe;
      string respuestaAutomatica = ResolvePosCfe(xml, "Obtener_VENT0200_Xml_Emulacion", out cfe);
      if (respuestaAutomatica == null)
      {
        respuestaAutomatica = BuildResultMessage(true, "Obtener_VENT0200_Xml_Emulacion");
      }
      if (cfe == null) return respuestaAutomatica;

      if (cfeService == null) return BuildResultMessage(false, "Obtener_DC2000_emulacion", "El terminal POS2000 está conectado.");

      try
      {
        if (string.IsNullOrEmpty(cfe.Configuracion.CodigoTerminalPos2000)) return BuildResultMessage(false, "Obtener_VENT0200_Xml_Emulacion", "Configuración del POS2000 faltante.");

        lock (cfe)
        {
          // This point-of-sale code goes to the service without the file-name character check used
          // when sending a file.
          string codigoPuntoVenta = GetXmlElementText(xml, "DG2000_codigo");
          if (string.IsNullOrEmpty(codigoPuntoVenta)) return BuildResultMessage(false, "Obtener_VENT0200_Xml_Emulacion", "Código de punto de venta faltante.");

          string textoCasaMatriz = GetXmlElementText(xml, "DG2000_CasaMatriz");
          if (string.IsNullOrEmpty(textoCasaMatriz)) return BuildResultMessage(false, "Obtener_VENT0200_Xml_Emulacion", "Código de Casa Matriz / Nro Sucursal faltante.");

          int sucursalCasaMatriz;
          // Same rule as the other branch checks: the value must parse as an int and must not be
          // zero.
          if (!int.TryParse(textoCasaMatriz, out sucursalCasaMatriz) || sucursalCasaMatriz == 0) return BuildResultMessage(false, "Obtener_VENT0200_Xml_Emulacion", "N. Código de Casa Matriz / Nro Sucursal faltante o inválido.");

          Pos2000Document r = cfeService.ObtenerXmlVent0200(cfe.Configuracion.CodigoTerminalPos2000, sucursalCasaMatriz, codigoPuntoVenta);

          return string.Format("<s-data><accion>{0}</accion><s-r>{1}</s-r><s-message>{2}</s-message><respose>{3}</respose></s-data>",
            "Obtener_VENT0200_Xml_Emulacion",
            r != null,
            r == null,
            r != null ? r.ToXml() : string.Empty);
        }
      }
      catch (ApplicationException exc)
      {
        return BuildResultMessage(false, "Obtener_VENT0200_Xml_Emulacion", exc.Message);
      }
      catch (Exception exc)
      {
        Logger.Error("[LUCFE] ==> ObtenerDc2000Emulacion()", exc);
        return BuildResultMessage(false, "Obtener_VENT0200_Xml_Emulacion", "Se produjo un error.");
      }
    }

    /// <summary>
    /// Asks cfeService to verify the CFE file for a point-of-sale code. It needs no branch number.
    /// s-r is always OK here, and the verification result goes in respose as True or False.
    /// </summary>
    private string CheckCfeFile(XmlDocument xml)
    {
      Logger.Debug("[LUCFE] ==> VerificarCfe()");
      PosCfe cfe;
      string respuestaAutomatica = ResolvePosCfe(xml, "Verificar_CFE", out cfe);
      if (respuestaAutomatica == null)
      {
        respuestaAutomatica = BuildResultMessage(true, "Verificar_CFE");
      }
      if (cfe == null) return respuestaAutomatica;

      if (cfeService == null) return BuildResultMessage(false, "Obtener_DC2000_emulacion", "El terminal POS2000 está conectado.");

      try
      {
        if (string.IsNullOrEmpty(cfe.Configuracion.CodigoTerminalPos2000)) return BuildResultMessage(false, "Verificar_CFE", "Configuración del POS2000 faltante.");

        lock (cfe)
        {
          string codigoPuntoVenta = GetXmlElementText(xml, "DG2000_codigo");
          if (string.IsNullOrEmpty(codigoPuntoVenta)) return BuildResultMessage(false, "Verificar_CFE", "Código de punto de venta faltante.");

          // Like EnviarArchivoCfe, the verification receives the PosCfe object together with the
          // code taken from DG2000_codigo.
          bool verificado = cfeService.VerificarArchivoCfe(cfe, codigoPuntoVenta);
          return string.Format("<s-data><accion>{0}</accion><s-r>OK</s-r><s-message></s-message><respose>{1}</respose></s-data>", "Verificar_CFE", verificado);
        }
      }
      catch (ApplicationException exc)
      {
        // As in the other service calls, the ApplicationException text becomes the reply message
        // and is not logged.
        return BuildResultMessage(false, "Verificar_CFE", exc.Message);
      }
      catch (Exception exc)
      {
        Logger.Error("[LUCFE] ==> VerificarCfe()", exc);
        return BuildResultMessage(false, "Verificar_CFE", "Se produjo un error.");
      }
    }
  }
}
