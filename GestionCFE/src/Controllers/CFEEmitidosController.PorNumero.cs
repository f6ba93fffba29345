/*
 * Serves Web API actions that list issued CFE documents for one company. Rows are selected either
 * by type, series and number range or by pending-payment criteria, and each search comes as a
 * first call, which returns up to tam rows plus a total count, and a page call, which returns only
 * the rows for a given page. Each action reads the session user, logs the received parameters,
 * checks the company, copies the parameters into a filter object and hands it to a CfeEmitido
 * query method. Every returned record is flattened into a CfeEmitidoVM with preformatted numbers
 * and dates, its own labels, and one combo entry for each of the company's labels. The number
 * searches accept a type code above 1000 and divide it by ten, and the first calls of the general
 * number search and the pending search also store their filter in the session under
 * "CfeEmitidoFilter".
 */
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Every action here reads the logged-in user from the session (the key the login writes) and
    /// then checks access to the requested company, so the session must hold a Usuario before any
    /// of these methods runs.
    /// </summary>
    public partial class CFEEmitidosController : ApiController
    {


        /// <summary>
        /// Returns the first tam CFEs that match a search by type, series, number range, amount
        /// range and label for company IdEmpresa, with the full match count in total, and saves the
        /// filter in the session. GetCfeEmitidosByNumber takes the same search parameters plus page
        /// and returns the later pages.
        /// </summary>
        [AuthorizeApi(feature = Features.FEMITIDOS)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidosInicialByNumber(int tam, int? TipoCfe, string Serie, int?
            NumeroDesde, int? NumeroHasta, int IdEmpresa, int? Etiqueta,
            decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, bool? cobranza, bool CargarMensajes = true)
        {
            // The cast gives null if the user is missing, and user.Login below would then throw. The
            // session filter attribute on the class is what this method relies on to have a user
            // here.
            var user = (Usuario) System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            
            // The parameters are logged before Autorizador.autorizarEmpresa runs, so each call is
            // logged with the caller's login whatever that check then does.
            Logger.Instance.Log(LogType.Info, $"Parámetros recibidos: control tipo cfe:{TipoCfe}, control serie cfe:{Serie}, control nrodesde cfe:{NumeroDesde}, control nrohasta cfe:{NumeroHasta}, control IdEmpresa cfe:{IdEmpresa}, Etiqueta: {Etiqueta}, Ejecutor:{user.Login}");

            // The company check comes before the filter is built and before any query or session
            // write, so nothing is read or stored for a company until it has been checked.
            Autorizador.autorizarEmpresa(IdEmpresa);
            var filtro = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumber();

            // TipoCfe is required: .Value throws InvalidOperationException when it is null. The
            // filter takes the value as received, and the division below replaces it when decoded.
            filtro.TipoCfe=(CfeTypes) (TipoCfe.Value);
            // A missing cobranza becomes false so that cobranza.Value further down cannot throw;
            // the type decoding below may still switch it to true.
            if (cobranza == null)
            {
                cobranza = false;
            }


            // Values above 1000 carry an extra trailing digit that marks a pending-payment query.
            // Integer division drops it, for example 1015 / 10 = 101, and the request is then
            // treated as cobranza. The decoded value also replaces the one set on filtro.TipoCfe
            // above.
            if (TipoCfe != null && TipoCfe.Value > 1000)
            {

                TipoCfe = TipoCfe / 10;
                filtro.TipoCfe = (CfeTypes) (TipoCfe.Value);
                // Forcing true here means an encoded type overrides an explicit cobranza=false
                // sent by the caller.
                cobranza = true;
            }
            // By this point cobranza is never null: it is the caller's value, false from the
            // default above, or true from the decoding.
            filtro.Cobranza = cobranza.Value;
            filtro.Serie = Serie;
            filtro.CargarEtiquetasCfe = true;
            // Number bounds are set only when given; otherwise the filter keeps whatever its
            // NumeroDesde and NumeroHasta already hold.
            if (NumeroDesde!=null)  filtro.NumeroDesde = NumeroDesde.Value;
            if (NumeroHasta != null)  filtro.NumeroHasta = NumeroHasta.Value;
            filtro.IdEmpresa = IdEmpresa;
            filtro.CargarEtiquetasCfe = true;
            filtro.IdEtiqueta = Etiqueta;
            // ImporteDesde maps to ImporteMayorA and ImporteHasta to ImporteMenorA, each only when
            // supplied.
            if (ImporteDesde != null) filtro.ImporteMayorA = ImporteDesde;
            if (ImporteHasta != null) filtro.ImporteMenorA = ImporteHasta;
            // Orden is cast straight to the nullable order enum: null stays null, and any integer
            // is accepted, since a C# enum cast does not check that the value is a defined member.
            filtro.Order = (CfeEmitidoOrder?) Orden;
            // The finished filter is saved under the session key "CfeEmitidoFilter", replacing any
            // earlier entry in this session. GetCfeEmitidosByNumber does not read it back; it
            // builds its filter again from its own parameters.
            HttpContext.Current.Session["CfeEmitidoFilter"] = filtro;
            
            var result = new ListaVM<CfeEmitidoVM>();
            var tot = 0;
            // The First query returns at most tam rows and writes the full number of matches into
            // tot through the out parameter; tot is what lets the client know the total on this
            // first call.
            var list = CfeEmitido.GetWithFilterByNumberFirst(filtro,tam,out tot);
            
            // rows is created before the null check, so a null list from the query gives an empty
            // rows list rather than a null one, and total is still set below.
            result.rows = new List<CfeEmitidoVM>();
            if (list != null)
            {
                // Company labels are loaded once per request and reused for every row's
                // CombosDetalle, rather than once per row.
                var etiquetasParaEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(IdEmpresa);
                // Rows are mapped in the order the query returned them, so whatever order it
                // applied reaches the client unchanged.
                list.ForEach(r =>
                {
                

                    var cfeEmitidoVM = new CfeEmitidoVM();

                    cfeEmitidoVM.Id = r.Id;
                    cfeEmitidoVM.Serie = r.Serie;
                    cfeEmitidoVM.Numero = r.Numero;
                    cfeEmitidoVM.TipoCfe = r.TipoCfe;
                    cfeEmitidoVM.DescTipoCfe = r.DescTipoCfe;
                    cfeEmitidoVM.Moneda = r.Moneda;
                    // Each .Value here needs the field to hold a value: a null Tasa, TasaCalculo,
                    // NumeroCae or amount throws InvalidOperationException and fails the whole
                    // request. "N3" gives three decimals with group separators in the current
                    // culture, for example 1234.5 becomes 1,234.500 under an English culture.
                    cfeEmitidoVM.Tasa = r.Tasa.Value.ToString("N3");
                    cfeEmitidoVM.TasaCalculo = r.TasaCalculo.Value;
                    // NumeroCae is formatted with "N1", one decimal plus group separators, so
                    // 90012 becomes 90,012.0 under an English culture.
                    cfeEmitidoVM.NumeroCae = r.NumeroCae.Value.ToString("N1");
                    // The amount fields use "N2", two decimals: 1500 gives 1,500.00 under an
                    // English culture and 1.500,00 under a Spanish one. TotalEnviado, TotalExento
                    // and the other unformatted fields are copied as they are.
                    cfeEmitidoVM.MontoTotalBruto = r.MontoTotalBruto.Value.ToString("N2");
                    cfeEmitidoVM.TotalEnviado = r.TotalEnviado;
                    cfeEmitidoVM.TotalExento = r.TotalExento;
                    cfeEmitidoVM.MontoRefrendado = r.MontoRefrendado.Value.ToString("N2");
                    cfeEmitidoVM.MontoNetoIva= r.MontoNetoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoGravado = r.MontoGravado.Value.ToString("N2");
                    cfeEmitidoVM.MontoIva = r.MontoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoNoGravado = r.MontoNoGravado;
                    cfeEmitidoVM.MontoNoFacturable = r.MontoNoFacturable;
                    cfeEmitidoVM.MontoNoFacturableNegativo = r.MontoNoFacturableNegativo.Value.ToString("N2");
                    cfeEmitidoVM.DescuentoRecargoGlobal = r.DescuentoRecargoGlobal.ToString("N2");
                    cfeEmitidoVM.TotalItemsDr = r.TotalItemsDr.Value.ToString("N2");                    
                    cfeEmitidoVM.VerTotalItemsDr = r.VerTotalItemsDr;
                    cfeEmitidoVM.NombreReceptor = r.NombreReceptor;



                    // TipoCFE, with capital CFE, carries the enum's numeric value as text, for
                    // example "101", while TipoCfe keeps the enum itself; NumeroDesde repeats the
                    // row's own Numero as text.
                    cfeEmitidoVM.TipoCFE = ((int)r.TipoCfe).ToString();
                    cfeEmitidoVM.NumeroDesde = r.Numero.ToString();
                    // FechaIngreso becomes a day/month/two-digit-year string, or an empty string
                    // when the row has none, so it is the one date here that cannot throw on null.
                    cfeEmitidoVM.FechaIngreso = (r.FechaIngreso != null) ? r.FechaIngreso.Value.ToString("dd/MM/yy") : "";
                    // ImporteNeto comes from MontoTotalBruto, the same source as the
                    // MontoTotalBruto field above, but "C2" adds the current culture's currency
                    // symbol to the two decimals.
                    cfeEmitidoVM.ImporteNeto = r.MontoTotalBruto.Value.ToString("C2");
                    cfeEmitidoVM.FechaComprobante = r.FechaComprobante;
                    cfeEmitidoVM.RutReceptor = r.RutReceptor;
                    // Estado takes the business state EstadoNegocio, which is separate from the
                    // payment-platform state assigned next.
                    cfeEmitidoVM.Estado = r.EstadoNegocio;
                    // The payment-platform state is sent as the PFE state the view model keeps.
                    cfeEmitidoVM.EstadoPFE = r.EstadoPlataformaPago?.EstadoPfe;
                    cfeEmitidoVM.Correo = r.CorreoEnviado;

                    // The collection fields are copied as they are, with no formatting and no null
                    // handling.
                    cfeEmitidoVM.FechaVencimientoCobranza = r.FechaVencimientoCobranza;
                    cfeEmitidoVM.HoraVencimientoCobranza = r.HoraVencimientoCobranza;
                    cfeEmitidoVM.PendienteDeCobro= r.PendienteDeCobro;
                    cfeEmitidoVM.EstadoCobranza= r.EstadoCobranza;
                    cfeEmitidoVM.VerFechaVencimientoCobranza= r.VerFechaVencimientoCobranza;

                    

                    // The row's own labels are copied one by one, and the view model's Descripcion
                    // comes from DescripcionEtiqueta. r.EtiquetasCfe must not be null; the filter
                    // sets CargarEtiquetasCfe to true to ask for these labels.
                    cfeEmitidoVM.EtiquetasCfe = new List<EtiquetaCfeVM>();
                    r.EtiquetasCfe.ForEach(ec =>
                    {

                        var etiqueta = new EtiquetaCfeVM();
                        etiqueta.Id = ec.Id;
                        etiqueta.Descripcion = ec.DescripcionEtiqueta;
                        etiqueta.DetalleAdicional1 = ec.DetalleAdicional1;

                        etiqueta.DetalleAdicional2 = ec.DetalleAdicional2;
                        // Labels are added in the row's order. CombosDetalle below searches this
                        // newly built list, not r.EtiquetasCfe, which is why it reads Descripcion
                        // rather than DescripcionEtiqueta.
                        cfeEmitidoVM.EtiquetasCfe.Add(etiqueta);
                    });

                    // CombosDetalle gets one entry per company label, in the company's order,
                    // whether or not the row carries it. For example, with company labels 3, 5 and
                    // 7 and a row carrying label 5, the list has three entries and only the one
                    // for 5 gets a Descripcion and details; 3 and 7 keep just their Id.
                    cfeEmitidoVM.CombosDetalle = new List<EtiquetaCfeVM>();
                    etiquetasParaEmpresa.ForEach(p =>
                    {
                        var etiquetaCombo = new EtiquetaCfeVM();

                        // The inner scan matches by Id against the row's labels; if two row labels
                        // shared an Id, the later one's values would be kept. The work per row is
                        // the number of company labels times the number of row labels.
                        cfeEmitidoVM.EtiquetasCfe.ForEach(ec =>
                        {
                            if (ec.Id == p.Id)
                            {
                                etiquetaCombo.Descripcion = ec.Descripcion;
                                etiquetaCombo.DetalleAdicional1 = ec.DetalleAdicional1;
                                etiquetaCombo.DetalleAdicional2 = ec.DetalleAdicional2;
                            }
                        });
                        // Id is set after the scan and from the company label, so every entry has
                        // an Id even when no row label matched.
                        etiquetaCombo.Id = p.Id;                        
                        cfeEmitidoVM.CombosDetalle.Add(etiquetaCombo);
                    });

                    result.rows.Add((cfeEmitidoVM));

                });

            }
            // total is the count the query gave through tot, not rows.Count, so it can exceed tam.
            result.total = tot;

            return result;
        }



        /// <summary>
        /// Returns one page, chosen by tam and page, of the same number search as
        /// GetCfeEmitidosInicialByNumber. It builds its own filter from the parameters, writes
        /// nothing to the session, and leaves result.total unassigned, so the count comes only from
        /// the first-page call.
        /// </summary>
        [AuthorizeApi(feature = Features.FEMITIDOS)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidosByNumber(int tam, int page, int? TipoCfe, string Serie, int?
            NumeroDesde, int? NumeroHasta, int IdEmpresa, int? Etiqueta,
            decimal? ImporteDesde, decimal? ImporteHasta, int? Orden,  bool? cobranza, bool CargarMensajes = true)
        {
            var user = (Usuario) System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            // The log line adds the requested page to the search fields.
            Logger.Instance.Log(LogType.Info, $"Parámetros recibidos: control tipo cfe:{TipoCfe}, control serie cfe:{Serie}, control nrodesde cfe:{NumeroDesde}, control nrohasta cfe:{NumeroHasta}, control IdEmpresa cfe:{IdEmpresa}, Etiqueta: {Etiqueta}, Página: {page}, Ejecutor:{user.Login}");
            // As in the first-page action, the company is checked before the filter is built or
            // the query runs.
            Autorizador.autorizarEmpresa(IdEmpresa);
            // A fresh filter is built from this request's parameters, so the caller has to send
            // the same search values on every page for the pages to match the first call's count.
            var filtro = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumber();

            // As in the first-page action, TipoCfe must be non-null, and the division below
            // replaces the filter's value when it decodes it.
            filtro.TipoCfe = (CfeTypes) TipoCfe.Value;
            // Same defaulting as the first-page action: false unless the type code below turns it
            // on.
            if (cobranza == null)
            {
                cobranza = false;
            }

            if (TipoCfe != null && TipoCfe.Value> 1000)
            {
               
                    // An encoded type such as 1025 becomes 102 here and forces cobranza to true,
                    // so both actions decode the same codes the same way.
                    TipoCfe = TipoCfe / 10;
                    filtro.TipoCfe = (CfeTypes) TipoCfe.Value;
                    cobranza = true;               

               
            }
            // cobranza.Value cannot throw here because of the default and the decoding above.
            filtro.Cobranza = cobranza.Value;
            filtro.Serie = Serie;
            if (NumeroDesde != null) filtro.NumeroDesde = NumeroDesde.Value;
            if (NumeroHasta != null) filtro.NumeroHasta = NumeroHasta.Value;
            filtro.IdEmpresa = IdEmpresa;
            // CargarEtiquetasCfe is set because each row's EtiquetasCfe is walked below.
            filtro.CargarEtiquetasCfe = true;
            filtro.IdEtiqueta = Etiqueta;
            if (ImporteDesde != null) filtro.ImporteMayorA = ImporteDesde;
            if (ImporteHasta != null) filtro.ImporteMenorA = ImporteHasta;
            // Orden goes through the same unchecked enum cast as in the first-page action.
            filtro.Order = (CfeEmitidoOrder?) Orden;
            var result = new ListaVM<CfeEmitidoVM>();

            // The Page query takes tam and page and returns no count.
            var list = CfeEmitido.GetWithFilterByNumberPage(filtro,tam,page);
            
            result.rows = new List<CfeEmitidoVM>();
            // A null list gives an empty rows list, as in the first-page action.
            if (list != null)
            {
                var etiquetasParaEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(IdEmpresa);
                list.ForEach(r =>
                {

                    var cfeEmitidoVM = new CfeEmitidoVM();
                   
                    cfeEmitidoVM.Id = r.Id;
                    cfeEmitidoVM.Serie = r.Serie;
                    cfeEmitidoVM.Numero = r.Numero;

                    cfeEmitidoVM.TipoCfe = r.TipoCfe;
                    cfeEmitidoVM.DescTipoCfe = r.DescTipoCfe;
                    cfeEmitidoVM.Moneda = r.Moneda;
                    // The field mapping here is the same as in GetCfeEmitidosInicialByNumber; a
                    // change to one mapping has to be repeated in each of the five actions here to
                    // keep their rows alike.
                    cfeEmitidoVM.Tasa = r.Tasa.Value.ToString("N3");
                    cfeEmitidoVM.TasaCalculo = r.TasaCalculo.Value;
                    cfeEmitidoVM.NumeroCae = r.NumeroCae.Value.ToString("N1");
                    cfeEmitidoVM.MontoTotalBruto = r.MontoTotalBruto.Value.ToString("N2");
                    cfeEmitidoVM.TotalEnviado = r.TotalEnviado;
                    cfeEmitidoVM.TotalExento = r.TotalExento;
                    cfeEmitidoVM.MontoRefrendado = r.MontoRefrendado.Value.ToString("N2");
                    cfeEmitidoVM.MontoNetoIva = r.MontoNetoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoGravado = r.MontoGravado.Value.ToString("N2");
                    cfeEmitidoVM.MontoIva = r.MontoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoNoGravado = r.MontoNoGravado;
                    cfeEmitidoVM.MontoNoFacturable = r.MontoNoFacturable;
                    cfeEmitidoVM.MontoNoFacturableNegativo = r.MontoNoFacturableNegativo.Value.ToString("N2");
                    cfeEmitidoVM.DescuentoRecargoGlobal = r.DescuentoRecargoGlobal.ToString("N2");
                    cfeEmitidoVM.TotalItemsDr = r.TotalItemsDr.Value.ToString("N2");
                    cfeEmitidoVM.VerTotalItemsDr = r.VerTotalItemsDr;
                    cfeEmitidoVM.NombreReceptor = r.NombreReceptor;


                    cfeEmitidoVM.TipoCFE = ((int)r.TipoCfe).ToString();
                    cfeEmitidoVM.NumeroDesde = r.Numero.ToString();
                    cfeEmitidoVM.FechaIngreso = (r.FechaIngreso != null) ? r.FechaIngreso.Value.ToString("dd/MM/yy") : "";
                    cfeEmitidoVM.ImporteNeto = r.MontoTotalBruto.Value.ToString("C2");
                    cfeEmitidoVM.FechaComprobante = r.FechaComprobante;
                    cfeEmitidoVM.RutReceptor = r.RutReceptor;
                    cfeEmitidoVM.Estado = r.EstadoNegocio;
                    cfeEmitidoVM.EstadoPFE = r.EstadoPlataformaPago?.EstadoPfe;
                    cfeEmitidoVM.Correo = r.CorreoEnviado;

                    cfeEmitidoVM.FechaVencimientoCobranza = r.FechaVencimientoCobranza;
                    cfeEmitidoVM.HoraVencimientoCobranza = r.HoraVencimientoCobranza;
                    cfeEmitidoVM.PendienteDeCobro = r.PendienteDeCobro;
                    cfeEmitidoVM.EstadoCobranza = r.EstadoCobranza;
                    cfeEmitidoVM.VerFechaVencimientoCobranza = r.VerFechaVencimientoCobranza;



                    cfeEmitidoVM.EtiquetasCfe = new List<EtiquetaCfeVM>();
                    r.EtiquetasCfe.ForEach(ec =>
                    {

                        var etiqueta = new EtiquetaCfeVM();
                        etiqueta.Id = ec.Id;
                        etiqueta.Descripcion = ec.DescripcionEtiqueta;
                        etiqueta.DetalleAdicional1 = ec.DetalleAdicional1;

                        etiqueta.DetalleAdicional2 = ec.DetalleAdicional2;
                        cfeEmitidoVM.EtiquetasCfe.Add(etiqueta);
                    });

                    // CombosDetalle is built the same way: one entry per company label, filled in
                    // only where this row carries that label.
                    cfeEmitidoVM.CombosDetalle = new List<EtiquetaCfeVM>();
                    etiquetasParaEmpresa.ForEach(p =>
                    {
                        var etiquetaCombo = new EtiquetaCfeVM();

                        cfeEmitidoVM.EtiquetasCfe.ForEach(ec =>
                        {
                            if (ec.Id == p.Id)
                            {
                                etiquetaCombo.Descripcion = ec.Descripcion;
                                etiquetaCombo.DetalleAdicional1 = ec.DetalleAdicional1;
                                etiquetaCombo.DetalleAdicional2 = ec.DetalleAdicional2;
                            }
                        });
                        etiquetaCombo.Id = p.Id;
                        cfeEmitidoVM.CombosDetalle.Add(etiquetaCombo);
                    });
                    result.rows.Add((cfeEmitidoVM));
                });
            }

            // result.total is never assigned in this action.
            return result;
        }

        /// <summary>
        /// Returns the first tam CFEs of a type, series and number search used with the CAE
        /// features, plus the total count. Its CfeEmitidoFilterByNumberParaCae gets only type,
        /// series, number range and company; there is no amount, label, order or cobranza value,
        /// and the filter is not saved in the session.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new Features[] {Features.FEMITIDOS, Features.FREENVCAE, Features.FRESETEOCAE})]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidosInicialByNumberParaCae(int tam, int? TipoCfe, string Serie, int?
            NumeroDesde, int? NumeroHasta, int IdEmpresa, bool CargarMensajes = true)
        {
            var user = (Usuario) System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            
            Logger.Instance.Log(LogType.Info, $"Parámetros recibidos: control tipo cfe:{TipoCfe}, control serie cfe:{Serie}, control nrodesde cfe:{NumeroDesde}, control nrohasta cfe:{NumeroHasta}, control IdEmpresa cfe:{IdEmpresa}, Ejecutor:{user.Login}");
            Autorizador.autorizarEmpresa(IdEmpresa);
            // The CAE search uses a filter class of its own, separate from the general number
            // search.
            var filtro = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumberParaCae();

            // TipoCfe is required here as well; a null value throws at .Value before the check
            // below is reached.
            filtro.TipoCfe = (CfeTypes) (TipoCfe.Value);
            // The division decodes TipoCfe, for example 1015 becomes 101, and filtro.TipoCfe is
            // set again from the decoded value. No cobranza flag exists on this path.
            if (TipoCfe != null &&  TipoCfe.Value > 1000)
            {

                TipoCfe = TipoCfe / 10;
                filtro.TipoCfe = (CfeTypes) (TipoCfe.Value);
            }
            // Serie is copied as received, null included.
            filtro.Serie = Serie;
            if (NumeroDesde != null) filtro.NumeroDesde = NumeroDesde.Value;
            if (NumeroHasta != null) filtro.NumeroHasta = NumeroHasta.Value;

            filtro.IdEmpresa = IdEmpresa;
            var result = new ListaVM<CfeEmitidoVM>();

            var tot = 0;
            // The ParaCaeFirst query gives up to tam rows and the full count through tot, as the
            // First query does for the general search.
            var list = CfeEmitido.GetWithFilterByNumberParaCaeFirst(filtro,tam, out tot);
            

            result.rows = new List<CfeEmitidoVM>();
            if (list != null)
            {
                // r.EtiquetasCfe is walked below for every row, so the ParaCae query has to return
                // a non-null label list on each record.
                var etiquetasParaEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(IdEmpresa);
                list.ForEach(r =>
                {
                    
                    var cfeEmitidoVM = new CfeEmitidoVM();

                    cfeEmitidoVM.Id = r.Id;
                    cfeEmitidoVM.Serie = r.Serie;
                    cfeEmitidoVM.Numero = r.Numero;
                    cfeEmitidoVM.TipoCfe = r.TipoCfe;
                    cfeEmitidoVM.DescTipoCfe = r.DescTipoCfe;
                    cfeEmitidoVM.Moneda = r.Moneda;
                    // The same nullable fields are read with .Value, so a CFE with no Tasa or
                    // NumeroCae, among others, makes this request fail rather than skip that row.
                    cfeEmitidoVM.Tasa = r.Tasa.Value.ToString("N3");
                    cfeEmitidoVM.TasaCalculo = r.TasaCalculo.Value;
                    cfeEmitidoVM.NumeroCae = r.NumeroCae.Value.ToString("N1");
                    cfeEmitidoVM.MontoTotalBruto = r.MontoTotalBruto.Value.ToString("N2");
                    cfeEmitidoVM.TotalEnviado = r.TotalEnviado;
                    cfeEmitidoVM.TotalExento = r.TotalExento;
                    cfeEmitidoVM.MontoRefrendado = r.MontoRefrendado.Value.ToString("N2");
                    cfeEmitidoVM.MontoNetoIva = r.MontoNetoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoGravado = r.MontoGravado.Value.ToString("N2");
                    cfeEmitidoVM.MontoIva = r.MontoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoNoGravado = r.MontoNoGravado;
                    cfeEmitidoVM.MontoNoFacturable = r.MontoNoFacturable;
                    cfeEmitidoVM.MontoNoFacturableNegativo = r.MontoNoFacturableNegativo.Value.ToString("N2");
                    cfeEmitidoVM.DescuentoRecargoGlobal = r.DescuentoRecargoGlobal.ToString("N2");
                    cfeEmitidoVM.TotalItemsDr = r.TotalItemsDr.Value.ToString("N2");
                    cfeEmitidoVM.VerTotalItemsDr = r.VerTotalItemsDr;
                    cfeEmitidoVM.NombreReceptor = r.NombreReceptor;



                    cfeEmitidoVM.TipoCFE = ((int)r.TipoCfe).ToString();
                    cfeEmitidoVM.NumeroDesde = r.Numero.ToString();
                    cfeEmitidoVM.FechaIngreso = (r.FechaIngreso != null) ? r.FechaIngreso.Value.ToString("dd/MM/yy") : "";
                    cfeEmitidoVM.ImporteNeto = r.MontoTotalBruto.Value.ToString("C2");
                    cfeEmitidoVM.FechaComprobante = r.FechaComprobante;
                    cfeEmitidoVM.RutReceptor = r.RutReceptor;
                    cfeEmitidoVM.Estado = r.EstadoNegocio;
                    cfeEmitidoVM.EstadoPFE = r.EstadoPlataformaPago?.EstadoPfe;
                    cfeEmitidoVM.Correo = r.CorreoEnviado;

                    cfeEmitidoVM.FechaVencimientoCobranza = r.FechaVencimientoCobranza;
                    cfeEmitidoVM.HoraVencimientoCobranza = r.HoraVencimientoCobranza;
                    cfeEmitidoVM.PendienteDeCobro = r.PendienteDeCobro;
                    cfeEmitidoVM.EstadoCobranza = r.EstadoCobranza;
                    cfeEmitidoVM.VerFechaVencimientoCobranza = r.VerFechaVencimientoCobranza;



                    cfeEmitidoVM.EtiquetasCfe = new List<EtiquetaCfeVM>();
                    r.EtiquetasCfe.ForEach(ec =>
                    {

                        var etiqueta = new EtiquetaCfeVM();
                        etiqueta.Id = ec.Id;
                        etiqueta.Descripcion = ec.DescripcionEtiqueta;
                        etiqueta.DetalleAdicional1 = ec.DetalleAdicional1;

                        etiqueta.DetalleAdicional2 = ec.DetalleAdicional2;
                        cfeEmitidoVM.EtiquetasCfe.Add(etiqueta);
                    });

                    cfeEmitidoVM.CombosDetalle = new List<EtiquetaCfeVM>();
                    // CombosDetalle: one entry per company label, with text only for the labels
                    // the row carries.
                    etiquetasParaEmpresa.ForEach(p =>
                    {
                        var etiquetaCombo = new EtiquetaCfeVM();

                        cfeEmitidoVM.EtiquetasCfe.ForEach(ec =>
                        {
                            if (ec.Id == p.Id)
                            {
                                etiquetaCombo.Descripcion = ec.Descripcion;
                                etiquetaCombo.DetalleAdicional1 = ec.DetalleAdicional1;
                                etiquetaCombo.DetalleAdicional2 = ec.DetalleAdicional2;
                            }
                        });
                        etiquetaCombo.Id = p.Id;
                        cfeEmitidoVM.CombosDetalle.Add(etiquetaCombo);
                    });

                    result.rows.Add((cfeEmitidoVM));
                });
            }

            // total is the count from tot, which the client needs to page through
            // GetCfeEmitidosByNumberParaCae.
            result.total = tot;
            return result;

        }


        /// <summary>
        /// Returns one page, chosen by tam and page, of the CAE number search, building the same
        /// reduced filter as GetCfeEmitidosInicialByNumberParaCae. No count is requested and
        /// result.total is not assigned.
        /// </summary>
        [AuthorizeApi(features = new Features[] {Features.FEMITIDOS, Features.FREENVCAE, Features.FRESETEOCAE})]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidosByNumberParaCae(int tam, int page, int? TipoCfe, string Serie, int?
            NumeroDesde, int? NumeroHasta, int IdEmpresa, bool CargarMensajes = true)
        {
            var user = (Usuario) System.Web.HttpContext.Current.Session[Constants.SessionUsuario];
            
            // page is logged along with the search fields and the caller's login.
            Logger.Instance.Log(LogType.Info, $"Parámetros recibidos: control tipo cfe:{TipoCfe}, control serie cfe:{Serie}, control nrodesde cfe:{NumeroDesde}, control nrohasta cfe:{NumeroHasta}, control IdEmpresa cfe:{IdEmpresa}, Página:{page} Ejecutor:{user.Login}");
            Autorizador.autorizarEmpresa(IdEmpresa);
            var filtro = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumberParaCae();

            // TipoCfe must be supplied; the division below updates the filter with the decoded value.
            filtro.TipoCfe = (CfeTypes) (TipoCfe.Value);
            if (TipoCfe != null && TipoCfe.Value > 1000)
            {
                // This division decodes the type, for example 1022 becomes 102.
                TipoCfe = TipoCfe / 10;
                filtro.TipoCfe = (CfeTypes) (TipoCfe.Value);
            }

            // Only type, series, number bounds and company are set, the same fields as in the
            // first-page CAE action, so its pages select from the same set its count covers.
            filtro.Serie = Serie;
            if (NumeroDesde != null) filtro.NumeroDesde = NumeroDesde.Value;
            if (NumeroHasta != null) filtro.NumeroHasta = NumeroHasta.Value;

            filtro.IdEmpresa = IdEmpresa;

            var result = new ListaVM<CfeEmitidoVM>();

            // The Page variant returns just the rows for that page.
            var list = CfeEmitido.GetWithFilterByNumberParaCaePage(filtro, tam, page);
            result.rows = new List<CfeEmitidoVM>();
            // A null list leaves rows empty.
            if (list != null)
            {
                var etiquetasParaEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(IdEmpresa);
                list.ForEach(r =>
                {
                   
                    var cfeEmitidoVM = new CfeEmitidoVM();

                    cfeEmitidoVM.Id = r.Id;
                    cfeEmitidoVM.Serie = r.Serie;
                    cfeEmitidoVM.Numero = r.Numero;
                    cfeEmitidoVM.TipoCfe = r.TipoCfe;
                    cfeEmitidoVM.DescTipoCfe = r.DescTipoCfe;
                    cfeEmitidoVM.Moneda = r.Moneda;
                    cfeEmitidoVM.Tasa = r.Tasa.Value.ToString("N3");
                    cfeEmitidoVM.TasaCalculo = r.TasaCalculo.Value;
                    cfeEmitidoVM.NumeroCae = r.NumeroCae.Value.ToString("N1");
                    cfeEmitidoVM.MontoTotalBruto = r.MontoTotalBruto.Value.ToString("N2");
                    cfeEmitidoVM.TotalEnviado = r.TotalEnviado;
                    cfeEmitidoVM.TotalExento = r.TotalExento;
                    cfeEmitidoVM.MontoRefrendado = r.MontoRefrendado.Value.ToString("N2");
                    cfeEmitidoVM.MontoNetoIva = r.MontoNetoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoGravado = r.MontoGravado.Value.ToString("N2");
                    cfeEmitidoVM.MontoIva = r.MontoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoNoGravado = r.MontoNoGravado;
                    cfeEmitidoVM.MontoNoFacturable = r.MontoNoFacturable;
                    cfeEmitidoVM.MontoNoFacturableNegativo = r.MontoNoFacturableNegativo.Value.ToString("N2");
                    cfeEmitidoVM.DescuentoRecargoGlobal = r.DescuentoRecargoGlobal.ToString("N2");
                    cfeEmitidoVM.TotalItemsDr = r.TotalItemsDr.Value.ToString("N2");
                    cfeEmitidoVM.VerTotalItemsDr = r.VerTotalItemsDr;
                    cfeEmitidoVM.NombreReceptor = r.NombreReceptor;



                    cfeEmitidoVM.TipoCFE = ((int)r.TipoCfe).ToString();
                    cfeEmitidoVM.NumeroDesde = r.Numero.ToString();
                    cfeEmitidoVM.FechaIngreso = (r.FechaIngreso != null) ? r.FechaIngreso.Value.ToString("dd/MM/yy") : "";
                    cfeEmitidoVM.ImporteNeto = r.MontoTotalBruto.Value.ToString("C2");
                    cfeEmitidoVM.FechaComprobante = r.FechaComprobante;
                    cfeEmitidoVM.RutReceptor = r.RutReceptor;
                    cfeEmitidoVM.Estado = r.EstadoNegocio;
                    cfeEmitidoVM.EstadoPFE = r.EstadoPlataformaPago?.EstadoPfe;
                    cfeEmitidoVM.Correo = r.CorreoEnviado;

                    cfeEmitidoVM.FechaVencimientoCobranza = r.FechaVencimientoCobranza;
                    cfeEmitidoVM.HoraVencimientoCobranza = r.HoraVencimientoCobranza;
                    cfeEmitidoVM.PendienteDeCobro = r.PendienteDeCobro;
                    cfeEmitidoVM.EstadoCobranza = r.EstadoCobranza;
                    cfeEmitidoVM.VerFechaVencimientoCobranza = r.VerFechaVencimientoCobranza;


                    cfeEmitidoVM.EtiquetasCfe = new List<EtiquetaCfeVM>();
                    r.EtiquetasCfe.ForEach(ec =>
                    {

                        var etiqueta = new EtiquetaCfeVM();
                        etiqueta.Id = ec.Id;
                        etiqueta.Descripcion = ec.DescripcionEtiqueta;
                        etiqueta.DetalleAdicional1 = ec.DetalleAdicional1;

                        etiqueta.DetalleAdicional2 = ec.DetalleAdicional2;
                        cfeEmitidoVM.EtiquetasCfe.Add(etiqueta);
                    });

                    cfeEmitidoVM.CombosDetalle = new List<EtiquetaCfeVM>();
                    etiquetasParaEmpresa.ForEach(p =>
                    {
                        var etiquetaCombo = new EtiquetaCfeVM();

                        cfeEmitidoVM.EtiquetasCfe.ForEach(ec =>
                        {
                            if (ec.Id == p.Id)
                            {
                                etiquetaCombo.Descripcion = ec.Descripcion;
                                etiquetaCombo.DetalleAdicional1 = ec.DetalleAdicional1;
                                etiquetaCombo.DetalleAdicional2 = ec.DetalleAdicional2;
                            }
                        });
                        etiquetaCombo.Id = p.Id;
                        cfeEmitidoVM.CombosDetalle.Add(etiquetaCombo);
                    });

                    result.rows.Add(cfeEmitidoVM);
                });
            }


            return result;
        }




        /// <summary>
        /// Returns one page of CFEs chosen by pending-payment criteria: a required date range and
        /// optional type, currency, label, order, payment-platform state, receipt, overdue, pending
        /// and client values. Unlike the number searches, TipoCfe is optional and never divided,
        /// and no total is set.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.FEMITIDOS)]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidosByPendientesPago(int tam, int page, int? TipoCfe,
            DateTime? FechaDesde, DateTime? FechaHasta, int IdEmpresa, int? iDEtiqueda, string moneda, int? Orden,   bool? tieneRecibo = null, int? estadoPlataformaPago=null, bool? vencidos = null, bool?  pendienteDeCobro= null, long? clienteCobranza=null)
        {

            // The session user is required; a missing user makes the Login read in the log line
            // throw.
            var user = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            // The log records type, dates, company, currency and page only; the remaining filter
            // values are not logged.
            Logger.Instance.Log(LogType.Info, $"Parámetros recibidos: control tipo cfe:{TipoCfe}, control FechaDesde:{FechaDesde}, control FechaHasta:{FechaHasta}, control IdEmpresa cfe:{IdEmpresa}, moneda: {moneda}, Página: {page}, Ejecutor:{user.Login}");
            Autorizador.autorizarEmpresa(IdEmpresa);
            // CfeEmitidoFilterPendientes is a third filter type, used only by the two
            // pending-payment actions.
            var filtro = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterPendientes();
            filtro.IdEmpresa = IdEmpresa;
            // The casts from DateTime? throw InvalidOperationException when FechaDesde or
            // FechaHasta is missing, so both dates are required even though the parameters are
            // nullable.
            filtro.FechaComprobanteDesde = (DateTime)FechaDesde;
            filtro.FechaComprobanteHasta = (DateTime)FechaHasta;

            // TipoCfe is optional here: when null the filter's TipoCfe is left as it is, and a
            // value above 1000 is cast as it stands, with no division.
            if (TipoCfe != null) filtro.TipoCfe = (CfeTypes)TipoCfe.Value;

            filtro.Moneda = moneda;
            filtro.IdEtiqueta = iDEtiqueda;
            filtro.CargarEtiquetasCfe = true;
            // Orden goes through the unchecked nullable enum cast used in the number searches.
            filtro.Order =(CfeEmitidoOrder?) Orden;
            // estadoPlataformaPago is cast to the nullable enum, so null stays null; like Orden,
            // any integer passes the cast.
            filtro.EstadoPlataformaPago=(EstadoPlataformaPago?) estadoPlataformaPago;
            // The optional flags and the client id are copied as nullable values, so a null
            // reaches the filter as null rather than false, unlike cobranza in the number
            // searches; clienteCobranza goes to IdCliente.
            filtro.ReciboEmitido = tieneRecibo;
            filtro.Vencidos= vencidos;
            filtro.IdCliente= clienteCobranza;
            filtro.PendienteDeCobro = pendienteDeCobro;

            var result = new ListaVM<CfeEmitidoVM>();

            // The pending-payment Page query returns only the rows for page, with no count.
            var list = CfeEmitido.GetCfeEmitidosPendientesWithFilterPage(filtro, tam, page);
            result.rows = new List<CfeEmitidoVM>();
            if (list != null)
            {
                // Company labels are fetched once, then the rows are mapped exactly as in the
                // number searches.
                var etiquetasParaEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(IdEmpresa);
                list.ForEach(r => {
                    var cfeEmitidoVM = new CfeEmitidoVM();
                   
                    cfeEmitidoVM.Id = r.Id;
                    cfeEmitidoVM.Serie = r.Serie;
                    cfeEmitidoVM.Numero = r.Numero;
                    cfeEmitidoVM.TipoCfe = r.TipoCfe;
                    cfeEmitidoVM.DescTipoCfe = r.DescTipoCfe;
                    cfeEmitidoVM.Moneda = r.Moneda;
                    // These .Value reads throw for a CFE that lacks any of these amounts, so one
                    // such record fails the whole page.
                    cfeEmitidoVM.Tasa = r.Tasa.Value.ToString("N3");
                    cfeEmitidoVM.TasaCalculo = r.TasaCalculo.Value;
                    cfeEmitidoVM.NumeroCae = r.NumeroCae.Value.ToString("N1");
                    cfeEmitidoVM.MontoTotalBruto = r.MontoTotalBruto.Value.ToString("N2");
                    cfeEmitidoVM.TotalEnviado = r.TotalEnviado;
                    cfeEmitidoVM.TotalExento = r.TotalExento;
                    cfeEmitidoVM.MontoRefrendado = r.MontoRefrendado.Value.ToString("N2");
                    cfeEmitidoVM.MontoNetoIva = r.MontoNetoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoGravado = r.MontoGravado.Value.ToString("N2");
                    cfeEmitidoVM.MontoIva = r.MontoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoNoGravado = r.MontoNoGravado;
                    cfeEmitidoVM.MontoNoFacturable = r.MontoNoFacturable;
                    cfeEmitidoVM.MontoNoFacturableNegativo = r.MontoNoFacturableNegativo.Value.ToString("N2");
                    cfeEmitidoVM.DescuentoRecargoGlobal = r.DescuentoRecargoGlobal.ToString("N2");
                    cfeEmitidoVM.TotalItemsDr = r.TotalItemsDr.Value.ToString("N2");
                    cfeEmitidoVM.VerTotalItemsDr = r.VerTotalItemsDr;
                    cfeEmitidoVM.NombreReceptor = r.NombreReceptor;
                    

                    cfeEmitidoVM.TipoCFE = ((int)r.TipoCfe).ToString();
                    cfeEmitidoVM.NumeroDesde = r.Numero.ToString();
                    cfeEmitidoVM.FechaIngreso = (r.FechaIngreso != null) ? r.FechaIngreso.Value.ToString("dd/MM/yy") : "";
                    cfeEmitidoVM.ImporteNeto = r.MontoTotalBruto.Value.ToString("C2");
                    cfeEmitidoVM.FechaComprobante = r.FechaComprobante;
                    cfeEmitidoVM.RutReceptor = r.RutReceptor;
                    cfeEmitidoVM.Estado = r.EstadoNegocio;
                    cfeEmitidoVM.EstadoPFE = r.EstadoPlataformaPago?.EstadoPfe;
                    cfeEmitidoVM.Correo = r.CorreoEnviado;

                    cfeEmitidoVM.FechaVencimientoCobranza = r.FechaVencimientoCobranza;
                    cfeEmitidoVM.HoraVencimientoCobranza = r.HoraVencimientoCobranza;
                    cfeEmitidoVM.PendienteDeCobro = r.PendienteDeCobro;
                    cfeEmitidoVM.EstadoCobranza = r.EstadoCobranza;
                    cfeEmitidoVM.VerFechaVencimientoCobranza = r.VerFechaVencimientoCobranza;

                    cfeEmitidoVM.EtiquetasCfe = new List<EtiquetaCfeVM>();
                    r.EtiquetasCfe.ForEach(ec =>
                    {
                        var etiqueta = new EtiquetaCfeVM();
                        etiqueta.Id = ec.Id;
                        etiqueta.Descripcion = ec.DescripcionEtiqueta;
                        etiqueta.DetalleAdicional1 = ec.DetalleAdicional1;
                        etiqueta.DetalleAdicional2 = ec.DetalleAdicional2;
                        cfeEmitidoVM.EtiquetasCfe.Add(etiqueta);
                    });

                    cfeEmitidoVM.CombosDetalle = new List<EtiquetaCfeVM>();
                    // Same label matching: an entry for each company label, with descriptions only
                    // where the row has that label.
                    etiquetasParaEmpresa.ForEach(p =>
                    {
                        var etiquetaCombo = new EtiquetaCfeVM();

                        cfeEmitidoVM.EtiquetasCfe.ForEach(ec =>
                        {
                            if (ec.Id == p.Id)
                            {
                                etiquetaCombo.Descripcion = ec.Descripcion;
                                etiquetaCombo.DetalleAdicional1 = ec.DetalleAdicional1;
                                etiquetaCombo.DetalleAdicional2 = ec.DetalleAdicional2;
                            }
                        });
                        etiquetaCombo.Id = p.Id;
                        cfeEmitidoVM.CombosDetalle.Add(etiquetaCombo);
                    });
                    result.rows.Add(cfeEmitidoVM);
                });
            }


            // As in the other page actions, result.total is not assigned.
            return result;
        }

        /// <summary>
        /// First call of the pending-payment search: builds the same filter as
        /// GetCfeEmitidosByPendientesPago, saves it in the session under "CfeEmitidoFilter", and
        /// returns up to tam rows with the full count in total.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.FEMITIDOS)]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidosInicialByPendientesPago(int tam, int? TipoCfe,
            DateTime? FechaDesde, DateTime? FechaHasta, int IdEmpresa, int? iDEtiqueda, string moneda, int? Orden,
            bool? tieneRecibo = null, int? estadoPlataformaPago = null, bool? vencidos = null, bool? pendienteDeCobro = null, long? clienteCobranza = null)
        {

            var user = (Usuario)HttpContext.Current.Session[Constants.SessionUsuario];
            // Logged before the company check, like the other actions, and without the optional
            // flags.
            Logger.Instance.Log(LogType.Info, $"Parámetros recibidos: control tipo cfe:{TipoCfe}, control FechaDesde:{FechaDesde}, control FechaHasta:{FechaHasta}, control IdEmpresa cfe:{IdEmpresa}, moneda: {moneda}, Ejecutor:{user.Login}");
            Autorizador.autorizarEmpresa(IdEmpresa);
            var filtro = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterPendientes();

            filtro.IdEmpresa = IdEmpresa;
            // Both dates are required: a null date makes the cast throw before any query or
            // session write.
            filtro.FechaComprobanteDesde = (DateTime)FechaDesde;
            filtro.FechaComprobanteHasta = (DateTime)FechaHasta;

            // Type stays optional and is not divided, as in the page action, so both calls of this
            // search filter on the same type.
            if (TipoCfe != null) filtro.TipoCfe = (CfeTypes)TipoCfe.Value;

            filtro.Moneda = moneda;
            filtro.IdEtiqueta = iDEtiqueda;
            filtro.CargarEtiquetasCfe = true;
            filtro.Order = (CfeEmitidoOrder?)Orden;
            filtro.EstadoPlataformaPago = (EstadoPlataformaPago?)estadoPlataformaPago;
            filtro.ReciboEmitido = tieneRecibo;
            filtro.Vencidos = vencidos;
            filtro.IdCliente = clienteCobranza;
            filtro.PendienteDeCobro = pendienteDeCobro;
            // This writes the same session key as GetCfeEmitidosInicialByNumber, so whichever
            // first call ran last decides which filter, number or pending, the session holds.
            HttpContext.Current.Session["CfeEmitidoFilter"] = filtro;
            var result = new ListaVM<CfeEmitidoVM>();
            // rows exists before the query runs, so a null list still returns an empty rows list.
            result.rows = new List<CfeEmitidoVM>();
            var tot = 0;
            // tot receives the full match count from the First query.
            var list = CfeEmitido.GetCfeEmitidosPendientesWithFilterFirst(filtro, tam, out tot);



            if (list != null)
            {
                var etiquetasParaEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(IdEmpresa);
                list.ForEach(r => {
                    var cfeEmitidoVM = new CfeEmitidoVM();

                    cfeEmitidoVM.Id = r.Id;
                    cfeEmitidoVM.Serie = r.Serie;
                    cfeEmitidoVM.Numero = r.Numero;
                    cfeEmitidoVM.TipoCfe = r.TipoCfe;
                    cfeEmitidoVM.DescTipoCfe = r.DescTipoCfe;
                    cfeEmitidoVM.Moneda = r.Moneda;
                    // The mapping is identical to the other actions; each nullable .Value must
                    // hold a value.
                    cfeEmitidoVM.Tasa = r.Tasa.Value.ToString("N3");
                    cfeEmitidoVM.TasaCalculo = r.TasaCalculo.Value;
                    cfeEmitidoVM.NumeroCae = r.NumeroCae.Value.ToString("N1");
                    cfeEmitidoVM.MontoTotalBruto = r.MontoTotalBruto.Value.ToString("N2");
                    cfeEmitidoVM.TotalEnviado = r.TotalEnviado;
                    cfeEmitidoVM.TotalExento = r.TotalExento;
                    cfeEmitidoVM.MontoRefrendado = r.MontoRefrendado.Value.ToString("N2");
                    cfeEmitidoVM.MontoNetoIva = r.MontoNetoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoGravado = r.MontoGravado.Value.ToString("N2");
                    cfeEmitidoVM.MontoIva = r.MontoIva.Value.ToString("N2");
                    cfeEmitidoVM.MontoNoGravado = r.MontoNoGravado;
                    cfeEmitidoVM.MontoNoFacturable = r.MontoNoFacturable;
                    cfeEmitidoVM.MontoNoFacturableNegativo = r.MontoNoFacturableNegativo.Value.ToString("N2");
                    cfeEmitidoVM.DescuentoRecargoGlobal = r.DescuentoRecargoGlobal.ToString("N2");
                    cfeEmitidoVM.TotalItemsDr = r.TotalItemsDr.Value.ToString("N2");
                    cfeEmitidoVM.VerTotalItemsDr = r.VerTotalItemsDr;
                    cfeEmitidoVM.NombreReceptor = r.NombreReceptor;




                    cfeEmitidoVM.TipoCFE = ((int)r.TipoCfe).ToString();
                    cfeEmitidoVM.NumeroDesde = r.Numero.ToString();
                    cfeEmitidoVM.FechaIngreso = (r.FechaIngreso != null) ? r.FechaIngreso.Value.ToString("dd/MM/yy") : "";
                    cfeEmitidoVM.ImporteNeto = r.MontoTotalBruto.Value.ToString("C2");
                    cfeEmitidoVM.FechaComprobante = r.FechaComprobante;
                    cfeEmitidoVM.RutReceptor = r.RutReceptor;
                    cfeEmitidoVM.Estado = r.EstadoNegocio;
                    cfeEmitidoVM.EstadoPFE = r.EstadoPlataformaPago?.EstadoPfe;
                    cfeEmitidoVM.Correo = r.CorreoEnviado;


                    cfeEmitidoVM.FechaVencimientoCobranza = r.FechaVencimientoCobranza;
                    cfeEmitidoVM.HoraVencimientoCobranza = r.HoraVencimientoCobranza;
                    cfeEmitidoVM.PendienteDeCobro = r.PendienteDeCobro;
                    cfeEmitidoVM.EstadoCobranza = r.EstadoCobranza;
                    cfeEmitidoVM.VerFechaVencimientoCobranza = r.VerFechaVencimientoCobranza;

                    cfeEmitidoVM.EtiquetasCfe = new List<EtiquetaCfeVM>();
                    r.EtiquetasCfe.ForEach(ec =>
                    {
                        var etiqueta = new EtiquetaCfeVM();
                        etiqueta.Id = ec.Id;
                        etiqueta.Descripcion = ec.DescripcionEtiqueta;
                        etiqueta.DetalleAdicional1 = ec.DetalleAdicional1;
                        etiqueta.DetalleAdicional2 = ec.DetalleAdicional2;
                        cfeEmitidoVM.EtiquetasCfe.Add(etiqueta);
                    });

                    cfeEmitidoVM.CombosDetalle = new List<EtiquetaCfeVM>();
                    // CombosDetalle again holds every company label, filled in from the row's
                    // matching labels.
                    etiquetasParaEmpresa.ForEach(p =>
                    {
                        var etiquetaCombo = new EtiquetaCfeVM();

                        cfeEmitidoVM.EtiquetasCfe.ForEach(ec =>
                        {
                            if (ec.Id == p.Id)
                            {
                                etiquetaCombo.Descripcion = ec.Descripcion;
                                etiquetaCombo.DetalleAdicional1 = ec.DetalleAdicional1;
                                etiquetaCombo.DetalleAdicional2 = ec.DetalleAdicional2;
                            }
                        });
                        etiquetaCombo.Id = p.Id;
                        cfeEmitidoVM.CombosDetalle.Add(etiquetaCombo);
                    });
                    result.rows.Add(cfeEmitidoVM);
                });
            }

            // total is copied from tot whether or not a list came back.
            result.total = tot;
            return result;
        }
    }
}
