/*
 * Serves downloads of listings as CSV files: debtors, creditors, price-list items, clients or
 * suppliers, companies, products, CFE counts per company and voided issued CFEs. Most actions read
 * the logged-in user and the company id from session, log the request, turn blank query values
 * into null filter fields, and start an export in the library. They then pass the result to
 * ExportarGenerico, which waits for the background export to finish and wraps its text in a CSV
 * FileStreamResult. Actions with Excel in their name load a column configuration and keep a
 * "sep=;" first line; the csv actions use commas and drop that line. Two actions only hand back a
 * file already stored in session.
 */
namespace GestionCFE.Controllers
{
    using System;
    using System.IO;
    using System.Text;
    using System.Web;
    using System.Web.Mvc;

    using GestionCFE.Utils;

    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Common.Exportation;

    using Cylarix.GestionUcfe.Logging;

    using Empresa = BelreVex.Cfe.Common.Entities.Empresa;

    public partial class ExportCSVController : Controller
    {
        /// <summary>
        /// Exports the debtors query with the same criteria as the on-screen filter; every query
        /// argument maps one-to-one onto a DeudoresFilter property.
        /// </summary>
        [AuthorizeUser(feature = Features.ConsultaF136DetalleFacturasPorCliente)]
        public FileStreamResult ExportarDeudores(
            string razonSocial,
            string nroDocumento,
            int tipo,
            string moneda,
            int? antiguedad,
            string asignado,
            DateTime? fechaFrom,
            DateTime? fechaTo,
            PrioridadDeudor? prioridad,
            int? orden,
            bool PorFechaVencimiento)
        {
            // The session must hold a Usuario under "User", because user.Login is read while
            // building the log message below.
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a Excel la consulta de Deudores: " + $"razon social = {razonSocial}, " + $" moneda = {moneda}, "
                + $" antigüedad = {antiguedad}, " + $" usuario = {user.Login}");

            // Empty strings from the query become null so the filter treats them as "no
            // condition"; for example, moneda = "" leaves Moneda null rather than matching an
            // empty currency. The casts of orden and tipo assume the numbers match members of
            // DeudoresOrder and TipoCliente, and unboxing Session["IdEmpresa"] to int requires a
            // company to be selected in session.
            DeudoresFilter deudoresFilter = new DeudoresFilter() 
            {
                IdEmpresa = (int)Session["IdEmpresa"],
                Moneda = moneda == "" ? null : moneda,
                RazonSocial = razonSocial == "" ? null : razonSocial,
                Order = orden == null ? null : (DeudoresOrder?)orden,
                Tipo = (TipoCliente)tipo,
                NroDocumento = nroDocumento == "" ? null : nroDocumento,
                Antiguedad = antiguedad,
                AsignadoA = asignado == "" ? null : asignado,
                FechaProximoContactoDesde = fechaFrom,
                FechaProximoContactoHasta = fechaTo,
                Prioridad = prioridad,
                PorVencimiento = PorFechaVencimiento


            };
            ResultadoExportacion resultado = Deudor.ExportarExcel(deudoresFilter);
            // The export may still be running in the background at this point; ExportarGenerico
            // blocks until it completes and names the file "Deudores de Contado .csv".
            return this.ExportarGenerico(resultado, $"Deudores de Contado ");
        }

