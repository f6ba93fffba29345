/*
 * Collects what the web form needs before issuing an electronic tax document and prepares related
 * view data. GetDatosParaEmisionAlEmitir reads the company, user and stock setting from the
 * session, turns the draft's reference lines into tuples, and passes everything to
 * CfeBase.GetDatosParaEmisionAlEmitir, logging the call before and after.
 * SetearEmpresaConFormularioEnvio writes one RangoCae flag per document type onto an Empresa.
 * DatosParaEmisionVm.GetTiposCfeConCaeConfiguradoEnEmpresa reads those same flags back as numeric
 * type codes. The remaining helpers compare reference lists and build a ConfiguracionFacturador
 * from wizard preferences.
 */
using DevExpress.Web.Mvc;
using GestionCFE.GestionLib.Entities;
using GestionCFE.Utils;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace GestionCFE.Controllers
{
    public partial class CFCController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Only POST requests with a valid JSON anti-forgery token, from users authorized for the
        /// InterfaceParaEmitir feature, reach this action.
        /// </summary>
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.InterfaceParaEmitir)]
        public DatosParaEmisionAlEmitir GetDatosParaEmisionAlEmitir(WrapperDatosParaEmisionAlEmitir wrapper)
        {
            // Start time, subtracted from the end time after the library call so the closing log
            // line can report how long the call took.
            var inicio = DateTime.Now;

            // A receipt date still at DateTime.MinValue means no date has been set. The action
            // then returns an empty result without reading the session or calling the library.
            if (wrapper.cfc.CfeBaseLocal.FechaComprobante == DateTime.MinValue)
                return new DatosParaEmisionAlEmitir { };

            // The session must already hold "user", "idEmpresa" and "articulosManejaStock". These
            // direct casts unbox the stored values, so a missing key or a value of another type
            // makes the cast throw.
            var user = (Usuario)HttpContext.Current.Session["user"];
            int idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

            bool articulosManejaStock = (bool)HttpContext.Current.Session["articulosManejaStock"];

            // The numeric currency code is sent on as its TipMonType member name. A number with no
            // named member becomes its digits as text.
            string moneda = ((TipMonType)wrapper.cfc.CfeBaseLocal.moneda).ToString();

            Logger.Instance.Log(LogType.Info,
                string.Format("GetDatosParaEmisionAlEmitir. IdEmpresa: {0}. User: {1}. Doc: {2}", idEmpresa, user.Login, wrapper.cfc.DocumentoReceptor) +
                string.Format(" TipDoc: {0}, Moneda: {1}.", wrapper.cfc.TipoDoc, moneda));


            // Each tuple carries the referenced document's type, series, number, amount, currency
            // and exchange rate, in that order. The list stays null when the draft has no
            // reference lines, and null is what the library receives.
            List<Tuple<BelreVex.Cfe.Common.CfeTypes, string, int, decimal?, int?, decimal?>> cfcRefs = null;
            if (wrapper.cfc.lineasReferencia != null)
            {
                cfcRefs = new List<Tuple<CfeTypes, string, int, decimal?, int?, decimal?>>();
                foreach (var l in wrapper.cfc.lineasReferencia)
                {
                    // An empty or null reference number becomes 0. Other text is parsed with
                    // int.Parse, so "123" gives 123 and non-numeric text throws FormatException.
                    var sr = string.IsNullOrEmpty(l.NumeroReferencia) ? 0 : int.Parse(l.NumeroReferencia);
                    decimal? montoCfeRef = null;
                    int? tipMonCfeRef = null;
                    decimal? tipCambioCfeRef = null;
                    // Amount, currency and exchange rate of the referenced document are copied
                    // only while Formato25 is active. Otherwise they go in as null.
                    if (UtilsFormato25.Formato25Activo())
                    {
                        montoCfeRef = l.MontoCfeDeReferencia;
                        tipMonCfeRef = l.TipoMonedaCfeDeReferencia;
                        tipCambioCfeRef = l.TipoDeCambioCfeDeReferencia;
                    }
                    // RefType is cast to int and then to CfeTypes, so the numeric value carries
                    // over between the two enums.
                    cfcRefs.Add(new Tuple<CfeTypes, string, int, decimal?, int?, decimal?>
                        ((CfeTypes)(int)l.TipoCFEReferencia.RefType, l.SerieReferencia, sr, montoCfeRef, tipMonCfeRef, tipCambioCfeRef));
                }
            }

            // All lookups and alerts are done by the library. This action only supplies session
            // values and draft fields in the order the library's parameters expect.
            var obj = BelreVex.Cfe.Common.Entities.CfeBase.GetDatosParaEmisionAlEmitir(idEmpresa,
                articulosManejaStock,
                wrapper.esCfne,
                wrapper.deshabilitarAlertaFecha,
                wrapper.cfc.DocumentoReceptor, wrapper.cfc.TipoDoc, moneda,
                wrapper.cfc.CfeBaseLocal.FechaComprobante, (BelreVex.Cfe.Common.CfeTypes)wrapper.cfc.tipoCfe, cfcRefs, wrapper.cfc.CfeBaseLocal.TotalMontoPagar,
                wrapper.cfc.esCobranza, wrapper.habilitarAlertaPrimerEnvio);

            // The duration is logged in seconds. A start at 10.0 s and an end at 11.5 s are logged
            // as 1.5.
            var fin = DateTime.Now;
            Logger.Instance.Log(LogType.Info,
                string.Format("GetDatosParaEmisionAlEmitir IdEmpresa: {0}. User: {1}. Doc: {2}", idEmpresa, user.Login, wrapper.cfc.DocumentoReceptor) +
                string.Format(" TipDoc: {0}, Moneda: {1}, Demora: {2} segundos", wrapper.cfc.TipoDoc, moneda, (fin - inicio).TotalSeconds));

            return obj;
        }

        /// <summary>
        /// Reports whether the references entered on the web differ from the saved ones, treating
        /// null lists as empty. First the counts are compared. Only when the counts are equal and
        /// non-zero is each new reference looked up in the saved list. Example: refs [5,7] and
        /// saved [5,9] give true, because 7 is missing. Duplicates are not counted, so refs [5,5]
        /// and saved [5,7] give false.
        /// </summary>
        private bool CambioReferenciaCfcDesdeUsuarioWeb(List<int> refs, List<int> refsAguardarInsumos)
        {
            var cantidadRefs = refs?.Count() ?? 0;
            var cantidadRefsAguardarInsumos = refsAguardarInsumos?.Count() ?? 0;
            if (cantidadRefs != cantidadRefsAguardarInsumos)
            {
                // Si no son de igual cantidad es que cambiaron las referencias.
                return true;
            }
            else if (cantidadRefsAguardarInsumos == 0 && cantidadRefs == 0)
            {
                // Ambas son vacías, no ha cambiado referencia.
                return false;
            }
            else
            {
                bool algunaReferenciaNoEncontrada = false;
                // Counts are equal and non-zero here, so both lists are non-null. The loop keeps
                // going after a miss; the result is the same either way.
                foreach (int nuevaRef in refs) // Las que está poniendo el usuario en web
                {
                    // Si está en las guardadas, la referencia se mantuvo
                    if (!refsAguardarInsumos.Exists(r => r == nuevaRef))
                    {
                        algunaReferenciaNoEncontrada = true;
                    }
                }
                return algunaReferenciaNoEncontrada;
            }
        }

        /// <summary>
        /// Permite preseleccionar algunos valores del combo de interfaz al emitir
        /// </summary>
        /// <param name="wrapper"></param>
        /// <returns></returns>
        private ConfiguracionFacturador CrearConfiguracionFacturadorParaInterfazAlEmitir(WrapperDatosAsistenteAlEmitir wrapper)
        {
            // Builds a new configuration from the wizard's preferred values so the issuing form
            // can preselect them. FormaPagoPreferida must have a value, because reading .Value on
            // an empty nullable throws InvalidOperationException.
            ConfiguracionFacturador configuracionFacturador = new ConfiguracionFacturador();
            configuracionFacturador.TipoCfe = (int)wrapper.TipoCfePreferido;
            configuracionFacturador.FormaPago = (int)wrapper.FormaPagoPreferida.Value;
            configuracionFacturador.Moneda = wrapper.MonedaPreferida;
            configuracionFacturador.UsarTipoCambioBcu = wrapper.TipoCambioAutomatico;
            configuracionFacturador.IndFact = wrapper.IndicadorDeFacturacionPreferido;
            configuracionFacturador.UnidadMedida = wrapper.UnidadDeMedidaPreferida;
            return configuracionFacturador;
        }

        /// <summary>
        /// Rewrites every listed RangoCae flag on the given company. A flag becomes 1 when its
        /// document type appears in forms and 0 otherwise, so earlier values are lost. The digits
        /// in each flag name are the type code that GetTiposCfeConCaeConfiguradoEnEmpresa emits.
        /// For example, ETicket in forms sets RangoCae101, which is later read back as 101.
        /// </summary>
        private Empresa SetearEmpresaConFormularioEnvio(Empresa empresa, List<Cylarix.LibUcfe.Entities.TipoCfe> forms)
        {
            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.ETicket))
            {
                empresa.RangoCae101 = 1;
            }
            else
            {
                empresa.RangoCae101 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaCreditoETicket))
            {
                empresa.RangoCae102 = 1;
            }
            else
            {
                empresa.RangoCae102 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaDebitoETicket))
            {
                empresa.RangoCae103 = 1;
            }
            else
            {
                empresa.RangoCae103 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.EFactura))
            {
                empresa.RangoCae111 = 1;
            }
            else
            {
                empresa.RangoCae111 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaCreditoEFactura))
            {
                empresa.RangoCae112 = 1;
            }
            else
            {
                empresa.RangoCae112 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaDebitoEFactura))
            {
                empresa.RangoCae113 = 1;
            }
            else
            {
                empresa.RangoCae113 = 0;
            }

            // Codes 121 to 124 are the export invoice, its credit and debit notes, and the export
            // remittance.
            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.EFacturaExp))
            {
                empresa.RangoCae121 = 1;
            }
            else
            {
                empresa.RangoCae121 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaCreditoEFacturaExp))
            {
                empresa.RangoCae122 = 1;
            }
            else
            {
                empresa.RangoCae122 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaDebitoEFacturaExp))
            {
                empresa.RangoCae123 = 1;
            }
            else
            {
                empresa.RangoCae123 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.ERemitoExp))
            {
                empresa.RangoCae124 = 1;
            }
            else
            {
                empresa.RangoCae124 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.ETicketCtaAjena))
            {
                empresa.RangoCae131 = 1;
            }
            else
            {
                empresa.RangoCae131 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaCreditoETicketCtaAjena))
            {
                empresa.RangoCae132 = 1;
            }
            else
            {
                empresa.RangoCae132 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaDebitoETicketCtaAjena))
            {
                empresa.RangoCae133 = 1;
            }
            else
            {
                empresa.RangoCae133 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.EFacturaCtaAjena))
            {
                empresa.RangoCae141 = 1;
            }
            else
            {
                empresa.RangoCae141 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaCreditoEFacturaCtaAjena))
            {
                empresa.RangoCae142 = 1;
            }
            else
            {
                empresa.RangoCae142 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaDebitoEFacturaCtaAjena))
            {
                empresa.RangoCae143 = 1;
            }
            else
            {
                empresa.RangoCae143 = 0;
            }

            // Codes 151 to 153 are the entry receipt and its credit and debit notes.
            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.EBoletaEntrada))
            {
                empresa.RangoCae151 = 1;
            }
            else
            {
                empresa.RangoCae151 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaCreditoEBoletaEntrada))
            {
                empresa.RangoCae152 = 1;
            }
            else
            {
                empresa.RangoCae152 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.NotaDebitoEBoletaEntrada))
            {
                empresa.RangoCae153 = 1;
            }
            else
            {
                empresa.RangoCae153 = 0;
            }

            // ERemito and EResguardo use codes 181 and 182. They have no credit or debit note
            // variants.
            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.ERemito))
            {
                empresa.RangoCae181 = 1;
            }
            else
            {
                empresa.RangoCae181 = 0;
            }

            if (forms.Contains(Cylarix.LibUcfe.Entities.TipoCfe.EResguardo))
            {
                empresa.RangoCae182 = 1;
            }
            else
            {
                empresa.RangoCae182 = 0;
            }
            // The same instance that was passed in is returned after being changed in place, not a
            // copy.
            return empresa;
        }
        public partial class DatosParaEmisionVm
        {
            public decimal ValorUi { get; set; }
            public decimal ValorUiMediosPago { get; set; }
            public List<AdendaPredefinida> Leyendas { get; set; }
            public ConfiguracionFacturador Parametros { get; set; }
            public List<SucursalResumido> Sucursales { get; set; }
            public string ListaPreciosResult { get; set; }
            public Empresa Empresa { get; set; }
            public bool Formato21Activo { get; set; }
            public CfeEmitido UltimoCfeEmitido { get; set; }
            public decimal MontoEnUiParaEnviarDgi { get; set; }
            public List<LeyendaObligatoria> LeyendasCliente { get; set; }
            public List<LeyendaObligatoria> LeyendasAdenda { get; set; }

            /// <summary>
            /// Copies the library's DatosParaEmision into this view model, adds lists computed by
            /// the controller, and derives the enabled CFE type codes from the copied company.
            /// </summary>
            public DatosParaEmisionVm(DatosParaEmision datos, CFCController ctrller)
            {
                List<DropDownListItem> listasPrecios = new List<DropDownListItem>();
                // When datos.ListasPrecios is null, no assignment happens and ListasPrecios keeps
                // its default value.
                if (datos.ListasPrecios != null)
                {
                    foreach (ListaPrecios lp in datos.ListasPrecios)
                    {
                        // Only the price list's id and name fill the dropdown item. The other four
                        // arguments stay null.
                        DropDownListItem item = new DropDownListItem(lp.Id, lp.Nombre, null, null, null, null);
                        listasPrecios.Add(item);
                    }
                    // Items are sorted alphabetically by their display text before being stored.
                    ListasPrecios = listasPrecios.OrderBy(l => l.Descrip).ToList();
                }

                // Rows fall back to an empty list, so the view always receives a list even when
                // the library sends none. The total is copied as given.
                CaeContingencia = new ListaVM<Cae>
                {
                    rows = datos.CaeContingencia ?? new List<Cae>(),
                    total = datos.CaeContingenciaTotal
                };

                // Both values come from controller methods, which is why the constructor needs the
                // controller instance. GetCFC is called with 0.
                TiposCfe = ctrller.GetTiposCFE(false, false);
                CfeInicial = ctrller.GetCFC(0);

                ValorUi = datos.ValorUi;
                ValorUiMediosPago = datos.ValorUiMediosPago;
                Leyendas = datos.Leyendas;
                Parametros = datos.Parametros;
                Sucursales = datos.Sucursales;
                ListaPreciosResult = datos.ListaPreciosResult;
                Empresa = datos.Empresa;
                Formato21Activo = datos.Formato21Activo;
                UltimoCfeEmitido = datos.UltimoCfeEmitido;
                MontoEnUiParaEnviarDgi = datos.MontoEnUiParaEnviarDgi;
                LeyendasCliente = datos.LeyendasCliente;
                LeyendasAdenda = datos.LeyendasAdenda;
                LeyendasCfe = datos.LeyendasCfe;
                LeyendasEmisor = datos.LeyendasEmisor;
                LeyendasProducto = datos.LeyendasProducto;

                MostrarAsistenteAlEmitir = datos.MostrarAsistenteAlEmitir;

                // Computed last from datos.Empresa, which must not be null because its flags are
                // read directly.
                TiposCfeConCaeConfiguradoEnEmpresa = GetTiposCfeConCaeConfiguradoEnEmpresa(datos.Empresa);
            }

            /// <summary>
            /// Returns type codes in ascending order, one for each RangoCae flag equal to exactly
            /// 1. Any other value, such as 2, leaves the code out. Example: only RangoCae101 and
            /// RangoCae111 at 1 give [101, 111], and no flags at 1 give an empty list.
            /// </summary>
            public List<int> GetTiposCfeConCaeConfiguradoEnEmpresa(Empresa empresa)
            {
                // En formBaseGeneralClass.js se crea un objeto en la lista de selección de tipo de documento de venta solo si
                // está presente en la lista de tipos cfe que vienen desde controller (TiposCfe). Así se cumple el requerimiento
                // judicial que indica que en la Empresa tienen que estar preconfigurados los CAE correspondientes para poder
                // emitir cada tipo de documento.
                List<int> lista = new List<int>();
                if (empresa.RangoCae101 == 1) { lista.Add(101); }
                if (empresa.RangoCae102 == 1) { lista.Add(102); }
                if (empresa.RangoCae103 == 1) { lista.Add(103); }
                if (empresa.RangoCae111 == 1) { lista.Add(111); }
                if (empresa.RangoCae112 == 1) { lista.Add(112); }
                if (empresa.RangoCae113 == 1) { lista.Add(113); }
                if (empresa.RangoCae121 == 1) { lista.Add(121); }
                if (empresa.RangoCae122 == 1) { lista.Add(122); }
                if (empresa.RangoCae123 == 1) { lista.Add(123); }
                if (empresa.RangoCae124 == 1) { lista.Add(124); }
                if (empresa.RangoCae131 == 1) { lista.Add(131); }
                if (empresa.RangoCae132 == 1) { lista.Add(132); }
                if (empresa.RangoCae133 == 1) { lista.Add(133); }
                if (empresa.RangoCae141 == 1) { lista.Add(141); }
                if (empresa.RangoCae142 == 1) { lista.Add(142); }
                if (empresa.RangoCae143 == 1) { lista.Add(143); }
                if (empresa.RangoCae151 == 1) { lista.Add(151); }
                if (empresa.RangoCae152 == 1) { lista.Add(152); }
                if (empresa.RangoCae153 == 1) { lista.Add(153); }
                if (empresa.RangoCae181 == 1) { lista.Add(181); }
                if (empresa.RangoCae182 == 1) { lista.Add(182); }
                return lista;
            }
        }

    }
}
