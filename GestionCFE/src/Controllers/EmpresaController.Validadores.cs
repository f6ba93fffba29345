/*
 * Fills missing mail template settings with a default value and saves a company's validator
 * configurations. PostValidador logs the request, authorizes the company, then picks one of three
 * configuration kinds by the request's type. For that kind it creates a new record or loads an
 * existing one owned by the company, copies the request's values, and inserts or updates it. It
 * stores the record's Id on the matching company field and saves the company last.
 * completarPlantillas shares no state with it.
 */
using DevExpress.Dashboard.Common;
using GestionCFE.Utils;
using System;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController : ApiController
    {
        /// <summary>
        /// Only null template properties take valorDefecto; an empty string is kept as it is.
        /// opcionesEmisor must not be null, since every line dereferences it.
        /// </summary>
        private void completarPlantillas(string valorDefecto, OpcionesPlantillaCorreo opcionesEmisor)
        {
            // configuración de plantillas
            opcionesEmisor.PlantillaBoleta = opcionesEmisor.PlantillaBoleta ?? valorDefecto;
            opcionesEmisor.PlantillaFactura = opcionesEmisor.PlantillaFactura ?? valorDefecto;
            opcionesEmisor.PlantillaFacturaCobranza = opcionesEmisor.PlantillaFacturaCobranza ?? valorDefecto;
            opcionesEmisor.PlantillaFacturaCtaAj = opcionesEmisor.PlantillaFacturaCtaAj ?? valorDefecto;
            opcionesEmisor.PlantillaFacturaExp = opcionesEmisor.PlantillaFacturaExp ?? valorDefecto;
            opcionesEmisor.PlantillaRemito = opcionesEmisor.PlantillaRemito ?? valorDefecto;
            opcionesEmisor.PlantillaRemitoExp = opcionesEmisor.PlantillaRemitoExp ?? valorDefecto;
            opcionesEmisor.PlantillaResguardo = opcionesEmisor.PlantillaResguardo ?? valorDefecto;
            opcionesEmisor.PlantillaTicket = opcionesEmisor.PlantillaTicket ?? valorDefecto;
            opcionesEmisor.PlantillaTicketCobranza = opcionesEmisor.PlantillaTicketCobranza ?? valorDefecto;
            opcionesEmisor.PlantillaTicketCtaAj = opcionesEmisor.PlantillaTicketCtaAj ?? valorDefecto;
        }

        [HttpPost]
        [Utils.ValidateJsonAntiForgeryToken]
        public int PostValidador(RaperValidador p)
        {
            // The session user is used here only for the log message.
            Usuario usuario = (Usuario)HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, $"Almacenar validador '{p.Nombre}' para la empresa {p.idEmpresa} {p.EsEmitido}, operación de {usuario.Login}");

            // Authorization runs before the company is loaded or any configuration is read or
            // written.
            Autorizador.autorizarEmpresa(p.idEmpresa);

            int idConfiguracion;
            // The company is loaded once and kept for the switch. Each case sets one of its
            // configuration Ids, and the single Update at the end saves it.
            Empresa empresa = Empresa.Get(p.idEmpresa);
            switch (p.tipo)
            {
                case ETipoValidadoryNormalizador.TOTALES:
                    ConfiguracionValidadorTotales validadorTotales;
                    // An identificadorValidador of 0 means a new configuration. Any other value
                    // names an existing record to overwrite.
                    if (p.identificadorValidador == 0)
                        validadorTotales = new ConfiguracionValidadorTotales();
                    else
                    {
                        validadorTotales = ConfiguracionValidadorTotales.Get(p.identificadorValidador);
                        // A missing record or one owned by another company stops the request
                        // before anything is saved. For example, idEmpresa 5 with
                        // identificadorValidador 12 owned by company 7 throws, leaving both
                        // records untouched.
                        if (validadorTotales == null || validadorTotales.IdEmpresa != p.idEmpresa)
                            throw new Exception("El validador no pertenece a la empresa");
                    }
                    // Saving always re-enables the configuration, even if it had been disabled.
                    validadorTotales.Habilitado = true;
                    validadorTotales.Nombre = p.Nombre;
                    validadorTotales.Rechazar = p.Rechazar;
                    validadorTotales.MaximaDesviacion = p.MaximaDesviacion;
                    validadorTotales.MaximaDesviacionEsImporte = p.MaximaDesviacionEsImporte;
                    validadorTotales.ImporteSignificativo = p.ImporteSignificativo;
                    // The owner is set on new records too, so later edits pass the ownership check
                    // above.
                    validadorTotales.IdEmpresa = p.idEmpresa;
                    if (p.identificadorValidador == 0)
                        validadorTotales.Insert();
                    else validadorTotales.Update();
                    // The Id is read after the save, so the value returned and stored on the
                    // company is that of the saved record.
                    idConfiguracion = validadorTotales.Id;
                    empresa.IdConfigValidadorTotales = validadorTotales.Id;
                    break;
                // Same flow as the totals case, but it writes the CabVsDet configuration and
                // IdConfigValidadorCabVsDet.
                case ETipoValidadoryNormalizador.CABVSDET:
                    ConfiguracionValidadorCabVsDet validadorCabVsDet;
                    if (p.identificadorValidador == 0)
                        validadorCabVsDet = new ConfiguracionValidadorCabVsDet();
                    else
                    {
                        validadorCabVsDet = ConfiguracionValidadorCabVsDet.Get(p.identificadorValidador);
                        if (validadorCabVsDet == null || validadorCabVsDet.IdEmpresa != p.idEmpresa)
                            throw new Exception("El validador no pertenece a la empresa");
                    }
                    validadorCabVsDet.Habilitado = true;
                    validadorCabVsDet.Nombre = p.Nombre;
                    validadorCabVsDet.Rechazar = p.Rechazar;
                    validadorCabVsDet.MaximaDesviacion = p.MaximaDesviacion;
                    validadorCabVsDet.MaximaDesviacionEsImporte = p.MaximaDesviacionEsImporte;
                    validadorCabVsDet.ImporteSignificativo = p.ImporteSignificativo;
                    validadorCabVsDet.IdEmpresa = p.idEmpresa;
                    if (p.identificadorValidador == 0)
                        validadorCabVsDet.Insert();
                    else validadorCabVsDet.Update();
                    idConfiguracion = validadorCabVsDet.Id;
                    empresa.IdConfigValidadorCabVsDet = validadorCabVsDet.Id;
                    break;

                // Same flow again, for the tax configuration and IdConfigValidadorImpuestos.
                case ETipoValidadoryNormalizador.IMPUESTOS:
                    ConfiguracionValidadorImpuestos validadorImpuestos;
                    if (p.identificadorValidador == 0)
                        validadorImpuestos = new ConfiguracionValidadorImpuestos();
                    else
                    {
                        validadorImpuestos = ConfiguracionValidadorImpuestos.Get(p.identificadorValidador);
                        if (validadorImpuestos == null || validadorImpuestos.IdEmpresa != p.idEmpresa)
                            throw new Exception("El validador no pertenece a la empresa");
                    }
                    validadorImpuestos.Habilitado = true;
                    validadorImpuestos.Nombre = p.Nombre;
                    validadorImpuestos.Rechazar = p.Rechazar;
                    validadorImpuestos.MaximaDesviacion = p.MaximaDesviacion;
                    validadorImpuestos.MaximaDesviacionEsImporte = p.MaximaDesviacionEsImporte;
                    validadorImpuestos.ImporteSignificativo = p.ImporteSignificativo;
                    validadorImpuestos.IdEmpresa = p.idEmpresa;
                    if (p.identificadorValidador == 0)
                        validadorImpuestos.Insert();
                    else validadorImpuestos.Update();
                    idConfiguracion = validadorImpuestos.Id;
                    empresa.IdConfigValidadorImpuestos = validadorImpuestos.Id;
                    break;

                default:
                    // An unrecognized type throws before any configuration or the company is
                    // changed.
                    throw new Exception("Tipo de validador o normalizador desconocido");
            }
            // The company is saved only after the configuration save succeeded. If that save
            // throws, the company keeps its previous configuration Id.
            empresa.Update();
            // The caller receives the configuration's Id and can pass it back as
            // identificadorValidador to update the same record later.
            return idConfiguracion;
        }
    }
}
