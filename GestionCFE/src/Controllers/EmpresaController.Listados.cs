/*
 * Serves the web client's JSON calls about companies: validator settings for a company, filtered
 * company lists mapped field by field into EmpresaVM, and drop-down lists of companies, some
 * nesting their branches or cash registers as child items. Every action except
 * GetCompaniesWithInstance reads the logged-in Usuario from the ASP.NET session and dereferences
 * its Login for the log line, so those actions expect a logged-in caller. The drop-down actions
 * also read the accessed company id from the session and pass it to each data lookup. The two list
 * actions share the same per-company mapping and differ in how rows are fetched and whether a
 * total is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Script.Serialization;
using GestionCFE.Utils;
using Newtonsoft.Json;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web.Http;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController : ApiController
    {
        /// <summary>
        /// Returns one validator configuration of the kind chosen by tipo: 1 reads
        /// ConfiguracionValidadorTotales, 2 reads ConfiguracionValidadorCabVsDet and 3 reads
        /// ConfiguracionValidadorImpuestos. With a non-zero idValidador the record is fetched by
        /// its own id. With zero, the first configuration stored for company id is returned, or
        /// null when there is none. Any other tipo leaves the switch and throws. esEmitido is used
        /// only in the log line.
        /// </summary>
        [HttpGet]
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public object ObtenerInfoValidadores(int tipo, int idValidador, int id, bool esEmitido)
        {
            // The cast yields null when the session holds no user under this key, and the Login
            // read on the next line then throws, so this action needs a logged-in caller.
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            // The arguments and the user are logged before Autorizador is called, so the entry is
            // written whatever that call does.
            Logger.Instance.Log(LogType.Info, string.Format("EmpresaController.ObtenerInfoValidadores(tipo:{0},id:{1},idValidador:{2},esEmitido:{3} usuario:{4})",tipo,id,idValidador,esEmitido,usuarioLogueado.Login));

            // Autorizador is given the requested company id before any configuration is read. In
            // the branches that look up by validator id it is called again with the company stored
            // on the fetched record, because that record is found without reference to id.
            Autorizador.autorizarEmpresa(id);
            switch (tipo)
            {
                case 1:
                    if (idValidador != 0)
                    {
                        // The lookup uses the validator id alone. The ?. operator passes null to
                        // Autorizador when Get returns null, and that null config is then returned
                        // to the caller as is.
                        ConfiguracionValidadorTotales config = ConfiguracionValidadorTotales.Get(idValidador);
                        Autorizador.autorizarEmpresa(config?.IdEmpresa);
                        return config; ;
                    }
                    else
                    {
                        // Without a validator id, the company's configurations are fetched and the
                        // first in list order is returned. For a list [A, B] the result is A. A
                        // null or empty list gives null rather than an error.
                        List<ConfiguracionValidadorTotales> configs = ConfiguracionValidadorTotales.GetPorEmpresa(id);
                        if (configs != null && configs.Count > 0)
                            return configs.ToArray()[0];
                        else
                            return null;
                    }
                case 2:
                    if (idValidador != 0)
                    {
                        // Same two-way lookup as tipo 1, applied to ConfiguracionValidadorCabVsDet
                        // records, including the second Autorizador call with the record's own
                        // IdEmpresa.
                        ConfiguracionValidadorCabVsDet config = ConfiguracionValidadorCabVsDet.Get(idValidador);
                        Autorizador.autorizarEmpresa(config?.IdEmpresa);
                        return config; ;
                    }
                    else
                    {
                        // As in tipo 1, only the first configuration of the company is returned,
                        // and null stands for none.
                        List<ConfiguracionValidadorCabVsDet> configs = ConfiguracionValidadorCabVsDet.GetPorEmpresa(id);
                        if (configs != null && configs.Count > 0)
                            return configs.ToArray()[0];
                        else
                            return null;
                    }
                case 3:
                    if (idValidador != 0)
                    {
                        // Same two-way lookup again, for ConfiguracionValidadorImpuestos records.
                        ConfiguracionValidadorImpuestos config = ConfiguracionValidadorImpuestos.Get(idValidador);
                        Autorizador.autorizarEmpresa(config?.IdEmpresa);
                        return config; ;
                    }
                    else
                    {
                        // First tax-validator configuration of the company, or null when the list
                        // is null or empty.
                        List<ConfiguracionValidadorImpuestos> configs = ConfiguracionValidadorImpuestos.GetPorEmpresa(id);
                        if (configs != null && configs.Count > 0)
                            return configs.ToArray()[0];
                        else
                            return null;
                    }

            }
            // Reached only for tipo values other than 1, 2 and 3, such as 0 or 4, because every
            // handled case returns inside the switch.
            throw new Exception("Tipo de objeto incorrecto.");
        }

        /// <summary>
        /// Fetches companies through Empresa.GetWithFilterFirst with page size tam and returns them
        /// as EmpresaVM rows, together with the total count that call reports through its out
        /// parameter. GetEmpresas repeats the same mapping for the paged call, so a change to the
        /// mapping has to be made in both methods.
        /// </summary>
        [Utils.AuthorizeApi(feature = Features.ADMINISTRACION_EMPRESAS)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<EmpresaVM> GetEmpresasInicial(int tam, string rut, string razonSocial, string nombreEmpresa, bool? habilitada, bool? conHomologacion, int? idDistribuidor)
        {
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            // The log records the filter values and the user. It leaves out tam, conHomologacion
            // and idDistribuidor.
            Logger.Instance.Log(LogType.Info, string.Format("EmpresaController.GetEmpresasInicial(rut:{0},razonSocial:{1},nombreEmpresa:{2},habilitada:{3} usuario:{4})", rut, razonSocial, nombreEmpresa, habilitada, usuarioLogueado.Login));

            EmpresasFilter empFilt = new EmpresasFilter();
            empFilt.NombreFantasia = nombreEmpresa;
            empFilt.RazonSocial = razonSocial;
            // Only the empty string is turned into null, so the RUT filter is left unset.
            // Whitespace and any other value pass through unchanged, and the name filters are
            // passed on even when they are empty.
            empFilt.Rut = rut == "" ? null : rut;
            // This is a lifted negation on bool?: habilitada true gives false, false gives true,
            // and null stays null. A missing habilitada therefore reaches the filter as no value
            // rather than as false.
            empFilt.Deshabilitada = !habilitada;
            empFilt.ConProcesoDeHomologacion = conHomologacion;
            empFilt.IdDistribuidor = idDistribuidor;
            int total;
            List<Empresa> result;
            ListaVM<EmpresaVM> lista = new ListaVM<EmpresaVM>();
            // total is assigned through the out parameter and copied to lista.total at the end,
            // even when result is null.
            result = Empresa.GetWithFilterFirst(empFilt, tam, out total, true);
            // rows is created before the null check, so the response always carries a list. It is
            // empty when nothing matched or result is null.
            lista.rows = new List<EmpresaVM>();

            if (result != null)
            {
                // Null entries are skipped. Every other company yields exactly one row, in the
                // order the query returned them.
                result.ForEach(emp =>
                {
                    if (emp != null)
                    {
                        // Each row is built fresh. Any field not assigned below keeps whatever
                        // EmpresaVM's own initialisation gives it.
                        EmpresaVM empVM = new EmpresaVM();
                        empVM.Id = emp.Id;
                        empVM.RazonSocial = emp.RazonSocial;
                        empVM.NombreFantasia = emp.NombreFantasia;
                        empVM.Deshabilitada = emp.Deshabilitada;
                        empVM.RUT = emp.Rut;
                        empVM.Email = emp.Email;
                        empVM.Telefono = emp.Telefono;
                        empVM.Domicilio = emp.Domicilio;
                        empVM.CambiosEnVuelo = emp.CambiosEnVuelo;
                        // Positions are fixed: indices 0 to 6 and 8 to 11 are read and index 7 is
                        // not. A non-null TasasImpositivas must therefore hold at least 12
                        // entries, or the indexer throws.
                        if (emp.TasasImpositivas != null)
                        {
                            empVM.TasasImpositivasIVACeroTributa = emp.TasasImpositivas[0].Tasa;
                            empVM.TasasImpositivasIVABasicoTributa = emp.TasasImpositivas[1].Tasa;
                            empVM.TasasImpositivasIVAMinimoTributa = emp.TasasImpositivas[2].Tasa;
                            empVM.TasasImpositivasIVAB = emp.TasasImpositivas[3].Tasa;
                            empVM.TasasImpositivasAdicionalTributa = emp.TasasImpositivas[4].Tasa;
                            empVM.TasasImpositivasBasicoNOTributa = emp.TasasImpositivas[5].Tasa;
                            empVM.TasasImpositivasMinimoNOTributa = emp.TasasImpositivas[6].Tasa;
                            empVM.TasasImpositivasExportacion = emp.TasasImpositivas[8].Tasa;
                            empVM.TasasImpositivasIVAMinimosExento_26_137 = emp.TasasImpositivas[9].Tasa;
                            empVM.TasasImpositivasIVABasicosExento_26_137 = emp.TasasImpositivas[10].Tasa;
                            empVM.TasasImpositivasEspecial_14_2 = emp.TasasImpositivas[11].Tasa;
                        }
                        // The first three registrations fill the Gros, Simple and Minimo
                        // number/date pairs in that order, so a non-null list needs at least three
                        // entries.
                        if (emp.RegistrosLey18083 != null)
                        {
                            empVM.NroGros = emp.RegistrosLey18083[0].NroRegistro;
                            empVM.FechaGros = emp.RegistrosLey18083[0].FechaRegistro;
                            empVM.NroSimple = emp.RegistrosLey18083[1].NroRegistro;
                            empVM.FechaSimple = emp.RegistrosLey18083[1].FechaRegistro;
                            empVM.NroMinimo = emp.RegistrosLey18083[2].NroRegistro;
                            empVM.FechaMinimo = emp.RegistrosLey18083[2].FechaRegistro;
                        }
                        // The AFE and paper resolution fields are copied even when null. Note the
                        // source names NroResolPapeles and FechaResolPapeles map to the singular
                        // view-model names.
                        empVM.NroResolAFE = emp.NroResolAFE;
                        empVM.FechaResolAFE = emp.FechaResolAFE;
                        empVM.NroResolPapel = emp.NroResolPapeles;
                        empVM.FechaResolPapel = emp.FechaResolPapeles;

                        //Info demo
                        if (emp.VencimientoCertificados != null)
                        {
                            // FechaRenovacionCertificado receives the expiry date itself. When the
                            // company has no expiry date this block is skipped, and the
                            // certificate date, day count and validity flag stay at their
                            // EmpresaVM defaults.
                            empVM.FechaRenovacionCertificado = emp.VencimientoCertificados;
                            // Subtracting DateTime.Today from the nullable date gives a TimeSpan,
                            // and the test is true when the expiry is today or later. An expiry
                            // five days ahead gives 5 and CertificadoVigente true; an expiry today
                            // gives 0 and still counts as current. Days drops any fraction, so an
                            // expiry 2.5 days ahead shows 2.
                            if (emp.VencimientoCertificados - DateTime.Today >= TimeSpan.Zero)
                            {
                                empVM.DiasParaVencerCertificado = (emp.VencimientoCertificados.Value - DateTime.Today).Days;
                                empVM.CertificadoVigente = true;
                            }
                            else
                            {
                                // An expired certificate reports the days since expiry as a
                                // positive number, for example 3 for an expiry three days ago.
                                // CertificadoVigente, not the sign of the count, tells the two
                                // cases apart.
                                empVM.CertificadoVigente = false;
                                empVM.DiasParaVencerCertificado = (DateTime.Today - emp.VencimientoCertificados.Value).Days;
                            }
                        }
                        // Demo is copied for every company, but the two demo-only fields below
                        // depend on it being non-null.
                        empVM.Demo = emp.Demo;
                        if (emp.Demo != null)
                        {
                            // InfoDemo is derived by a Dictionaries helper from the company's
                            // names and RUT. InfoDemo and EnvioFacturasBloqueado are filled only
                            // for companies whose Demo is set; for the rest they keep their
                            // defaults.
                            empVM.InfoDemo = Dictionaries.getInfoDemo(emp.NombreFantasia, emp.RazonSocial, emp.Rut);
                            empVM.EnvioFacturasBloqueado = emp.StopFacturacion;
                        }

                        // Parametrizacion is read here and throughout the rest of the mapping
                        // without a null check, so every company returned by the query must carry
                        // one.
                        empVM.ConCFEAdenda = emp.Parametrizacion.EnviarCFEAdenda;
                        empVM.DeCobranza = emp.Parametrizacion.DeCobranza;
                        empVM.DeCobranzaRenov = emp.Parametrizacion.DeCobranzaRenov;
                        empVM.ConComprobanteYAdenda = emp.Parametrizacion.ConComprobanteYAdenda;
                        empVM.PassEncFactDes = emp.Parametrizacion.PassEncFactDes;
                        empVM.ObservOCuotasFact = emp.Parametrizacion.ObservOCuotasFact;
                        empVM.PassEncFactRec = emp.Parametrizacion.PassEncFactRec;
                        empVM.PassEncNotaDebitoDes = emp.Parametrizacion.PassEncNotaDebitoDes;
                        empVM.PassEncNotaDebitoRec = emp.Parametrizacion.PassEncNotaDebitoRec;
                        empVM.PassEncNotaCreditoDes = emp.Parametrizacion.PassEncNotaCreditoDes;
                        empVM.PassEncNotaCreditoRec = emp.Parametrizacion.PassEncNotaCreditoRec;
                        empVM.TicketEncFact = emp.Parametrizacion.TicketEncFact;
                        empVM.TicketEncND = emp.Parametrizacion.TicketEncND;
                        empVM.TicketEncNC = emp.Parametrizacion.TicketEncNC;
                        // These two values are produced by Dictionaries helpers from the raw IVA
                        // transformation conditions and additional taxes, rather than copied.
                        empVM.CambiaIVAaOtroValor = Dictionaries.getIVATransformValuesFormat(emp.Parametrizacion.CondicionesTransformacionIVA);
                        empVM.PasaPrecioUnitarioFinal = Dictionaries.getCambioPrecioUnitario(emp.Parametrizacion.ImpuestosAdicionales);

                        // Only document types listed in ConRangoPredeterminadoTipoDocumento set
                        // their flag. The Factura flag is reset to false first, so it reads false
                        // when no FACTURA entry exists. The other flags keep their defaults unless
                        // an entry matches them.
                        if (emp.Parametrizacion.ConRangoPredeterminadoTipoDocumento != null)
                        {
                            int lix = 0;
                            empVM.ConRangoPredeterminadoTipoDocumentoCFERazonSocial = false;
                            foreach (ParametrizacionConRangoPredeterminadoTipoDocumento conRangoPredeterminadoTipoDocumento in emp.Parametrizacion.ConRangoPredeterminadoTipoDocumento)
                            {
                                // The type is matched on its upper-cased string form, so an entry
                                // that prints as "Factura" or "factura" still hits the FACTURA
                                // case. Unmatched types are ignored, and when a type appears twice
                                // the later entry wins.
                                switch (conRangoPredeterminadoTipoDocumento.TipoDocumento.ToString().ToUpper())
                                {
                                    case "FACTURA":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFERazonSocial = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "FACTURA_COMPRA":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFFFacturaCompra = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "TICKET":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFCTicket = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_TICKET":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFETicket = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "BOLETA":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFEBoleta = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "NOTA_CREDITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaCredito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_NOTA_CREDITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaCreditoELectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "NOTA_DEBITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaDebito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_NOTA_DEBITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaDebitoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFEResguardo = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFEResguardoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "GUIA_REMITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFERemito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "G_GUIA_REMITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFERemitoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;                                    
                                    case "EXPORT_RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpResguardo = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_EXPORT_RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpResguardoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "GUIA_REMITO_EXPORT":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpRemito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "G_GUIA_REMITO_EXPORT":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpRemitoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                }
                                if (lix == 1)
                                    continue;
                            }
                        }
                        // Each range group is copied only when present. A missing group leaves its
                        // RTD fields untouched.
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFC != null)
                        {
                            // The CFC group supplies only the paper and electronic ticket ranges.
                            empVM.RTDCFCTicket = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFC.Ticket;
                            empVM.RTDCFCeTicket = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFC.eTicket;
                        }
                        // The CFE group feeds six fields, including the razón social range taken
                        // from Factura.
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE != null)
                        {
                            empVM.RTDCFERazonSocial = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.Factura;
                            empVM.RTDCFEBoleta = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.Boleta;
                            empVM.RTDCFENotaCreditoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eNotaCredito;
                            empVM.RTDCFENotaDebitoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eNotaDebito;
                            empVM.RTDCFEResguardoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eResguardo;
                            empVM.RTDCFERemitoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eRemito;
                            // The purchase-invoice range is checked inside the CFE block, so
                            // RTDCFFFacturaCompra is filled only when both the CFE and CFF groups
                            // are non-null.
                            if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFF != null)
                                empVM.RTDCFFFacturaCompra = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFF.FacturaCompra;
                        }
                        // Export ranges cover paper and electronic invoices, credit and debit
                        // notes, plus electronic resguardo and remito.
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT != null)
                        {
                            empVM.RTDCFExpFactura = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.Factura;
                            empVM.RTDCFExpeFactura = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eFactura;
                            empVM.RTDCFExpNotaCredito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.NotaCredito;
                            empVM.RTDCFExpNotaDebito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.NotaDebito;
                            empVM.RTDCFExpeNotaCredito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eNotaCredito;
                            empVM.RTDCFExpeNotaDebito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eNotaDebito;
                            empVM.RTDCFExpeResguardo = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eResguardo;
                            empVM.RTDCFExpeRemito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eRemito;
                        }
                        // The EN group maps its six document kinds one to one onto the RTDCF…EN
                        // fields.
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN != null)
                        {
                            empVM.RTDCFFacturaEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Factura;
                            empVM.RTDCFBoletaEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Boleta;
                            empVM.RTDCFNotaCreditoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.NotaCredito;
                            empVM.RTDCFNotaDebitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.NotaDebito;
                            empVM.RTDCFResguardoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Resguardo;
                            empVM.RTDCFRemitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Remito;
                        }
                        // The ExportN group has no Boleta, so five fields are filled.
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN != null)
                        {
                            empVM.RTDCFExpFacturaEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.Factura;
                            empVM.RTDCFExpNotaCreditoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.NotaCredito;
                            empVM.RTDCFExpNotaDebitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.NotaDebito;
                            empVM.RTDCFExpResguardoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.Resguardo;
                            empVM.RTDCFExpRemitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.Remito;
                        }
                        // The header-field map is fetched from the shared Parametrizador instance
                        // once for each company, inside the per-company lambda. It is indexed
                        // below by representation type.
                        Dictionary<TipoFormatoRepresentacionCFE, TipoCampoEncabezadoPDF> lepresentacionCFEEncabezado
                            = BelreVex.Cfe.Common.Entities.Parametrizador.Instance.GetValoresNuevaOpcionDeEnvioDeFormatosSeleccionados();
                        int cont = 0;
                        // Items are dynamic, so their members and the enum comparisons are bound
                        // at run time, and a missing member fails only when it is reached.
                        // NuevaOpcionDeEnvioFormatosSeleccionados is enumerated without a null
                        // check.
                        foreach (dynamic item in emp.Parametrizacion.NuevaOpcionDeEnvioFormatosSeleccionados)
                        {
                            cont++;
                            // An OriginalModificado selection fills the plain SeleccionFormato
                            // field for its type; any other selection fills the matching
                            // VigenteAAAammdd field. eFactura and eTicket share one field, so when
                            // both are listed the later item's value remains. Types outside the
                            // five cases set nothing.
                            if (item.TipoSeleccionadoParaPDF == TipoSeleccionadoParaPDF.OriginalModificado)
                            {
                                switch (item.TipoVigenteNormativo)
                                {
                                    case TipoFormatoRepresentacionCFE.eFactura:
                                    case TipoFormatoRepresentacionCFE.eTicket:
                                        empVM.SeleccionFormatoFactOrd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaCredito:
                                        empVM.SeleccionFormatoNC = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaDebito:
                                        empVM.SeleccionFormatoND = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eRemito:
                                        empVM.SeleccionFormatoEremito = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eResguardo:
                                        empVM.SeleccionFormatoEresguardo = item.ValorASeleccionar;
                                        break;
                                }
                            }
                            else
                            {
                                // The same five-way routing applies here, but into the
                                // VigenteAAAammdd fields, so a type can end up with one value in
                                // each family if it is listed twice with different selections.
                                switch (item.TipoVigenteNormativo)
                                {
                                    case TipoFormatoRepresentacionCFE.eFactura:
                                    case TipoFormatoRepresentacionCFE.eTicket:
                                        empVM.SeleccionFormatoFactOrdVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaCredito:
                                        empVM.SeleccionFormatoNCVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaDebito:
                                        empVM.SeleccionFormatoNDVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eRemito:
                                        empVM.SeleccionFormatoEremitoVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eResguardo:
                                        empVM.SeleccionFormatoEresguardoVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                }
                            }
                            // Header text is looked up for each listed type, whatever its
                            // selection kind, and eTicket reuses the eFactura entry. The
                            // dictionary indexer throws KeyNotFoundException if the map lacks the
                            // key for a type present in the company's list.
                            switch (item.TipoVigenteNormativo)
                            {
                                case TipoFormatoRepresentacionCFE.eFactura:
                                case TipoFormatoRepresentacionCFE.eTicket:
                                    empVM.EncabezadoFactOrdAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eFactura]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eNotaCredito:
                                    empVM.EncabezadoNCAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eNotaCredito]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eNotaDebito:
                                    empVM.EncabezadoNDAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eNotaDebito]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eRemito:
                                    empVM.EncabezadoEremitoAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eRemito]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eResguardo:
                                    empVM.EncabezadoEresguardoAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eResguardo]);
                                    break;
                            }
                        }
                        // A row is added only after the whole mapping succeeds. Any exception
                        // above aborts the ForEach and the request, rather than skipping that
                        // company.
                        lista.rows.Add(empVM);
                    }
                });
            }
            // The count comes from GetWithFilterFirst, not from rows.Count, so skipped null
            // entries do not reduce it.
            lista.total = total;
            return lista;
        }

        /// <summary>
        /// Uses the same filter and per-company mapping as GetEmpresasInicial, but rows come from
        /// GetWithFilterPage for page number page with size tam. No total is requested, and
        /// lista.total is not assigned in this method.
        /// </summary>
        [Utils.AuthorizeApi(feature = Features.ADMINISTRACION_EMPRESAS)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<EmpresaVM> GetEmpresas(int tam, int page,string rut, string razonSocial, string nombreEmpresa, bool? habilitada, bool? conHomologacion, int? idDistribuidor)
        {
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            Logger.Instance.Log(LogType.Info, string.Format("EmpresaController.GetEmpresas(rut:{0},razonSocial:{1},nombreEmpresa:{2},habilitada:{3},page:{4} usuario:{5})", rut, razonSocial, nombreEmpresa, habilitada, page, usuarioLogueado.Login));

            EmpresasFilter empFilt = new EmpresasFilter();
            empFilt.NombreFantasia = nombreEmpresa;
            empFilt.RazonSocial = razonSocial;
            // Same RUT normalization as above: an empty rut and a null rut reach the filter
            // identically.
            empFilt.Rut = rut == "" ? null : rut;
            // Same bool? negation: a request without habilitada sends null, and one with
            // habilitada=false sends Deshabilitada=true.
            empFilt.Deshabilitada = !habilitada;
            empFilt.ConProcesoDeHomologacion = conHomologacion;
            empFilt.IdDistribuidor = idDistribuidor;
            List<Empresa> result;
            ListaVM<EmpresaVM> lista = new ListaVM<EmpresaVM>();
            // page and tam both go to GetWithFilterPage, which decides how page is numbered. No
            // count comes back from this call.
            result = Empresa.GetWithFilterPage(empFilt, tam, page, true);
            lista.rows = new List<EmpresaVM>();

            // A null result returns an empty rows list with no total.
            if (result != null)
            {
                result.ForEach(emp =>
                {
                    if (emp != null)
                    {
                        EmpresaVM empVM = new EmpresaVM();
                        empVM.Id = emp.Id;
                        empVM.RazonSocial = emp.RazonSocial;
                        empVM.NombreFantasia = emp.NombreFantasia;
                        empVM.Deshabilitada = emp.Deshabilitada;
                        empVM.RUT = emp.Rut;
                        empVM.Email = emp.Email;
                        empVM.Telefono = emp.Telefono;
                        empVM.Domicilio = emp.Domicilio;
                        empVM.CambiosEnVuelo = emp.CambiosEnVuelo;
                        // Same fixed tax layout as in GetEmpresasInicial: index 7 is skipped, and
                        // at least 12 entries are required whenever the list is present.
                        if (emp.TasasImpositivas != null)
                        {
                            empVM.TasasImpositivasIVACeroTributa = emp.TasasImpositivas[0].Tasa;
                            empVM.TasasImpositivasIVABasicoTributa = emp.TasasImpositivas[1].Tasa;
                            empVM.TasasImpositivasIVAMinimoTributa = emp.TasasImpositivas[2].Tasa;
                            empVM.TasasImpositivasIVAB = emp.TasasImpositivas[3].Tasa;
                            empVM.TasasImpositivasAdicionalTributa = emp.TasasImpositivas[4].Tasa;
                            empVM.TasasImpositivasBasicoNOTributa = emp.TasasImpositivas[5].Tasa;
                            empVM.TasasImpositivasMinimoNOTributa = emp.TasasImpositivas[6].Tasa;
                            empVM.TasasImpositivasExportacion = emp.TasasImpositivas[8].Tasa;
                            empVM.TasasImpositivasIVAMinimosExento_26_137 = emp.TasasImpositivas[9].Tasa;
                            empVM.TasasImpositivasIVABasicosExento_26_137 = emp.TasasImpositivas[10].Tasa;
                            empVM.TasasImpositivasEspecial_14_2 = emp.TasasImpositivas[11].Tasa;
                        }
                        // At least three registrations are expected, read in Gros, Simple, Minimo
                        // order.
                        if (emp.RegistrosLey18083 != null)
                        {
                            empVM.NroGros = emp.RegistrosLey18083[0].NroRegistro;
                            empVM.FechaGros = emp.RegistrosLey18083[0].FechaRegistro;
                            empVM.NroSimple = emp.RegistrosLey18083[1].NroRegistro;
                            empVM.FechaSimple = emp.RegistrosLey18083[1].FechaRegistro;
                            empVM.NroMinimo = emp.RegistrosLey18083[2].NroRegistro;
                            empVM.FechaMinimo = emp.RegistrosLey18083[2].FechaRegistro;
                        }
                        empVM.NroResolAFE = emp.NroResolAFE;
                        empVM.FechaResolAFE = emp.FechaResolAFE;
                        empVM.NroResolPapel = emp.NroResolPapeles;
                        empVM.FechaResolPapel = emp.FechaResolPapeles;

                        //Info demo
                        if (emp.VencimientoCertificados != null)
                        {
                            empVM.FechaRenovacionCertificado = emp.VencimientoCertificados;
                            // For example, an expiry one day ahead gives 1 and current, while an
                            // expiry yesterday takes the else branch with 1 and not current.
                            // Clients must read both fields.
                            if (emp.VencimientoCertificados - DateTime.Today >= TimeSpan.Zero)
                            {
                                empVM.DiasParaVencerCertificado = (emp.VencimientoCertificados.Value - DateTime.Today).Days;
                                empVM.CertificadoVigente = true;
                            }
                            else
                            {
                                empVM.CertificadoVigente = false;
                                empVM.DiasParaVencerCertificado = (DateTime.Today - emp.VencimientoCertificados.Value).Days;
                            }
                        }
                        empVM.Demo = emp.Demo;
                        // The demo fields are filled only for demo companies, exactly as in the
                        // first-page mapping.
                        if (emp.Demo != null)
                        {
                            empVM.InfoDemo = Dictionaries.getInfoDemo(emp.NombreFantasia, emp.RazonSocial, emp.Rut);
                            empVM.EnvioFacturasBloqueado = emp.StopFacturacion;
                        }

                        // Every company on the page needs a non-null Parametrizacion for these
                        // reads.
                        empVM.ConCFEAdenda = emp.Parametrizacion.EnviarCFEAdenda;
                        empVM.DeCobranza = emp.Parametrizacion.DeCobranza;
                        empVM.DeCobranzaRenov = emp.Parametrizacion.DeCobranzaRenov;
                        empVM.ConComprobanteYAdenda = emp.Parametrizacion.ConComprobanteYAdenda;
                        empVM.PassEncFactDes = emp.Parametrizacion.PassEncFactDes;
                        empVM.ObservOCuotasFact = emp.Parametrizacion.ObservOCuotasFact;
                        empVM.PassEncFactRec = emp.Parametrizacion.PassEncFactRec;
                        empVM.PassEncNotaDebitoDes = emp.Parametrizacion.PassEncNotaDebitoDes;
                        empVM.PassEncNotaDebitoRec = emp.Parametrizacion.PassEncNotaDebitoRec;
                        empVM.PassEncNotaCreditoDes = emp.Parametrizacion.PassEncNotaCreditoDes;
                        empVM.PassEncNotaCreditoRec = emp.Parametrizacion.PassEncNotaCreditoRec;
                        empVM.TicketEncFact = emp.Parametrizacion.TicketEncFact;
                        empVM.TicketEncND = emp.Parametrizacion.TicketEncND;
                        empVM.TicketEncNC = emp.Parametrizacion.TicketEncNC;
                        empVM.CambiaIVAaOtroValor = Dictionaries.getIVATransformValuesFormat(emp.Parametrizacion.CondicionesTransformacionIVA);
                        empVM.PasaPrecioUnitarioFinal = Dictionaries.getCambioPrecioUnitario(emp.Parametrizacion.ImpuestosAdicionales);

                        // The FACTURA flag is reset to false for each company before the scan. The
                        // other flags are set only by a matching entry.
                        if (emp.Parametrizacion.ConRangoPredeterminadoTipoDocumento != null)
                        {
                            int lix = 0;
                            empVM.ConRangoPredeterminadoTipoDocumentoCFERazonSocial = false;
                            foreach (ParametrizacionConRangoPredeterminadoTipoDocumento conRangoPredeterminadoTipoDocumento in emp.Parametrizacion.ConRangoPredeterminadoTipoDocumento)
                            {
                                // Upper-casing the string form makes the match independent of the
                                // casing of the type name. A later duplicate entry overwrites an
                                // earlier one.
                                switch (conRangoPredeterminadoTipoDocumento.TipoDocumento.ToString().ToUpper())
                                {
                                    case "FACTURA":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFERazonSocial = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "FACTURA_COMPRA":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFFFacturaCompra = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "TICKET":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFCTicket = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_TICKET":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFETicket = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "BOLETA":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFEBoleta = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "NOTA_CREDITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaCredito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_NOTA_CREDITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaCreditoELectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "NOTA_DEBITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaDebito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_NOTA_DEBITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFENotaDebitoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFEResguardo = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFEResguardoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "GUIA_REMITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFERemito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "G_GUIA_REMITO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFERemitoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;                                    
                                    case "EXPORT_RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpResguardo = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "E_EXPORT_RESGUARDO":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpResguardoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "GUIA_REMITO_EXPORT":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpRemito = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                    case "G_GUIA_REMITO_EXPORT":
                                        empVM.ConRangoPredeterminadoTipoDocumentoCFExpRemitoElectronica = conRangoPredeterminadoTipoDocumento.ConRangoPredeterminado;
                                        lix = 1;
                                        break;
                                }
                                if (lix == 1)
                                    continue;
                            }
                        }
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFC != null)
                        {
                            empVM.RTDCFCTicket = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFC.Ticket;
                            empVM.RTDCFCeTicket = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFC.eTicket;
                        }
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE != null)
                        {
                            empVM.RTDCFERazonSocial = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.Factura;
                            empVM.RTDCFEBoleta = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.Boleta;
                            empVM.RTDCFENotaCreditoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eNotaCredito;
                            empVM.RTDCFENotaDebitoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eNotaDebito;
                            empVM.RTDCFEResguardoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eResguardo;
                            empVM.RTDCFERemitoElectronica = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFE.eRemito;
                            // The CFF range is read only when the CFE group exists too.
                            if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFF != null)
                                empVM.RTDCFFFacturaCompra = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoCFF.FacturaCompra;
                        }
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT != null)
                        {
                            empVM.RTDCFExpFactura = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.Factura;
                            empVM.RTDCFExpeFactura = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eFactura;
                            empVM.RTDCFExpNotaCredito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.NotaCredito;
                            empVM.RTDCFExpNotaDebito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.NotaDebito;
                            empVM.RTDCFExpeNotaCredito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eNotaCredito;
                            empVM.RTDCFExpeNotaDebito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eNotaDebito;
                            empVM.RTDCFExpeResguardo = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eResguardo;
                            empVM.RTDCFExpeRemito = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEXPORT.eRemito;
                        }
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN != null)
                        {
                            empVM.RTDCFFacturaEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Factura;
                            empVM.RTDCFBoletaEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Boleta;
                            empVM.RTDCFNotaCreditoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.NotaCredito;
                            empVM.RTDCFNotaDebitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.NotaDebito;
                            empVM.RTDCFResguardoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Resguardo;
                            empVM.RTDCFRemitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoEN.Remito;
                        }
                        if (emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN != null)
                        {
                            empVM.RTDCFExpFacturaEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.Factura;
                            empVM.RTDCFExpNotaCreditoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.NotaCredito;
                            empVM.RTDCFExpNotaDebitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.NotaDebito;
                            empVM.RTDCFExpResguardoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.Resguardo;
                            empVM.RTDCFExpRemitoEN = emp.Parametrizacion.RangoPredeterminadoTipoDocumentoExportN.Remito;
                        }
                        // The header map is fetched again for each company on the page.
                        Dictionary<TipoFormatoRepresentacionCFE, TipoCampoEncabezadoPDF> lepresentacionCFEEncabezado
                            = BelreVex.Cfe.Common.Entities.Parametrizador.Instance.GetValoresNuevaOpcionDeEnvioDeFormatosSeleccionados();
                        int cont = 0;
                        foreach (dynamic item in emp.Parametrizacion.NuevaOpcionDeEnvioFormatosSeleccionados)
                        {
                            cont++;
                            // eFactura and eTicket write to the same fields, so whichever of the
                            // two is listed last decides the value.
                            if (item.TipoSeleccionadoParaPDF == TipoSeleccionadoParaPDF.OriginalModificado)
                            {
                                switch (item.TipoVigenteNormativo)
                                {
                                    case TipoFormatoRepresentacionCFE.eFactura:
                                    case TipoFormatoRepresentacionCFE.eTicket:
                                        empVM.SeleccionFormatoFactOrd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaCredito:
                                        empVM.SeleccionFormatoNC = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaDebito:
                                        empVM.SeleccionFormatoND = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eRemito:
                                        empVM.SeleccionFormatoEremito = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eResguardo:
                                        empVM.SeleccionFormatoEresguardo = item.ValorASeleccionar;
                                        break;
                                }
                            }
                            else
                            {
                                switch (item.TipoVigenteNormativo)
                                {
                                    case TipoFormatoRepresentacionCFE.eFactura:
                                    case TipoFormatoRepresentacionCFE.eTicket:
                                        empVM.SeleccionFormatoFactOrdVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaCredito:
                                        empVM.SeleccionFormatoNCVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eNotaDebito:
                                        empVM.SeleccionFormatoNDVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eRemito:
                                        empVM.SeleccionFormatoEremitoVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                    case TipoFormatoRepresentacionCFE.eResguardo:
                                        empVM.SeleccionFormatoEresguardoVigenteAAAammdd = item.ValorASeleccionar;
                                        break;
                                }
                            }
                            // eTicket's header uses the eFactura key. A key absent from the map
                            // throws KeyNotFoundException and fails the whole request.
                            switch (item.TipoVigenteNormativo)
                            {
                                case TipoFormatoRepresentacionCFE.eFactura:
                                case TipoFormatoRepresentacionCFE.eTicket:
                                    empVM.EncabezadoFactOrdAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eFactura]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eNotaCredito:
                                    empVM.EncabezadoNCAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eNotaCredito]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eNotaDebito:
                                    empVM.EncabezadoNDAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eNotaDebito]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eRemito:
                                    empVM.EncabezadoEremitoAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eRemito]);
                                    break;
                                case TipoFormatoRepresentacionCFE.eResguardo:
                                    empVM.EncabezadoEresguardoAAAammdd = DictionaryIdsToDescrs.getCampoEncabezado(lepresentacionCFEEncabezado[TipoFormatoRepresentacionCFE.eResguardo]);
                                    break;
                            }
                        }
                        lista.rows.Add(empVM);
                    }
                });
            }
            // Only this page's rows are returned; lista.total is not set in this method.
            return lista;
        }

        /// <summary>
        /// Lists companies for a flat drop-down. Each item carries the company id, NombreFantasia,
        /// RUT and razón social, with null children, and the list is ordered by Desc.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public List<DropDownListItem> GetEmpresasForDropDownList()
        {
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            Logger.Instance.Log(LogType.Info, string.Format("EmpresaController.GetEmpresasForDropDownLists(usuario:{0})", usuarioLogueado.Login));

            // A missing session value casts to a null int?, which is passed straight to
            // GetAllOrByIdEmpresaResumida. A value stored with a type other than int would make
            // the unboxing throw.
            int? idEmpreAcc = (int?)System.Web.HttpContext.Current.Session[Constantes.SESSION_KEY_EMPRESA_ACCEDIDA_ID];

            List<DropDownListItem> result = new List<DropDownListItem>();

            // The same session company id drives the lookup in every drop-down action in this
            // controller.
            List<EmpresaResumido> empresas = Empresa.GetAllOrByIdEmpresaResumida(idEmpreAcc);
            if (empresas != null)
            {

                foreach (EmpresaResumido emp in empresas)
                    result.Add(new DropDownListItem(emp.Id, emp.NombreFantasia, null, null, emp.Rut,emp.RazonSocial));

                // OrderBy is stable, so companies with equal Desc keep the order the lookup
                // returned them in. A null list gives an empty result rather than null.
                result = result.OrderBy(s => s.Desc).ToList();

            }
            return result;
        }

        /// <summary>
        /// Builds a two-level drop-down: one item per company holding its branches as sorted child
        /// items, followed by companies that have no branch, with the top level sorted by Desc.
        /// When the branch lookup returns null, the flat company list is returned instead.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public List<DropDownListItem> GetEmpresasSucursalesForDropDownList()
        {
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            Logger.Instance.Log(LogType.Info, string.Format("EmpresaController.GetEmpresasSucursalesForDropDownLists(usuario:{0})", usuarioLogueado.Login));
            List<DropDownListItem> result = new List<DropDownListItem>();
            List<DropDownListItem> suc;
            int? idEmpreAcc = (int?)System.Web.HttpContext.Current.Session[Constantes.SESSION_KEY_EMPRESA_ACCEDIDA_ID];
            DropDownListItem it;
            List<EmpresaResumido> empresas = Empresa.GetAllOrByIdEmpresaResumida(idEmpreAcc);
            // Branches are fetched for the same session company id and also receive the user's
            // Login.
            List<SucursalResumido> sucursales = Sucursal.GetByEmpresa(idEmpreAcc, usuarioLogueado.Login);
            if (sucursales != null)
            {
                int id = 0;
                string empresa = "";
                string rut = "";
                string razonSocial = "";
                int i = 0;
                // Groups runs of consecutive branches that share an IdEmpresa, so the branch list
                // must come grouped by company. With IdEmpresa values 5, 5, 7 this yields company
                // 5 with two branches and company 7 with one. With 5, 7, 5, company 5 would appear
                // as two separate items. Each run takes the company's name, RUT and razón social
                // from its first branch.
                while (i < sucursales.Count)
                {
                    id = sucursales[i].IdEmpresa;
                    empresa = sucursales[i].NombreFantasiaEmpresa;
                    rut = sucursales[i].RutEmpresa;
                    razonSocial = sucursales[i].RazonSocialEmpresa;
                    suc = new List<DropDownListItem>();
                    // The inner loop always consumes at least the branch that started the run, so
                    // i advances and the outer loop terminates.
                    while (i < sucursales.Count && id == sucursales[i].IdEmpresa)
                    {
                        // Branch items carry only id and Name, with no children or RUT.
                        DropDownListItem item = new DropDownListItem(sucursales[i].Id, sucursales[i].Name, null, null, null, null);
                        suc.Add(item);
                        i++;
                    }
                    if (suc.Count > 0)
                    {
                        suc = suc.OrderBy(s => s.Desc).ToList();
                    }
                    // The company item owns the sorted branch list as its children.
                    it = new DropDownListItem(id, empresa, suc, null, rut, razonSocial);
                    result.Add(it);
                }
                // Companies without any branch are appended as childless items. Find scans result
                // linearly for each company. In this branch empresas is iterated without a null
                // check, so the company lookup must return a list whenever branches exist.
                foreach (EmpresaResumido emp in empresas)
                {
                    if (result.Find(x => x.Id == emp.Id) == null)
                    {
                        it = new DropDownListItem(emp.Id, emp.NombreFantasia, null, null, emp.Rut, emp.RazonSocial);
                        result.Add(it);
                    }
                }
                // Sorting after the append places the childless companies in name order alongside
                // those built from branches.
                result = result.OrderBy(s => s.Desc).ToList();
            }
            else
            {
                // Without a branch list, every company becomes a childless item. If both lookups
                // return null, the result is empty.
                if (empresas != null)
                {
                    foreach (EmpresaResumido emp in empresas)
                    {
                        it = new DropDownListItem(emp.Id, emp.NombreFantasia, null, null, emp.Rut, emp.RazonSocial);
                        result.Add(it);
                    }
                    result = result.OrderBy(s => s.Desc).ToList();
                }
            }
            return result;
        }

        /// <summary>
        /// Works like GetEmpresasSucursalesForDropDownList, except that branches are fetched with a
        /// null login and disabled branches are dropped. Companies with no branch at all are not
        /// appended here; empresas is used only when the branch lookup returns null.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public List<DropDownListItem> GetEmpresasSucursalesHabilitadasForDropDownList()
        {
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            Logger.Instance.Log(LogType.Info, string.Format("EmpresaController.GetEmpresasSucursalesForDropDownLists(usuario:{0})", usuarioLogueado.Login));
            List<DropDownListItem> result = new List<DropDownListItem>();
            List<DropDownListItem> suc;
            int? idEmpreAcc = (int?)System.Web.HttpContext.Current.Session[Constantes.SESSION_KEY_EMPRESA_ACCEDIDA_ID];
            DropDownListItem it;

            List<EmpresaResumido> empresas = Empresa.GetAllOrByIdEmpresaResumida(idEmpreAcc);
            // The branch lookup receives null where GetEmpresasSucursalesForDropDownList passes
            // the user's Login.
            List<SucursalResumido> sucursales = Sucursal.GetByEmpresa(idEmpreAcc, null);
            if (sucursales != null)
            {
                int i = 0;
                string empresa = "";
                string rut = "";
                string razonSocial = "";
                // Runs are grouped exactly as in the branch drop-down above, so the list must
                // again be grouped by IdEmpresa.
                while (i < sucursales.Count)
                {
                    int id = sucursales[i].IdEmpresa;
                    empresa = sucursales[i].NombreFantasiaEmpresa;
                    rut = sucursales[i].RutEmpresa;
                    razonSocial = sucursales[i].RazonSocialEmpresa;
                    suc = new List<DropDownListItem>();
                    while (i < sucursales.Count && id == sucursales[i].IdEmpresa)
                    {
                        // The != true test lets false through and, if the property is nullable,
                        // null as well. A company whose branches are all disabled is still listed,
                        // with an empty child list.
                        if (sucursales[i].Deshabilitada != true)
                        {
                            DropDownListItem item = new DropDownListItem(sucursales[i].Id, sucursales[i].Name, null, null, null, null);
                            suc.Add(item);
                        }
                        i++;
                    }
                    if (suc.Count > 0)
                    {
                        suc = suc.OrderBy(s => s.Desc).ToList();
                    }
                    // The company item is added even when suc is empty because every branch in the
                    // run was disabled.
                    it = new DropDownListItem(id, empresa, suc, null, rut, razonSocial);
                    result.Add(it);

                }

                // Only companies seen among the branches are sorted and returned here.
                result = result.OrderBy(s => s.Desc).ToList();

            }
            else
            {
                // The fallback lists every company as a childless item, as in the other
                // drop-downs.
                if (empresas != null)
                {
                    foreach (EmpresaResumido empresa in empresas)
                    {
                        it = new DropDownListItem(empresa.Id, empresa.NombreFantasia, null, null, empresa.Rut, empresa.RazonSocial);
                        result.Add(it);
                    }
                    result = result.OrderBy(s => s.Desc).ToList();
                }
            }
            return result;
        }

        /// <summary>
        /// Runs Usuario's BusquedaPorPatronEmpresasEnInstalacionesUcfe search for searchParameter.
        /// When a session user exists, it searches through its instance method and username and
        /// password are ignored. Without one, the credentials are used only if both are non-null;
        /// otherwise an empty list is returned.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        public List<EmpresaPorInstalacionUcfe> GetCompaniesWithInstance(string username, string password, string searchParameter)
        {
            List<EmpresaPorInstalacionUcfe> result = new List<EmpresaPorInstalacionUcfe>();
            // Unlike the other actions, this one checks for a missing session user. Casting an
            // absent entry gives null, which selects the credential path.
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            if (usuarioLogueado != null)
                result = usuarioLogueado.BusquedaPorPatronEmpresasEnInstalacionesUcfe(searchParameter);
            else
            {
                // searchParameter is passed on even when null; only the two credentials are
                // checked here.
                if (username != null && password != null)
                    result = Usuario.BusquedaPorPatronEmpresasEnInstalacionesUcfe(username, password, searchParameter);
            }
            return result;
        }

        /// <summary>
        /// Builds a two-level drop-down of companies and their cash registers, each register shown
        /// by its CodigoTerminal and the children sorted by Desc. Companies without registers are
        /// not added. empresas is used only when the register lookup returns null.
        /// </summary>
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public List<DropDownListItem> GetEmpresasCajasForDropDownList()
        {
            Usuario usuarioLogueado = (Usuario)HttpContext.Current.Session[GestionCFE.Utils.Constantes.SESSION_KEY_LOGGED_USER];
            Logger.Instance.Log(LogType.Info, string.Format("EmpresaController.GetEmpresasCajasForDropDownLists(usuario:{0})", usuarioLogueado.Login));

            List<DropDownListItem> result = new List<DropDownListItem>();
            DropDownListItem it;
            List<DropDownListItem> suc;
            int? idEmpreAcc = (int?)System.Web.HttpContext.Current.Session[Constantes.SESSION_KEY_EMPRESA_ACCEDIDA_ID];
            List<EmpresaResumido> empresas = Empresa.GetAllOrByIdEmpresaResumida(idEmpreAcc);
            // Cash registers are fetched for the session company id without the user's Login.
            List<CajaResumido> cajas = Caja.GetByEmpresa(idEmpreAcc);
            if (cajas != null)
            {
                int id = 0;
                int i = 0;
                string empresa = "";
                string rut = "";
                string razonSocial = "";
                // Registers are grouped in runs like the branches above, but IdEmpresa may be null
                // here. A register with no company joins the current run. A run that starts with
                // one keeps the id, RUT and razón social of the previous run, or 0 and empty
                // strings at the very start, while its name comes from that register. For
                // IdEmpresa values null, 3, 3 this gives a group with id 0 holding the first
                // register, then company 3 with two.
                while (i < cajas.Count)
                {
                    suc = new List<DropDownListItem>();
                    if (cajas[i].IdEmpresa != null)
                    {
                        id = cajas[i].IdEmpresa.Value;
                        rut = cajas[i].RutEmpresa;
                        razonSocial = cajas[i].RazonSocialEmpresa;
                    }
                    empresa = cajas[i].NombreFantasiaEmpresa;
                    // Comparing the int with the int? yields false when IdEmpresa is null, so the
                    // explicit null test is what pulls such registers into the run. For values 3,
                    // null, 4 the null register is listed under company 3.
                    while (i < cajas.Count && (id == cajas[i].IdEmpresa || cajas[i].IdEmpresa == null))
                    {
                        // Register items use CodigoTerminal as their text and carry no RUT or
                        // children.
                        DropDownListItem item = new DropDownListItem(cajas[i].Id, cajas[i].CodigoTerminal, null, null, null, null);
                        suc.Add(item);
                        i++;
                    }
                    if (suc.Count > 0)
                    {
                        suc = suc.OrderBy(s => s.Desc).ToList();
                    }
                    // Each run becomes one company item. A company whose registers are not
                    // adjacent appears once per run.
                    it = new DropDownListItem(id, empresa, suc, null, rut, razonSocial);
                    result.Add(it);
                }
                // Top-level items are sorted by Desc; runs keep their original order only among
                // equal names.
                result = result.OrderBy(s => s.Desc).ToList();
            }
            else
            {
                // With no register list, every company is listed without children, sorted the same
                // way.
                if (empresas != null)
                {
                    foreach (EmpresaResumido empresa in empresas)
                    {
                        it = new DropDownListItem(empresa.Id, empresa.NombreFantasia, null, null, empresa.Rut, empresa.RazonSocial);
                        result.Add(it);
                    }
                    result = result.OrderBy(s => s.Desc).ToList();
                }
            }
            return result;
        }
    }
}
