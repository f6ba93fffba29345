/*
 * Serves the Web API actions behind the product catalog. It searches and pages products, loads,
 * creates and updates a product, checks for duplicates, imports rows, deletes products, and reads
 * or changes per-branch stock and its history. It also works out which price list applies when a
 * document is issued. Most actions read the logged-in Usuario, the session's "IdEmpresa", or both,
 * from the ASP.NET session, and put that company id into the filter or entity they build. Actions
 * that work on an existing product first pass its stored company id to
 * Autorizador.autorizarEmpresa. Parameters flow into filter objects, through static methods on
 * Producto, StockProductoSucursal, BitacoraStock and related entities, and back out as ListaVM,
 * ProductoVM or BitacoraStockVM shapes, which are nested at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public class ProductController : ApiController
    {

        public ProductController()
        {
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.catalogo_productos_consultar)]
        public ListaVM<ProductoVM> GetProductosInicial(int tam, string codigo, string nombre, int? sucursal, int? familia)
        {
            // The session entry is cast straight to Usuario, so the log line below reads user
            // fields without a null check.
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"getProductosInicial para empresa {user.NombreFantasiaEmpresa} con codigo {codigo} y nombre {nombre}. UserLogin: {user.Login}");

            // The name arrives URL-encoded from the client and is decoded before it reaches the
            // filter; for example "caf%C3%A9" becomes "café". A null name is passed through
            // unchanged so the filter can treat it as absent.
            nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;

            // The company id always comes from the session and never from the request, so the
            // search covers only the logged-in company's products. A null sucursal or familia
            // leaves that criterion unset.
            var filter = new ProductosFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                Nombre = nombre,
                Codigo = codigo,
                IdSucursalStock = sucursal,
                FamiliaProductos = familia
            };

            // This is the first-page query: it returns up to tam rows and, through the out
            // parameter, the full match count that the client uses to size its pager. A null
            // result becomes an empty list, so the loop below runs zero times and the response
            // still has rows and a total.
            var listaProductos = Producto.GetWithFilterFirst(filter, tam, out var total) ?? new List<Producto>();

            // Only this first-page action fills total; GetProductos leaves it at its default
            // because later pages reuse the count from this call.
            var ret = new ListaVM<ProductoVM>
            {
                rows = new List<ProductoVM>(),
                total = total
            };

            for (var i = 0; i < listaProductos.Count; i++)
            {
                // Each product is wrapped in ProductoVM, which also derives the last family name
                // and the stock action link shown in the grid.
                ret.rows.Add(new ProductoVM(listaProductos[i]));
            }

            return ret;
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.catalogo_productos_consultar)]
        public ListaVM<ProductoVM> GetProductos(int tam, string codigo, string nombre, int? sucursal, int page, int? familia)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"getProductos para empresa {user.NombreFantasiaEmpresa} con codigo {codigo} y nombre {nombre}, pagina {page}. UserLogin: {user.Login}");

            nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;

            var filter = new ProductosFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                Nombre = nombre,
                Codigo = codigo,
                IdSucursalStock = sucursal,
                FamiliaProductos = familia
            };

            // Same filter as GetProductosInicial, but it fetches page number page of size tam. No
            // count is returned, so the ListaVM below carries rows only.
            var listaProductos = Producto.GetWithFilterPage(filter, tam, page) ?? new List<Producto>();

            var ret = new ListaVM<ProductoVM>()
            {
                rows = new List<ProductoVM>()
            };

            for (var i = 0; i < listaProductos.Count; i++)
            {
                ret.rows.Add(new ProductoVM(listaProductos[i]));
            }

            return ret;
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] { Features.consultar_stock_producto_vender, Features.catalogo_productos_consultar })]
        public Producto GetProducto(int id)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"getProducto {id} para empresa {user.NombreFantasiaEmpresa}. UserLogin: {user.Login}");

            Producto producto;

            // An id of 0 is the "new product" request: instead of loading a record, the method
            // builds an empty template prepared for the entry form.
            if (id != 0)
            {
                // The product is loaded with both flags true, unlike the false, false loads used
                // elsewhere here, which only need IdEmpresa for the company check.
                producto = Producto.Get(id, true, true);
                Autorizador.autorizarEmpresa(producto.IdEmpresa);
                // A stored null for PermitirVentaSinStock is shown to the form as true, the same
                // default given to new products below.
                if (!producto.PermitirVentaSinStock.HasValue) producto.PermitirVentaSinStock = true; 
            }
            else
            {
                // Producto nuevo

                producto = new Producto();

                var listaPreciosFilter = new ListaPreciosFilter { IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"] };
                // int.MaxValue as the page size asks for every price list of the company in one
                // call; the total out value is not used.
                var listaPrecios = ListaPrecios.GetWithFilterFirst(listaPreciosFilter, int.MaxValue, out var total);
                producto.PermitirVentaSinStock = true;

                // With exactly one price list the form shows no prices. With two or more, one
                // empty PrecioProducto per list is returned so the user can type a price per list.
                // With zero lists, Precios is set to an empty list. If the query returns null,
                // neither ListaUnica nor Precios is set.
                if (listaPrecios != null && listaPrecios.Count == 1)
                    producto.ListaUnica = true; //si solo hay una lp no mostrar precios en la pantalla
                else if (listaPrecios != null)
                {
                    producto.Precios = new List<PrecioProducto>();
                    foreach (var lp in listaPrecios)
                    {
                        producto.Precios.Add(new PrecioProducto { IdListaPrecios = lp.Id, NombreListaPrecios = lp.Nombre }); //Se devuelve la estructura sin precios para ingresar precios
                    }
                }
            }

            return producto;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public List<Producto> GetProducts(string filter, int idSucursal, int? idListaPrecios = null)
        {
            // Unlike GetProductosInicial, filter is decoded without a null check, so this action
            // expects the parameter to be present.
            filter = Uri.UnescapeDataString(filter);
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"getProducts para empresa {user.NombreFantasiaEmpresa} con filtro {filter}. UserLogin: {user.Login}");
            // The decoded text is matched as a code here (Codigo); GetProductsByName sends the
            // same text as Nombre, and GetProductsListEmision as NombreCodigo.
            var productFilter = new ProductosFilter
            {
                Codigo = filter,
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"]
            };
            // A price list id of 0 is treated the same as null, meaning no price list filter.
            if (idListaPrecios != null && idListaPrecios != 0)
                productFilter.IdListaPrecios = idListaPrecios;
            
            // -1 is the sentinel for "all branches": only other values limit the stock data to one
            // branch.
            if (idSucursal != -1)
            {
                productFilter.IdSucursalStock = idSucursal;
            }

            return Producto.BuscarProductos(productFilter) ?? new List<Producto>();
        }
		
        [HttpGet]
        public List<Producto> GetProductsListEmision(string codigoNombre, int? idSucursal = null, int? idListaPrecios = null)
        {
            // This variant takes a combined code-or-name text and applies no URL decoding to it.
            var productFilter = new ProductosFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                NombreCodigo = codigoNombre
            };
            if (idListaPrecios != null && idListaPrecios != 0)
                productFilter.IdListaPrecios = idListaPrecios;

            // Because idSucursal is nullable here, a null value also passes the -1 check and is
            // copied as null into IdSucursalStock, which leaves it unset the same way -1 does.
            if (idSucursal != -1)
            {
                productFilter.IdSucursalStock = idSucursal;
            }

            return Producto.BuscarProductos(productFilter) ?? new List<Producto>();
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public List<Producto> GetProductsByName(string filter, int idSucursal, int? idListaPrecios = null)
        {
            filter = Uri.UnescapeDataString(filter);
            var user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"getProducts para empresa {user.NombreFantasiaEmpresa} con filtro {filter}. UserLogin: {user.Login}");
            // The name search mirrors GetProducts but fills Nombre instead of Codigo; the
            // price-list and branch rules below are identical.
            var productFilter = new ProductosFilter
            {
                IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                Nombre = filter
            };
            if (idListaPrecios != null && idListaPrecios != 0)
                productFilter.IdListaPrecios = idListaPrecios;

            if (idSucursal != -1)
            {
                productFilter.IdSucursalStock = idSucursal;
            }

            return Producto.BuscarProductos(productFilter) ?? new List<Producto>();
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.catalogo_productos_consultar)]
        public List<UnidadMedida> GetUnidadesDeMedidas()
        {

            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"getUnidadesDeMedida para empresa {user.NombreFantasiaEmpresa}. UserLogin: {user.Login}");

            int idEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
            // The units returned are the ones scoped to the session company; PutProducto and
            // PostProducto add to this same set when a product uses a new unit name.
            return UnidadMedida.GetAll(idEmpresa);
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.catalogo_productos_agregar)]
        public HttpResponseMessage PutProducto(ProductoVM productoVM)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"putProducto {productoVM.producto.Nombre} para empresa " +
                $"{user.NombreFantasiaEmpresa}. UserLogin: {user.Login}");

            // Two company checks run before any write. The first covers the company id sent in the
            // payload, and the second covers the company stored on the existing record. Together
            // they stop the payload from moving the product or targeting another company's row.
            // Both run outside the try, so a failure reaches the class-level ExceptionHandling
            // filter instead of the 400 response below.
            GestionCFE.Utils.Autorizador.autorizarEmpresa(productoVM.producto.IdEmpresa);
            // The payload's Id is cast to int for the lookup; this load is used only for its
            // IdEmpresa.
            GestionCFE.Utils.Autorizador.autorizarEmpresa(Producto.Get((int)productoVM.producto.Id, false, false).IdEmpresa);

            int idEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];

            try
            {
                var unidadMedida = productoVM.producto.UnidadMedida;

                // These special unit names, plus empty and null, are never added to the company's
                // unit table. Any other name is looked up and created on first use, so a product
                // saved with a new unit such as "Caja" also makes "Caja" available in
                // GetUnidadesDeMedidas.
                if (unidadMedida != "Acreditador" &&
                    unidadMedida != "Deb/Cred_Fiscal" &&
                    unidadMedida != "Descuento" &&
                    unidadMedida != "Interés" &&
                    unidadMedida != "" &&
                    unidadMedida != null)
                {

                    // The list is scanned with an exact, case-sensitive comparison, so "caja" and
                    // "Caja" count as different units and the second would also be inserted.
                    List<UnidadMedida> umeds = UnidadMedida.GetAll(idEmpresa);
                    bool encontrado = false;
                    if (umeds != null)
                    {
                        foreach (UnidadMedida u in umeds)
                        {
                            if (u.Nombre == unidadMedida)
                            {
                                encontrado = true;
                            }
                        }

                        // Insert only when no existing unit matched; the loop keeps scanning after
                        // a match, but the flag just stays true.
                        if (!encontrado)
                        {
                            UnidadMedida newUmed = new UnidadMedida();
                            newUmed.IdEmpresa = idEmpresa;
                            newUmed.Nombre = unidadMedida;
                            newUmed.Insert();
                        }


                    }
                    else
                    {
                        // A null list from GetAll is handled like an empty one: the unit is
                        // inserted directly.
                        UnidadMedida newUmed = new UnidadMedida();
                        newUmed.IdEmpresa = idEmpresa;
                        newUmed.Nombre = unidadMedida;
                        newUmed.Insert();
                    }
                }

                // The active branch from the session is recorded as the stock origin for this
                // change; the client cannot choose it.
                productoVM.producto.IdSucursalOrigenStock = (int)HttpContext.Current.Session[Constants.SUC_ACTIVA];
                // Any exception from the unit insert or this update, such as a duplicate product
                // code, is turned into a 400 response with a fixed message. The exception details
                // go only to the log.
                productoVM.producto.Update();
            }
            catch (Exception ex)
            {
                var errorMsg = "Error al intentar actualizar el producto, verifique que el codigo no esté repetido con otro producto";
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, errorMsg);
            }

            return Request.CreateResponse(HttpStatusCode.OK, "");
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.catalogo_productos_agregar)]
        public HttpResponseMessage PostProducto(ProductoVM productoVM)
        {
            // Here the whole body, including the session reads, sits inside the try, so any
            // failure yields the same 400 message.
            try
            {
                Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
                Logger.Instance.Log(LogType.Info, $"postProducto {productoVM.producto.Nombre} para empresa " +
                    $"{user.NombreFantasiaEmpresa}. UserLogin: {user.Login}");

                int idEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];

                var unidadMedida = productoVM.producto.UnidadMedida;

                // Same unit-of-measure rule as PutProducto: the special names, empty and null are
                // skipped, and any other unknown name is inserted for the company before the
                // product.
                if (unidadMedida != "Acreditador" &&
                    unidadMedida != "Deb/Cred_Fiscal" &&
                    unidadMedida != "Descuento" &&
                    unidadMedida != "Interés" &&
                    unidadMedida != "" &&
                    unidadMedida != null)
                {

                    List<UnidadMedida> umeds = UnidadMedida.GetAll(idEmpresa);
                    bool encontrado = false;
                    if (umeds != null)
                    {
                        foreach (UnidadMedida u in umeds)
                        {
                            if (u.Nombre == unidadMedida)
                            {
                                encontrado = true;
                            }
                        }

                        if (!encontrado)
                        {
                            UnidadMedida newUmed = new UnidadMedida();
                            newUmed.IdEmpresa = idEmpresa;
                            newUmed.Nombre = unidadMedida;
                            newUmed.Insert();
                        }


                    }
                    else
                    {
                        UnidadMedida newUmed = new UnidadMedida();
                        newUmed.IdEmpresa = idEmpresa;
                        newUmed.Nombre = unidadMedida;
                        newUmed.Insert();
                    }
                }

                // Company and stock origin branch are overwritten from the session, so whatever
                // the client sent in these fields is ignored for a new product.
                productoVM.producto.IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
                productoVM.producto.IdSucursalOrigenStock = (int)HttpContext.Current.Session[Constants.SUC_ACTIVA];
                productoVM.producto.Insert();
            }
            catch (Exception ex)
            {
                var errorMsg = "Error al intentar crear el producto, verifique que el codigo no esté repetido con otro producto";
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
                return Request.CreateErrorResponse(HttpStatusCode.BadRequest, errorMsg);
            }

            return Request.CreateResponse(HttpStatusCode.OK, "");
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public bool ValidarProductoExistente(bool cambioCodigo, string cod, string nom, int id)
        {
            // Returns true when some other product already uses the given code and/or name, and
            // false otherwise. Passing the product's own id as id keeps it from matching itself
            // during an edit.
            var idEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
            var esAutofactura = (bool)HttpContext.Current.Session["IsAutoFactura"];
            // Only the name is URL-decoded; cod is used as received.
            nom = nom != null ? Uri.UnescapeDataString(nom) : nom;

            // When cambioCodigo is set and a code is given, up to two lookups run. Outside
            // auto-invoice mode, the code alone is checked first; then the code-and-name pair is
            // checked in both modes. So with auto-invoice on, a code already used by a product
            // with a different name is not reported by the code-and-name lookup here.
            if (cambioCodigo)
            {
                if (!string.IsNullOrEmpty(cod))
                {

                    if (!esAutofactura)
                    {
                        var prod = Producto.BuscarProductoPorCodigoNombre(idEmpresa, cod);
                        if (prod != null && prod.Id != id)
                            return true;
                    }

                    var productoByNombre = Producto.BuscarProductoPorCodigoNombre(idEmpresa, cod, nom);
                    if (productoByNombre != null && productoByNombre.Id != id)
                        return true;
                }
                else
                {
                    // With no code given, the lookup passes an empty code together with the name.
                    var productoByNombre = Producto.BuscarProductoPorCodigoNombre(idEmpresa, "", nom);
                    if (productoByNombre != null && productoByNombre.Id != id)
                        return true;
                }

            }
            else
            {
                // When cambioCodigo is false, only the code-and-name pair is checked, whatever the
                // session's auto-invoice mode.
                var productoByNombre = Producto.BuscarProductoPorCodigoNombre(idEmpresa, cod, nom);
                if (productoByNombre != null && productoByNombre.Id != id)
                    return true;
            }

            return false;
        }
		

        [HttpPost]
        [AuthorizeApi(feature = Features.catalogo_productos_agregar)]
        public ImportacionController.ResultadoImportacionItem ImportarProducto(ProductoVM productoVM, int? idListaPrecios)
        {
            // Returns a per-row result object instead of an HTTP error. Every validation failure
            // or exception becomes resultado Error with a message, so a bulk importer can go on to
            // the next row.
            var resultado = new ImportacionController.ResultadoImportacionItem();
            try
            {
                var user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
                Logger.Instance.Log(LogType.Info, $"postProducto {productoVM.producto.Nombre} para empresa " +
                    $"{user.NombreFantasiaEmpresa}. UserLogin: {user.Login}");

                var idEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
                // The imported product is always assigned to the session company before validation
                // and saving.
                productoVM.producto.IdEmpresa = idEmpresa;

                // Code 1 and its type must be both filled or both empty; for example, a Codigo1
                // with no TipoCodigo1 is rejected. An empty string counts as missing here.
                if ((string.IsNullOrEmpty(productoVM.producto.Codigo1) && !string.IsNullOrEmpty(productoVM.producto.TipoCodigo1)) ||
                    (!string.IsNullOrEmpty(productoVM.producto.Codigo1) && string.IsNullOrEmpty(productoVM.producto.TipoCodigo1)))
                {
                    resultado.resultado = ImportacionController.ResultadoImportacion.Error;
                    resultado.mensajeError = "El código 1 del producto está mal completado";
                    return resultado;
                }

                // The same both-or-neither rule applies to the second code and its type.
                if ((string.IsNullOrEmpty(productoVM.producto.Codigo2) && !string.IsNullOrEmpty(productoVM.producto.TipoCodigo2)) ||
                    (!string.IsNullOrEmpty(productoVM.producto.Codigo2) && string.IsNullOrEmpty(productoVM.producto.TipoCodigo2)))
                {
                    resultado.resultado = ImportacionController.ResultadoImportacion.Error;
                    resultado.mensajeError = "El código 2 del producto está mal completado";
                    return resultado;
                }

                if (!string.IsNullOrEmpty(productoVM.producto.TipoMoneda))
                {
                    // Each entry from ListarMonedas is compared by its first three characters, so
                    // TipoMoneda must equal that prefix exactly. For example, "USD" matches an
                    // entry starting with "USD". An empty TipoMoneda skips this check.
                    var monedas = new MonedasController().ListarMonedas();
                    var monedaEncontrada = monedas.Find(cm => cm.Substring(0, 3) == productoVM.producto.TipoMoneda);

                    if (monedaEncontrada == null)
                    {
                        resultado.resultado = ImportacionController.ResultadoImportacion.Error;
                        resultado.mensajeError = "El tipo de moneda del producto no es un tipo de moneda válido";
                        return resultado;
                    }
                }

                var esAutofactura = (bool)HttpContext.Current.Session["IsAutoFactura"];

                // The import runs in auto-invoice mode or not according to the session flag, and
                // idListaPrecios is passed through, null included.
                var res = productoVM.producto.Import(esAutofactura, idListaPrecios);

                resultado.resultado = (ImportacionController.ResultadoImportacion)res; // Insertado and Actualizado have the same values in both enums
            }
            catch (Exception ex)
            {
                var errorMsg = "Error al intentar crear el producto, verifique que el codigo no esté repetido con otro producto";
                Logger.Instance.Log(LogType.Error, errorMsg, ex);

                resultado.resultado = ImportacionController.ResultadoImportacion.Error;
                // The raw exception message goes back to the caller in the result, while the fixed
                // text above goes only to the log.
                resultado.mensajeError = ex.Message;
            }

            return resultado;
        }


        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.catalogo_productos_agregar)]
        public HttpResponseMessage DeleteProducto(int id)
        {
            try
            {
                Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
                // hoyFin is today's date at 23:59:59, used as the upper bound of the document
                // search below.
                var hoy = DateTime.Now;
                var hoyFin = new DateTime(hoy.Year, hoy.Month, hoy.Day, 23, 59, 59);
                Logger.Instance.Log(LogType.Info, $"Delete producto {id} ... Login: {user.Login}");
                // This company check is inside the try, so an authorization failure is caught
                // below and reported like any other delete error.
                Autorizador.autorizarEmpresa(Producto.Get(id, false, false).IdEmpresa);

                // The search spans from the first day of DateTime.MinValue to the end of today,
                // which in effect asks for every document that references this product up to now.
                var docsRelacionados = Documento.GetWithFilter(new DocumentosFilter()
                {
                    IdProducto = id,
                    FechaDesde = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 0, 0, 0),
                    FechaHasta = new DateTime(hoyFin.Year, hoyFin.Month, hoyFin.Day, 23, 59, 59)
                });

                // Any related document blocks the delete. The exception carries a fixed message
                // prefix that the catch below uses to tell this case apart from other failures.
                if (docsRelacionados != null && docsRelacionados.Count > 0)
                    throw new Exception(Constants.NO_SE_PUEDE_BORRAR_DOCUMENTO);

                // The product is loaded a second time so the active session branch can be attached
                // as the stock origin before Delete runs.
                var producto = Producto.Get(id, false, false);

                producto.IdSucursalOrigenStock = (int)HttpContext.Current.Session[Constants.SUC_ACTIVA];
                producto.Delete();
            }
            catch (Exception ex)
            {
                string errorMsg = Constants.ERROR_DELETE_PRODUCTO;
                Logger.Instance.Log(LogType.Error, errorMsg, ex);

                // Every outcome returns HTTP 200, and the client tells them apart by the body. An
                // empty body means deleted. The "related documents" message is passed through as
                // is. Any other error is replaced by the generic ERROR_DELETE_PRODUCTO text.
                if (ex.Message != null && ex.Message.StartsWith(Constants.NO_SE_PUEDE_BORRAR_DOCUMENTO))
                {
                    return Request.CreateResponse(HttpStatusCode.OK, ex.Message);
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.OK, errorMsg);
                }
            }
            return Request.CreateResponse(HttpStatusCode.OK, "");
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.catalogo_productos_agregar)]
        public bool TransferirStock(WrapperTransferencia info)
        {
            try
            {
                Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
                Logger.Instance.Log(LogType.Info, $"TransferirStock producto {info.idProducto} ... Login: {user.Login}");
                // The company check uses the product only; the origin and destination branch ids
                // are passed on as received.
                Autorizador.autorizarEmpresa(Producto.Get(info.idProducto, false, false).IdEmpresa);
                // Moves cantidad from sucursalOrigen to sucursalDestino. Any exception here or in
                // the check above is logged and reported as false, with no detail to the caller.
                StockProductoSucursal.TransferirStockEntreSucursales(info.idProducto, info.sucursalOrigen, info.sucursalDestino, info.cantidad);
                return true;
            }
            catch (Exception ex)
            {
                string errorMsg = Constants.ERROR_TRANSFERIR_STOCK;
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
                return false;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(features = new[] { Features.consultar_stock_producto_vender, Features.catalogo_productos_agregar })]
        public decimal? GetProductStock(int idProd, int suc)
        {
            try
            {
                Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
                Logger.Instance.Log(LogType.Info, $"GetProductStock producto {idProd}, sucursal {suc} ... Login: {user.Login}");
                Autorizador.autorizarEmpresa(Producto.Get(idProd, false, false).IdEmpresa);

                var filter = new StockProductoSucursalFilter
                {
                    IdProducto = idProd,
                    IdSucursal = suc
                };
                // Only the first matching row is used. A product with no stock row for that branch
                // reports 0, while null is reserved for failures, including a failed company
                // check.
                var list = StockProductoSucursal.GetWithFilter(filter);
                if (list != null && list.Count > 0)
                {
                    return list[0].Stock;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // The error text is built from a format constant with the product id and branch id
                // as its two arguments.
                string errorMsg = string.Format(Constants.ERROR_GET_STOCK_PRODUCTO, idProd, suc);
                Logger.Instance.Log(LogType.Error, errorMsg, ex);
                return null;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(features = new[] { Features.consultar_stock_producto_vender, Features.catalogo_productos_agregar })]
        public bool UpdateStock(int? idSuc = null, long? idProd = null, decimal? stockQ = null, decimal? stockAingresar = null, string comentario = null, decimal? costo = null, string proveedor = null, string nombreProv = null)
        {
            try
            {
                // insert starts true and is set to false only when no stock row exists yet. Below,
                // true leads to Update of the existing row and false to Insert of a new one.
                var insert = true;
                Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];

                // Form fields take precedence over the query parameters. If idProducto is missing
                // from the form or does not parse, both ids are taken from idProd and idSuc
                // instead. If those are null as well, .Value throws, and the catch returns false.
                int.TryParse(HttpContext.Current.Request.Form.Get("idSucursal"), out var _idSuc);
                var parseLong = long.TryParse(HttpContext.Current.Request.Form.Get("idProducto"), out var _idProd);
                if (!parseLong)
                {
                    _idProd = idProd.Value;
                    // When the form supplies idProducto, the branch id also comes from the form,
                    // and an unparseable or missing idSucursal leaves _idSuc at 0.
                    _idSuc = idSuc.Value;
                }
                Logger.Instance.Log(LogType.Info, $"UpdateStock producto {_idProd}, sucursal {_idSuc} ... Login: {user.Login}");
                Autorizador.autorizarEmpresa(Producto.Get((int)_idProd, false, false).IdEmpresa);


                StockProductoSucursal stockProd = null;
                var filter = new StockProductoSucursalFilter
                {
                    IdProducto = _idProd,
                    IdSucursal = _idSuc
                };

                var list = StockProductoSucursal.GetWithFilter(filter);
                // The existing stock row for this product and branch is reused; otherwise a new
                // one is prepared with both ids set.
                if (list != null && list.Count > 0)
                {
                    stockProd = list[0];
                }
                else
                {
                    insert = false;
                    stockProd = new StockProductoSucursal();
                    stockProd.IdSucursal = _idSuc;
                    stockProd.IdProducto = _idProd;
                }

                var stockForm = HttpContext.Current.Request.Form.Get("stock");
                // The stock value from the form is rejected if it contains a comma. Otherwise dots
                // are swapped for commas before parsing, so "12.5" reaches the parser as "12,5",
                // which reads as 12.5 under a culture whose decimal separator is a comma. If the
                // form value is absent or fails, stockQ is used. With neither, nothing is saved
                // and false is returned.
                if (stockForm != null && !stockForm.Contains(",") && decimal.TryParse(stockForm.Replace(".", ","), out var stockParseado))
                    stockProd.Stock = stockParseado;
                else if (stockQ.HasValue)
                    stockProd.Stock = stockQ.Value;
                else
                    return false;

                // A branch id of 0 skips both the stock save and the history entry. The method can
                // still return true in that case, since only the check on Request decides the
                // final result.
                if (_idSuc != 0)
                {
                    if (insert)
                    {
                        stockProd.Update();
                    }
                    else
                    {
                        stockProd.Insert();
                    }

                    // Every saved stock change also writes a BitacoraStock history entry holding
                    // the user, the optional comment, unit cost and supplier, and the entered
                    // quantity.
                    var entidadBitacoraStock = new BitacoraStock();
                    entidadBitacoraStock.Comentario = comentario;
                    entidadBitacoraStock.CostoUnitario = costo;
                    entidadBitacoraStock.IdSucursal = _idSuc;
                    entidadBitacoraStock.IdProducto = _idProd;
                    if (proveedor != null)
                    {
                        // These document type codes are passed as they are, together with the
                        // supplier type, to narrow the supplier search by document number.
                        var tiposDocCliente = new List<int>() { 2, 3, 4, 5, 6, 7 };
                        var clientFilter = new ClientesFilter
                        {
                            IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
                            ColeccionTipoDocumento = tiposDocCliente.ToArray(),
                            Tipo = TipoCliente.Proveedor,
                            NroDocumento = proveedor
                        };
                        List<Cliente> proveedorList = Cliente.BuscarClientes(clientFilter, false, false);
                        // Only the first supplier found is linked. If none matches, IdProveedor
                        // keeps whatever default the new entity has.
                        if (proveedorList != null && proveedorList.Count > 0)
                        {
                            entidadBitacoraStock.IdProveedor = (int)proveedorList[0].Id;
                        }
                    }
                    else
                    {
                        entidadBitacoraStock.IdProveedor = null;
                    }
                    entidadBitacoraStock.Usuario = user.Login;
                    // A null stockAingresar is recorded as 0.
                    entidadBitacoraStock.StockIngresado = stockAingresar.GetValueOrDefault();
                    entidadBitacoraStock.FechaEntrada = DateTime.Now;
                    // Entry and valuation dates are both set to now. GetHistorialStock filters on
                    // the valuation date.
                    entidadBitacoraStock.FechaValoracion = DateTime.Now;
                    entidadBitacoraStock.Insert();
                }

                if (Request != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(features = new[] { Features.consultar_stock_producto_vender, Features.catalogo_productos_agregar })]
        public ListaVM<BitacoraStockVM> GetHistorialStock(int tam, int idProducto, int idSucursal, string fechaDesde, string fechaHasta)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"GetHistorialStock {idProducto} para sucursal{idSucursal} logueado como {user.Login}");
            Autorizador.autorizarEmpresa(Producto.Get(idProducto, false, false).IdEmpresa);

            // Dates that fail to parse are left as DateTime.MinValue, and the parse results
            // themselves are not checked.
            var parseDesde = DateTime.TryParse(fechaDesde, out var _fechaDesde);
            var parseHasta = DateTime.TryParse(fechaHasta, out var _fechaHasta);
            // The upper bound is moved to 23:59:59 of the given day, so entries from that whole
            // day are included. For example, fechaHasta parsed as midnight of a day covers
            // everything up to the last second of that same day.
            var _fechaHastaAux = new DateTime(_fechaHasta.Year, _fechaHasta.Month, _fechaHasta.Day, 23, 59, 59);
            decimal stockInicial;
            decimal stockFinal;

            var filter = new BitacoraStockFilterByFechaValoracion()
            {
                IdProducto = idProducto,
                FechaValoracionDesde = _fechaDesde,
                FechaValoracionHasta = _fechaHastaAux,
                IdSucursal = idSucursal
            };
            // Besides the first tam entries and the total count, this query returns the stock
            // before and after the range. Those two values are copied into every row so the grid
            // can show them.
            var list = BitacoraStock.GetWithFilterFirst(filter, tam, out var total, out stockInicial, out stockFinal);

            var ret = new ListaVM<BitacoraStockVM>();
            ret.total = total;
            ret.rows = new List<BitacoraStockVM>();
            if (list != null)
                list.ForEach(bs => ret.rows.Add(new BitacoraStockVM(bs, stockInicial, stockFinal)));
            return ret;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = Features.catalogo_productos_agregar)]
        public ListaVM<BitacoraStockVM> GetHistorialStockPage(int tam, int page, int idProducto, int idSucursal, string fechaDesde, string fechaHasta)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"GetHistorialStock {idProducto} para sucursal{idSucursal} logueado como {user.Login}. Pagina {page}");
            Autorizador.autorizarEmpresa(Producto.Get(idProducto, false, false).IdEmpresa);

            var parseDesde = DateTime.TryParse(fechaDesde, out var _fechaDesde);
            var parseHasta = DateTime.TryParse(fechaHasta, out var _fechaHasta);
            var _fechaHastaAux = new DateTime(_fechaHasta.Year, _fechaHasta.Month, _fechaHasta.Day, 23, 59, 59);

            var filter = new BitacoraStockFilterByFechaValoracion()
            {
                IdProducto = idProducto,
                FechaValoracionDesde = _fechaDesde,
                FechaValoracionHasta = _fechaHastaAux,
                IdSucursal = idSucursal
            };
            // The paged variant returns no total and no opening or closing stock, so each row gets
            // 0 for both. The client is expected to keep those values from the first-page call.
            var list = BitacoraStock.GetWithFilterPage(filter, tam, page);

            var ret = new ListaVM<BitacoraStockVM>();
            ret.rows = new List<BitacoraStockVM>();
            if (list != null)
                list.ForEach(bs => ret.rows.Add(new BitacoraStockVM(bs, 0, 0)));
            return ret;
        }

        /// <summary>
        /// Request body shared by GetListaPreciosParaEmision and GetIdListaPreciosParaEmision.
        /// segunJerarquia chooses between resolving the list by customer, branch and company, or
        /// using idListaPrecios directly.
        /// </summary>
        public class WrapperGetListaPreciosEmision
        {
            public long idCliente { get; set; }
            public int idSucursal { get; set; }
            public bool segunJerarquia { get; set; }
            public int idListaPrecios { get; set; }
        }

       
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Authorize]
        public string GetListaPreciosParaEmision(WrapperGetListaPreciosEmision wrapper)
        {
            // With segunJerarquia, the first non-zero list wins, in the order customer, branch,
            // company. For example, a customer without a list (null becomes 0) at branch 3 whose
            // list is 7 yields "7 AS LP FROM Sucursal". If all three give 0, the result is " 0 AS
            // LP".
            if (wrapper.segunJerarquia)
            {
                string query = null;
                var idLP = 0;
                // A customer id of 0 skips the customer step; the branch step is skipped for 0 and
                // for the -1 "all branches" sentinel.
                if (wrapper.idCliente != 0)
                {
                    idLP = Cliente.Get(wrapper.idCliente, false).IdListaPrecios.GetValueOrDefault();
                    query = idLP + " AS LP FROM Cliente";
                }
                if (idLP == 0 && wrapper.idSucursal != -1 && wrapper.idSucursal != 0)
                {
                    idLP = Sucursal.Get(wrapper.idSucursal).IdListaPrecios.GetValueOrDefault();
                    query = idLP + " AS LP FROM Sucursal";
                }
                if (idLP == 0)
                {
                    idLP = Empresa.Get((int)HttpContext.Current.Session["IdEmpresa"]).IdListaPrecios.GetValueOrDefault();
                    query = idLP + " AS LP FROM Empresa";
                }
                if (idLP != 0 && query != null)
                    return query;
                else
                    return " 0 AS LP";
            }
            else if (wrapper.idListaPrecios != 0)
            {
                return wrapper.idListaPrecios + " AS LP FROM DUAL";
            }
            else
                return " 0 AS LP";
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = Features.consultar_stock_producto_vender)]
        public int GetIdListaPreciosParaEmision(WrapperGetListaPreciosEmision wrapper)
        {
            // Applies the same customer, branch, company order as GetListaPreciosParaEmision but
            // returns the list id itself, and 0 when none of the three has one. The segunJerarquia
            // and idListaPrecios fields are ignored here.
            var idLP = 0;
            if (wrapper.idCliente != 0)
            {
                idLP = Cliente.Get(wrapper.idCliente, false).IdListaPrecios.GetValueOrDefault();
            }
            if (idLP == 0 && wrapper.idSucursal != -1 && wrapper.idSucursal != 0)
            {
                idLP = Sucursal.Get(wrapper.idSucursal).IdListaPrecios.GetValueOrDefault();
            }
            if (idLP == 0)
            {
                idLP = Empresa.Get((int)HttpContext.Current.Session["IdEmpresa"]).IdListaPrecios.GetValueOrDefault();
            }
            return idLP;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public string LoadEstadoSwitchStock()
        {
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"LoadEstadoSwitchStock para {user.Login}");
            try
            {
                // The setting is stored per user login under a fixed parameter name. A missing
                // parameter or a read error both give an empty string, which the client sees the
                // same way.
                return ParametroNvDeUsuario.Get(user.Login, Constants.CONFIG_DESPACHO_AUTO_STOCK)?.Valor ?? "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
                return "";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public void SaveEstadoSwitchStock(string estado)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[Constants.USUARIO_LOGIN];
            Logger.Instance.Log(LogType.Info, $"SaveEstadoSwitchStock {estado} para {user.Login}");
            // The lookup runs outside the try, so a failure here is not swallowed. Errors from the
            // insert or update below are only logged, and the caller gets no signal either way.
            var config = ParametroNvDeUsuario.Get(user.Login, Constants.CONFIG_DESPACHO_AUTO_STOCK);

            try
            {
                // The first save for a user creates the parameter row; later saves overwrite its
                // value.
                if (config == null)
                {
                    config = new ParametroNvDeUsuario();
                    config.Login = user.Login;
                    config.Nombre = Constants.CONFIG_DESPACHO_AUTO_STOCK;
                    config.Valor = estado;
                    config.Insert();
                }
                else
                {
                    config.Valor = estado;
                    config.Update();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex.Message, ex);
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public ListaPreciosItem GetPrecioProducto(int idListaPrecios, long idProducto)
        {
            // Returns the price item for one product in one price list exactly as the entity layer
            // gives it, with no session or company check in this method.
            return ListaPreciosItem.Get(idListaPrecios, idProducto);
        }

        /// <summary>
        /// Flat copy of a BitacoraStock entry for the history grid. It also carries the opening and
        /// closing stock of the queried range, which the paged query fills with 0.
        /// </summary>
        public class BitacoraStockVM
        {
            public BitacoraStockVM() { }
            /// <summary>
            /// The sotckInicial and sotckFinal values are the same for every row built from one
            /// query, because the caller passes the range-wide values.
            /// </summary>
            public BitacoraStockVM(BitacoraStock bs, decimal stockInicial, decimal stockFinal)
            {
                sotckFinal = stockFinal;
                sotckInicial = stockInicial;

                Comentario = bs.Comentario;
                CostoUnitario = bs.CostoUnitario;
                FechaEntrada = bs.FechaEntrada;
                FechaValoracion = bs.FechaValoracion;
                Id = bs.Id;
                IdProducto = bs.IdProducto;
                IdProveedor = bs.IdProveedor;
                IdSucursal = bs.IdSucursal;
                StockIngresado = bs.StockIngresado;
                Usuario = bs.Usuario;
                NombreProveedor = bs.NombreProveedor;
            }
            public string Comentario { get; set; }

            public decimal sotckInicial { get; set; }
            public decimal sotckFinal { get; set; }

            public decimal? CostoUnitario { get; set; }
            public DateTime FechaEntrada { get; set; }
            public DateTime FechaValoracion { get; set; }
            public long Id { get; set; }
            public long IdProducto { get; set; }
            public int? IdProveedor { get; set; }
            public int IdSucursal { get; set; }
            public decimal StockIngresado { get; set; }
            public string Usuario { get; set; }
            public string NombreProveedor { get; set; }
        }

        /// <summary>
        /// Request body for TransferirStock: cantidad moves from sucursalOrigen to sucursalDestino
        /// for product idProducto.
        /// </summary>
        public class WrapperTransferencia
        {
            public decimal cantidad { get; set; }
            public int sucursalOrigen { get; set; }
            public int sucursalDestino { get; set; }
            public int idProducto { get; set; }
        }

        /// <summary>
        /// Grid row shape: it carries the product entity itself, its family name and an HTML action
        /// link. PutProducto, PostProducto and ImportarProducto also bind this shape, reading only
        /// producto.
        /// </summary>
        public class ProductoVM
        {

            public ProductoVM() { }

            public ProductoVM(Producto producto)
            {
                this.producto = producto;

                // Familias holds the family path with '>' separators, and only its last segment is
                // shown. For example, "Bebidas>Gaseosas" gives "Gaseosas", and a product without
                // IdFamilia gets "".
                if (producto.IdFamilia.HasValue)
                {
                    var familias = producto.Familias.Split('>');
                    familia = familias[familias.Length - 1];
                }
                else
                {
                    familia = "";
                }

                // The stock modal link is built only when the product controls stock and has a
                // non-null, non-zero stock in the branch; otherwise acciones stays null. The name
                // is URL-encoded for the data attribute, and the stock's comma is replaced by a
                // dot, so 12,5 becomes "12.5".
                if (producto.ControlarStock.GetValueOrDefault() && producto.StockEnSucursal != null && producto.StockEnSucursal != 0)
                {
                    acciones = $"<a data-toggle='modal' data-target='#stockModalPosDialog' " +
                                $"data-id='{producto.Id}' class='editModalPosStock btn' aria-label='Edit' href='#agregarStock' " +
                                $"data-nombre='{HttpUtility.UrlEncode(producto.Nombre)}' data-stock='{producto.StockEnSucursal.ToString().Replace(",", ".")}'></a>";
                }
            }

            /// <summary>
            /// Property names are lower-case as they stand, and the client binds to them by those
            /// names.
            /// </summary>
            public Producto producto { get; set; }

            public string acciones { get; set; }

            public string familia { get; set; }

        }



    }


}
