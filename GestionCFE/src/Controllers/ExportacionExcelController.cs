/*
 * Keeps each user's chosen export columns and turns request parameters into the column set and
 * filter used to export CfeEmitido and CfeRecibido records. Column settings arrive as JSON with a
 * bare class name. They are rebuilt as an object of that class and stored as XML in a
 * ParametroNvDeUsuario row keyed by login and assembly-qualified name. LoadConfiguration reads
 * them back, or builds a fresh object with AplicarDefault applied. The static Cargar... methods
 * create a controller to call LoadConfiguration, trim the columns for the session user and choose
 * a filter class by the Filtro code. The Exportar... actions pass that pair and a row cap to the
 * entity export methods. The user and, where needed, the company come from the ASP.NET session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using System.Configuration;
using Cylarix.GestionUcfe.Logging;
using System.Web.UI.WebControls;
using Logger = Cylarix.GestionUcfe.Logging.Logger;


namespace GestionCFE.Controllers
{
    /// <summary>
    /// Actions that cast Session["Usuario"], Session["IdEmpresaApi"] or
    /// Session["tieneResultsetExcelMontoPendiente"] depend on those entries being present with the
    /// right types. The casts do no null check, so a missing user entry fails at the first use of
    /// its Login.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class ExportacionExcelController : ApiController
    {
        /// <summary>
        /// Holds no state. The static Cargar... methods call this parameterless constructor only so
        /// they can reach the instance method LoadConfiguration.
        /// </summary>
        public ExportacionExcelController()
        {
        }
        
        /// <summary>
        /// Request body for SaveConfiguration. jsonObject carries the column settings as JSON. type
        /// carries the class name without namespace, because the action adds the namespace and
        /// assembly itself.
        /// </summary>
        public class ConfigurationWrapper
        {
            public string jsonObject { get; set; }
            /// <summary>
            /// Give only the bare name, such as CfeEmitidosColumnasReporte. SaveConfiguration
            /// overwrites this property with the full assembly-qualified form before it converts
            /// anything.
            /// </summary>
            public string type { get; set; }
        }

        /// <summary>
        /// Converts the posted JSON into an object of the named class, serializes that object to
        /// XML and upserts it as the user's stored setting. The result is true when storage
        /// finished and false when any step threw. LoadConfiguration and
        /// LoadConfigurationClienteProveedor read these rows back, so the type string built here
        /// must match the one they build.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpPost]
        [System.Web.Http.Authorize]
        public bool SaveConfiguration(ConfigurationWrapper wrapper)
        {
            // The user is read here only for the log line. The same session entry is read again
            // below for the lookup key.
            Usuario usuario = (Usuario) System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel SaveConfiguration, Tipo {0}, Usuario {1}", wrapper.type, usuario.Login));
            // Example: "CfeEmitidosColumnasReporte" becomes
            // "GestionCFE.ExportacionExcel.CfeEmitidosColumnasReporte, GestionCFE". This string
            // feeds Type.GetType and is also the Nombre the row is stored under. The rewrite
            // happens before the try, so a later failure still logs with the short name already
            // written above.
            wrapper.type = "GestionCFE.ExportacionExcel." + wrapper.type + ", GestionCFE";
            try
            {
                // JavaScriptSerializer maps JSON members onto public properties of the resolved
                // class by name. Members the class lacks do not become part of the stored XML.
                var p = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize(wrapper.jsonObject, Type.GetType(wrapper.type));
                Type mytype = Type.GetType(wrapper.type);
                XmlSerializer serializer = new XmlSerializer(mytype);
                StringWriter xmlString = new StringWriter();
                // The XML text written here is exactly what LoadConfiguration later deserializes
                // with an XmlSerializer for the same type.
                serializer.Serialize(xmlString, p);
                
                Usuario u = (Usuario) System.Web.HttpContext.Current.Session["Usuario"];
                // Rows are looked up by login plus full type name, so each user has at most one
                // stored setting per class under this scheme.
                ParametroNvDeUsuario paramNv = ParametroNvDeUsuario.Get(u.Login, wrapper.type);
                // When there is no row, a new one is inserted with Nombre, Valor and Login filled
                // in. Otherwise only Valor is replaced on the existing row, so Nombre and Login
                // stay as first stored.
                if (paramNv == null)
                {
                    ParametroNvDeUsuario newParam = new ParametroNvDeUsuario();
                    newParam.Nombre = wrapper.type;
                    newParam.Valor = xmlString.ToString();
                    newParam.Login = u.Login;
                    newParam.Insert();
                }
                else
                {
                    paramNv.Valor = xmlString.ToString();
                    paramNv.Update();
                }
            }
            catch (Exception exception)
            {
                // Any failure in type resolution, JSON or XML conversion, or the insert or update
                // lands here. It is logged at Error level with the exception, and the caller
                // receives false instead of an error response.
                string msg = "MARTIN FATAL MSG";
                Logger.Instance.Log(LogType.Error, msg, exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the user's stored column object for the named class, or a new object with
        /// AplicarDefault applied when nothing is stored. hasColumns, the Cargar... methods and the
        /// ExportacionExcelConDetalle... checks all use it, and they cast the result to the class
        /// they asked for.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public Object LoadConfiguration(string type)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel LoadConfiguration, Tipo {0}, Usuario {1}", type, usuario.Login));
            // Builds the same full name as SaveConfiguration so the lookup finds the row written
            // there.
            type = "GestionCFE.ExportacionExcel." + type + ", GestionCFE";
            Usuario u = (Usuario) System.Web.HttpContext.Current.Session["Usuario"];
            ParametroNvDeUsuario paramNv = ParametroNvDeUsuario.Get(u.Login, type);
            Object result = null;
            // Element names in stored XML for CfeEmitidosColumnasReporte that are renamed with an
            // "_Ex" suffix before deserializing. The serializer then reads those values under the
            // suffixed element names.
            List<string> camposCFEEmitidos = new List<string>(){
                     "DatosAuxiliarExportacionCfeEmitido_Empresa_RazonSocial",
                    "DatosAuxiliarExportacionCfeEmitido_Empresa_NombreFantasia",
                    "DatosAuxiliarExportacionCfeEmitido_CfeEmisor_CodigoSucursal",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_RazonSocialCliente",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_NombreFantasiaCliente",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_EstadoDesc",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_RedundanciaDesc",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_EstadoPlataformaPagoDesc",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_RazMandanteDesc",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_ModVentaDesc",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_DreDesc",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_NroPagoId",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_TipoDocMandanteDesc",
                    "DatosAuxiliarExportacionCfeEmitido_CfeEmisor_Emisor",
                    "DatosAuxiliarExportacionCfeEmitido_CfeEmisor_Estado",
                    "DatosAuxiliarExportacionCfeEmitido_Empresa_Rut",
                    "CfeEmitido_DatosAuxiliarExportacionCfeEmitido_FechaOperacion"
            };
            // Received-document element names that get the same "_Ex" renaming. This list is
            // applied for both CfeRecibidosColumnasReporte and CfeEmitidosColumnasReporte.
            List<string> camposCFERecibidos = new List<string>(){
                    "DatosAuxiliarExportacionCfeRecibido_Empresa_RazonSocial",
                    "DatosAuxiliarExportacionCfeRecibido_Empresa_NombreFantasia",
                    "DatosAuxiliarExportacionCfeRecibido_EsPagoTerceros_NombreEmpresaPagador",
                    "DatosAuxiliarExportacionCfeRecibido_FormaPago_Descripcion"
            };
            
            // A stored row exists, so its XML is deserialized. Only the two column-report classes
            // go through element renaming first.
            if (paramNv != null)
            {
                // Type.GetType must resolve the prefixed name. The serializer is built for that
                // class, and the stored XML is read as an instance of it.
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(Type.GetType(type));
                TextReader reader = new StringReader(paramNv.Valor);
                // Compared against the full assembly-qualified name produced by the prefixing
                // above, not the short name the caller passed.
                if (type == "GestionCFE.ExportacionExcel.CfeRecibidosColumnasReporte, GestionCFE")
                {
                    // The whole XML is read into a string because the renaming is plain text
                    // replacement on open and close tags.
                    string xmlContent = reader.ReadToEnd();
                    foreach (var item in camposCFERecibidos) 
                    {
                          // Example: "<DatosAuxiliarExportacionCfeRecibido_FormaPago_Descripcion>"
                          // becomes
                          // "<DatosAuxiliarExportacionCfeRecibido_FormaPago_Descripcion_Ex>". A
                          // tag already ending in "_Ex" is not matched, because the search text
                          // ends with ">" right after the base name. Running this on
                          // already-renamed XML therefore changes nothing.
                          xmlContent = xmlContent.Replace("<" + item + ">", "<" + item + "_Ex" + ">");
                          xmlContent = xmlContent.Replace("</" + item + ">", "</" + item + "_Ex" + ">");
                    }
                    TextReader xmlReader = new StringReader(xmlContent);
                    result = serializer.Deserialize(xmlReader);
                    xmlReader.Close();
                }
                else if (type == "GestionCFE.ExportacionExcel.CfeEmitidosColumnasReporte, GestionCFE")
                {
                    // The emitted-document report renames its own list first and then the received
                    // list too. Tags from either list present in the stored XML end up suffixed.
                    string xmlContent = reader.ReadToEnd();
                    foreach (var item in camposCFEEmitidos) 
                    {
                          xmlContent = xmlContent.Replace("<" + item + ">", "<" + item + "_Ex" + ">");
                          xmlContent = xmlContent.Replace("</" + item + ">", "</" + item + "_Ex" + ">");
                    }
                    foreach (var item in camposCFERecibidos) 
                    {
                          xmlContent = xmlContent.Replace("<" + item + ">", "<" + item + "_Ex" + ">");
                          xmlContent = xmlContent.Replace("</" + item + ">", "</" + item + "_Ex" + ">");
                    }
                    TextReader xmlReader = new StringReader(xmlContent);
                    result = serializer.Deserialize(xmlReader);
                    xmlReader.Close();
                }
                else
                {
                    // Every other class is deserialized exactly as stored, with no renaming.
                    result = serializer.Deserialize(reader);
                }
                // Closes the original reader. In the renaming branches it has already been read to
                // the end.
                reader.Close();
            }
            else
            {
                // With nothing stored, a new instance is created through the public parameterless
                // constructor. Its public parameterless AplicarDefault method is then invoked on
                // it, and the object is returned as that call left it. A class without such a
                // method cannot take this path.
                result = Activator.CreateInstance(Type.GetType(type));
                Type thisType = result.GetType();
                MethodInfo theMethod = thisType.GetMethod("AplicarDefault");
                Object theValue = theMethod.Invoke(result, null);
            }
            return result;
        }



        /// <summary>
        /// Body for SaveConfigurationClienteProveedor. esCliente selects which of two fixed storage
        /// names the setting is saved under, while type still selects the class used for
        /// conversion.
        /// </summary>
        public class ConfigurationWrapperClienteProveedor
        {
            public string jsonObject { get; set; }
            public string type { get; set; }
            public bool esCliente { get; set; }
        }

        /// <summary>
        /// Works like SaveConfiguration but stores under a fixed name chosen by esCliente, not
        /// under the converted class name. It returns false after logging when any step throws.
        /// </summary>
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        public bool SaveConfigurationClienteProveedor(ConfigurationWrapperClienteProveedor configuration)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel SaveConfigurationClienteProveedor, Tipo {0}, Usuario {1}, esCliente {2}", configuration.type, usuario.Login, configuration.esCliente));
            // This full name is used only to convert JSON to XML. The storage key is chosen
            // separately below.
            configuration.type = "GestionCFE.ExportacionExcel." + configuration.type + ", GestionCFE";
            try
            {
                var p = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize(configuration.jsonObject, Type.GetType(configuration.type));
                Type mytype = Type.GetType(configuration.type);
                XmlSerializer serializer = new XmlSerializer(mytype);
                StringWriter xmlString = new StringWriter();
                serializer.Serialize(xmlString, p);

                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                // true stores under the CfeEmitidosColumnasReporteClientes name and false under
                // the CfeRecibidosColumnasReporteProveedores name, whatever type was sent. A later
                // load with the same esCliente must pass the same type, or the stored XML is read
                // as a different class.
                string t = configuration.esCliente
                    ? "GestionCFE.ExportacionExcel.CfeEmitidosColumnasReporteClientes, GestionCFE"
                    : "GestionCFE.ExportacionExcel.CfeRecibidosColumnasReporteProveedores, GestionCFE";
                ParametroNvDeUsuario paramNv = ParametroNvDeUsuario.Get(u.Login, t);
                if (paramNv == null)
                {
                    ParametroNvDeUsuario newParam = new ParametroNvDeUsuario();
                    newParam.Nombre = t;
                    newParam.Valor = xmlString.ToString();
                    newParam.Login = u.Login;
                    newParam.Insert();
                }
                else
                {
                    paramNv.Valor = xmlString.ToString();
                    paramNv.Update();
                }
            }
            catch (Exception exception)
            {
                // Same handling as in SaveConfiguration: the error is logged and the caller gets
                // false.
                string msg = "MARTIN FATAL MSG";
                Logger.Instance.Log(LogType.Error, msg, exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the setting saved by SaveConfigurationClienteProveedor. The row is chosen by
        /// esCliente and deserialized as the requested type, or a new instance with AplicarDefault
        /// applied is returned when no row exists.
        /// </summary>
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        [ValidateJsonAntiForgeryToken]
        public Object LoadConfigurationClienteProveedor(string type, bool esCliente)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel LoadConfigurationClienteProveedor, Tipo {0}, Usuario {1}, esCliente {2}", type, usuario.Login, esCliente));
            type = "GestionCFE.ExportacionExcel." + type + ", GestionCFE";
            Usuario u = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            // Same key choice as on save. true maps to the clients key and false to the suppliers
            // key.
            string t = esCliente
                ? "GestionCFE.ExportacionExcel.CfeEmitidosColumnasReporteClientes, GestionCFE"
                : "GestionCFE.ExportacionExcel.CfeRecibidosColumnasReporteProveedores, GestionCFE";
            ParametroNvDeUsuario paramNv = ParametroNvDeUsuario.Get(u.Login, t);
            Object result = null;
            if (paramNv != null)
            {
                // Deserialized with the requested class, not the class named in the key. No "_Ex"
                // renaming applies on this path.
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(Type.GetType(type));
                TextReader reader = new StringReader(paramNv.Valor);
                result = serializer.Deserialize(reader);
                reader.Close();
            }
            else
            {
                // Default path, identical to LoadConfiguration: the class needs a public
                // parameterless constructor and a public parameterless AplicarDefault method.
                result = Activator.CreateInstance(Type.GetType(type));
                Type thisType = result.GetType();
                MethodInfo theMethod = thisType.GetMethod("AplicarDefault");
                Object theValue = theMethod.Invoke(result, null);
            }
            return result;
        }

        /// <summary>
        /// Reports whether the user's column setting for the class has at least one property whose
        /// value is boolean true. Example: a setting where only CfeEmitido_Id is true returns true,
        /// and one where every flag is false or null returns false.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public bool hasColumns(string type)
        {
            Object result = LoadConfiguration(type);
            Type thisType = result.GetType();
            foreach (PropertyInfo prop in thisType.GetProperties())
            {
                // "as bool?" gives null for non-boolean property values, and for a null bool? as
                // well. Only a boxed true matches, so string or numeric properties never count.
                if (prop.GetValue(result, null) as bool? == true) return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the received-document column set and filter with conDetalle true and soloIds
        /// false. It then starts the detailed export, capped at the configured number of rows.
        /// </summary>
        [AuthorizeUser(feature = Features.CfeRecibidos)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public ExportacionCfe ExportarCsvCfeRecibidosConDetalle(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta, DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago, long? proveedorDeuda, bool? tieneRecibo, bool? vencidos)
        {
            var res = CargarExportacionCsvCfeRecibidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, FechaComprobanteHasta, FechaComprobanteDesde, FechaAltaHasta, FechaAltaDesde, Rut, Anulado, Estado, Etiqueta, ImporteDesde, ImporteHasta, Orden, CuentaTerceros, moneda, pendienteDePago, proveedorDeuda, tieneRecibo, vencidos, true, false);
            CfeRecibidosColumnasReporte columnasExportacion = res.Item1;
            BelreVex.Cfe.Common.Entities.CfeRecibidoFilter filter = res.Item2;

            // The row cap comes from the maximoRegistrosCarga app setting, and 50000 is used when
            // the key is absent. A present but non-numeric value makes int.Parse throw.
            int maximoRegistrosCarga = ConfigurationManager.AppSettings["maximoRegistrosCarga"] != null ? int.Parse(ConfigurationManager.AppSettings["maximoRegistrosCarga"]) : 50000;
            return CfeRecibido.ExportarExcelConDetalle(columnasExportacion, filter, maximoRegistrosCarga);
        }

        /// <summary>
        /// Same flow as the received-document export, but the filter comes from the
        /// commercial-acceptance rules, which always limit results to the two fixed estados set
        /// there.
        /// </summary>
        [AuthorizeUser(feature = Features.AceptacionComercial)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public ExportacionCfe ExportarCsvAceptacionComercialConDetalle(int Filtro, int? TipoCfe, string Serie, int? Numero, string Rut, int? FormPago, DateTime? FechaDocumentoDesde, DateTime? FechaDocumentoHasta, int? Etiqueta, int? Orden)
        {
            var res = CargarExportacionCsvAceptacionComercial(Filtro, TipoCfe, Serie, Numero, Rut, FormPago, FechaDocumentoDesde, FechaDocumentoHasta, Etiqueta, Orden, true);
            CfeRecibidosColumnasReporte columnasExportacion = res.Item1;
            BelreVex.Cfe.Common.Entities.CfeRecibidoFilter filter = res.Item2;

            int maximoRegistrosCarga = ConfigurationManager.AppSettings["maximoRegistrosCarga"] != null ? int.Parse(ConfigurationManager.AppSettings["maximoRegistrosCarga"]) : 50000;
            return CfeRecibido.ExportarExcelConDetalle(columnasExportacion, filter, maximoRegistrosCarga);
        }

        /// <summary>
        /// Builds the issued-document column set and filter, then starts the detailed export with
        /// the same row cap. The positional true passed to the builder is conDetalle. The Usuario
        /// string parameter is passed on as usuarioFiltro for the Filtro 2 and 6 filters.
        /// </summary>
        [AuthorizeUser(feature = Features.CfeEmitidos)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public ExportacionCfe ExportarCsvCfeEmitidosConDetalle(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, bool? Anulado, bool? ObservadoPorDgi, bool? RechazadoPorDgi, bool? RechazadoPorReceptor, int? TipoDocumentoReceptor, string DocumentoReceptor, DateTime? FechaFirmaDesde, DateTime? FechaFirmaHasta, string HoraDesde, string HoraHasta, DateTime? FechaDesde, DateTime? FechaHasta, string IdExterno, int? Sucursal, int? Caja, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, string moneda = null, bool? tieneRecibo = null, int? estadoPlataformaPago = null, bool? vencidos = null, int? TipoCfePago = null, bool? pendienteDeCobro = null, long? clienteCobranza = null, bool? cuentaTerceros = null, int? TipoDocumentoMandante = null, string DocumentoMandante = "" , string NombreMandante = "", int? ModalidadDeVenta = null, string Usuario = null )
        {
            var res = CargarExportacionCsvCfeEmitidos(Filtro, TipoCfe, Serie, NumeroDesde, NumeroHasta, IdEmpresa, Anulado, ObservadoPorDgi, RechazadoPorDgi, RechazadoPorReceptor, TipoDocumentoReceptor, DocumentoReceptor, FechaFirmaDesde, FechaFirmaHasta, HoraDesde, HoraHasta, FechaDesde, FechaHasta, IdExterno, Sucursal, Caja, Etiqueta, ImporteDesde, ImporteHasta, Orden, moneda, tieneRecibo, estadoPlataformaPago, vencidos, TipoCfePago, pendienteDeCobro, clienteCobranza, cuentaTerceros, true, TipoDocumentoMandante, DocumentoMandante, NombreMandante, ModalidadDeVenta, Usuario);

            int maximoRegistrosCarga = ConfigurationManager.AppSettings["maximoRegistrosCarga"] != null ? int.Parse(ConfigurationManager.AppSettings["maximoRegistrosCarga"]) : 50000;
            return CfeEmitido.ExportarExcelConDetalle(res.Item1, res.Item2, maximoRegistrosCarga);
        }

        /// <summary>
        /// The company for the report is taken from Session["IdEmpresaApi"], not from a request
        /// parameter. The remaining arguments pass through unchanged.
        /// </summary>
        [AuthorizeUser(feature = Features.Reportes)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public BelreVex.Cfe.Common.Exportation.ExportacionCfe ExportarReporteVentasPorArticulo(DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato, int? sucursal, int? terminal, string codigo, string nombre, int? tipoDoc, string nroDoc)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel ExportarReporteVentasPorArticulo, Usuario {0}", usuario.Login));
            return CfeEmitido.ExportarReporteVentaPorArticulos(fechaDesde, fechaHasta, (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"], formato, sucursal, terminal, codigo, nombre, tipoDoc, nroDoc);
        }

        /// <summary>
        /// Logs the request and passes the date, branch id and output format straight to
        /// BitacoraStock.ExportarReporteStock.
        /// </summary>
        [AuthorizeUser(feature = Features.Reportes)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public ExportacionCfe ExportarReporteStock(DateTime fecha, int idSucursal, FormatoGeneracionReporte formato)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel ExportarReporteStock, Usuario {0}", usuario.Login));
            return BitacoraStock.ExportarReporteStock(fecha, idSucursal, formato);
        }


        /// <summary>
        /// Turns issued-document query parameters into the column set to export and a
        /// CfeEmitidoFilter subclass chosen by Filtro. Supported codes are 1 through 6, 8, 9 and
        /// 10, and any other code returns null. soloIds replaces the stored columns with a set
        /// holding only the Id. The MontoPendiente column is dropped for users who are neither
        /// administrators nor flagged in the session.
        /// </summary>
        [AuthorizeUser(feature = Features.CfeEmitidos)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public static Tuple<CfeEmitidosColumnasReporte, CfeEmitidoFilter> CargarExportacionCsvCfeEmitidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, bool? Anulado, bool? ObservadoPorDgi, bool? RechazadoPorDgi, bool? RechazadoPorReceptor, int? TipoDocumentoReceptor, string DocumentoReceptor, DateTime? FechaFirmaDesde, DateTime? FechaFirmaHasta, string HoraDesde, string HoraHasta, DateTime? FechaDesde, DateTime? FechaHasta, string IdExterno, int? Sucursal, int? Caja, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, string moneda = null, bool? tieneRecibo = null, int? estadoPlataformaPago = null, bool? vencidos = null, int? TipoCfePago = null, bool? pendienteDeCobro = null, long? clienteCobranza = null, bool? cuentaTerceros = null, bool conDetalle = false, int? TipoDocumentoMandante = null, string DocumentoMandante = "", string NombreMandante = "" , int? ModalidadDeVenta = null, string usuarioFiltro = null, bool soloIds = false)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel ExportarCsvCfeEmitidos{0}, Usuario {1}", conDetalle ? "ConDetalle" : "", usuario.Login));
            // The company check runs only when a non-zero IdEmpresa is given. It also runs before
            // the Etiqueta override below, so the session company used with a label is not passed
            // through it here.
            if(IdEmpresa != 0) Autorizador.autorizarEmpresa(IdEmpresa);
            // When a label is given, the company id is replaced with the session company, whatever
            // IdEmpresa was sent.
            if (Etiqueta != null)
            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"];
            }

            bool? Cobranza = null;

            // A TipoCfe above 1000 encodes a collection variant. Example: 1110 becomes 111 with
            // Cobranza true, and 1115 also becomes 111 because integer division truncates. 111
            // leaves TipoCfe as is with Cobranza false. Null or exactly 1000 leaves Cobranza null.
            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe = TipoCfe / 10;
                Cobranza = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
                Cobranza = false;

            // A new controller is needed because this method is static and LoadConfiguration is an
            // instance method.
            ExportacionExcelController exportacionExcelCtrl = new ExportacionExcelController();

            CfeEmitidosColumnasReporte columnasExportacion = null;            
            // With soloIds the export carries only the Id column, ignoring what the user stored.
            if(soloIds)
            {
                columnasExportacion = new CfeEmitidosColumnasReporte();
                columnasExportacion.CfeEmitido_Id = true;
            }
            else
            {
                columnasExportacion = (CfeEmitidosColumnasReporte)exportacionExcelCtrl.LoadConfiguration("CfeEmitidosColumnasReporte");
            }

            // The session entry must hold a bool, since the cast fails on null. A
            // non-administrator with the flag false loses the MontoPendiente column even if it was
            // chosen.
            var resultExcelMontoPendiente = (bool)System.Web.HttpContext.Current.Session["tieneResultsetExcelMontoPendiente"];
            if(columnasExportacion != null && usuario.Tipo != TipoUsuario.Administrador && resultExcelMontoPendiente == false)
            {
                columnasExportacion.CfeEmitido_MontoPendiente = false;
            }

            TimeSpan? HDesde = null;
            TimeSpan? HHasta = null;

            // The block runs unless both hours are exactly "00:00" and "23:59", meaning a full day
            // adds no hour filter. A null hour still enters but is skipped by the checks inside,
            // which leaves that bound null.
            if (HoraDesde != "00:00" || HoraHasta != "23:59")
            {
                if (HoraDesde != null && HoraDesde != "")
                {
                    // Expects "H:M" text. Example: "08:30" gives hd 8 and md 30, so HDesde becomes
                    // 08:30:00. Text without a colon or with non-numeric parts throws.
                    int hd = int.Parse(HoraDesde.Split(':')[0]);
                    int md = int.Parse(HoraDesde.Split(':')[1]);
                    HDesde = new TimeSpan(hd, md, 0);
                }

                if (HoraHasta != null && HoraHasta != "")
                {
                    int hh = int.Parse(HoraHasta.Split(':')[0]);
                    int mh = int.Parse(HoraHasta.Split(':')[1]);
                    HHasta = new TimeSpan(hh, mh, 0);
                }
            }

            // Filtro 1 filters by number. The cast of TipoCfe and Cobranza.Value require TipoCfe
            // to be supplied and not equal to 1000. NumeroDesde and NumeroHasta are copied only
            // when given, so the filter's own defaults stand otherwise.
            if (Filtro == 1)
            {
                BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumber filter = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumber();
                filter.TipoCfe = (CfeTypes)TipoCfe;
                filter.Cobranza = Cobranza.Value;
                filter.Serie = Serie;
                if (NumeroDesde != null)
                    filter.NumeroDesde = NumeroDesde.Value;
                if (NumeroHasta != null)
                    filter.NumeroHasta = NumeroHasta.Value;
                filter.IdEmpresa = IdEmpresa;
                filter.IdEtiqueta = Etiqueta;
                if (ImporteDesde != null)
                    filter.ImporteMayorA = ImporteDesde;
                if (ImporteHasta != null)
                    filter.ImporteMenorA = ImporteHasta;
                // The integer order code is cast straight to CfeEmitidoOrder, and no order is set
                // when it is null.
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 2)
            {
                // Filtro 2 filters by signature date. FechaFirmaDesde and FechaFirmaHasta are both
                // required here, while TipoCfe is optional and Cobranza may stay null.
                BelreVex.Cfe.Common.Entities.CfeEmitidoFilterBySignDate filter = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterBySignDate();
                if (TipoCfe != null)
                    filter.TipoCfe = (CfeTypes)TipoCfe;
                filter.Cobranza = Cobranza;
                filter.Anulado = Anulado;
                filter.FechaFirmaFrom = FechaFirmaDesde.Value;
                filter.FechaFirmaTo = FechaFirmaHasta.Value;
                filter.IdEmpresa = IdEmpresa;
                filter.ObservadoPorDgi = ObservadoPorDgi;
                filter.RechazadoPorDgi = RechazadoPorDgi;
                filter.RechazadoPorReceptor = RechazadoPorReceptor;
                filter.IdEtiqueta = Etiqueta;
                filter.HoraFrom = HDesde;
                filter.HoraTo = HHasta;
                if (ImporteDesde != null)
                    filter.ImporteMayorA = ImporteDesde;
                if (ImporteHasta != null)
                    filter.ImporteMenorA = ImporteHasta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                filter.PagoTerceros = cuentaTerceros;
                filter.Usuario = usuarioFiltro;
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 3)
            {
                // Filtro 3 looks up by external id: IdExterno is used as the filter's Uuid.
                var filter = new CfeEmitidoFilterByUuid();
                filter.IdEmpresa = IdEmpresa;
                filter.Uuid = IdExterno;
                filter.IdEtiqueta = Etiqueta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                var queryExportExcel = BelreVex.Cfe.Common.Entities.CfeEmitido.ExportarExcel(columnasExportacion, filter);
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 4)
            {
                // Filtro 4 filters by receiver document. TipoDocumentoReceptor is required, and
                // the signature-date bounds are copied even when null.
                var filter = new CfeEmitidoFilterByReceptor();
                filter.TipoDocRecep = TipoDocumentoReceptor.Value;
                filter.DocRecep = DocumentoReceptor;
                filter.FechaFirmaFrom = FechaFirmaDesde;
                filter.FechaFirmaTo = FechaFirmaHasta;
                filter.IdEmpresa = IdEmpresa;
                filter.IdEtiqueta = Etiqueta;
                filter.HoraFrom = HDesde;
                filter.HoraTo = HHasta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                var queryExportExcel = BelreVex.Cfe.Common.Entities.CfeEmitido.ExportarExcel(columnasExportacion, filter);
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 5)
            {
                // Filtro 5 filters by branch and register. Every date bound is optional and is set
                // only when given.
                var filter = new CfeEmitidoFilterByTerminal();
                if (FechaFirmaDesde.HasValue)
                    filter.FechaFirmaFrom = FechaFirmaDesde.Value;
                if (FechaFirmaHasta.HasValue)
                    filter.FechaFirmaTo = FechaFirmaHasta.Value;
                if (FechaDesde.HasValue)
                    filter.FechaComprobanteFrom = FechaDesde.Value;
                if (FechaHasta.HasValue)
                    filter.FechaComprobanteTo = FechaHasta.Value;
                filter.IdEmpresa = IdEmpresa;
                filter.IdSucursal = Sucursal;
                filter.IdCaja = Caja;
                filter.IdEtiqueta = Etiqueta;
                filter.HoraFrom = HDesde;
                filter.HoraTo = HHasta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                var queryExportExcel = BelreVex.Cfe.Common.Entities.CfeEmitido.ExportarExcel(columnasExportacion, filter);
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 6)
            {
                // Filtro 6 filters by document date. FechaDesde and FechaHasta are both required.
                var filter = new CfeEmitidoFilterByFechaComprobante();
                if (TipoCfe != null)
                    filter.TipoCfe = (CfeTypes)TipoCfe;
                filter.Cobranza = Cobranza;
                filter.Anulado = Anulado;
                filter.FechaComprobanteFrom = FechaDesde.Value;
                filter.FechaComprobanteTo = FechaHasta.Value;
                filter.IdEmpresa = IdEmpresa;
                filter.ObservadoPorDgi = ObservadoPorDgi;
                filter.RechazadoPorDgi = RechazadoPorDgi;
                filter.RechazadoPorReceptor = RechazadoPorReceptor;
                filter.IdEtiqueta = Etiqueta;
                if (ImporteDesde != null)
                    filter.ImporteMayorA = ImporteDesde;
                if (ImporteHasta != null)
                    filter.ImporteMenorA = ImporteHasta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                filter.PagoTerceros = cuentaTerceros;
                filter.Usuario = usuarioFiltro;
                var queryExportExcel = BelreVex.Cfe.Common.Entities.CfeEmitido.ExportarExcel(columnasExportacion, filter);
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 8)
            {
                // Filtro 8 covers pending collections. The document type here comes from
                // TipoCfePago, not the decoded TipoCfe. An empty moneda leaves the currency unset,
                // while a null moneda passes the check and assigns null.
                var filter = new CfeEmitidoFilterPendientes();
                filter.IdEmpresa = IdEmpresa;
                filter.FechaComprobanteDesde = FechaDesde.Value;
                filter.FechaComprobanteHasta = FechaHasta.Value;
                if (TipoCfePago != null)
                    filter.TipoCfe = (CfeTypes)TipoCfePago;
                if (moneda != "")
                    filter.Moneda = moneda;
                filter.IdEtiqueta = Etiqueta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                // The integer status code is cast to the nullable EstadoPlataformaPago enum, so
                // null stays null.
                filter.EstadoPlataformaPago = (EstadoPlataformaPago?)estadoPlataformaPago;
                filter.ReciboEmitido = tieneRecibo;
                filter.Vencidos = vencidos;
                filter.IdCliente = clienteCobranza;
                filter.PendienteDeCobro = pendienteDeCobro;
                var queryExportExcel = BelreVex.Cfe.Common.Entities.CfeEmitido.ExportarExcel(columnasExportacion, filter);
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 9)
            {
                // Filtro 9 filters by principal document type, number and name. The date bounds
                // are optional.
                var filter = new CfeEmitidoFilterByMandante();
                filter.TipoDoc = TipoDocumentoMandante;
                filter.NumeroDoc = DocumentoMandante;
                filter.Nombre = NombreMandante;
                filter.IdEmpresa = IdEmpresa;
                if (FechaDesde.HasValue)
                    filter.FechaComprobanteFrom = FechaDesde.Value;
                if (FechaHasta.HasValue)
                    filter.FechaComprobanteTo = FechaHasta.Value;
                filter.IdEtiqueta = Etiqueta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                var queryExportExcel = BelreVex.Cfe.Common.Entities.CfeEmitido.ExportarExcel(columnasExportacion, filter);
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 10)
            {
                // Filtro 10 filters by sales mode. TipoCfe and the date bounds are optional.
                var filter = new CfeEmitidoFilterByModalidadDeVenta();
                if (TipoCfe != null)
                    filter.TipoCfe = (CfeTypes)TipoCfe;
                filter.ModalidadDeVenta = ModalidadDeVenta;
                filter.IdEmpresa = IdEmpresa;
                if (FechaDesde.HasValue)
                    filter.FechaComprobanteFrom = FechaDesde.Value;
                if (FechaHasta.HasValue)
                    filter.FechaComprobanteTo = FechaHasta.Value;
                filter.IdEtiqueta = Etiqueta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeEmitidoOrder?)Orden : null;
                return new Tuple<CfeEmitidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter>(columnasExportacion, filter);
            }
            // Reached for any Filtro not handled above, such as 7. Callers receive null instead of
            // a tuple.
            return null;
        }

        /// <summary>
        /// Builds the column set and filter for commercial acceptance. Every branch uses the
        /// session company and the estados DebeSerEnviadoAlErp and DEVOLUCIONTOTAL. Filtro 1, 2, 4
        /// and 5 add their own criteria, and any other value, 3 included, gets the base filter.
        /// </summary>
        [AuthorizeUser(feature = Features.AceptacionComercial)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public static Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter> CargarExportacionCsvAceptacionComercial(int Filtro, int? TipoCfe, string Serie, int? Numero, string Rut, int? FormPago, DateTime? FechaDocumentoDesde, DateTime? FechaDocumentoHasta, int? Etiqueta, int? Orden, bool conDetalle = false)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel ExportarCsvAceptacionComercial{0}, Usuario {1}", conDetalle ? "ConDetalle" : "", usuario.Login));
            // An empty RUT is turned into null so the filter treats it as "no RUT".
            if (Rut == "")
                Rut = null;

            var exportacionExcelCtrl = new ExportacionExcelController();

            // The stored columns are always used here. There is no soloIds option and no
            // MontoPendiente trimming on this path.
            var columnasExportacion = (CfeRecibidosColumnasReporte)exportacionExcelCtrl.LoadConfiguration("CfeRecibidosColumnasReporte");

            bool? cobranza = null;

            // Same type decoding as for issued documents: values above 1000 are divided by 10 and
            // marked as collections.
            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe = TipoCfe / 10;
                cobranza = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
                cobranza = false;

            // Filtro 1 matches a single number by setting both bounds to Numero. Example: Numero
            // 45 gives range 45 to 45.
            if (Filtro == 1)
            {
                
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByEstado
                {
                    IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"],
                    TipoCfe = TipoCfe == null ? (CfeTypes?)null : (CfeTypes)TipoCfe,
                    Cobranza = cobranza,
                    Serie = Serie,
                    NumeroDesde = Numero,
                    NumeroHasta = Numero,
                    RutEmisor = Rut,
                    Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                    EstadoAlternativo = EstadoCfeRecibido.DEVOLUCIONTOTAL,
                    IdEtiqueta = Etiqueta,
                    Order = Orden == null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)null : (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder)Orden
                };
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 2)
            {
                // The integer payment form is cast to FormaPago only when given, so otherwise no
                // payment form is filtered.
                FormaPago? formaPago = null;

                if (FormPago.HasValue)
                {
                    formaPago = (FormaPago)FormPago.Value;
                }

                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByEstado
                {
                    IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"],
                    Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                    EstadoAlternativo = EstadoCfeRecibido.DEVOLUCIONTOTAL,
                    RutEmisor = Rut,
                    FormaPago = formaPago,
                    IdEtiqueta = Etiqueta,
                    Order = Orden == null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)null : (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder)Orden
                };
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 4)
            {
                // Filtro 4 filters by document date, and both FechaDocumentoDesde and
                // FechaDocumentoHasta are required.
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByFechaComprobante
                {
                    Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                    EstadoAlternativo = EstadoCfeRecibido.DEVOLUCIONTOTAL,
                    FechaComprobanteFrom = FechaDocumentoDesde.Value,
                    FechaComprobanteTo = FechaDocumentoHasta.Value,
                    IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"],
                    RutEmisor = Rut,
                    IdEtiqueta = Etiqueta,
                    Order = Orden == null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)null : (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder)Orden
                };
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 5)
            {
                // Filtro 5 limits results to cash payment (FormaPago.Contado) regardless of the
                // FormPago parameter.
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByEstado
                {
                    IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"],
                    Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                    EstadoAlternativo = EstadoCfeRecibido.DEVOLUCIONTOTAL,
                    FormaPago = FormaPago.Contado,
                    IdEtiqueta = Etiqueta,
                    Order = Orden == null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)null : (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder)Orden
                };
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else
            {
                // Fallback for every other Filtro: company, the two estados, label and order only.
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByEstado
                {
                    IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"],
                    Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                    EstadoAlternativo = EstadoCfeRecibido.DEVOLUCIONTOTAL,
                    IdEtiqueta = Etiqueta,
                    Order = Orden == null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)null : (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder)Orden
                };
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
        }

        /// <summary>
        /// Turns received-document query parameters into the column set and a CfeRecibidoFilter
        /// subclass chosen by Filtro. Codes 1, 2, 3, 5, 6 and 7 are handled, and any other value
        /// throws ApplicationException. Company authorization, the label override, type decoding,
        /// soloIds and MontoPendiente trimming follow the same rules as the issued-document
        /// builder.
        /// </summary>
        [AuthorizeUser(feature = Features.CfeRecibidos)]
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpGet]
        public static Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter> CargarExportacionCsvCfeRecibidos(int Filtro, int? TipoCfe, string Serie, int? NumeroDesde, int? NumeroHasta, int IdEmpresa, DateTime? FechaComprobanteHasta, DateTime? FechaComprobanteDesde, DateTime? FechaAltaHasta, DateTime? FechaAltaDesde, string Rut, bool? Anulado, int? Estado, int? Etiqueta, decimal? ImporteDesde, decimal? ImporteHasta, int? Orden, bool? CuentaTerceros, string moneda, bool? pendienteDePago, long? proveedorDeuda, bool? tieneRecibo, bool? vencidos, bool conDetalle = false, bool soloIds = false)
        {
            Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, string.Format("Controller de ExportacionExcel ExportarCsvCfeRecibidos{0}, Usuario {1}", conDetalle ? "ConDetalle" : "", usuario.Login));
            // As in the issued-document builder, the check runs only for a non-zero IdEmpresa and
            // before a label swaps in the session company.
            if (IdEmpresa != 0) Autorizador.autorizarEmpresa(IdEmpresa);
            if (Etiqueta != null)
            {
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaApi"];
            }

            if (Rut == "")
                Rut = null;

            bool? Cobranza = null;

            // Example: 1112 becomes 111 with Cobranza true, 111 gives Cobranza false, and null or
            // 1000 leaves Cobranza null.
            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe = TipoCfe / 10;
                Cobranza = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
                Cobranza = false;

            ExportacionExcelController exportacionExcelCtrl = new ExportacionExcelController();
            
            CfeRecibidosColumnasReporte columnasExportacion = null;            
            if(soloIds)
            {
                columnasExportacion = new CfeRecibidosColumnasReporte();
                columnasExportacion.CfeRecibido_Id = true;
            }
            else
            {
                columnasExportacion = (CfeRecibidosColumnasReporte)exportacionExcelCtrl.LoadConfiguration("CfeRecibidosColumnasReporte");
            }
            // The session flag must be a bool. Non-administrators without it lose the
            // CfeRecibido_MontoPendiente column.
            var resultExcelMontoPendiente = (bool)System.Web.HttpContext.Current.Session["tieneResultsetExcelMontoPendiente"];
            if(columnasExportacion != null && usuario.Tipo != TipoUsuario.Administrador && resultExcelMontoPendiente == false)
            {
                columnasExportacion.CfeRecibido_MontoPendiente = false;
            }

            // Filtro 1 filters by number. Unlike the issued-document case, TipoCfe and Cobranza
            // are optional and are copied only when set.
            if (Filtro == 1)
            {
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByNumber();
                if (TipoCfe != null)
                    filter.TipoCfe = (CfeTypes)TipoCfe;
                if (Cobranza != null)
                    filter.Cobranza = Cobranza.Value;
                filter.Serie = Serie;
                if (NumeroDesde != null)
                    filter.NumeroDesde = NumeroDesde.Value;
                if (NumeroHasta != null)
                    filter.NumeroHasta = NumeroHasta.Value;
                filter.IdEmpresa = IdEmpresa;
                filter.RutEmisor = Rut;
                filter.IdEtiqueta = Etiqueta;

                if (ImporteDesde != null)
                    filter.ImporteMayorA = ImporteDesde;
                if (ImporteHasta != null)
                    filter.ImporteMenorA = ImporteHasta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)Orden : null;
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 2)
            {
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByFechaComprobante();
                if (ImporteDesde != null)
                    filter.ImporteMayorA = ImporteDesde;
                if (ImporteHasta != null)
                    filter.ImporteMenorA = ImporteHasta;
                // The single Estado parameter fills both Estado and EstadoAlternativo, so a given
                // status is matched through either field.
                filter.Estado = Estado != null ? (BelreVex.Cfe.Common.EstadoCfeRecibido?)Estado : null;
                filter.EstadoAlternativo = Estado != null ? (BelreVex.Cfe.Common.EstadoCfeRecibido?)Estado : null;
                filter.FechaComprobanteFrom = FechaComprobanteDesde.Value;
                filter.FechaComprobanteTo = FechaComprobanteHasta.Value;
                filter.IdEmpresa = IdEmpresa;
                filter.IdEtiqueta = Etiqueta;
                filter.TipoCfe = TipoCfe != null ? (CfeTypes?)TipoCfe : null;
                filter.Cobranza = Cobranza;
                // Rut was already turned from empty to null above. This therefore assigns null
                // when no RUT was sent.
                if (Rut != "")
                    filter.RutEmisor = Rut;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)Orden : null;
                filter.PagoTerceros = CuentaTerceros;
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 3)
            {
                // Filtro 3 reuses the document-date parameters as bounds on the ERP send date, and
                // both are required.
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByFechaEnvioErp();
                filter.FechaEnvioErpFrom = FechaComprobanteDesde.Value;
                filter.FechaEnvioErpTo = FechaComprobanteHasta.Value;
                filter.IdEmpresa = IdEmpresa;
                if (Rut != "")
                    filter.RutEmisor = Rut;
                filter.Anulado = Anulado;
                filter.IdEtiqueta = Etiqueta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)Orden : null;
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);

            }
            else if (Filtro == 5)
            {
                // Filtro 5 filters by creation date. FechaAltaDesde and FechaAltaHasta are both
                // required.
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByFechaAlta();
                filter.FechaAltaFrom = FechaAltaDesde.Value;
                filter.FechaAltaTo = FechaAltaHasta.Value;
                filter.Estado = Estado != null ? (BelreVex.Cfe.Common.EstadoCfeRecibido?)Estado : null;
                filter.EstadoAlternativo = Estado != null ? (BelreVex.Cfe.Common.EstadoCfeRecibido?)Estado : null;
                filter.IdEmpresa = IdEmpresa;
                filter.IdEtiqueta = Etiqueta;
                filter.TipoCfe = TipoCfe != null ? (CfeTypes?)TipoCfe : null;
                filter.Cobranza = Cobranza;
                if (Rut != "")
                    filter.RutEmisor = Rut;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)Orden : null;
                filter.PagoTerceros = CuentaTerceros;
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 6)
            {
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByFechaComprobante();
                // Filtro 6 lets both dates be open. A missing start uses a fixed early date, and a
                // missing end uses two months after the current time.
                filter.FechaComprobanteFrom = FechaComprobanteDesde.HasValue ? FechaComprobanteDesde.Value : new DateTime(2012, 1, 1);
                filter.FechaComprobanteTo = FechaComprobanteHasta.HasValue ? FechaComprobanteHasta.Value : DateTime.Now.AddMonths(2);
                filter.Estado = Estado != null ? (BelreVex.Cfe.Common.EstadoCfeRecibido?)Estado : null;
                filter.EstadoAlternativo = Estado != null ? (BelreVex.Cfe.Common.EstadoCfeRecibido?)Estado : null;
                filter.IdEmpresa = IdEmpresa;
                filter.IdEtiqueta = Etiqueta;
                if (Rut != "")
                    filter.RutEmisor = Rut;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)Orden : null;
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else if (Filtro == 7)
            {
                // Filtro 7 covers supplier debt. Both document dates are required, an empty moneda
                // leaves the currency unset, and the supplier id comes from proveedorDeuda.
                var filter = new BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByDeuda();
                filter.IdEmpresa = IdEmpresa;
                filter.FechaComprobanteDesde = FechaComprobanteDesde.Value;
                filter.FechaComprobanteHasta = FechaComprobanteHasta.Value;
                if (TipoCfe != null)
                    filter.TipoCfe = (CfeTypes)TipoCfe;
                if (moneda != "")
                    filter.Moneda = moneda;
                filter.IdEtiqueta = Etiqueta;
                filter.Order = Orden != null ? (BelreVex.Cfe.Common.Entities.CfeRecibidoOrder?)Orden : null;
                filter.ReciboEmitido = tieneRecibo;
                filter.Vencidos = vencidos;
                filter.IdProveedor = proveedorDeuda;
                filter.PendienteDePago = pendienteDePago;
                return new Tuple<CfeRecibidosColumnasReporte, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter>(columnasExportacion, filter);
            }
            else
                throw new ApplicationException("Filtro de cfe recibido invalido");
        }

        /// <summary>
        /// Passes the export id straight to CfeBase.ConsultarExportacionCfe and returns whatever it
        /// reports for that export.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public ExportacionCfe ConsultarExportacionCfe(int idExportacion)
        {
            return CfeBase.ConsultarExportacionCfe(idExportacion);
        }

        /// <summary>
        /// Passes the export id straight to CfeBase.CancelarExportacionCfe. The action returns
        /// nothing.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public void CancelarExportacionCfe(int idExportacion)
        {
            CfeBase.CancelarExportacionCfe(idExportacion);
        }

        /// <summary>
        /// Reports whether the user's stored received-document columns ask for line detail or
        /// payment-method data. LoadConfiguration supplies defaults when nothing is stored.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public bool ExportacionExcelConDetalleCfeRecibidos()
        {
            var columnas = (CfeRecibidosColumnasReporte)LoadConfiguration("CfeRecibidosColumnasReporte");
            // A null flag counts as false. Example: DetalleCfe null and MedioPagoCfe true gives
            // true.
            if ((columnas.DetalleCfe != null && columnas.DetalleCfe.Value == true) || (columnas.MedioPagoCfe != null && columnas.MedioPagoCfe.Value == true))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reports whether the user's stored issued-document columns ask for line detail, payment
        /// methods or extra issuer information.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGet]
        public bool ExportacionExcelConDetalleCfeEmitidos()
        {
            var columnas = (CfeEmitidosColumnasReporte)LoadConfiguration("CfeEmitidosColumnasReporte");
            // Comparing a bool? with "== true" yields false for null, so an unset
            // InfoAdicionalEmisor does not count.
            if ((columnas.DetalleCfe != null && columnas.DetalleCfe.Value == true) || (columnas.MedioPagoCfe != null && columnas.MedioPagoCfe.Value == true)
                || columnas.DatosAuxiliarExportacionCfeEmitido_InfoAdicionalEmisor == true || columnas.DatosAuxiliarExportacionCfeEmitido_InfoAdicionalEmisor == true)
                return true;
            else
                return false;
        }
    }
}
