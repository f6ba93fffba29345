/*
 * Serves a web API for supplier receipts. It lists receipts filtered by date or by number range,
 * returns one receipt with its correction links, inserts and voids receipts, and lists pending
 * items to pay. The pending list merges account movements, received CFE and received CFNE into one
 * list sorted by date. The private helpers build an XML CFE object from a receipt, either e-ticket
 * 101 or e-invoice 111. crearCFE creates the document body and then fills the emitter, receptor,
 * totals with detail and references, and payment means, in that order. Every public action reads
 * the user from the session for logging. Company access is checked by id first and, if that
 * throws, again by the company's RUT.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Linq;

using System.Web;
using System.Web.Http;


using GestionCFE.Utils;
using System.Net.Security;
using Cylarix.LibUcfe.Xml;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Trx.Exceptions;
using Cylarix.GestionUcfe.Logging;
using Cylarix.LibUcfe;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Each public action casts the session entry "usuario" and dereferences it for logging. When
    /// that entry is missing, the action fails with a NullReferenceException, except where the read
    /// sits inside a try.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class ReciboProveedorController : ApiController
    {
        public ReciboProveedorController() : base() { }
        /// <summary>
        /// Returns the first page of at most tam receipts together with the total count. filtro 1
        /// filters by date range and filtro 2 by number range and series. Any other filtro value
        /// returns an empty rows list and leaves total at its default. For filtro 1 both dates must
        /// be non-null, and for filtro 2 both numbers must be non-null, because .Value is read and
        /// throws InvalidOperationException on null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ME_DACION)]
        public ListaVM<ReciboProveedorVM> GetRecibosInicial(int tam, int filtro, long? idProveedor, int idEmpresa, string moneda, DateTime? fechaDesde, DateTime? fechaHasta, bool? anulado, long? numeroDesde, long? numeroHasta, string serie, int? order)
        {
            // The next line dereferences usuario, so a missing session entry throws here, before
            // any authorization or query.
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("GetRecibosInicial(). Empresa: {0}, filtro:{1}, usuario:{2}", usuario.NombreFantasiaEmpresa, filtro, usuario.Login));

            // A moneda of "-1" becomes null before it reaches the filter, so "-1" and an omitted
            // currency end up alike.
            if (moneda == "-1")
            {
                moneda = null;
            }

            // The company check runs before any query. GetRecibo catches exceptions from this same
            // call, so a rejection surfaces as an exception and the query below is not reached.
            Utils.Autorizador.autorizarEmpresa(idEmpresa);

            ListaVM<ReciboProveedorVM> lista = new ListaVM<ReciboProveedorVM>();
            lista.rows = new List<ReciboProveedorVM>();
            int total;
            List<ReciboProveedor> recibos;
            ReciboProveedorFilter filter;
            switch (filtro)
            {
                case 1:
                    // order is cast to ReciboProveedorOrder without a range check, so any integer
                    // passes through. A null order stays null.
                    filter = new ReciboProveedorFilterByFecha
                    {
                        IdEmpresa = idEmpresa,
                        IdProveedor = idProveedor,
                        FechaDesde = fechaDesde.Value,
                        FechaHasta = fechaHasta.Value,
                        Moneda = moneda,
                        Anulado = anulado,
                        Order = order==null ? null: (ReciboProveedorOrder?)order,
                    };
                    // total comes back through the out parameter and can be larger than the number
                    // of rows returned, because only tam rows are fetched.
                    recibos = ReciboProveedor.GetWithFilterByFechaFirst((ReciboProveedorFilterByFecha)filter, tam, out total);
                    // The rows are only read when total is positive, so when total is 0 the
                    // returned list is never touched.
                    if (total > 0)
                    {
                        foreach (ReciboProveedor recibo in recibos)
                        {
                            lista.rows.Add(new ReciboProveedorVM(recibo));
                        }
                    }
                    lista.total = total;
                    break;
                case 2:
                    filter = new ReciboProveedorFilterByNumero
                    {
                        IdEmpresa = idEmpresa,
                        IdProveedor = idProveedor,
                        Moneda = moneda,
                        Anulado = anulado,
                        NumeroDesde = numeroDesde.Value,
                        NumeroHasta = numeroHasta.Value,
                        Serie = serie,
                        Order = order == null ? null : (ReciboProveedorOrder?)order,
                    };
                    // Same flow as the date case, but the number filter also carries Serie, and it
                    // is read through the number-based first-page query.
                    recibos = ReciboProveedor.GetWithFilterByNumberFirst((ReciboProveedorFilterByNumero)filter, tam, out total);
                    if (total > 0)
                    {
                        foreach (ReciboProveedor recibo in recibos)
                        {
                            lista.rows.Add(new ReciboProveedorVM(recibo));
                        }
                    }
                    lista.total = total;
                    break;
            }
            return lista;
        }
        /// <summary>
        /// Fetches a later page for the same filters as GetRecibosInicial. It returns only rows and
        /// never sets total, so the count from the first call stays with the client. Here the
        /// company check runs before the "-1" currency mapping, which makes no difference because
        /// the check does not use moneda. For a filtro other than 1 or 2, lista.rows is never
        /// assigned.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ME_DACION)]
        public ListaVM<ReciboProveedorVM> GetRecibos(int tam, int filtro, long? idProveedor, int idEmpresa, string moneda, DateTime? fechaDesde, DateTime? fechaHasta, bool? anulado, long? numeroDesde, long? numeroHasta, string serie, int page, int? order)
        {
            BelreVex.Cfe.Common.Entities.Usuario usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("GetRecibos(). Empresa: {0}, filtro:{1}, page: {2}, usuario:{3}", usuario.NombreFantasiaEmpresa, filtro, page, usuario.Login));

            Utils.Autorizador.autorizarEmpresa(idEmpresa);

            if (moneda == "-1")
            {
                moneda = null;
            }
            ListaVM<ReciboProveedorVM> lista = new ListaVM<ReciboProveedorVM>();
            List<ReciboProveedor> recibos;
            ReciboProveedorFilter filter;
            switch (filtro)
            {
                case 1:
                    filter = new ReciboProveedorFilterByFecha
                    {
                        IdEmpresa = idEmpresa,
                        IdProveedor = idProveedor,
                        FechaDesde = fechaDesde.Value,
                        FechaHasta = fechaHasta.Value,
                        Moneda = moneda,
                        Anulado = anulado,
                        Order = order == null ? null : (ReciboProveedorOrder?)order,
                    };
                    // A null page is replaced by an empty list, so the foreach below never runs on
                    // null and an out-of-range page yields zero rows.
                    recibos = ReciboProveedor.GetWithFilterByFechaPage((ReciboProveedorFilterByFecha)filter, tam, page) ?? new List<ReciboProveedor>();
                    lista.rows = new List<ReciboProveedorVM>();
                    foreach (ReciboProveedor recibo in recibos)
                    {
                        lista.rows.Add(new ReciboProveedorVM(recibo));
                    }
                    break;
                case 2:
                    filter = new ReciboProveedorFilterByNumero
                    {
                        IdEmpresa = idEmpresa,
                        IdProveedor = idProveedor,
                        Moneda = moneda,
                        Anulado = anulado,
                        NumeroDesde = numeroDesde.Value,
                        NumeroHasta = numeroHasta.Value,
                        Serie = serie,
                        Order = order == null ? null : (ReciboProveedorOrder?)order,
                    };
                    recibos = ReciboProveedor.GetWithFilterByNumberPage((ReciboProveedorFilterByNumero)filter, tam, page) ?? new List<ReciboProveedor>();
                    lista.rows = new List<ReciboProveedorVM>();
                    foreach (ReciboProveedor recibo in recibos)
                    {
                        lista.rows.Add(new ReciboProveedorVM(recibo));
                    }
                    break;
            }
            return lista;
        }
        /// <summary>
        /// With idRecibo 0 it returns a new, unsaved receipt dated today at 12:00, and no company
        /// check is done. Otherwise it loads the receipt, checks the company by id, and falls back
        /// to the company's RUT if that check throws. If the RUT check also throws, the exception
        /// propagates. Correction links are then resolved into display labels.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] { Features.ME_DACION, Features.FAC, Features.RECIBO_OTROS_CFE, Features.RECIBO_MANUAL_PROVEEDOR , Features.RECIBO_PROVEEDOR_ABM_MANUAL})]
        public ReciboProveedorVM GetRecibo(int idRecibo)
        {
            BelreVex.Cfe.Common.Entities.Usuario usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, "GetRecibo(). Empresa: " + usuario.NombreFantasiaEmpresa + ", usuario:" + usuario.Login);

            ReciboProveedor recibo;
            if (idRecibo == 0)
            {
                recibo = new ReciboProveedor();
                // DateTime.Today is midnight in local time, so AddHours(12) gives 12:00 on the
                // current date.
                recibo.Fecha = DateTime.Today.AddHours(12);
            }
            else
            {
                recibo = ReciboProveedor.Get(idRecibo);
                // This repeats the logic of autorizarEmpresaRecibo inline. Only an exception from
                // the id check triggers the RUT check.
                try
                {
                    Utils.Autorizador.autorizarEmpresa(recibo.IdEmpresa);
                }
                catch(Exception e)
                {
                    // No está autorizada por id
                    var empresa = Empresa.Get(recibo.IdEmpresa);
                    Utils.Autorizador.autorizarEmpresas(new[] { empresa.Rut });
                }
            }
            ReciboProveedorVM lista = new ReciboProveedorVM();
            lista.recibo = recibo;
            // When IdCorreccion is set, that receipt is loaded and its SerieCob and NumeroCob are
            // joined with " - ". For example, series A and number 125 give "A - 125". IdCorregido
            // is handled the same way into SerieNumeroCorregido.
            if (recibo?.IdCorreccion != null)
            {
                var reciboCorreccion = ReciboProveedor.Get(recibo.IdCorreccion.Value);
                lista.SerieNumeroCorreccion = reciboCorreccion.SerieCob + " - " + reciboCorreccion.NumeroCob;
            }
            if (recibo?.IdCorregido != null)
            {
                var reciboCorregido = ReciboProveedor.Get(recibo.IdCorregido.Value);
                lista.SerieNumeroCorregido = reciboCorregido.SerieCob + " - " + reciboCorregido.NumeroCob;
            }
            return lista;
        }

        /// <summary>
        /// Inserts the receipt and returns null on success or a message string on failure, so
        /// errors come back as data and not as HTTP error codes. Before inserting, it forces
        /// Anulado to false, strips the time from Fecha, and turns a Numero of 0 into -1.
        /// </summary>
        [System.Web.Http.Authorize]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpPost]
        public string PostRecibo(ReciboProveedorVM reciboVM, bool esCorreccion = false)
        {
            try
            {
                var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("PostRecibo(). Empresa: {0}, usuario:{1}", reciboVM.recibo.Id, usuario.NombreFantasiaEmpresa, usuario.Login));
                reciboVM.recibo.Anulado = false;
                // Rebuilding the date from year, month and day drops the time part, so 15:30 on a
                // given day becomes 00:00 of that day. The Kind becomes Unspecified.
                var fecha = new DateTime(reciboVM.recibo.Fecha.Year, reciboVM.recibo.Fecha.Month, reciboVM.recibo.Fecha.Day);
                reciboVM.recibo.Fecha = fecha;

                if (reciboVM.recibo.Numero == 0)
                {
                    reciboVM.recibo.Numero = -1;
                }
                // The company check runs inside the try, so a rejection is caught below and
                // returned as the generic message. It is not rethrown.
                autorizarEmpresaRecibo(reciboVM.recibo);
                reciboVM.recibo.Insert();
            }
            catch (Exception ex)
            {
                string msg;
                // Exceptions are sorted by substring of their message. The three recognised
                // validation texts go back to the caller unchanged. The "not active" void error is
                // replaced by a fixed text about an already voided receipt. Every other exception
                // is logged and replaced by Constantes.MensajeBase, and only this last branch
                // writes to the log.
                if (ex.Message.Contains("inconsistencia en Comprobantes, CfneRecibido(s) o Recibo(s)"))
                {
                    msg = ex.Message;
                }
                else if (ex.Message.Contains(" - No se han encontrado CFE para recibo"))
                {
                    msg = ex.Message;
                }
                else if (ex.Message.Contains("La sumatoria de los montos de referencias no es igual al total del recibo"))
                {
                    msg = ex.Message;
                }
                else if (ex.Message.Contains("Se intentó anular un recibo que no se encuentra activo"))
                {
                    msg = "No se puede corregir este recibo pues ya fue anulado.";
                }
                else
                {
                    msg = Constantes.MensajeBase;
                    Logger.Instance.Log(LogType.Error, msg, ex);
                }
                return msg;
            }
            return null;
        }

        /// <summary>
        /// Checks access to the receipt's company by id. If that throws for any reason, it loads
        /// the Empresa and checks by its RUT instead. An exception from the RUT check propagates to
        /// the caller.
        /// </summary>
        private void autorizarEmpresaRecibo(ReciboProveedor recibo)
        {
            try
            {
                Utils.Autorizador.autorizarEmpresa(recibo.IdEmpresa);
            }
            catch (Exception)
            {
                // No está autorizada por id
                var empresa = Empresa.Get(recibo.IdEmpresa);
                Utils.Autorizador.autorizarEmpresas(new[] { empresa.Rut });
            }
        }

        /// <summary>
        /// Fills the emitter header of whichever body is set, checking ETck first and then EFact,
        /// and throws BugException when neither is set. Branch data takes precedence over company
        /// data field by field.
        /// </summary>
        private void completarEncabezadoEmisor(CFE cfe, Empresa empresa, BelreVex.Cfe.Common.Entities.Sucursal sucursal)
        {
            Emisor emisor;
            if (cfe.ETck != null)
                emisor=cfe.ETck.Encabezado.Emisor;
            else if(cfe.EFact != null)
                emisor=cfe.EFact.Encabezado.Emisor;
            else
                throw new BugException("cfe vacio");

            emisor.RUCEmisor = empresa.Rut;
    		emisor.RznSoc = empresa.RazonSocial;
            emisor.CdgDGISucur = sucursal.CodigoCasaDgi; 
            // An empty or null branch address falls back to the company's fiscal address.
            emisor.DomFiscal= !string.IsNullOrEmpty(sucursal.Direccion)? sucursal.Direccion: empresa.DomicilioFiscal;
            
            // Phones come from a single source. If the branch has Telefono1, only branch phones
            // are used. Telefono2 is only added when Telefono1 from the same source is present.
            // For example, a branch with only Telefono2 set falls through to the company phones.
            // Email follows the same branch-first rule.
            if (sucursal.Telefono1!=null) {
                emisor.Telefono.Add(sucursal.Telefono1);
                if (sucursal.Telefono2!=null) {
                    emisor.Telefono.Add(sucursal.Telefono2); }}
            else if (empresa.Telefono1!=null) {
                emisor.Telefono.Add(empresa.Telefono1);
                if (empresa.Telefono2!=null) {
                    emisor.Telefono.Add(empresa.Telefono2); }}
            
            if (sucursal.Email!=null) {
                emisor.CorreoEmisor=sucursal.Email;}
            else if (empresa.Email!=null) {
                emisor.CorreoEmisor=empresa.Email; }
            
            // A null city or department is written as an empty string rather than left unset.
            emisor.Ciudad=sucursal.Ciudad??"";
            emisor.Departamento=sucursal.Departamento??"";
        }
		/// <summary>
		/// Builds the e-ticket receptor from the client and attaches it to cfe.ETck, which must
		/// already exist. CodigoPais must be non-null, because ToUpper is called on it.
		/// </summary>
		private void completarEncabezadoReceptor_ETck(CFE cfe, Cliente cliente, ReciboProveedor recibo)
        {
            var receptor=new Cylarix.LibUcfe.Xml.Receptor_Tck();

            // The document type is passed as the numeric value of the enum in text form. For
            // example, an enum value of 2 becomes "2" before it is mapped.
            receptor.TipoDocRecep=Cylarix.LibUcfe.Xml.Enumerations.DocTypeFromString(((int)cliente.TipoDocumento).ToString());
            receptor.CodPaisRecep=Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(cliente.CodigoPais.ToUpper());
            if (cliente.NombrePais!=null)
                receptor.PaisRecep=cliente.NombrePais;

            // Document types numbered 3 or lower put the number in DocRecep. Any higher type puts
            // it in DocRecepExt.
            if ((int)cliente.TipoDocumento <= 3) {
                receptor.Receptor_Tck_Choice=new Cylarix.LibUcfe.Xml.Receptor_Tck_Choice{
                    DocRecep=cliente.NroDocumento
                };
            }
            else {
                receptor.Receptor_Tck_Choice = new Cylarix.LibUcfe.Xml.Receptor_Tck_Choice{
                    DocRecepExt = cliente.NroDocumento
                };
            }
            
            // Optional fields are only set when non-empty, so empty strings leave those elements
            // unset instead of writing blanks.
            if (!string.IsNullOrEmpty(cliente.RazonSocial))
                receptor.RznSocRecep=cliente.RazonSocial;
            if (!string.IsNullOrEmpty(cliente.Direccion))
                receptor.DirRecep=cliente.Direccion;
            if (!string.IsNullOrEmpty(cliente.Ciudad))
                receptor.CiudadRecep=cliente.Ciudad;
            if (!string.IsNullOrEmpty(cliente.DepProvEstado))
                receptor.DeptoRecep=cliente.DepProvEstado;
            if(!string.IsNullOrEmpty(cliente.InfoAdicional))
                receptor.InfoAdicional=cliente.InfoAdicional;
			if (!string.IsNullOrEmpty(cliente.CodigoPostal))
                receptor.CP = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(cliente.CodigoPostal);
            cfe.ETck.Encabezado.Receptor=receptor;
        }

        /// <summary>
        /// Builds the e-invoice receptor. Unlike the ticket version, DocRecep is always set, and
        /// address and city are required. A missing address or city throws ApplicationException.
        /// Because the receptor is only attached to cfe.EFact on the last line, a throw leaves the
        /// existing header untouched.
        /// </summary>
        private void completarEncabezadoReceptor_Fact(CFE cfe, Cliente cliente, BelreVex.Cfe.Common.Entities.ReciboProveedor recibo)
        {
            var receptor=new Cylarix.LibUcfe.Xml.Receptor_Fact();

            receptor.TipoDocRecep=Cylarix.LibUcfe.Xml.Enumerations.DocTypeFromString(((int)cliente.TipoDocumento).ToString());
            receptor.CodPaisRecep=Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(cliente.CodigoPais.ToUpper());
            if (cliente.NombrePais!=null)
                receptor.PaisRecep=cliente.NombrePais;
            receptor.DocRecep=cliente.NroDocumento;
            
            if (!string.IsNullOrEmpty(cliente.RazonSocial))
                receptor.RznSocRecep=cliente.RazonSocial;
            if (!string.IsNullOrEmpty(cliente.Direccion))
                receptor.DirRecep=cliente.Direccion;
            else
                throw new ApplicationException("Para facturar se requiere dirección del receptor");
            if (!string.IsNullOrEmpty(cliente.Ciudad))
                receptor.CiudadRecep=cliente.Ciudad;
            else
                throw new ApplicationException("Para facturar se requiere ciudad del receptor");
            if (!string.IsNullOrEmpty(cliente.DepProvEstado))
                receptor.DeptoRecep=cliente.DepProvEstado;
            if(!string.IsNullOrEmpty(cliente.InfoAdicional))
                receptor.InfoAdicional=cliente.InfoAdicional;
			if (!string.IsNullOrEmpty(cliente.CodigoPostal))
                receptor.CP = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(cliente.CodigoPostal);
            cfe.EFact.Encabezado.Receptor=receptor;
        }
        
        private void completarEncabezadoTotales(CFE cfe, ReciboProveedor recibo, decimal? tipoCambio, bool esNotaCredito)
        {
            Totales t;
            if (cfe.ETck != null)
            {
                t = cfe.ETck.Encabezado.Totales;
            }
            else if (cfe.EFact != null)
            {
                t = cfe.EFact.Encabezado.Totales;
            }
            else throw new BugException("cfe vacio");


            t.TpoMoneda = Cylarix.LibUcfe.Xml.Enumerations.TipMonTypeFromString(recibo.Moneda);
            t.MntTotal = 0;
            // Only MntPagar and MontoNF are negated for a credit note. MntTotal is fixed at 0, and
            // detail line amounts keep recibo's sign.
            t.MntPagar = esNotaCredito ? recibo.Monto * -1 : recibo.Monto;
            t.MontoNF = esNotaCredito ? recibo.Monto * -1 : recibo.Monto;
            // TpoCambio is only written when an exchange rate is supplied, so a null tipoCambio
            // leaves the element at its default.
            if (tipoCambio.HasValue)
            {
                t.TpoCambio = tipoCambio.Value;
            }

            decimal montoEnDetallesMasReferencias = 0;
            Cylarix.LibUcfe.Xml.Item_Det_Fact det;
            int nroLinDet = 1;
            int nroLinRef = 1;
            bool detalleYaIncluido=false;

            // The description line takes line number 1 but does not advance nroLinDet. This is
            // harmless because detalleYaIncluido stops every later line from being added.
            if (!string.IsNullOrEmpty(recibo.Descripcion))
            {
                det = new Cylarix.LibUcfe.Xml.Item_Det_Fact();
                det.NroLinDet = nroLinDet;
                det.IndFact = esNotaCredito ? Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n11 : Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n5;
                det.NomItem = recibo.Descripcion;
                det.Cantidad = 1;
                det.UniMed = "N/A";
                det.PrecioUnitario = recibo.Monto;
                det.MontoItem = recibo.Monto;
                if (cfe.ETck!=null) {
                    cfe.ETck.Detalle.Item.Add(det);
                }
                    else if (cfe.EFact!=null) cfe.EFact.Detalle.Item.Add(det);
                        else throw new BugException("cfe vacio");
                detalleYaIncluido=true;
            }
            
            // las referencias son las que cancelamos, se incluyen en la referencia del comprobante y,si no están incluidas la descripción,
            // como items con 0 precio
            if (recibo.Referencias != null)
            {
                // Manual references only produce a detail line named "Referencia Manual".
                // References to issued CFE also produce an XML reference with its own consecutive
                // NroLinRef, counted separately from detail lines.
                for (int i = 0; i < recibo.Referencias.Count; i++)
                {
                    string nombreItem;
                    Cylarix.LibUcfe.Xml.ReferenciaA reference = null;
                    if (recibo.Referencias[i].TipoReferenciado == TipoReferencia.Manual)
                        nombreItem= "Referencia Manual";
                    else {
                        // The referenced document is loaded to build the label from its type
                        // description, series and number, and to copy its type, series, number and
                        // date into the XML reference.
                        CfeBase comprobanteRef = CfeEmitido.Get(recibo.Referencias[i].IdComprobante, false,true);
                        nombreItem = BelreVex.Cfe.Common.Xml.XmlUtils.DescripcionTipoCfe(comprobanteRef.TipoCfe, false)+" "+comprobanteRef.Serie+" "+comprobanteRef.Numero;
                        reference = new Cylarix.LibUcfe.Xml.ReferenciaA();
                        reference.TpoDocRef=Cylarix.LibUcfe.Xml.Enumerations.CFETypeFromString(((int)comprobanteRef.TipoCfe).ToString());
                        reference.Serie=comprobanteRef.Serie;
                        reference.NroLinRef=nroLinRef;
                        reference.NroCFERef=comprobanteRef.Numero;
                        reference.FechaCFEref.SetDateTime(comprobanteRef.FechaComprobante);
                        nroLinRef++;
                    }
                    
                    // Every reference amount, manual or not, counts toward the sum that is
                    // compared with recibo.Monto below.
                    montoEnDetallesMasReferencias += recibo.Referencias[i].Monto;

                    det = new Cylarix.LibUcfe.Xml.Item_Det_Fact();
                    det.NroLinDet = nroLinDet;
                    det.IndFact = esNotaCredito ? Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n11 : Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n5;
                    det.NomItem = nombreItem;
                    det.Cantidad = 1;
                    det.UniMed = "N/A";
                    det.PrecioUnitario = recibo.Referencias[i].Monto;
                    det.MontoItem = recibo.Referencias[i].Monto;
                    nroLinDet++;
                    if (cfe.ETck != null)
                    {
                        // The detail line is skipped when a description line exists, but the XML
                        // reference is still added. Referencia is created lazily the first time it
                        // is needed.
                        if (!detalleYaIncluido) cfe.ETck.Detalle.Item.Add(det);
                        if (reference!=null) {
                            if (cfe.ETck.Referencia==null) {
                                cfe.ETck.Referencia=new Cylarix.LibUcfe.Xml.Referencia();
                            }
                            cfe.ETck.Referencia.ReferenciaA.Add(reference); 
                        }
                    }
                    else if (cfe.EFact != null)
                    {
                        if (!detalleYaIncluido) cfe.EFact.Detalle.Item.Add(det);
                        if (reference!=null) {
                            if (cfe.EFact.Referencia==null) {
                                cfe.EFact.Referencia=new Cylarix.LibUcfe.Xml.Referencia();
                            }
                            cfe.EFact.Referencia.ReferenciaA.Add(reference); 
                        }
                    }
                    else throw new BugException("cfe vacio");
                }
            }
            else
            {
                // Only a null Referencias gets the single global reference "Comprobantes
                // Cancelados". An empty, non-null list skips both branches, so no reference is
                // written at all.
                Cylarix.LibUcfe.Xml.ReferenciaA cfeReferencia;
                if (cfe.ETck != null)
                {
                    cfeReferencia= new Cylarix.LibUcfe.Xml.ReferenciaA();
                    cfeReferencia.NroLinRef = 1;
                    cfeReferencia.IndGlobal = 0;
                    cfeReferencia.RazonRef = "Comprobantes Cancelados";
                    if (cfe.ETck.Referencia==null) {
                        cfe.ETck.Referencia=new Cylarix.LibUcfe.Xml.Referencia();
                    }
                    cfe.ETck.Referencia.ReferenciaA.Add(cfeReferencia);
                }
                else if (cfe.EFact != null){
                    cfeReferencia= new Cylarix.LibUcfe.Xml.ReferenciaA();
                    cfeReferencia.NroLinRef = 1;
                    cfeReferencia.IndGlobal = 0;
                    cfeReferencia.RazonRef = "Comprobantes Cancelados";
                    if (cfe.EFact.Referencia==null) {
                        cfe.EFact.Referencia=new Cylarix.LibUcfe.Xml.Referencia();
                    }
                    cfe.EFact.Referencia.ReferenciaA.Add(cfeReferencia);
                }
            }

            // When the references do not add up to the receipt amount, the gap becomes one extra
            // line. With no references and Monto 100, this line is number 1 and carries 100.
            if (montoEnDetallesMasReferencias != recibo.Monto)
            {
                // Finalmente si no coinciden el recibo con las referencias
                // Incluimos la diferencia como un concepto sin descripción
                decimal montoItem = recibo.Monto - montoEnDetallesMasReferencias;
                // A negative gap is clamped to 0. For example, references summing to 120 on a
                // receipt of 100 produce an "Otros conceptos" line priced 0.
                montoItem = montoItem > 0 ? (recibo.Monto - montoEnDetallesMasReferencias) : 0;
                det = new Cylarix.LibUcfe.Xml.Item_Det_Fact();
                det.NroLinDet = nroLinDet;
                det.IndFact = esNotaCredito ? Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n11 : Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n5;
                det.NomItem = "Otros conceptos";
                det.Cantidad = 1;
                det.UniMed = "N/A";
                det.PrecioUnitario = montoItem;
                det.MontoItem = montoItem;
                if (cfe.ETck != null)
                {
                    if (!detalleYaIncluido) cfe.ETck.Detalle.Item.Add(det);
                }
                else if (cfe.EFact != null)
                {
                    if (!detalleYaIncluido) cfe.EFact.Detalle.Item.Add(det);
                }
                else throw new BugException("cfe vacio");
            }

            // With a description line, CantLinDet is 1. Without one, if the sums match, nroLinDet
            // has already advanced one past the last line, so one is subtracted. If they differ,
            // the "Otros conceptos" line took that number. Example: Monto 0 with no references
            // gives 0.
            t.CantLinDet = detalleYaIncluido?1:(montoEnDetallesMasReferencias == recibo.Monto) ? nroLinDet-1 : nroLinDet;
        }
        /// <summary>
        /// Replaces any existing payment means on the body that is present with a new container,
        /// and throws BugException if neither body exists. A null recibo.MediosPago leaves the
        /// container empty.
        /// </summary>
        private void completarEncabezado_MediosPago(CFE cfe, BelreVex.Cfe.Common.Entities.ReciboProveedor recibo)
        {
            Cylarix.LibUcfe.Xml.MediosPago mediosPago;
            if (cfe.ETck != null)
            {
                cfe.ETck.MediosPago = new Cylarix.LibUcfe.Xml.MediosPago();
                mediosPago=cfe.ETck.MediosPago;
            }
            else if (cfe.EFact != null)
            {
                cfe.EFact.MediosPago = new Cylarix.LibUcfe.Xml.MediosPago(); ;
                mediosPago=cfe.EFact.MediosPago;
            }
            else throw new BugException("cfe vacio");
            int nroLinMP = 1;
            if (recibo.MediosPago != null)
            {
                foreach (MedioPagoReciboProveedor mp in recibo.MediosPago)
                {
                    Cylarix.LibUcfe.Xml.MedioPago cfeMP = new Cylarix.LibUcfe.Xml.MedioPago();
                    cfeMP.NroLinMP = nroLinMP;
                    cfeMP.ValorPago = mp.Monto;
                    // The label is Nombre, followed by " - " and Descripcion when Descripcion is
                    // not null. For example, "Cheque" with "123" gives "Cheque - 123".
                    cfeMP.GlosaMP = mp.Nombre + (mp.Descripcion!=null?" - "+ mp.Descripcion:"");
                    mediosPago.MedioPago.Add(cfeMP);
                    nroLinMP++;
                }
            }
        }

        /// <summary>
        /// Creates the CFE body for tipoCfe 101 (e-ticket) or 111 (e-invoice) and fills it. Any
        /// other type throws BugException.
        /// </summary>
        private CFE crearCFE(BelreVex.Cfe.Common.Entities.ReciboProveedor recibo, Empresa empresa, Cliente cliente, BelreVex.Cfe.Common.Entities.Sucursal sucursal, int tipoCfe, decimal? tipoCambio, bool esNotaCredito)
        {
            var cfe = new Cylarix.LibUcfe.Xml.CFE();

            // ETck or EFact must be assigned before the helpers run, because each helper picks its
            // branch by which body is non-null.
            switch(tipoCfe)
            {
                case 101:
                    cfe.ETck = new Cylarix.LibUcfe.Xml.ETck();
                    var idDoc_Tck = cfe.ETck.Encabezado.IdDoc;
                    idDoc_Tck.IndCobPropia=Cylarix.LibUcfe.Xml.Enumerations.IndCobPropiaType.n1;
                    idDoc_Tck.IsValidIndCobPropia=true;
                    idDoc_Tck.TipoCFE=Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFE.n101;
                    idDoc_Tck.FchEmis.SetDate(recibo.Fecha);
                    idDoc_Tck.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_FmaPago.n1;
                    // The helpers run in the order emitter, receptor, totals, payment means. The
                    // receptor step can throw for an e-invoice, and in that case totals and
                    // payment means are not filled.
                    completarEncabezadoEmisor(cfe, empresa, sucursal);
                    completarEncabezadoReceptor_ETck(cfe, cliente, recibo);
                    completarEncabezadoTotales(cfe, recibo, tipoCambio, esNotaCredito);
                    completarEncabezado_MediosPago(cfe, recibo);
                    break;
                case 111:
                    cfe.EFact = new Cylarix.LibUcfe.Xml.EFact();
                    var idDoc_Fact = cfe.EFact.Encabezado.IdDoc;
                    idDoc_Fact.IndCobPropia=Cylarix.LibUcfe.Xml.Enumerations.IndCobPropiaType.n1;
                    idDoc_Fact.IsValidIndCobPropia=true;
                    idDoc_Fact.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_TipoCFE.n111;
                    idDoc_Fact.FchEmis.SetDate(recibo.Fecha);
                    idDoc_Fact.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_FmaPago.n1;
                    completarEncabezadoEmisor(cfe, empresa, sucursal);
                    completarEncabezadoReceptor_Fact(cfe, cliente, recibo);
                    completarEncabezadoTotales(cfe, recibo, tipoCambio, esNotaCredito);
                    completarEncabezado_MediosPago(cfe, recibo);
                    break;
                default:
                    throw new BugException("Tipo de comprobante no válido");
            }
            return cfe;
        }
        
        /// <summary>
        /// Creates a payment means record for the company. Insert failures are logged and not
        /// rethrown. The method still returns mediopago.Id, so the caller gets whatever Id holds
        /// after a failed insert.
        /// </summary>
        private int crearMediosPago(int idEmpresa,string nombre, string descripcion)
        {
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, "crearMediosPago(). Medio:"+nombre+", Empresa: " + usuario.NombreFantasiaEmpresa + ", usuario:" + usuario.Login);

            var mediopago=new MedioPagoRecibo();
            mediopago.IdEmpresa=idEmpresa;
            mediopago.Nombre=nombre;
            mediopago.Descripcion=descripcion;
            try
            {
                mediopago.Insert();
            }
            catch (Exception ex)
            {
                string msg = Constantes.MensajeBase;
                Logger.Instance.Log(LogType.Error, msg, ex);
            }
            return mediopago.Id;
        }

        /// <summary>
        /// Lists what is pending payment for id up to fecha in moneda. It merges account movements
        /// with received CFE and CFNE, converted into the same movement type, and sorts by Fecha.
        /// If none of the three queries returns a list, the result is null.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] { Features.RECIBO_MANUAL_PROVEEDOR, Features.RECIBO_OTROS_CFE })]
        [System.Web.Http.HttpGet]
        public List<MovimientoCuentaProveedor> GetPendientes(long id, DateTime fecha, string moneda)
        {
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["usuario"];
            Logger.Instance.Log(LogType.Info, "GetPagosPendientes() - Empresa: " + usuario.NombreFantasiaEmpresa + ", usuario:" + usuario.Login);

            List<MovimientoCuentaProveedor> pendientesMC = null;
            List<CfeRecibido> pendientesCfeR = null;
            List<CfneRecibido> pendientesCfneR = null;

            // The three queries run in sequence inside one try. If one throws, the error is
            // logged, the ones before it keep their results, and the later ones are never run. For
            // example, a failing CFE query returns only account movements.
            try
            {
                //Movimientos cuenta corriente
                pendientesMC = MovimientoCuentaProveedor.GetMovimientosPendientesDePago(id, fecha, moneda);
                //Facturas CFE
                pendientesCfeR = CfeRecibido.GetCfeRecibidosPendientesDePago(id, fecha, moneda);
                //Facturas CFNE
                pendientesCfneR = CfneRecibido.GetCfneRecibidosPendientesDePago(id, fecha, moneda);
            }
            catch (Exception ex)
            {
                var msg = Constantes.MensajeBase;
                Logger.Instance.Log(LogType.Error, msg, ex);
            }

            if (pendientesCfeR != null)
            {
                foreach (CfeRecibido fc in pendientesCfeR)
                {
                    // Converted entries carry Id 0, and the source document id starts Descripcion.
                    // For example, id 57, type 111, series A and number 9 give "57 - Tipo CFE:
                    // 111, Serie A, Número: 9".
                    MovimientoCuentaProveedor mv = new MovimientoCuentaProveedor
                    {
                        Id = 0,
                        MontoDebe = fc.MontoTotalAPagar,
                        Moneda = fc.TipoMoneda,
                        MontoSaldado = fc.MontoSaldado,
                        Fecha = fc.FechaComprobante,
                        Descripcion = fc.Id + " - Tipo CFE: " + ((int)fc.TipoCfe) + ", Serie " + fc.Serie + ", Número: " + fc.Numero,
                    };
                    if (pendientesMC == null) pendientesMC = new List<MovimientoCuentaProveedor>();
                    pendientesMC.Add(mv);
                }
            }

            if (pendientesCfneR != null)
            {
                foreach (CfneRecibido fc in pendientesCfneR)
                {
                    MovimientoCuentaProveedor mv = new MovimientoCuentaProveedor
                    {
                        Id = 0,
                        MontoDebe = fc.MontoTotalAPagar,
                        Moneda = fc.TipoMoneda,
                        MontoSaldado = fc.MontoSaldado,
                        Fecha = fc.FechaComprobante,
                        Descripcion = fc.Id + " - Tipo CFNE: " + ((int)fc.TipoCfe) + ", Serie " + fc.Serie + ", Número: " + fc.NumeroCfne,
                    };
                    if (pendientesMC == null) pendientesMC = new List<MovimientoCuentaProveedor>();
                    pendientesMC.Add(mv);
                }
            }

            // OrderBy is a stable sort, so entries with the same Fecha keep the order account
            // movements, then CFE, then CFNE.
            return pendientesMC?.OrderBy(p => p.Fecha).ToList();
        }

        /// <summary>
        /// Voids a receipt through a GET request. It loads the receipt, checks the company, and
        /// calls Anular. Success returns 200 with a confirmation text.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] { Features.RECIBO_MANUAL_PROVEEDOR, Features.RECIBO_OTROS_CFE })]
        [System.Web.Http.HttpGet]
        public HttpResponseMessage AnularReciboProveedor(int id)
        {
            // The session read is also inside the try, so a missing user gives a 400 response here
            // instead of an unhandled exception.
            try
            {
                BelreVex.Cfe.Common.Entities.Usuario usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session["usuario"];
                Logger.Instance.Log(LogType.Info, string.Format("AnularReciboProveedor(). id: {0}, usuario: {1}", id, usuario.Login));
               
                var recibo = ReciboProveedor.Get(id);
                autorizarEmpresaRecibo(recibo);
                recibo.Anular();
            }
            catch (Exception ex)
            {
                var msg = Constantes.MensajeBase;
                Logger.Instance.Log(LogType.Error, msg, ex);
                // Every failure, including a rejected company check, is logged and returned as 400
                // with the generic message, so the caller cannot tell the causes apart.
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, msg);
            }
            return Request.CreateResponse(HttpStatusCode.OK, "Recibo anulado exitosamente");
        }
    }
}
