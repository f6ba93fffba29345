/*
 * Web API controller for the items of a price list: it lists them by filter and page, updates one
 * item from posted form fields, pages through an item's price history by date range, and builds
 * the product-family tree for drop-downs. Each action reads the logged-in user from session for
 * its log line. The list and family queries are scoped by the company id held in session, while
 * the update and history actions look up the list's owning company and pass it to Autorizador.
 * Only the first-page calls return a total count; the page calls return rows alone, so the total
 * comes from the first call with the same filter.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// The session-expiry and exception-handling filters here apply to every action in the
    /// controller, on top of each action's own attributes.
    /// </summary>
    [Utils.SessionExpireFilter]
    [Utils.ExceptionHandling]
    public class ListaPreciosItemController : ApiController
    {
        public ListaPreciosItemController()
        { }

        [Utils.ValidateJsonAntiForgeryToken]
        [Utils.AuthorizeApi(feature = Features.ListasPreciosOperaciones)]
        [HttpGet]
        public Utils.ListaVM<ListaPreciosItemVM> GetListaPreciosItemInicial(int tam, string codigo, int? familia, int id, string nombre, bool? precAsignado)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO_LOGEADO];
            Logger.Instance.Log(LogType.Info, String.Format(Resources.Messages.Log_GestionCFE_ListaPreciosItemController_getListaPreciosItem, id, usuario.NombreFantasiaEmpresa, usuario.Login));

            var resultado = new Utils.ListaVM<ListaPreciosItemVM>();

            var idEmpresa = (int)HttpContext.Current.Session[Utils.Constantes.SESSION_IDEMPRESA_SELECCIONADA];

            // Percent-escapes in nombre are decoded once; a null name stays null and is passed to
            // the filter unchanged.
            nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;

            var filtro = new ListaPreciosItemFilter
            {
                CodigoProducto = codigo,
                FamiliaProductos = familia,
                IdListaPrecios = id,
                NombreProducto = nombre,
                ConPrecioAsignado = precAsignado,
                IdEmpresa = idEmpresa
            };
            int total;
            // A null result from the query becomes an empty list, so rows is never null; total
            // keeps whatever the query set.
            var lstLPI = ListaPreciosItem.GetWithFilterFirst(filtro, tam, out total) ?? new List<ListaPreciosItem>();

            resultado.rows = new List<ListaPreciosItemVM>();
            for (int i = 0; i < lstLPI.Count; i++)
            {
                resultado.rows.Add(new ListaPreciosItemVM(lstLPI[i]));
            }

            resultado.total = total;

            return resultado;
        }

        [Utils.AuthorizeApi(feature = Features.ListasPreciosOperaciones)]
        [Utils.ValidateJsonAntiForgeryToken]
        [HttpGet]
        public Utils.ListaVM<ListaPreciosItemVM> GetListaPreciosItem(int tam, string codigo, int? familia, string nombre, bool? precAsignado, int id, int page)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO_LOGEADO];
            Logger.Instance.Log(LogType.Info, String.Format(Resources.Messages.Log_GestionCFE_ListaPreciosItemController_getListaPreciosItem, id, page, usuario.NombreFantasiaEmpresa, usuario.Login));

            nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;

            var filtro = new ListaPreciosItemFilter
            {
                CodigoProducto = codigo,
                FamiliaProductos = familia,
                IdListaPrecios = id,
                NombreProducto = nombre,
                ConPrecioAsignado = precAsignado,
                IdEmpresa = (int)HttpContext.Current.Session[Utils.Constantes.SESSION_IDEMPRESA_SELECCIONADA]
            };

            var resultado = new Utils.ListaVM<ListaPreciosItemVM>();

            var lstLPI = ListaPreciosItem.GetWithFilterPage(filtro, tam, page) ?? new List<ListaPreciosItem>();

            resultado.rows = new List<ListaPreciosItemVM>();
            for (int i = 0; i < lstLPI.Count; i++)
            {
                resultado.rows.Add(new ListaPreciosItemVM(lstLPI[i]));
            }

            return resultado;
        }

        [Utils.ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Utils.AuthorizeApi(feature = Features.ListasPreciosOperaciones)]
        public HttpResponseMessage UpdateListaPreciosItem()
        {
            try
            {
                var usuario = (Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO_LOGEADO];

                int idListaPreciosItem;
                // A missing or non-numeric FieldId leaves idListaPreciosItem at 0, and the lookup
                // below runs with that value.
                var res = int.TryParse(HttpContext.Current.Request.Form.Get("FieldId"), out idListaPreciosItem);

                Logger.Instance.Log(LogType.Info, String.Format(Resources.Messages.Log_GestionCFE_ListaPreciosItemController_updateListaPreciosItem, idListaPreciosItem, usuario.Login));

                var item = ListaPreciosItem.Get(idListaPreciosItem);

                // The company is taken from the list the stored item belongs to, not from session,
                // and is checked before any field is changed.
                var idEmpresa = ListaPrecios.Get(item.IdListaPrecios, false).IdEmpresa;
                Utils.Autorizador.autorizarEmpresa(idEmpresa);

                // Only the exact string "Si" sets the flag; any other value, including a missing
                // field, sets it to false.
                if (HttpContext.Current.Request.Form.Get("PrecioModificablePorUsuario") == "Si")
                    item.PrecioModificablePorUsuario = true;
                else
                    item.PrecioModificablePorUsuario = false;

                var tipoMoneda = HttpContext.Current.Request.Form.Get("TipoMoneda");
                // The literal "Vacio" is the marker for clearing the currency; any other value,
                // null included, is stored as sent.
                if (tipoMoneda == "Vacio")
                {
                    item.TipoMoneda = null;
                }
                else
                {
                    item.TipoMoneda = HttpContext.Current.Request.Form.Get("TipoMoneda");
                }

                var precio = HttpContext.Current.Request.Form.Get("Precio");
                // A missing Precio field clears the price but, unlike the "Vacio" and empty cases
                // below, leaves the modifiable flag as already set above.
                if (precio == null)
                {
                    item.Precio = null;
                }
                else if (decimal.TryParse(precio, out decimal precioDec))
                    item.Precio = precioDec;
                else
                {
                    // Reached only when parsing failed; "Vacio" or an empty string clears the
                    // price and forces it to be user-modifiable, overriding the flag set earlier,
                    // while any other text is rejected with 406 and nothing is saved.
                    if (HttpContext.Current.Request.Form.Get("Precio") == "Vacio" ||
                       HttpContext.Current.Request.Form.Get("Precio") == null ||
                       HttpContext.Current.Request.Form.Get("Precio") == "")
                    {
                        item.Precio = null;
                        item.PrecioModificablePorUsuario = true;
                    }
                    else
                        return Request.CreateResponse(HttpStatusCode.NotAcceptable, "El formato ingresado para el precio no es correcto.");
                }

                item.Update();

                return Request.CreateResponse(HttpStatusCode.OK, "Success");
            }
            catch (Exception)
            {
                // Any exception raised inside the try, from the lookups, the authorization call or
                // the update, becomes a 400 with a fixed message.
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, "No se pudo editar el producto seleccionado.");
            }
        }

        [HttpGet]
        [Utils.AuthorizeApi(feature = Features.ListasPreciosOperaciones)]
        [Utils.ValidateJsonAntiForgeryToken]
        public Utils.ListaVM<BitacoraListaPrecios> GetHistorialPrecioProducto(int tam, int idProducto, int idListaPrecios, string fechaDesde, string fechaHasta)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO_LOGEADO];
            Logger.Instance.Log(LogType.Info, String.Format(Resources.Messages.Log_GestionCFE_ListaPreciosItemController_getHistorialPrecioProducto, idProducto, idListaPrecios, usuario.Login));

            var idEmpresa = ListaPrecios.Get(idListaPrecios, false).IdEmpresa;
            Utils.Autorizador.autorizarEmpresa(idEmpresa);

            // A date that fails to parse leaves its variable at DateTime.MinValue, so an
            // unparseable start date places no lower bound.
            DateTime.TryParse(fechaDesde, out DateTime dtDesde);
            DateTime.TryParse(fechaHasta, out DateTime dtHasta);

            // The upper bound is moved to 23:59:59 of the same day so records made during the end
            // day are included; for example an end date given as day D at midnight becomes D
            // 23:59:59.
            var dtHastaFinDia = new DateTime(dtHasta.Year, dtHasta.Month, dtHasta.Day, 23, 59, 59);

            var filtro = new BitacoraListaPreciosFiltroFecha()
            {
                IdListaPrecios = idListaPrecios,
                FechaDesde = dtDesde,
                FechaHasta = dtHastaFinDia,
                IdListaPreciosItem = idProducto
            };

            var lstHistoria = BitacoraListaPrecios.GetWithFilterFirst(filtro, tam, out int total);

            var resultado = new Utils.ListaVM<BitacoraListaPrecios>()
            {
                total = total,
                rows = new List<BitacoraListaPrecios>()
            };

            // A null history yields an empty rows list while still carrying the total.
            if (lstHistoria != null)
            {
                lstHistoria.ForEach(h => resultado.rows.Add(h));
            }
            return resultado;
        }

        [Utils.ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Utils.AuthorizeApi(feature = Features.ListasPreciosOperaciones)]
        public Utils.ListaVM<BitacoraListaPrecios> GetHistorialPrecioProductoPage(int tam, int page, int idProducto, int idListaPrecios, string fechaDesde, string fechaHasta)
        {
            var usuario = (Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO_LOGEADO];
            Logger.Instance.Log(LogType.Info, String.Format(Resources.Messages.Log_GestionCFE_ListaPreciosItemController_getHistorialPrecioProductoPage, idProducto, idListaPrecios, usuario.Login, page));

            var idEmpresa = ListaPrecios.Get(idListaPrecios, false).IdEmpresa;
            Utils.Autorizador.autorizarEmpresa(idEmpresa);

            DateTime.TryParse(fechaDesde, out DateTime dtDesde);
            DateTime.TryParse(fechaHasta, out DateTime dtHasta);

            var dtHastaFinDia = new DateTime(dtHasta.Year, dtHasta.Month, dtHasta.Day, 23, 59, 59);

            var filtro = new BitacoraListaPreciosFiltroFecha()
            {
                IdListaPrecios = idListaPrecios,
                FechaDesde = dtDesde,
                FechaHasta = dtHastaFinDia,
                IdListaPreciosItem = idProducto
            };

            var lstHistoria = BitacoraListaPrecios.GetWithFilterPage(filtro, tam, page);

            var resultado = new Utils.ListaVM<BitacoraListaPrecios>()
            {
                rows = new List<BitacoraListaPrecios>()
            };

            if (lstHistoria != null)
            {
                lstHistoria.ForEach(h => resultado.rows.Add(h));
            }

            return resultado;
        }

        [HttpGet]
        [Utils.ValidateJsonAntiForgeryToken]
        [Utils.AuthorizeApi(features = new Features[] { Features.ListasPreciosOperaciones, Features.ListasPreciosImportarExportar })]
        public List<Utils.DropDownListItem> GetFamiliasProductos()
        {
            var usuario = (Usuario)HttpContext.Current.Session[Utils.Constantes.SESSION_USUARIO_LOGEADO];
            Logger.Instance.Log(LogType.Info, String.Format(Resources.Messages.Log_GestionCFE_ListaPreciosItemController_getFamiliasProductos, usuario.NombreFantasiaEmpresa, usuario.Login));
            var familias = BelreVex.Cfe.Common.Entities.FamiliaProductos.GetAll((int)HttpContext.Current.Session[Utils.Constantes.SESSION_IDEMPRESA_SELECCIONADA]);

            if (familias == null)
            {
                familias = new List<BelreVex.Cfe.Common.Entities.FamiliaProductos>();
            }

            List<Utils.DropDownListItem> listaFamilias = new List<Utils.DropDownListItem>();
            var itemsXId = new Dictionary<int, Utils.DropDownListItem>();
            Utils.DropDownListItem itemPadre;
            Utils.DropDownListItem itemHijo;
            Utils.DropDownListItem itemHijoClonado;

            for (int i = 0; i < familias.Count; i++)
            {
                // Reuses a node if this id was already created, possibly earlier as another
                // family's child, so that children attached to it are kept.
                if (!itemsXId.TryGetValue(familias[i].Id, out itemPadre))
                {
                    itemPadre = new Utils.DropDownListItem(familias[i].Id, familias[i].Nombre, null);
                    itemsXId.Add(familias[i].Id, itemPadre);
                }
                if (familias[i].Hijos != null)
                {
                    // Hijos is a '|'-separated list of "id:name" pairs; for example "5:A|7:B"
                    // gives child nodes 5 and 7 named A and B; an entry without a numeric id or
                    // without a colon throws here.
                    foreach (var hijo in familias[i].Hijos.Split('|'))
                    {
                        var itemsHijo = hijo.Split(':');
                        int idItemHijo = Int32.Parse(itemsHijo[0]);
                        if (!itemsXId.TryGetValue(idItemHijo, out itemHijoClonado))
                        {
                            itemHijoClonado = new Utils.DropDownListItem(idItemHijo, itemsHijo[1], null);
                            itemsXId.Add(idItemHijo, itemHijoClonado);
                        }
                        if (itemPadre.ChildItems == null)
                        {
                            itemPadre.ChildItems = new List<Utils.DropDownListItem>();
                        }
                        // The same child can be reached from both its parent's Hijos and its own
                        // IdFamilia, so it is added only when not already present.
                        if (!itemPadre.ChildItems.Contains(itemHijoClonado))
                        {
                            itemPadre.ChildItems.Add(itemHijoClonado);
                        }
                    }
                }
                if (familias[i].IdFamilia != null)
                {
                    // A family is attached to its parent only if the parent's node already exists;
                    // if the parent comes later, the parent's own Hijos list links the same node
                    // from the dictionary.
                    if (itemsXId.TryGetValue(familias[i].IdFamilia.Value, out itemHijo))
                    {
                        if (itemHijo.ChildItems == null)
                        {
                            itemHijo.ChildItems = new List<Utils.DropDownListItem>();
                        }
                        if (!itemHijo.ChildItems.Contains(itemPadre))
                        {
                            itemHijo.ChildItems.Add(itemPadre);
                        }
                    }
                }
                else
                {
                    // Only families without a parent become top-level entries; nodes that never
                    // gain children keep ChildItems null.
                    listaFamilias.Add(itemPadre);
                }
            }

            return listaFamilias;
        }

        /// <summary>
        /// Flattens a ListaPreciosItem for the client, adding the product's last family name and
        /// the price as text.
        /// </summary>
        public class ListaPreciosItemVM
        {
            public ListaPreciosItemVM(ListaPreciosItem lp)
            {
                this.Id = lp.Id;
                this.IdListaPrecios = lp.IdListaPrecios;
                this.IdProducto = lp.IdProducto;
                this.PrecioModificablePorUsuario = lp.PrecioModificablePorUsuario;
                this.Producto = lp.Producto;
                this.TipoMoneda = lp.TipoMoneda;
                // Producto must not be null here, since its Familias and IdFamilia are read
                // directly.
                this.Familias = lp.Producto.Familias;

                if (lp.Producto.IdFamilia != null)
                {
                    // Familias is a '>'-separated path, and the last segment is kept; for example
                    // "A>B>C" gives "C". With no IdFamilia the family is an empty string.
                    var estructuraFamilias = lp.Producto.Familias.Split('>');
                    var familiaMenorAMayor = estructuraFamilias[(estructuraFamilias.Length - 1)];
                    this.Familia = familiaMenorAMayor;
                }
                else
                    this.Familia = "";

                this.PrecioPorDefecto = lp.PrecioDefecto;

                var precio = "";

                if (lp.Precio != null)
                {
                    // The decimal is formatted with the current culture, then only the first two
                    // comma-separated parts are kept and rejoined; for example "12,50" stays
                    // "12,50", a text with no comma is unchanged, and "1,234,56" becomes "1,234".
                    precio = lp.Precio.ToString();
                    string precioSinComas;

                    var parteSeparada = precio.Split(',');

                    if (parteSeparada.Length > 1 && parteSeparada[1] != null)
                        precioSinComas = parteSeparada[0] + "," + parteSeparada[1];
                    else
                        precioSinComas = parteSeparada[0];

                    this.Precio = precioSinComas;
                }
                else
                {
                    // A missing price stays null rather than becoming an empty string.
                    this.Precio = null;
                }
            }

            public int Id { get; set; }
            public int IdListaPrecios { get; set; }
            public long IdProducto { get; set; }
            public string Precio { get; set; }
            public bool PrecioModificablePorUsuario { get; set; }
            public BelreVex.Cfe.Common.Entities.Producto Producto { get; set; }
            public string TipoMoneda { get; set; }
            public string Familias { get; set; }
            public string Familia { get; set; }
            public decimal? PrecioPorDefecto { get; set; }
        }
    }
}