        /// <summary>
        /// Creditor counterpart of ExportarDeudores, with no assignment, contact-date or priority
        /// criteria; nulling of blank text and the enum casts work the same way.
        /// </summary>
        [AuthorizeUser(feature = Features.ConsultaF136DetalleFacturasPorProveedor)]
        public FileStreamResult ExportarProveedorDeuda(
            string razonSocial,
            string nroDocumento,
            int tipo,
            string moneda,
            int? antiguedad,
            int? orden,
            bool PorFechaVencimiento)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a Excel la consulta de Acreedores: " + $"razon social = {razonSocial}, " + $" moneda = {moneda}, "
                + $" antigüedad = {antiguedad}, " + $" usuario = {user.Login}");

            ProveedorDeudaFilter deudoresFilter = new ProveedorDeudaFilter()
            {
                IdEmpresa = (int)Session["IdEmpresa"],
                Moneda = moneda == "" ? null : moneda,
                RazonSocial = razonSocial == "" ? null : razonSocial,
                Order = orden == null ? null : (ProveedorDeudaOrder?)orden,
                Tipo = (TipoCliente)tipo,
                NroDocumento = nroDocumento == "" ? null : nroDocumento,
                Antiguedad = antiguedad,
                PorVencimiento = PorFechaVencimiento

            };
            // Only the filter type and the exporting entity differ from the debtors path; the
            // downloaded file is "Acreedores de Contado.csv".
            ResultadoExportacion resultado = ProveedorDeuda.ExportarExcel(deudoresFilter);
            return this.ExportarGenerico(resultado, $"Acreedores de Contado");
        }

        /// <summary>
        /// Exports the items of one price list, identified by id. Unlike the other filters, this
        /// one gets no company id from session.
        /// </summary>
        [AuthorizeApi(feature = Features.ConsultarListaPrecios)]
        public FileStreamResult ExportarExcelListaItem(
            string codigo,
            int? familia,
            int id,
            string nombre,
            bool? precAsignado,
            string nomreLista)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a Excel la lista de precio {id}: " + $"codigo = {codigo}, " + $"familia = {familia}, "
                + $"usuario = {user.Login}");

            // Product name and list name arrive URL-encoded, so they are decoded before use; for
            // example, "Caf%C3%A9" becomes "Café". Null is left as is because
            // Uri.UnescapeDataString throws on null.
            nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;
            nomreLista = nomreLista != null ? Uri.UnescapeDataString(nomreLista) : nomreLista;
            var filter = new ListaPreciosItemFilter();
            filter.CodigoProducto = codigo == "" ? null : codigo;
            filter.ConPrecioAsignado = precAsignado;
            filter.FamiliaProductos = familia;
            filter.IdListaPrecios = id;
            filter.NombreProducto = nombre == "" ? null : nombre;

            ResultadoExportacion resultado = ListaPreciosItem.ExportarExcel(filter);
            // The decoded list name becomes part of the file name, so a list called "Mayorista"
            // downloads as "Productos Lista Mayorista.csv".
            return this.ExportarGenerico(resultado, $"Productos Lista {nomreLista}");
        }

        // Exportar Clientes/ Proveedor excel
        public FileStreamResult ExportarExcelClienteProveedor(string razonSocial, string nroDocumento, int tipo)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a Excel tipo {tipo}: " + $" razonsocial = {razonSocial}, "
                + $" nro doc = {nroDocumento}, " + $" usuario = {user.Login}");
            string nomDoc;
            // The ExportacionExcelController instance is used only to load the saved column
            // configuration for the report.
            var controller = new ExportacionExcelController();
            ClienteColumnasReporte configuracionDeColumnas;
            // tipo 0 selects clients and any other value selects suppliers. In both cases the
            // configuration is loaded under the "cliente" key, and only the boolean argument
            // distinguishes the two.
            if (tipo == 0)
            {
                nomDoc = "Clientes";
                configuracionDeColumnas = (ClienteColumnasReporte)controller.LoadConfigurationClienteProveedor("cliente", true);
            }
            else
            {
                nomDoc = "Proveedores";
                configuracionDeColumnas = (ClienteColumnasReporte)controller.LoadConfigurationClienteProveedor("cliente", false);
            }

            var filter = new ClientesFilter();
            filter.IdEmpresa = (int)Session["IdEmpresa"];
            filter.NroDocumento = nroDocumento == "" ? null : nroDocumento;
            filter.RazonSocial = razonSocial == "" ? null : razonSocial;
            // The same tipo number is also cast to TipoCliente, so 0 in the filter must correspond
            // to the client value of that enum.
            filter.Tipo = (TipoCliente)tipo;

            ResultadoExportacion resultado = Cliente.ExportarExcel(configuracionDeColumnas, filter);
            return this.ExportarGenerico(resultado, nomDoc);
        }

        // Exportar Empresas excel
        public FileStreamResult ExportarExcelEmpresas(
            string rut,
            string razonSocial,
            string nombreEmpresa,
            bool? habilitada,
            bool? conHomologacion,
            int? idDistribuidor = null)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                "Se solicitó exportar a Excel las empresas: RUT = " + rut + ", razón social = " + razonSocial + ", nombre fantasía = "
                + nombreEmpresa + ", "
                + string.Format(
                    "habilitada = {0}, con proceso de homologación = {1}, distribuidor = {2}, por el usuario {3}",
                    habilitada,
                    conHomologacion,
                    idDistribuidor,
                    user.Login));

            var nomDoc = "Empresas";
            var controller = new ExportacionExcelController();
            // Company listing uses the "empresa" column configuration. Unlike the other actions,
            // its filter sets no company id from session, so the export is not limited to the
            // selected company.
            var configuracionDeColumnas = (EmpresasColumnasReporte)controller.LoadConfiguration("empresa");

            var filter = new EmpresasFilter();
            // IsNullOrEmpty is used here, so both null and "" become null, whereas the other
            // actions only compare with "".
            filter.NombreFantasia = string.IsNullOrEmpty(nombreEmpresa) ? null : nombreEmpresa;
            filter.RazonSocial = !string.IsNullOrEmpty(razonSocial) ? razonSocial : null;
            filter.Rut = string.IsNullOrEmpty(rut) ? null : rut;
            // The form asks for enabled companies but the filter stores disabled ones, so the
            // value is inverted: true gives false, false gives true, and null stays null so both
            // are included.
            filter.Deshabilitada = habilitada is null ? null : !habilitada;
            filter.ConProcesoDeHomologacion = conHomologacion;
            filter.IdDistribuidor = idDistribuidor;

            ResultadoExportacion resultado = Empresa.ExportarExcel(configuracionDeColumnas, filter);
            return this.ExportarGenerico(resultado, nomDoc);
        }

        // Exportar Clientes/ Proveedor csv
        public FileStreamResult ExportarClienteProveedor(string razonSocial, string nroDocumento, int tipo)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a csv tipo {tipo}: razonsocial={razonSocial}, nro doc={nroDocumento}, usuario={user.Login}");

            string nomDoc;
            var controller = new ExportacionExcelController();
            if (tipo == 0)
            {
                nomDoc = "Clientes";
            }
            else
            {
                nomDoc = "Proveedores";
            }

            var filter = new ClientesFilter();
            filter.IdEmpresa = (int)Session["IdEmpresa"];
            filter.NroDocumento = nroDocumento == "" ? null : nroDocumento;
            filter.RazonSocial = razonSocial == "" ? null : razonSocial;
            filter.Tipo = (TipoCliente)tipo;

            // A comma is set as field separator for this plain CSV export. The Excel-oriented
            // exports rely on ExportarGenerico adding "sep=;" instead.
            var parametros = new ParametrosExportacion();
            parametros.SeparadorCampos = ',';

            ResultadoExportacion resultado = Cliente.Exportar(parametros, filter);
            // false tells ExportarGenerico not to prepend the "sep=;" line, since this file is
            // comma-separated.
            return this.ExportarGenerico(resultado, nomDoc, false);
        }

        [AuthorizeApi(feature = Features.ConsultarListaPrecios)]
        public FileStreamResult ExportarExcelProductos(
            string codigo,
            string nombre,
            int? sucursal,
            int? familia,
            int? idListaPrecios)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a Excel productos para sucursal {sucursal}: " + $"codigo = {codigo}, " + $"nombre = {nombre}, "
                + $"familia = {familia}, " + $"usuario = {user.Login}");
            var controller = new ExportacionExcelController();
            // The "producto" column configuration is loaded before the filter is built. The
            // product name is decoded from URL encoding in the same way as in
            // ExportarExcelListaItem.
            var configuracionDeColumnas = (ProductoColumnasReporte)controller.LoadConfiguration("producto");
            nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;
            var filter = new ProductosFilter();
            filter.IdEmpresa = (int)Session["IdEmpresa"];
            filter.Codigo = codigo == "" ? null : codigo;
            filter.Nombre = nombre == "" ? null : nombre;
            filter.IdSucursalStock = sucursal;
            filter.FamiliaProductos = familia;
            filter.IdListaPrecios = idListaPrecios;

            ResultadoExportacion resultado = Producto.ExportarExcel(configuracionDeColumnas, filter);
            string nom = "Productos";
            // When a branch is given, the file name shows that branch's name, looked up through
            // Sucursal.Get. For example, branch 3 named "Centro" gives "Productos Stock
            // Centro.csv"; without a branch the file is "Productos.csv".
            if (sucursal != null)
            {
                nom = "Productos Stock " + Sucursal.Get((int)sucursal).Name;
            }

            return this.ExportarGenerico(resultado, nom);
        }

        // Exportar Productos csv
        [AuthorizeApi(feature = Features.ConsultarListaPrecios)]
        public FileStreamResult ExportarProductos(
            string codigo,
            string nombre,
            int? sucursal,
            int? familia,
            int? idListaPrecios)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a csv productos para sucursal {sucursal}: " + $"codigo = {codigo}, " + $"nombre = {nombre}, "
                + $"familia = {familia}, " + $"usuario = {user.Login}");

            var controller = new ExportacionExcelController();
            nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;
            var filter = new ProductosFilter();
            filter.IdEmpresa = (int)Session["IdEmpresa"];
            filter.Codigo = codigo == "" ? null : codigo;
            filter.Nombre = nombre == "" ? null : nombre;
            filter.IdSucursalStock = sucursal;
            filter.FamiliaProductos = familia;
            filter.IdListaPrecios = idListaPrecios;

            var parametros = new ParametrosExportacion();
            parametros.SeparadorCampos = ',';
            // Same filter as ExportarExcelProductos, but uses the comma-separated Exportar path
            // without a column configuration. The result is later passed with usarZip false.
            ResultadoExportacion resultado = Producto.Exportar(parametros, filter);
            string nom = "Productos";
            if (sucursal != null)
            {
                nom = "Productos Stock " + Sucursal.Get((int)sucursal).Name;
            }

            return this.ExportarGenerico(resultado, nom, false);
        }

        /// <summary>
        /// Returns a previously generated export of issued CFEs for accounting, kept in session
        /// under "exportContCfeEmi". If nothing is stored there, it returns null instead of a file.
        /// </summary>
        [Authorize]
        public FileStreamResult DownloadExportContableCfeEmitidos()
        {
            if (System.Web.HttpContext.Current.Session["exportContCfeEmi"] != null)
            {
                return (FileStreamResult)System.Web.HttpContext.Current.Session["exportContCfeEmi"];
            }

            return null;
        }

        /// <summary>
        /// Received-CFE counterpart of DownloadExportContableCfeEmitidos, reading the session key
        /// "exportContCfeRec" and returning null when that key is empty.
        /// </summary>
        [Authorize]
        public FileStreamResult DownloadExportContableCfeRecibidos()
        {
            if (System.Web.HttpContext.Current.Session["exportContCfeRec"] != null)
            {
                return (FileStreamResult)System.Web.HttpContext.Current.Session["exportContCfeRec"];
            }

            return null;
        }

        /// <summary>
        /// Exports the number of processed CFEs per company. It applies no session filter and
        /// relies on ExportarGenerico's default, which keeps the "sep=;" line.
        /// </summary>
        [AuthorizeUser(feature = Features.CantidadCfePorEmpresa)]
        public FileStreamResult ExportarCsvCFEporEmpresas()
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar a Csv el listado de CFE procesados (Enviados, Recibidos) por empresa, por el usuario {user.Login}");

            ResultadoExportacion resultado = ServiciosUcfe.ExportarCantidadCfePorEmpresa(null, 6);
            return this.ExportarGenerico(resultado, "CantidadCFEProcesadosPorEmpresa");
        }

        // Exportar CFE Emitidos anulados
        public FileStreamResult ExportarEmitidosAnulados(DateTime FechaDesde, DateTime FechaHasta, int IdEmpresa)
        {
            var user = (Usuario)System.Web.HttpContext.Current.Session["User"];
            Logger.Instance.Log(
                LogType.Info,
                $"Se solicitó exportar los CFE emitidos anulados entre {FechaDesde} y {FechaHasta}. Empresa: {IdEmpresa}, por el usuario {user.Login}");

            // Only voided CFEs are selected. The DGI and receiver status filters, the label and
            // the order are set to null so they do not narrow the result; the date range and the
            // company come straight from the request, not from session.
            var filter = new CfeEmitidoFilterByFechaComprobante()
                             {
                                 Anulado = true,
                                 FechaComprobanteFrom = FechaDesde,
                                 FechaComprobanteTo = FechaHasta,
                                 IdEmpresa = IdEmpresa,
                                 ObservadoPorDgi = null,
                                 RechazadoPorDgi = null,
                                 RechazadoPorReceptor = null,
                                 IdEtiqueta = null,
                                 Order = null
                             };

            var controller = new ExportacionExcelController();
            var configuracionDeColumnas = (CfeEmitidosColumnasReporte)controller.LoadConfiguration("cfeEmitido");

            ResultadoExportacion resultado = CfeEmitido.ExportarExcel(configuracionDeColumnas, filter);
            return this.ExportarGenerico(resultado, "CFEsAnulados");
        }

        /// <summary>
        /// Converts any finished export into a downloadable CSV. usarZip does not control
        /// compression: when true, the text is prefixed with "sep=; \n", which tells Excel to split
        /// columns on semicolons; when false, the data is sent unchanged. The file is always named
        /// nombreAArchivo + ".csv" with an Excel content type.
        /// </summary>
        private FileStreamResult ExportarGenerico(ResultadoExportacion resultado, string nombreAArchivo, bool usarZip = true)
        {
            ResultadoExportacionFinalizada resultadoFinal;
            resultadoFinal = BelreVex.Cfe.Common.Exportation.Exportacion.EsperarPorExportacionFinalizada(resultado); //espera que la exportación se procese en las tareas en background
            // The finished result can be one of three types, and each branch handles one of them:
            // plain text, compressed text, or compressed Excel bytes. Any other type falls through
            // to the null at the end.
            if (resultadoFinal is ResultadoExportacionFlat)
            {
                //Exportación sin comprimir;
                ResultadoExportacionFlat r = resultadoFinal as ResultadoExportacionFlat; //cast a formato plano. -- Csv, excel.
                MemoryStream memoryStream;
                // Text is turned into bytes with Encoding.Default, the system's ANSI code page
                // under .NET Framework, so characters such as ñ or á follow that code page rather
                // than UTF-8.
                if (usarZip)
                    memoryStream = new MemoryStream(Encoding.Default.GetBytes("sep=; \n" + r.Datos)); //genera un memory stream con los datos de la exportación
                else
                {
                    memoryStream = new MemoryStream(Encoding.Default.GetBytes(r.Datos)); //genera un memory stream con los datos de la exportación
                }

                return File(
                    memoryStream,
                    "application/vnd.ms-excel",
                    nombreAArchivo + ".csv"); //devuelve el archivo con el nombre que recibió este método.
            }
            // A compressed result is decompressed to text first and then given the same optional
            // "sep=;" prefix and encoding as the plain case.
            if (resultadoFinal is ResultadoExportacionComprimida) //procesa la exportación zipeada o comprimida
            {
                //Exportación comprimida con ZIP;
                ResultadoExportacionComprimida r = resultadoFinal as ResultadoExportacionComprimida;
                MemoryStream memoryStream;
                if (usarZip)
                    memoryStream = new MemoryStream(Encoding.Default.GetBytes("sep=; \n" + r.Descomprimir()));
                else
                {
                    memoryStream = new MemoryStream(Encoding.Default.GetBytes(r.Descomprimir()));
                }

                return File(
                    memoryStream,
                    "application/vnd.ms-excel",
                    nombreAArchivo + ".csv");
            }
            // An Excel result already yields bytes when decompressed, so no separator line or text
            // encoding is applied, and usarZip has no effect here.
            if (resultadoFinal is ResultadoExportacionComprimidaExcel)
            {
                //Exportación comprimida con ZIP;
                var r = (ResultadoExportacionComprimidaExcel)BelreVex.Cfe.Common.Exportation.Exportacion.EsperarPorExportacionFinalizada(resultado);
                var memoryStream = new MemoryStream(r.Descomprimir());
                return File(
                    memoryStream,
                    "application/vnd.ms-excel",
                    nombreAArchivo + ".csv");
            }

            // Reached only for a result type not handled above, so the action returns null instead
            // of a file.
            return null;
        }
    }
}
