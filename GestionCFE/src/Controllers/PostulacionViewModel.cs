/*
 * Holds the five homologation test lists (articulos, cedulas, ruts, docsExt, retenciones) together
 * with terminal and sucursal strings as a plain property bag with no behavior of its own.
 */
using System.Collections.Generic;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Homologacion;
using static Cylarix.LibUcfe.Xml.Enumerations;
using System.Web;
using System.Web.Mvc;

namespace GestionCFE.Controllers
{
  [SessionExpireFilter]
  [ExceptionHandling]
  public class PostulacionViewModel
  {
    public List<ArticuloPruebas> articulos { get; set; }
    public List<CiPruebas> cedulas { get; set; }
    public List<RutPruebas> ruts { get; set; }
    public List<ReceptorExtPruebas> docsExt { get; set; }
    public List<RetencionPruebas> retenciones { get; set; }
    public string terminal { get; set; }
    public string sucursal { get; set; }

  }
}
