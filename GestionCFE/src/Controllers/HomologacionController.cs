/*
 * Runs homologation tests for electronic fiscal documents (CFE) from the web UI, and keeps the
 * state of a test run in the ASP.NET session. TestPostulacion, or ExportarListas for the data
 * lists alone, stores the test lists, branch, terminal and company in the session. GenerarCasos
 * reads them back, builds one document of the requested type through GeneradorCasosTest and
 * submits it through ServiciosUcfe. When a base document is accepted, it is added to a per-type
 * session list. Credit and debit notes may reference a random document from those lists, so base
 * documents must be generated before notes that point at them. GenerarCasoHomologacion and
 * ReiniciarBD only delegate to ServiciosUcfe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Cylarix.LibUcfe.Xml;
using LiquidTechnologies.Runtime.Net40;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Homologacion;

namespace GestionCFE.Controllers
{
    //Homologacion
    [Utils.ExceptionHandling]
    [Utils.ValidateJsonAntiForgeryToken]
    [Utils.SessionExpireFilter]
    public class HomologacionController : ApiController
    {
        /// <summary>
        /// Holds no fields: everything shared between actions goes through
        /// HttpContext.Current.Session, so an action only sees data written earlier in the same
        /// user session.
        /// </summary>
        public HomologacionController()
        {
           
        }

        /// <summary>
        /// Genera el caso definido por parámetro.
        /// </summary>        
        /// <param name="terminal">Terminal contra el cual se realizará el envío</param> 
        /// <param name="caso">Caso que se generará.</param>
        /// <param name="simplificado">Indica si se genera el caso simplificado.</param>
        /// <param name="unSoloSobre">Indica si se envía en un solo sobre.</param>
        /// <returns>True en caso de que se haya generado exitosamente y el mensaje correspondiente.</returns>
        [Utils.AuthorizeApi(feature = Features.GestionHomologacion)]
        [HttpGet]
        public KeyValuePair<bool, string> GenerarCasoHomologacion(string terminal, string caso, bool simplificado = false,bool unSoloSobre = false)
        {
            // The logged-in user is read from the session and dereferenced for the log line
            // outside the try block, so a missing user ends in an exception instead of a false
            // pair.
            Usuario usu = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, "Generar Caso " + caso + " Terminal " + terminal + " Usuario " + usu.Login);

            bool procesamientoExitoso = false;
            string msg = "";
            try
            {         
                // ServiciosUcfe does all the generation and sending; this action only forwards the
                // four arguments and unpacks the success flag and message from the result.
                var resultado = ServiciosUcfe.GenerarCasoHomologacion(terminal, caso,simplificado,unSoloSobre);
                procesamientoExitoso = resultado.ProcesamientoExitoso;
                msg = resultado.Mensaje;
            }
            catch (Exception ex)
            {
                // An exception thrown by the service is turned into a false result that carries
                // the exception text, so the client gets a pair instead of an error response.
                procesamientoExitoso = false;
                msg = ex.Message;
            }
            // The key is the success flag and the value the message to show; on success the
            // message is whatever text the service returned.
            return new KeyValuePair<bool, string>(procesamientoExitoso, msg);
        }

        /// <summary>
        /// Prepares a new test run: sets country codes on the foreign receivers, forgets documents
        /// accepted in earlier runs and stores everything GenerarCasos later reads from the
        /// session.
        /// </summary>
        [HttpPost]
        [Utils.AuthorizeApi(feature = Features.GestionHomologacion)]
        public void TestPostulacion(PostulacionViewModel model)
        {
            Usuario usu = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, "Suc " + model.sucursal + " Terminal " + model.terminal + " Usuario " + usu.Login);
            // Each foreign receiver whose Pais is not the empty string gets CodPais from
            // ExportPostulacionController.formatCodPais; receivers with an empty Pais keep the
            // CodPais they came with.
            foreach (var item in model.docsExt)
            {
                if (item.Pais != "")
                {
                    item.CodPais = ExportPostulacionController.formatCodPais(item.Pais);
                }
            }

            // Clearing these five lists means that notes of those families can, in the new run,
            // only reference documents accepted after this call.
            System.Web.HttpContext.Current.Session["eTicketsCtaAj"] = null;
            System.Web.HttpContext.Current.Session["eTickets"] = null;
            System.Web.HttpContext.Current.Session["eFacturas"] = null;
            System.Web.HttpContext.Current.Session["eFacturasCtaAj"] = null;
            System.Web.HttpContext.Current.Session["eFacturasExp"] = null;

            // GenerarCasos casts these entries back to List<RutPruebas>, List<ArticuloPruebas>,
            // List<CiPruebas>, List<ReceptorExtPruebas> and List<RetencionPruebas>, so the stored
            // objects must be of those types or the casts there throw.
            System.Web.HttpContext.Current.Session.Add("ruts", model.ruts);
            System.Web.HttpContext.Current.Session.Add("articulos", model.articulos);
            System.Web.HttpContext.Current.Session.Add("cedulas", model.cedulas);
            System.Web.HttpContext.Current.Session.Add("docsExt", model.docsExt);
            System.Web.HttpContext.Current.Session.Add("retenciones", model.retenciones);
            var controller = new SucursalController();
            // The branch id arrives as a string and int.Parse throws on non-numeric text; the
            // Sucursal found here later supplies CodigoComercio for every submitted request.
            Sucursal sucursal = (Sucursal)controller.GetSucursal(int.Parse(model.sucursal));
            System.Web.HttpContext.Current.Session.Add("sucursal", sucursal);
            // Stored under the key terminal1, which GenerarCasos reads with ToString, so this
            // action must run before any case is generated.
            System.Web.HttpContext.Current.Session.Add("terminal1", model.terminal);
            var empcontroller = new EmpresaController();
            // The user's company is resolved once here and kept in the session; GenerarCasos uses
            // this stored copy and does not look it up again.
            var empSeleccionada = empcontroller.GetEmpresaUsuario();
            System.Web.HttpContext.Current.Session.Add("EmpresaSeleccionada", empSeleccionada);
        }

        /// <summary>
        /// Stores only the five data lists, under the same keys TestPostulacion uses. It neither
        /// clears the accepted-document lists nor sets branch, terminal or company, so GenerarCasos
        /// still needs those from an earlier TestPostulacion.
        /// </summary>
        [HttpPost]
        [Utils.AuthorizeApi(feature = Features.GestionHomologacion)]
        public void ExportarListas(PostulacionViewModel model)
        {
            System.Web.HttpContext.Current.Session.Add("ruts", model.ruts);
            System.Web.HttpContext.Current.Session.Add("articulos", model.articulos);
            System.Web.HttpContext.Current.Session.Add("cedulas", model.cedulas);
            System.Web.HttpContext.Current.Session.Add("retenciones", model.retenciones);
            System.Web.HttpContext.Current.Session.Add("docsExt", model.docsExt);
        }

        /// <summary>
        /// Genera caso.
        /// </summary>        
        /// <param name="tipoCFE">Tipo de CFE que se desea.</param> 
        /// <param name="fechaDiferida">Indica si se genera con fecha diferida.</param> 
        /// <param name="unSoloSobre">Indica si se envía en un solo sobre.</param>
        [Utils.AuthorizeApi(feature = Features.GestionHomologacion)]
        [HttpGet]
        public KeyValuePair<bool, string> GenerarCasos(int tipoCFE, bool fechaDiferida = false, bool unSoloSobre = false)
        {
            Usuario usu = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, "Generar Casos - CFE " + tipoCFE + " Usuario " + usu.Login);

            // Every generation input comes from the session. Company, branch and terminal are
            // written only by TestPostulacion; the lists are written by it or by ExportarListas.
            Empresa emp = (Empresa)System.Web.HttpContext.Current.Session["EmpresaSeleccionada"];
            Sucursal suc = (Sucursal)System.Web.HttpContext.Current.Session["sucursal"];
            // If terminal1 was never stored, this ToString call throws before any document is
            // built.
            string terminal = System.Web.HttpContext.Current.Session["terminal1"].ToString();
            List<RutPruebas> ruts = (List<RutPruebas>)System.Web.HttpContext.Current.Session["ruts"];
            List<ArticuloPruebas> articulos = (List<ArticuloPruebas>)System.Web.HttpContext.Current.Session["articulos"];
            List<CiPruebas> cedulas = (List<CiPruebas>)System.Web.HttpContext.Current.Session["cedulas"];
            List<ReceptorExtPruebas> exts = (List<ReceptorExtPruebas>)System.Web.HttpContext.Current.Session["docsExt"];
            List<RetencionPruebas> ret = (List<RetencionPruebas>)System.Web.HttpContext.Current.Session["retenciones"];

            // For a code not handled below, cfe stays null and tipoCfe empty; the later ToXml call
            // on the cast document then fails, so only the listed codes can be submitted.
            CFE cfe = null;
            string tipoCfe = "";
            // The text set in each branch for tipoCfe is sent unchanged as the request's TipoCfe,
            // e.g. code 101 sends "eTicket".
            if (tipoCFE == 101)
            {
                cfe = GeneradorCasosTest.GenerarETicket(emp, suc, cedulas, articulos, fechaDiferida);
                tipoCfe = "eTicket";
            }
            else if (tipoCFE == 102)
            {
                tipoCfe = "eTicket Nota de Crédito";
                Random rnd = new Random();
                // rnd.Next(0, 2) returns 0 or 1 with equal chance. With 0 the note uses a global
                // reference built from the session data; with 1 it points at one eTicket accepted
                // earlier in this session.
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0) {
                    cfe = GeneradorCasosTest.GenerarNotaCreditoETicketRefGlobal(emp, suc, cedulas, articulos, fechaDiferida);
                } else {
                    // This path needs Session["eTickets"] to hold at least one accepted eTicket.
                    // The list is cast and indexed directly; with an empty list rnd.Next(0, 0)
                    // returns 0 and the indexing fails.
                    var lstTickets = (List<CFE>)System.Web.HttpContext.Current.Session["eTickets"];
                    // Picks an index in [0, Count); e.g. with three stored tickets opcion is 0, 1
                    // or 2.
                    var opcion = rnd.Next(0, lstTickets.Count);
                    var _cfe = lstTickets[opcion];
                    // The series and number read here were copied from the service response into
                    // the ticket when it was accepted (see the switch after submission).
                    cfe = GeneradorCasosTest.GenerarNotaCreditoETicket(_cfe, _cfe.ETck.Encabezado.IdDoc.Serie, _cfe.ETck.Encabezado.IdDoc.Nro.IntValue);
                }
                
            }
            else if (tipoCFE == 103)
            {
                tipoCfe = "eTicket Nota de Débito";
                Random rnd = new Random();
                // Same coin toss as the credit note: 0 gives a debit note with a global reference,
                // 1 references a random eTicket from Session["eTickets"].
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaDebitoETicketRefGlobal(emp, suc, cedulas, articulos, fechaDiferida);
                }
                else
                {
                    var lstTickets = (List<CFE>)System.Web.HttpContext.Current.Session["eTickets"];
                    var opcion = rnd.Next(0, lstTickets.Count);
                    var _cfe = lstTickets[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaDebitoETicket(_cfe, _cfe.ETck.Encabezado.IdDoc.Serie, _cfe.ETck.Encabezado.IdDoc.Nro.IntValue);
                }
            }
            else if (tipoCFE == 111)
            {
                tipoCfe = "eFactura";
                // eFacturas take the RUT list as receivers, while eTickets take the ID list.
                cfe = GeneradorCasosTest.GenerarEFactura(emp, suc, ruts, articulos, fechaDiferida);
            }
            else if (tipoCFE == 112)
            {
                tipoCfe = "eFactura Nota de Crédito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEFacturaRefGlobal(emp, suc, ruts, articulos,fechaDiferida);
                }
                else {
                    // The reference pool is Session["eFacturas"], which is filled only by accepted
                    // code 111 cases.
                    var lstFacturas = (List<CFE>)System.Web.HttpContext.Current.Session["eFacturas"];
                    var opcion = rnd.Next(0, lstFacturas.Count);
                    var _cfe = lstFacturas[opcion];
                    // eFactura headers live under EFact, so series and number are read there
                    // instead of from ETck.
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEFactura(_cfe, _cfe.EFact.Encabezado.IdDoc.Serie, _cfe.EFact.Encabezado.IdDoc.Nro.IntValue);
                }
                
            }
            else if (tipoCFE == 113)
            {
                tipoCfe = "eFactura Nota de Débito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEFacturaRefGlobal(emp, suc, ruts, articulos, fechaDiferida);
                }
                else
                {
                    var lstFacturas = (List<CFE>)System.Web.HttpContext.Current.Session["eFacturas"];
                    var opcion = rnd.Next(0, lstFacturas.Count);
                    var _cfe = lstFacturas[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEFactura(_cfe, _cfe.EFact.Encabezado.IdDoc.Serie, _cfe.EFact.Encabezado.IdDoc.Nro.IntValue);
                }
               
            }
            else if (tipoCFE == 181)
            {
                tipoCfe = "eRemito";
                // eRemitos are built from RUTs and articles and are not stored after acceptance,
                // so no note branch refers to them.
                cfe = GeneradorCasosTest.GenerarERemito(emp, suc, ruts, articulos, fechaDiferida);
            }
            else if (tipoCFE == 182)
            {
                tipoCfe = "eResguardo";
                // eResguardo takes the withholding list in place of the article list.
                cfe = GeneradorCasosTest.GenerarEResguardo(emp, suc, ruts, ret, fechaDiferida);
            }
            else if (tipoCFE == 121)
            {
                tipoCfe = "eFactura Exportación";
                // Export documents take the foreign receiver list docsExt, whose CodPais values
                // were filled in TestPostulacion.
                cfe = GeneradorCasosTest.GenerarEFacturaExp(emp, suc, exts, articulos, fechaDiferida);
            }
            else if (tipoCFE == 122)
            {
                tipoCfe = "eFacturaExp Nota de Crédito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEFacturaExpRefGlobal(emp, suc, exts, articulos, fechaDiferida);
                }
                else
                {
                    // The pool is filled only by accepted code 121 cases, and the header of export
                    // invoices is read from EFact_Exp.
                    var lstFacturasExp = (List<CFE>)System.Web.HttpContext.Current.Session["eFacturasExp"];
                    var opcion = rnd.Next(0, lstFacturasExp.Count);
                    var _cfe = lstFacturasExp[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEFacturaExp(_cfe, _cfe.EFact_Exp.Encabezado.IdDoc.Serie, _cfe.EFact_Exp.Encabezado.IdDoc.Nro.IntValue);
                }
                
            }
            else if (tipoCFE == 123)
            {
                tipoCfe = "eFacturaExp Nota de Débito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEFacturaExpRefGlobal(emp, suc, exts, articulos, fechaDiferida);
                }
                else
                {
                    var lstFacturasExp = (List<CFE>)System.Web.HttpContext.Current.Session["eFacturasExp"];
                    var opcion = rnd.Next(0, lstFacturasExp.Count);
                    var _cfe = lstFacturasExp[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEFacturaExp(_cfe, _cfe.EFact_Exp.Encabezado.IdDoc.Serie, _cfe.EFact_Exp.Encabezado.IdDoc.Nro.IntValue);
                }
                
            }
            else if (tipoCFE == 124)
            {
                tipoCfe = "eRemitoExp";
                // Export remitos use the foreign receivers as well and, like eRemitos, are not
                // stored for later reference.
                cfe = GeneradorCasosTest.GenerarERemitoExp(emp, suc, exts, articulos,fechaDiferida);
            }
            else if (tipoCFE == 131)
            {
                // Third-party eTickets receive both the ID list and the RUT list.
                cfe = GeneradorCasosTest.GenerarETicketCtaAj(emp, suc, cedulas, articulos, ruts,fechaDiferida);                
                tipoCfe = "eTicket Cuenta Ajena";
            }
            else if (tipoCFE == 132)
            {
                tipoCfe = "eTicket Cuenta Ajena - Nota de Crédito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaCreditoETicketCtaAjRefGlobal(emp, suc, cedulas, articulos, ruts, fechaDiferida);
                }
                else
                {
                    // Third-party notes draw from their own pool, eTicketsCtaAj, which only
                    // accepted code 131 cases fill, not from the plain eTicket list.
                    var lstTickets = (List<CFE>)System.Web.HttpContext.Current.Session["eTicketsCtaAj"];
                    var opcion = rnd.Next(0, lstTickets.Count);
                    var _cfe = lstTickets[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaCreditoETicketCtaAj(_cfe, _cfe.ETck.Encabezado.IdDoc.Serie, _cfe.ETck.Encabezado.IdDoc.Nro.IntValue);
                }
            }
            else if (tipoCFE == 133)
            {
                tipoCfe = "eTicket Cuenta Ajena - Nota de Débito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaDebitoETicketCtaAjRefGlobal(emp, suc, cedulas, articulos, ruts, fechaDiferida);
                }
                else
                {
                    var lstTickets = (List<CFE>)System.Web.HttpContext.Current.Session["eTicketsCtaAj"];
                    var opcion = rnd.Next(0, lstTickets.Count);
                    var _cfe = lstTickets[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaDebitoETicketCtaAj(_cfe, _cfe.ETck.Encabezado.IdDoc.Serie, _cfe.ETck.Encabezado.IdDoc.Nro.IntValue);
                }
            }

            else if (tipoCFE == 141)
            {
                tipoCfe = "eFactura Cuenta Ajena";
                cfe = GeneradorCasosTest.GenerarEFacturaCtaAj(emp, suc, ruts, articulos, fechaDiferida);                
            }
            else if (tipoCFE == 142)
            {
                tipoCfe = "eFactura Cuenta Ajena - Nota de Crédito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEFacturaCtaAjRefGlobal(emp, suc, ruts, articulos, fechaDiferida);
                }
                else
                {
                    // The pool eFacturasCtaAj is filled only by accepted code 141 cases; the
                    // header is read from EFact as for plain eFacturas.
                    var lstFacturas = (List<CFE>)System.Web.HttpContext.Current.Session["eFacturasCtaAj"];
                    var opcion = rnd.Next(0, lstFacturas.Count);
                    var _cfe = lstFacturas[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEFacturaCtaAj(_cfe, _cfe.EFact.Encabezado.IdDoc.Serie, _cfe.EFact.Encabezado.IdDoc.Nro.IntValue);
                }
            }
            else if (tipoCFE == 143)
            {
                tipoCfe = "eFactura Cuenta Ajena - Nota de Débito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEFacturaCtaAjRefGlobal(emp, suc, ruts, articulos, fechaDiferida);
                }
                else
                {
                    var lstFacturas = (List<CFE>)System.Web.HttpContext.Current.Session["eFacturasCtaAj"];
                    var opcion = rnd.Next(0, lstFacturas.Count);
                    var _cfe = lstFacturas[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEFacturaCtaAj(_cfe, _cfe.EFact.Encabezado.IdDoc.Serie, _cfe.EFact.Encabezado.IdDoc.Nro.IntValue);
                }
            }
            else if (tipoCFE == 151)
            {
                tipoCfe = "eBoleta de Compra";
                // eBoletas de Compra are built from the RUT list and articles.
                cfe = GeneradorCasosTest.GenerarEBoletaCompra(emp, suc, ruts, articulos, fechaDiferida);
            }
            else if (tipoCFE == 152)
            {
                tipoCfe = "eBoleta de Compra Nota de Crédito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEBoletaCompraRefGlobal(emp, suc, ruts, articulos, fechaDiferida);
                }
                else
                {
                    // The pool lives under eBoletaCompra and is filled only by accepted code 151
                    // cases; the header is read from EBoleta.
                    var lstBoleta = (List<CFE>)System.Web.HttpContext.Current.Session["eBoletaCompra"];
                    var opcion = rnd.Next(0, lstBoleta.Count);
                    var _cfe = lstBoleta[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaCreditoEBoletaCompra(_cfe, _cfe.EBoleta.Encabezado.IdDoc.Serie, _cfe.EBoleta.Encabezado.IdDoc.Nro.IntValue);
                }
            }
            else if (tipoCFE == 153)
            {
                tipoCfe = "eBoleta de Compra Nota de Débito";
                Random rnd = new Random();
                int opcRef = rnd.Next(0, 2);
                if (opcRef == 0)
                {
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEBoletaCompraRefGlobal(emp, suc, ruts, articulos, fechaDiferida);
                }
                else
                {
                    var lstBoleta = (List<CFE>)System.Web.HttpContext.Current.Session["eBoletaCompra"];
                    var opcion = rnd.Next(0, lstBoleta.Count);
                    var _cfe = lstBoleta[opcion];
                    cfe = GeneradorCasosTest.GenerarNotaDebitoEBoletaCompra(_cfe, _cfe.EBoleta.Encabezado.IdDoc.Serie, _cfe.EBoleta.Encabezado.IdDoc.Nro.IntValue);
                }
            }

            // Passed unchanged as the first argument of SometerRequerimientoUcfeGestion.
            int TIMEOUT = 30000;
            RequerimientoParaUcfe requerimiento = new RequerimientoParaUcfe();
            // Message type 340 is sent when unSoloSobre is true and 310 otherwise.
            requerimiento.TipoMensaje = unSoloSobre == true ? 340 : 310;
            // A new GUID on every call gives each submitted request its own Uuid, even when the
            // same case is repeated.
            requerimiento.Uuid = Guid.NewGuid().ToString();
            requerimiento.TipoCfe = tipoCfe;
            requerimiento.IdReq = "GestionCFE";
            // TimeSpan custom formats need the colons escaped; a time of 2:05:09 PM is sent as
            // 14:05:09. The date follows as year-month-day with dashes.
            requerimiento.HoraReq = DateTime.Now.TimeOfDay.ToString(@"hh\:mm\:ss");
            requerimiento.FechaReq = DateTime.Now.Date.ToString("yyyy-MM-dd");
            requerimiento.CodTerminal = terminal;
            requerimiento.CodComercio = suc.CodigoComercio;
            // The generated document is serialised to XML through its XmlObjectBase base and sent
            // as the request's text.
            requerimiento.CfeXmlOTexto = ((XmlObjectBase)cfe).ToXml();

            // The call is synchronous and records the logged-in user's login with the request.
            RespuestaDeUcfe rta = ServiciosUcfe.SometerRequerimientoUcfeGestion(TIMEOUT, requerimiento, usu.Login);
                
            // A response marked as processed with the document in error still counts as success:
            // the document is stored and reported as generated. Every other response code returns
            // false with MensajeRta.
            if (rta.CodRta.Equals(CodRespuestaDeUcfe.ProcesadoOk) || rta.CodRta.Equals(CodRespuestaDeUcfe.ProcesadoPeroDocumentoConError))
            {
                // Only the base types 101, 111, 121, 131, 141 and 151 are recorded; notes, remitos
                // and resguardos are not kept, so notes can reference only these.
                switch (tipoCFE)
                {
                    case 101:
                        var lstTickets = System.Web.HttpContext.Current.Session["eTickets"];
                        // The series and number from the response overwrite the generated ones
                        // before storing, so later notes cite the values the service issued;
                        // NumeroCfe must parse as an integer.
                        cfe.ETck.Encabezado.IdDoc.Serie = rta.Serie;
                        cfe.ETck.Encabezado.IdDoc.Nro = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(rta.NumeroCfe);
                        // The first accepted document of a type creates the list; later ones are
                        // appended to the same list object, which is written back under the same
                        // key.
                        if (lstTickets != null)
                        {
                            var _lst = (List<CFE>)lstTickets;
                            _lst.Add(cfe);
                            System.Web.HttpContext.Current.Session["eTickets"] = _lst;                            
                        }
                        else {
                            List<CFE> lst = new List<CFE>();
                            lst.Add(cfe);
                            System.Web.HttpContext.Current.Session.Add("eTickets", lst);
                        }                        
                        break;
                    case 111:
                        var lstFacturas = System.Web.HttpContext.Current.Session["eFacturas"];
                        cfe.EFact.Encabezado.IdDoc.Serie = rta.Serie;
                        cfe.EFact.Encabezado.IdDoc.Nro = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(rta.NumeroCfe);
                        if (lstFacturas != null)
                        {
                            var _lst = (List<CFE>)lstFacturas;
                            _lst.Add(cfe);                            
                            System.Web.HttpContext.Current.Session["eFacturas"] = _lst;
                        }
                        else
                        {
                            List<CFE> lst = new List<CFE>();
                            lst.Add(cfe);
                            System.Web.HttpContext.Current.Session.Add("eFacturas", lst);
                        }
                        break;
                    case 121:
                        var lstFactEx = System.Web.HttpContext.Current.Session["eFacturasExp"];
                        cfe.EFact_Exp.Encabezado.IdDoc.Serie = rta.Serie;
                        cfe.EFact_Exp.Encabezado.IdDoc.Nro = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(rta.NumeroCfe);
                        if (lstFactEx != null)
                        {
                            var _lst = (List<CFE>)lstFactEx;
                            _lst.Add(cfe);                            
                            System.Web.HttpContext.Current.Session["eFacturasExp"] = _lst;
                        }
                        else
                        {
                            List<CFE> lst = new List<CFE>();
                            lst.Add(cfe);
                            System.Web.HttpContext.Current.Session.Add("eFacturasExp", lst);
                        }
                        break;
                    case 131:
                        var lstEtCA = System.Web.HttpContext.Current.Session["eTicketsCtaAj"];
                        cfe.ETck.Encabezado.IdDoc.Serie = rta.Serie;
                        cfe.ETck.Encabezado.IdDoc.Nro = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(rta.NumeroCfe);
                        if (lstEtCA != null)
                        {
                            var _lst = (List<CFE>)lstEtCA;
                            _lst.Add(cfe);                            
                            System.Web.HttpContext.Current.Session["eTicketsCtaAj"] = _lst;
                        }
                        else
                        {
                            List<CFE> lst = new List<CFE>();
                            lst.Add(cfe);
                            System.Web.HttpContext.Current.Session.Add("eTicketsCtaAj", lst);
                        }
                        break;
                    case 141:
                        var lstEfCA = System.Web.HttpContext.Current.Session["eFacturasCtaAj"];
                        cfe.EFact.Encabezado.IdDoc.Serie = rta.Serie;
                        cfe.EFact.Encabezado.IdDoc.Nro = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(rta.NumeroCfe);
                        if (lstEfCA != null)
                        {
                            var _lst = (List<CFE>)lstEfCA;
                            _lst.Add(cfe);
                            System.Web.HttpContext.Current.Session["eFacturasCtaAj"] = _lst;
                        }
                        else
                        {
                            List<CFE> lst = new List<CFE>();
                            lst.Add(cfe);
                            System.Web.HttpContext.Current.Session.Add("eFacturasCtaAj", lst);
                        }
                        break;
                    case 151:
                        var lstEbC = System.Web.HttpContext.Current.Session["eBoletaCompra"];
                        cfe.EBoleta.Encabezado.IdDoc.Serie = rta.Serie;
                        cfe.EBoleta.Encabezado.IdDoc.Nro = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(rta.NumeroCfe);
                        if (lstEbC != null)
                        {
                            var _lst = (List<CFE>)lstEbC;
                            _lst.Add(cfe);
                            System.Web.HttpContext.Current.Session["eBoletaCompra"] = _lst;
                        }
                        else
                        {
                            List<CFE> lst = new List<CFE>();
                            lst.Add(cfe);
                            System.Web.HttpContext.Current.Session.Add("eBoletaCompra", lst);
                        }
                        break;
                }
                // The success message is fixed and does not include the issued series or number.
                return new KeyValuePair<bool, string>(true, "Caso generado exitosamente.");
            }
            else
            {
                // The service's own response text is passed to the client as the failure message.
                return new KeyValuePair<bool, string>(false, rta.MensajeRta);
            }
        }

        /// <summary>
        /// Reinicia la BD de casos de prueba para nueva ronda.
        /// </summary>
        [HttpGet]
        [Utils.AuthorizeApi(feature = Features.GestionHomologacion)]
        public String ReiniciarBD()
        {
            // Everything, including reading the session user, is inside the try block, so any
            // failure comes back as a message instead of an exception.
            try
            {
                Usuario usu = (Usuario)System.Web.HttpContext.Current.Session["usuario"];            
                Logger.Instance.Log(LogType.Info, "Reinicio Base de Datos Usuario "+ usu.Login);

                EmpresaController ec = new EmpresaController();
                // The company is looked up again through EmpresaController, not read from the
                // session, so the reset does not need an earlier TestPostulacion.
                ServiciosUcfe.ReiniciarBaseHomologacion(ec.GetEmpresaUsuario());
                // An empty string means success to the caller; any non-empty value is an error
                // message.
                return "";
            }
            catch (Exception e)
            {
                String msg = "Error en el reinicio la Bd de Casos de Prueba";
                // The full exception is logged under a fixed error text, while the caller receives
                // only the exception's message.
                Logger.Instance.Log(LogType.Error, msg, e);
                return e.Message;
            }
        }
    }
}
