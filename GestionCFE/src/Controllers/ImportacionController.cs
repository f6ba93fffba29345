/*
 * Reads an uploaded file as text and imports delimited text lines as products or clients,
 * returning a JSON result for each row. ProceserArchivoATexto turns the upload into a string for
 * the browser. ProcesarTextoProductos and ProcesarTextoClientes take that text back together with
 * JSON arrays for column order and separators. Their private overloads split the text into lines,
 * skip empty ones, and parse and validate each line into a Producto or Cliente. Each row is handed
 * to ProductController or ClientController for the actual import. A failing row becomes an error
 * entry in the list instead of stopping the batch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using GestionCFE.GestionLib.Entities;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public class ImportacionController : Controller
    {

        public ImportacionController()
        {

        }

        [HttpPost]
        [Authorize]
        public ActionResult ProceserArchivoATexto(string qqfile)
        {
            // Only FaultException<ApplicationFault> is handled below, so any other exception, such
            // as one from a missing session user, propagates out of the action.
            try
            {
                // The session user is read only to log who started the import; if the session
                // entry is absent, user is null and user.Login throws.
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session[GestionCFE.Utils.Constantes.Clave_Usuario_Session];
                Logger.Instance.Log(LogType.Info, string.Format("Iniciando ProceserArchivoATexto para usuario {0}", user.Login));

                // Defaults to the raw body and is replaced below when the request carries a
                // multipart file.
                System.IO.Stream stream = Request.InputStream;
                if (Request.Files.Count > 0)
                {
                    var archivo = Request.Files[0];
                    stream = archivo.InputStream;
                }
                else
                {
                    stream = Request.InputStream;
                }

                // The buffer is sized to the full stream length and filled with a single Read call
                // starting at offset 0.
                byte[] b = new byte[stream.Length];
                stream.Read(b, 0, b.Length);
                // ISO-8859-1 maps every byte to exactly one character, so byte 0xE9 becomes 'é'
                // and no byte sequence is rejected as invalid.
                string texto = Encoding.GetEncoding("ISO-8859-1").GetString(b);

                // The JSON result is sent with a text/plain content type rather than
                // application/json.
                return Json(new
                {
                    resultado = true,
                    contenido = texto
                }, "text/plain");
            }
            catch (FaultException<ApplicationFault> ex)
            {
                const string mensaje = "Error al importar los datos";
                // The full exception is logged, but the client gets only ex.Message with resultado
                // set to false.
                Logger.Instance.Log(LogType.Error, mensaje, ex);

                return Json(new
                {
                    resultado = false,
                    mensajeError = ex.Message
                }, "text/plain");
            }
        }


        [HttpPost]
        [Authorize]
        [ValidateAntiForgeryTokenAjaxToController()]
        [ValidateInput(false)]
        public ActionResult ProcesarTextoProductos(string texto, string orden, string separadores, int? idListaPrecios)
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // DeserializeObject returns object[] for a JSON array; any other JSON shape makes
                // this cast throw InvalidCastException, which the catch below does not handle.
                var products = (object[])serializer.DeserializeObject(orden);
                var items = (object[])serializer.DeserializeObject(separadores);

                // The unboxing cast succeeds only where the serializer produced a boxed int for an
                // element; any other numeric type throws.
                int[] ordenProductos = Array.ConvertAll<object, int>(products, delegate (Object si) { return (int)si; });
                // Several separators may be given, and a line is split wherever any one of them
                // occurs.
                string[] separadoresProductos = items.Select(x => x.ToString()).ToArray();

                Usuario user = (Usuario)System.Web.HttpContext.Current.Session[GestionCFE.Utils.Constantes.Clave_Usuario_Session];
                Logger.Instance.Log(LogType.Info, string.Format("Iniciando ProcesarTextoProductos para usuario {0}", user.Login));

                return ProcesarTextoProductos(texto, ordenProductos, separadoresProductos, idListaPrecios);
            }
            catch (FaultException<ApplicationFault> ex)
            {
                const string mensaje = "Error al importar los datos";
                Logger.Instance.Log(LogType.Error, mensaje, ex);

                return Json(new
                {
                    resultado = false,
                    mensajeError = ex.Message
                }, "text/plain");
            }
        }

        /// <summary>
        /// Processes each non-empty line independently and returns every row's outcome in one list
        /// with resultado true, even when all rows failed.
        /// </summary>
        private ActionResult ProcesarTextoProductos(string texto, int[] orden, string[] separadores, int? idListaPrecios)
        {
            // "\r\n" comes first because String.Split prefers the earlier separator when two match
            // at the same position, so a CRLF pair counts as one break rather than two breaks with
            // an empty line between them.
            string[] vectorProductos = texto.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

            List<ResultadoImportacionItem> resultadoImportacion = new List<ResultadoImportacionItem>();
            for (int i = 0; i < vectorProductos.Length; i++)
            {
                var producto = vectorProductos[i];
                // Only truly empty lines are skipped; whitespace-only lines are parsed and usually
                // fail. Line numbering still advances, so for lines "A", "", "B" the rows get fila
                // 1 and 3.
                if (producto != "")
                {
                    var resultadoItem = ProcesarTextoProducto(producto, orden, separadores, idListaPrecios);
                    resultadoItem.fila = i + 1;
                    resultadoImportacion.Add(resultadoItem);
                }
            }

            return Json(new
            {
                resultado = true,
                result = resultadoImportacion
            }, "text/plain");
        }

        /// <summary>
        /// orden maps a logical field to its column: 0 TipoCodigo1, 1 Codigo1, 2 Nombre, 3
        /// UnidadMedida, 4 precio, 5 IndicadorFacturacion, 6 DescripcionAdicional, 7 TipoMoneda, 8
        /// TipoCodigo2, 9 Codigo2.
        /// </summary>
        private ResultadoImportacionItem ProcesarTextoProducto(string producto, int[] orden, string[] separadores, int? idListaPrecios)
        {

            ResultadoImportacionItem resultado = new ResultadoImportacionItem();
            // Starting as Error means every early return below reports a failed row without
            // setting resultado again.
            resultado.resultado = ResultadoImportacion.Error;

            try
            {
                var datosProducto = producto.Split(separadores, StringSplitOptions.None);

                // Seven columns is the minimum; extra columns enable the optional currency and
                // second-code fields.
                if (datosProducto.Length < 7)
                {
                    resultado.mensajeError = "Faltan elementos del producto";
                    return resultado;
                }

                // Values are trimmed before all checks, so length limits and empty tests apply to
                // trimmed text.
                datosProducto = datosProducto.Select(x => x.Trim()).ToArray();

                string nombre = datosProducto[orden[2]];
                // An empty name is rejected here, and names longer than 80 characters are rejected
                // on the next line.
                if (nombre != null && nombre.Equals("")) { resultado.mensajeError = "El campo Nombre es obligatorio"; return resultado; }
                if (nombre.Length > 80) { resultado.mensajeError = "Nombre es muy largo"; return resultado; }

                string codigo1 = datosProducto[orden[1]];
                if (codigo1.Length > 35) { resultado.mensajeError = "Código1 es muy largo"; return resultado; }
                // Empty codes become null only after the length check, so "" passes the limit and
                // is stored as null.
                if (codigo1 == "") codigo1 = null;

                string tipoCodigO1 = datosProducto[orden[0]];
                if (tipoCodigO1.Length > 10) { resultado.mensajeError = "TipoCodigo1 es muy largo"; return resultado; }
                if (tipoCodigO1 == "") tipoCodigO1 = null;

                string tipoCodigo2 = null;
                // The second code pair is read only when there are extra columns: at least 9
                // without a price list, or at least 10 with one. orden must then have entries 8
                // and 9, or the IndexOutOfRangeException is caught below as the row's message.
                if (!idListaPrecios.HasValue && datosProducto.Length > 8) tipoCodigo2 = datosProducto[orden[8]];
                else if (idListaPrecios.HasValue && datosProducto.Length > 9) { tipoCodigo2 = datosProducto[orden[8]]; }
                if (tipoCodigo2 != null && tipoCodigo2.Length > 10) { resultado.mensajeError = "TipoCodigo2 es muy largo"; return resultado; }

                string codigo2 = null;
                if (!idListaPrecios.HasValue && datosProducto.Length > 8) codigo2 = datosProducto[orden[9]];
                else if (idListaPrecios.HasValue && datosProducto.Length > 9) { codigo2 = datosProducto[orden[9]]; }
                if (codigo2 != null && codigo2.Length > 35) { resultado.mensajeError = "Código2 es muy largo"; return resultado; }

                int indicadorFacturacionValor;
                int? indicadorFacturacion;
                indicadorFacturacion = null;

                // Accepted billing indicators are 1–7 and 10–16; for example "8" or "abc" is
                // rejected, while an empty column leaves the indicator null.
                List<int> indicadorFacturacionList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13, 14, 15, 16 };
                if (datosProducto[orden[5]] != null && !datosProducto[orden[5]].Equals(""))
                {
                    if (int.TryParse(datosProducto[orden[5]], out indicadorFacturacionValor) && indicadorFacturacionList.Contains(indicadorFacturacionValor))
                    {
                        indicadorFacturacion = indicadorFacturacionValor;
                    }
                    else
                    {
                        resultado.mensajeError = "Indicador de facturación inválido";
                        return resultado;
                    }
                }

                decimal? precio = null;
                if (datosProducto[orden[4]] != "")
                {
                    decimal precioNumero;
                    // Parsing uses NumberStyles.Any with the invariant culture, so "12.5" gives
                    // 12.5, and "12,5" gives 125 because the comma is read as a thousands
                    // separator. An empty column leaves precio null.
                    if (decimal.TryParse(datosProducto[orden[4]], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out precioNumero)) precio = precioNumero;
                    else
                    {
                        resultado.mensajeError = "Precio inválido. Debe ser un número válido.";
                        return resultado;
                    }
                }

                // Optional text columns are stored as null when empty rather than as "".
                Producto producto1 = new Producto
                {
                    TipoCodigo1 = datosProducto[orden[0]] == "" ? null : datosProducto[orden[0]],
                    Codigo1 = codigo1,
                    Nombre = nombre,
                    UnidadMedida = datosProducto[orden[3]] == "" ? null : datosProducto[orden[3]],
                    PrecioUnitario = precio,
                    IndicadorFacturacion = indicadorFacturacion,
                    DescripcionAdicional = datosProducto[orden[6]] == "" ? null : datosProducto[orden[6]],
                    TipoCodigo2 = tipoCodigo2,
                    Codigo2 = codigo2
                };
                // Currency is taken from column orden[7] only when importing into a price list.
                if (idListaPrecios.HasValue) producto1.TipoMoneda = datosProducto[orden[7]] == "" ? null : datosProducto[orden[7]];

                var productoVm = new ProductController.ProductoVM() { producto = producto1 };
                ProductController productController = new ProductController();
                // ImportarProducto's item replaces the local one; the caller sets fila afterwards.
                resultado = productController.ImportarProducto(productoVm, idListaPrecios);

                return resultado;
            }
            catch (Exception ex)
            {
                // Any exception, including bad orden indexes or a failure inside ImportarProducto,
                // becomes this row's message while resultado stays Error.
                resultado.mensajeError = ex.Message;
                return resultado;
            }
        }

        /// <summary>
        /// Per-row outcome returned in the JSON list; the property names are serialized exactly as
        /// written, in lowercase.
        /// </summary>
        public class ResultadoImportacionItem
        {
            public int fila { get; set; }
            public ResultadoImportacion resultado { get; set; }
            public string mensajeError { get; set; }
        }
        /// <summary>
        /// Serialized by Json() as its integer values, so clients see 0–3 rather than names.
        /// </summary>
        public enum ResultadoImportacion
        {
            Insertado = 0,
            Actualizado = 1,
            Error = 2,
            CambioTipo = 3
        }


        [HttpPost]
        [Authorize]
        [ValidateInput(false)]
        [ValidateAntiForgeryTokenAjaxToController()]
        public ActionResult ProcesarTextoClientes(string texto, string orden, string separadores, bool esCliente)
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                var products = (object[])serializer.DeserializeObject(orden);
                var items = (object[])serializer.DeserializeObject(separadores);

                int[] ordenClientes = Array.ConvertAll<object, int>(products, delegate (Object si) { return (int)si; });
                string[] separadoresClientes = items.Select(x => x.ToString()).ToArray();

                Usuario user = (Usuario)System.Web.HttpContext.Current.Session[GestionCFE.Utils.Constantes.Clave_Usuario_Session];
                Logger.Instance.Log(LogType.Info, string.Format("Iniciando ProcesarTextoClientes para usuario {0}", user.Login));

                return ProcesarTextoClientes(texto, ordenClientes, separadoresClientes, esCliente);
            }
            catch (FaultException<ApplicationFault> ex)
            {
                const string mensaje = "Error al importar los datos";
                Logger.Instance.Log(LogType.Error, mensaje, ex);

                return Json(new
                {
                    resultado = false,
                    mensajeError = ex.Message
                }, "text/plain");
            }
        }

        private ActionResult ProcesarTextoClientes(string texto, int[] orden, string[] separadores, bool esCliente)
        {
            ClientController clientController = new ClientController();
            // Line splitting, skipping of empty lines and numbering of fila follow the same rules
            // as the product import.
            string[] vectorClientes = texto.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

            List<ResultadoImportacionItem> resultadoImportacion = new List<ResultadoImportacionItem>();
            for (int i = 0; i < vectorClientes.Length; i++)
            {
                var cliente = vectorClientes[i];
                if (cliente != "")
                {
                    var resultadoItem = ProcesarTextoCliente(cliente, orden, separadores, esCliente);
                    resultadoItem.fila = i + 1;
                    resultadoImportacion.Add(resultadoItem);
                }
            }

            return Json(new
            {
                resultado = true,
                result = resultadoImportacion
            }, "text/plain");
        }

        /// <summary>
        /// orden maps fields to columns: 0 TipoDocumento, 1 NroDocumento, 2 RazonSocial, 3
        /// NombreComercial, 4 Direccion, 5 Ciudad, 6 DepProvEstado, 7 CodigoPais, 8 CodigoPostal, 9
        /// Telefono1, 10 Telefono2, 11 InfoAdicional, 12 EmailEnvioRepImpresa.
        /// </summary>
        private ResultadoImportacionItem ProcesarTextoCliente(string cliente, int[] orden, string[] separadores, bool esCliente)
        {

            ResultadoImportacionItem resultado = new ResultadoImportacionItem();
            resultado.resultado = ResultadoImportacion.Error;
            try
            {
                var datosCliente = cliente.Split(separadores, StringSplitOptions.None);

                // All 13 columns are required, and the message reuses the product wording.
                if (datosCliente.Length < 13)
                {
                    resultado.mensajeError = "Faltan elementos del producto";
                    return resultado;
                }

                datosCliente = datosCliente.Select(x => x.Trim()).ToArray();

                int tipoDocumento;
                Boolean falta = false;

                // When several required fields are empty, only the first in the order type,
                // number, business name, country is reported.
                if (datosCliente[orden[0]].Equals("") || datosCliente[orden[1]].Equals("") || datosCliente[orden[2]].Equals("") || datosCliente[orden[7]].Equals(""))
                {
                    if (datosCliente[orden[0]].Equals("")) { resultado.mensajeError = "El campo TipoDocumento es obligatorio"; }
                    else if (datosCliente[orden[1]].Equals("")) { resultado.mensajeError = "El campo NroDocumento es obligatorio"; }
                    else if (datosCliente[orden[2]].Equals("")) { resultado.mensajeError = "El campo RazonSocial es obligatorio"; }
                    else if (datosCliente[orden[7]].Equals("")) { resultado.mensajeError = "El campo PaisCode es obligatorio"; }
                    return resultado;
                }

                // Maximum lengths are checked on trimmed values: number 20, business name 150,
                // address 70, city 30, state 30, postal code 5, additional info 150.
                if (datosCliente[orden[1]].Length > 20) { resultado.mensajeError = "NroDocumento es muy largo"; return resultado; }
                if (datosCliente[orden[2]].Length > 150) { resultado.mensajeError = "RazonSocial es muy largo"; return resultado; }
                if (datosCliente[orden[4]].Length > 70) { resultado.mensajeError = "Direccion es muy largo"; return resultado; }
                if (datosCliente[orden[5]].Length > 30) { resultado.mensajeError = "Ciudad es muy largo"; return resultado; }
                if (datosCliente[orden[6]].Length > 30) { resultado.mensajeError = "DepProvEstado es muy largo"; return resultado; }
                if (datosCliente[orden[8]].Length > 5) { resultado.mensajeError = "CodigoPostal es muy largo"; return resultado; }
                if (datosCliente[orden[11]].Length > 150) { resultado.mensajeError = "InfoAdicional es muy largo"; return resultado; }

                int n;
                // A non-empty postal code must parse as an int; "11200" passes and "11-20" fails.
                if (datosCliente[orden[8]] != "" && !int.TryParse(datosCliente[orden[8]], out n))
                {
                    resultado.mensajeError = "CodigoPostal inválido";
                    return resultado;
                }

                int tipoDocumentoValor;
                // Only document types 1 through 7 are accepted.
                if (int.TryParse(datosCliente[orden[0]], out tipoDocumentoValor) && new List<int>() { 1, 2, 3, 4, 5, 6, 7 }.Contains(tipoDocumentoValor))
                {
                    tipoDocumento = tipoDocumentoValor;
                }
                else
                {
                    resultado.mensajeError = "Tipo de documento inválido";
                    return resultado;
                }

                long nroDocumento;
                // For types 1–3 the document number must be all-numeric and fit in a long; types
                // 4–7 allow any text.
                if (tipoDocumento < 4 && !long.TryParse(datosCliente[orden[1]], out nroDocumento))
                {
                    resultado.mensajeError = "Número de documento inválido";
                    return resultado;
                }

                // The type column text is passed first and the number second, matching the
                // parameter order of validarNumeroDocumento.
                if (!validarNumeroDocumento(datosCliente[orden[0]], datosCliente[orden[1]]))
                {
                    resultado.mensajeError = "Documento inválido";
                    return resultado;
                }

                // An empty email column passes; otherwise every comma-separated address must be
                // well formed.
                if (!enviarCorreoErrores(datosCliente[orden[12]]))
                {
                    resultado.mensajeError = "EmailEnvioRepImpresa inválido";
                    return resultado;
                }

                // Types 1–3 require the country code to be exactly "UY"; the comparison is
                // case-sensitive, so "uy" fails.
                if (tipoDocumento < 4 && datosCliente[orden[7]] != "UY")
                {
                    resultado.mensajeError = "Código de país es inválido";
                    return resultado;
                }

                int tipo;
                // esCliente true maps to TipoCliente 0 and false to 1.
                if (esCliente) { tipo = 0; } else { tipo = 1; }

                Cliente cliente1 = new Cliente
                {
                    TipoDocumento = tipoDocumento,
                    NroDocumento = datosCliente[orden[1]] == "" ? null : datosCliente[orden[1]],
                    RazonSocial = datosCliente[orden[2]] == "" ? null : datosCliente[orden[2]],
                    NombreComercial = datosCliente[orden[3]] == "" ? null : datosCliente[orden[3]],
                    Direccion = datosCliente[orden[4]] == "" ? null : datosCliente[orden[4]],
                    Ciudad = datosCliente[orden[5]] == "" ? null : datosCliente[orden[5]],
                    DepProvEstado = datosCliente[orden[6]] == "" ? null : datosCliente[orden[6]],
                    CodigoPais = datosCliente[orden[7]] == "" ? null : datosCliente[orden[7]],
                    CodigoPostal = datosCliente[orden[8]] == "" ? null : datosCliente[orden[8]],
                    Telefono1 = datosCliente[orden[9]] == "" ? null : datosCliente[orden[9]],
                    Telefono2 = datosCliente[orden[10]] == "" ? null : datosCliente[orden[10]],
                    InfoAdicional = datosCliente[orden[11]] == "" ? null : datosCliente[orden[11]],
                    EmailEnvioRepImpresa = datosCliente[orden[12]] == "" ? null : datosCliente[orden[12]],
                    Tipo = (TipoCliente)tipo
                };


                // The country is passed only by code; Nombre is left empty for ClientController to
                // use.
                var paisCliente = new Pais() { Code = datosCliente[orden[7]], Nombre = "" };

                ClientController.ClienteVM clientesVM = new ClientController.ClienteVM()
                {
                    cliente = cliente1,
                    CodigoPais = paisCliente
                };
                ClientController clientController = new ClientController();
                // ImportarCliente's item is returned directly, and the caller sets its fila.
                return clientController.ImportarCliente(clientesVM);
            }
            catch (Exception ex)
            {
                // Any exception, including one from ImportarCliente or a bad orden index, becomes
                // the row's error with resultado still Error.
                resultado.mensajeError = ex.Message;
                return resultado;
            }
        }

        /// <summary>
        /// Compares valor, the type column text, with the RUC, CI and NIE codes from Constantes. It
        /// passes tipoDocumento, which receives the document number, to the matching
        /// VerificacionDocumentos check. Any other type returns true.
        /// </summary>
        private bool validarNumeroDocumento(string valor, string tipoDocumento)
        {
            if (valor == GestionCFE.Utils.Constantes.tipoDocRUCcodigo) return VerificacionDocumentos.validarRUT(tipoDocumento);
            else if (valor == GestionCFE.Utils.Constantes.tipoDocCIcodigo) return VerificacionDocumentos.validarCI(tipoDocumento);
            else if (valor == GestionCFE.Utils.Constantes.tipoDocNIEcodigo)
            {
                return VerificacionDocumentos.validarNIE(tipoDocumento);
            }
            else return true;
        }

        private Boolean enviarCorreoErrores(string emails)
        {
            if (emails != null && emails != "")
            {
                // The pattern requires letters, digits or ._%+- before the @, letters, digits,
                // dots or hyphens for the domain, and a final dot followed by at least two
                // letters.
                string pattern = "^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\\.[a-zA-Z]{2,}$";
                string[] destinations = emails.Split(new char[] { ',' });
                for (int i = 0; i < destinations.Length; i++)
                {
                    Match match = Regex.Match(destinations[i].Trim(), pattern);
                    if (!match.Success) return false;
                }
                return true;
            }
            else return true;
        }

    }
}
