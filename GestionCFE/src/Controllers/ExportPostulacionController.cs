/*
 * Builds a downloadable semicolon-separated file from the homologation test lists kept in the web
 * session, named after the company's RUT. Rows are written in a fixed order (articles, RUTs, CI
 * entries, foreign receptors, retentions), and each row starts with a type tag. formatCodPais adds
 * the country code to foreign receptor rows. Any failure is logged and rethrown to the
 * ExceptionHandling filter.
 */
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Homologacion;
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace GestionCFE.Controllers
{
  [SessionExpireFilter]
  [ExceptionHandling]
  public class ExportPostulacionController : Controller
  {
    [AuthorizeUser(feature = Features.accesoStdEnvioDocumentosElectronicosEnLoteHomologacion)]
    public FileContentResult exportarListasPostulacion()
    {
      try
      {

        Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session[SESSION_KEYS.USUARIO];

        Logger.Instance.Log(LogType.Info, string.Format("Usuario: {0} - {1}, Exportación de listas para prueba de homologación", usuario.NombreFantasiaEmpresa, usuario.Login));

        // Each list must already be in the session: a missing one is null, the matching foreach
        // throws, and control ends in the catch below.
        List<RutPruebas> listadoRutsPruebasHomologación = (List<RutPruebas>)System.Web.HttpContext.Current.Session[SESSION_KEYS.LISTADO_PRUEBAS_RUT];
        List<ArticuloPruebas> listadoArticulosPruebasHomologación = (List<ArticuloPruebas>)System.Web.HttpContext.Current.Session[SESSION_KEYS.LISTADO_PRUEBAS_ARTICULO];
        List<CiPruebas> listadoCiPruebasHomologación = (List<CiPruebas>)System.Web.HttpContext.Current.Session[SESSION_KEYS.LISTADO_PRUEBAS_CI];
        List<RetencionPruebas> listadoRetencionesPruebasHomologación = (List<RetencionPruebas>)System.Web.HttpContext.Current.Session[SESSION_KEYS.LISTADO_PRUEBAS_RETENCION];
        List<ReceptorExtPruebas> listadoRecetoresExtPruebasHomologación = (List<ReceptorExtPruebas>)System.Web.HttpContext.Current.Session[SESSION_KEYS.LISTADO_PRUEBAS_RECEPTOR_EXT];

        MemoryStream ms = new MemoryStream();
        // ISO-8859-1 writes accented Spanish text as one byte per character.
        TextWriter tw = new StreamWriter(ms, System.Text.Encoding.GetEncoding("iso-8859-1"));

        EmpresaController controller = new EmpresaController();

        string rutEmpresa = controller.GetEmpresaUsuario().Rut;

        foreach (ArticuloPruebas ap in listadoArticulosPruebasHomologación)
        {
          tw.WriteLine("ART" + ";" + ap.Descripcion + ";" + ap.Unidad + ";" + ap.Precio.ToString() + ";" + ap.Iva.ToString());
        }

        foreach (RutPruebas rp in listadoRutsPruebasHomologación)
        {
          tw.WriteLine("RUT" + ";" + rp.Rut + ";" + rp.RazonSocial + ";" + rp.Direccion + ";" + rp.Localidad);
        }

        foreach (CiPruebas cip in listadoCiPruebasHomologación)
        {
          tw.WriteLine("CI" + ";" + cip.Cedula);
        }

        foreach (ReceptorExtPruebas rep in listadoRecetoresExtPruebasHomologación)
        {
          // Receptors with an empty RazonSocial are skipped, and each written row ends with the
          // country name and then its code, e.g. "BRASIL" then "BR".
          if (rep.RazonSocial != "")
            tw.WriteLine("RCPTOREXT" + ";" + rep.RazonSocial + ";" + rep.DocExt + ";" + rep.Direccion + ";" + rep.Localidad + ";" + rep.Departamento + ";" + rep.Pais + ";" + formatCodPais(rep.Pais).ToString());
        }

        foreach (RetencionPruebas rete in listadoRetencionesPruebasHomologación)
        {
          // Retentions with an empty Codigo are skipped.
          if (rete.Codigo != "")
            tw.WriteLine("RET" + ";" + rete.Codigo + ";" + rete.Tasa.ToString());
        }

        // Flush pushes the writer's buffered text into ms; without it ToArray could return a
        // truncated or empty file.
        tw.Flush();

        byte[] bytes = ms.ToArray();
        return File(bytes, "text/csv", "MASIVO_" + rutEmpresa + ".csv");
      }
      catch (Exception e)
      {
        // The generic message is logged with the exception, and the bare throw keeps the original
        // stack trace.
        string msg = "Usuario - error procesando documento";
        Logger.Instance.Log(LogType.Error, msg, e);
        throw;
      }
    }

    [AuthorizeAttribute]
    public static CodPaisType formatCodPais(string pais)
    {
      switch (pais)
      {
        case "URUGUAY": { return CodPaisType.UY; }
        case "BRASIL": { return CodPaisType.BR; }
        case "ARGENTINA": { return CodPaisType.AR; }
        case "GUATEMALA": { return CodPaisType.GT; }
        case "MEXICO": { return CodPaisType.MX; }
        case "SALVADOR": { return CodPaisType.SV; }
        case "PANAMA": { return CodPaisType.PA; }
        case "ECUADOR": { return CodPaisType.EC; }
        case "CHILE": { return CodPaisType.CL; }
        default: { return CodPaisType.NA; }
      }
    }
  }
}
