/*
 * Answers WCF queries about issued CFE records. It can return lists of those denied by the DGI or
 * counts of those pending submission, filtered by company RUT, branch commerce code or terminal
 * code, and it can render one record as stylesheet output, PDF or images. Each query first
 * resolves the company, branch or register, then asks CfeEmitido for matching rows; list results
 * are mapped by BuildArrayComprobantes. The HTML and advanced queries share
 * ConsultaConMontoYCodigoInterna, which checks a security code and, for listed types, the amount
 * before transforming the stored XML. The PDF and image calls hand the stored record and print
 * settings to a printing-service client.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.IO;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core;
using CfeTypes = BelreVex.Cfe.Common.CfeTypes;
using FormatoRepresentacionImpresa = BelreVex.Cfe.Common.FormatoRepresentacionImpresa;

namespace BelreVex.Cfe.WebServices
{
    /// <summary>
    /// Service implementation of IConsultaCfe. Every query and HTML method follows the same error
    /// policy: an ApplicationException keeps its message and reaches the caller unchanged, while
    /// any other exception is logged and replaced by a generic internal-error ApplicationException.
    /// The PDF and image methods have no such wrapper.
    /// </summary>
    public class ConsultaCfe : IConsultaCfe
    {
        /// <summary>
        /// Backing field for Logger; it stays null until first use unless a logger is assigned
        /// through the setter.
        /// </summary>
        private Trx.Logging.ILogger _logger;
        public string LoggerName { get; set; }
        public Trx.Logging.ILogger Logger
        {
            // Created lazily on first read from LoggerName, falling back to "root" when no name
            // was set. Changing LoggerName after the first read has no effect, because the cached
            // instance is reused.
            get { return _logger ?? (_logger = Trx.Logging.LogManager.GetLogger(LoggerName ?? "root")); }
            set { _logger = value; }
        }
        #region Auxiliares
        /// <summary>
        /// Maps issued records to the Comprobante data contract in input order, adding commerce and
        /// terminal codes when the record has a register. It keeps the last Caja and Sucursal
        /// fetched, so a run of records with the same register costs one lookup instead of one per
        /// record.
        /// </summary>
        private Comprobante[] BuildArrayComprobantes(List<CfeEmitido> cfeEmitidos)
        {
            // A null or empty list yields null, not an empty array, so every list query documents
            // "Puede ser null".
            if (cfeEmitidos == null || cfeEmitidos.Count == 0) return null;
            var result = new Comprobante[cfeEmitidos.Count];
            Caja caja = null;
            Sucursal sucursal = null;
            // Walking backwards still writes each entry to result[i], so output order matches
            // input order; only the lookup cache sees the records in reverse.
            for (int i = cfeEmitidos.Count - 1; i >= 0; i--)
            {
                var cfe = cfeEmitidos[i];
                result[i] = new Comprobante { Numero = cfe.Numero, Serie = cfe.Serie, TipoCfe = (int)cfe.TipoCfe };
                if (cfe.IdCaja != null)
                {
                    // Fetch again only when the register changes. For example, registers 7, 7, 9
                    // (read back to front) trigger lookups for 7 and 9 only.
                    if (caja == null || caja.Id != cfe.IdCaja.Value)
                        caja = Caja.Get(cfe.IdCaja.Value);
                    // The branch is looked up from the register's IdSucursal, so a register change
                    // that stays in the same branch reuses the cached Sucursal.
                    if (sucursal == null || sucursal.Id != caja.IdSucursal)
                        sucursal = Sucursal.Get(caja.IdSucursal);
                    result[i].CodigoComercio = sucursal.CodigoComercio;
                    result[i].CodigoTerminal = caja.CodigoTerminal;
                }
                // Uuid is copied only when present; otherwise the contract field keeps its
                // default.
                if(cfe.Uuid!=null)
                {
                    result[i].Uuid = cfe.Uuid;
                }
            }
            return result;
        }
        #endregion
        #region IConsultaCfe Members
        /// <summary>
        /// Obtiene los CFE denegados por la DGI para la fecha indicada.
        /// </summary>
        /// <param name="rut">RUT de la Empresa cuyos comprobantes rechazados desea consultar.</param>
        /// <param name="fechaComprobante">Fecha del comprobante.</param>
        /// <returns>Arreglo con la información del comprobante. Puede ser null.</returns>
        public Comprobante[] ComprobantesPorEmpresaDenegadosPorDgi(string rut, DateTime fechaComprobante)
        {
            // Resolve the company by RUT first; an unknown RUT ends in a descriptive
            // ApplicationException, not an empty result.
            try
            {
                var empresa = Empresa.Get(rut);
                if (empresa == null) throw new ApplicationException(@"No se ha encontrado la empresa por el RUT indicado.");
                // Obtener comprobantes.
                var cfeEmitidos = CfeEmitido.GetPorEmpresaDenegadosPorDgi(empresa.Id, fechaComprobante,
                    false, false);
                // The result may be null when the company has no denied records for that date.
                return BuildArrayComprobantes(cfeEmitidos);
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                // The detail stays in the log, and the caller sees only the generic message below.
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Obtiene la cantidad de CFE por una empresa para la fecha de comprobante indicada.
        /// </summary>
        /// <param name="rut">RUT de la Empresa cuyos comprobantes por ser enviados a la DGI desea consultar.</param>
        /// <param name="fechaComprobante">Fecha del comprobante.</param>
        /// <returns>Número de comprobantes que han sido encolados para ser enviados a la DGI.</returns>
        public int ComprobantesPorEmpresaPorSerEnviadosADgi(string rut, DateTime fechaComprobante)
        {
            // Same shape as the list query, but the count comes straight from CfeEmitido with no
            // mapping step.
            try
            {
                var empresa = Empresa.Get(rut);
                if (empresa == null) throw new ApplicationException(@"No se ha encontrado la empresa por el RUT indicado.");
                // Obtener comprobantes.
                return CfeEmitido.GetPorEmpresaPorSerEnviadosADgi(empresa.Id, fechaComprobante);
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Obtiene los CFE denegados por la DGI para la fecha indicada.
        /// </summary>
        /// <param name="codigoComercio">Código de comercio de la Sucursal cuyos comprobantes rechazados desea consultar.</param>
        /// <param name="fechaComprobante">Fecha del comprobante.</param>
        /// <returns>Arreglo con la información del comprobante. Puede ser null.</returns>
        public Comprobante[] ComprobantesPorSucursalDenegadosPorDgi(string codigoComercio, DateTime fechaComprobante)
        {
            try
            {
                // The branch is found by its commerce code, and its Id then drives the record
                // query.
                var sucursal = Sucursal.Get(codigoComercio);
                if (sucursal == null) throw new ApplicationException(@"No se ha encontrado la sucursal por el código de comercio indicado.");
                // Obtener comprobantes.
                var cfeEmitidos = CfeEmitido.GetPorSucursalDenegadosPorDgi(sucursal.Id, fechaComprobante,
                    false, false);
                return BuildArrayComprobantes(cfeEmitidos);
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                // Logged here; the caller gets only the generic internal-error text.
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Obtiene la cantidad de CFE por una sucursal para la fecha de comprobante indicada.
        /// </summary>
        /// <param name="codigoComercio">Código de comercio de la Sucursal de la cual desea consultar los CFE generados.</param>
        /// <param name="fechaComprobante">Fecha del comprobante.</param>
        /// <returns>Número de comprobantes que han sido encolados para ser enviados a la DGI.</returns>
        public int ComprobantesPorSucursalPorSerEnviadosADgi(string codigoComercio, DateTime fechaComprobante)
        {
            try
            {
                var sucursal = Sucursal.Get(codigoComercio);
                // The count of queued records for this branch and date is returned as is.
                if (sucursal == null) throw new ApplicationException(@"No se ha encontrado la sucursal por el código de comercio indicado.");
                // Obtener comprobantes.
                return CfeEmitido.GetPorSucursalPorSerEnviadosADgi(sucursal.Id, fechaComprobante);
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Obtiene los CFE denegados por la DGI para la fecha indicada.
        /// </summary>
        /// <param name="codigoTerminal">Código de terminal de la Caja cuyos comprobantes rechazados desea consultar.</param>
        /// <param name="fechaComprobante">Fecha del comprobante.</param>
        /// <returns>Arreglo con la información del comprobante. Puede ser null.</returns>
        public Comprobante[] ComprobantesPorCajaDenegadosPorDgi(string codigoTerminal, DateTime fechaComprobante)
        {
            try
            {
                // The register is found by its terminal code, not by its numeric Id.
                var caja = Caja.Get(codigoTerminal);
                if (caja == null) throw new ApplicationException(@"No se ha encontrado la caja por el código de terminal indicado.");
                // Obtener comprobantes.
                var cfeEmitidos = CfeEmitido.GetPorCajaDenegadosPorDgi(caja.Id, fechaComprobante,
                    false, false);
                return BuildArrayComprobantes(cfeEmitidos);
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Obtiene la cantidad de CFE por una caja para la fecha de comprobante indicada.
        /// </summary>
        /// <param name="codigoTerminal">Código de terminal de la Caja de la cual desea consultar los CFE generados.</param>
        /// <param name="fechaComprobante">Fecha del comprobante.</param>
        /// <returns>Número de comprobantes que han sido encolados para ser enviados a la DGI.</returns>
        public int ComprobantesPorCajaPorSerEnviadosADgi(string codigoTerminal, DateTime fechaComprobante)
        {
            try
            {
                var caja = Caja.Get(codigoTerminal);
                // The terminal code must resolve to a register before any count is taken.
                if (caja == null) throw new ApplicationException(@"No se ha encontrado la caja por el código de terminal indicado.");
                // Obtener comprobantes.
                return CfeEmitido.GetPorCajaPorSerEnviadosADgi(caja.Id, fechaComprobante);
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Obtiene el resultado de la transformación del comprobante de la empresa indicada por su rut,
        /// de tipo, serie y numero provistos con la hoja de estilo configurada para la empresa.
        /// </summary>
        /// <param name="rut">Rut de la empresa emisora de la que se desea consultar el comprobante</param>
        /// <param name="tipoCfe">Tipo del comprobante</param>
        /// <param name="serieCfe">Serie del CFE asociada a la empresa y tipo de CFE provistos</param>
        /// <param name="numeroCfe">Numero de CFE para la empresa, tipo de CFE y Serie provistas</param>
        /// <returns>Resultado de la transformación del comprobante.</returns>
        public string ConsultaHtmlPorNumero(string rut, int tipoCfe, string serieCfe,
            int numeroCfe)
        {
            // Lookups run in this order: company, record, stored XML, stylesheet. Each step that
            // fails raises its own ApplicationException with a specific message. No security code
            // or amount is checked here.
            try
            {
                var empresa = Empresa.Get(rut);
                if (empresa == null) throw new ApplicationException(@"No se ha encontrado la empresa por el RUT indicado.");
                // The integer type is cast to CfeTypes without checking it, so a value outside the
                // enum simply finds no record.
                var cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)tipoCfe, serieCfe,
                        numeroCfe, false, true, false);
                if (cfeEmitido == null) throw new ApplicationException(@"No se ha encontrado el CFE indicado.");
                if (string.IsNullOrEmpty(cfeEmitido.Xml)) throw new ApplicationException(@"El CFE indicado no tiene una representación XML asociada.");
                // The stylesheet is per company, fetched from the shared XsltCfeCompanyManager
                // instance. Null means none is configured for this company.
                var xslt = XsltCfeCompanyManager.GetInstance().GetXslTransformation(empresa);
                if (xslt == null) throw new ApplicationException(@"El sistema no se ha configurado para desplegar los CFE.");
                var sb = new StringBuilder();
                using (var reader = XmlReader.Create(new StringReader(cfeEmitido.Xml)))
                {
                    // Transforms the stored XML with no XSLT arguments, writing the output into
                    // sb. The reader is disposed by the using block once the transform ends.
                    xslt.Transform(reader, null, new StringWriter(sb));
                }
                return sb.ToString();
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Shared body of the two public amount-and-code queries. It resolves the record, matches
        /// the security code against the tail of UrlPublicacion, and for the listed types also
        /// matches the amount against the stored XML. Only then does it transform the XML and build
        /// the response with the register and branch codes.
        /// </summary>
        private RespuestaConsultaCfe ConsultaConMontoYCodigoInterna(string rut, int tipoCfe, string serieCfe, int numeroCfe, string monto, string codigoSeguridad)
        {
            try
            {
                var empresa = Empresa.Get(rut);
                if (empresa == null) throw new ApplicationException(@"No se ha encontrado la empresa por el RUT indicado.");
                var cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)tipoCfe, serieCfe,
                        numeroCfe, false, true, false);
                if (cfeEmitido == null) throw new ApplicationException(@"No se ha encontrado el CFE indicado.");
                if (string.IsNullOrEmpty(cfeEmitido.Xml)) throw new ApplicationException(@"El CFE indicado no tiene una representación XML asociada.");
                // The security code is taken from the published URL, so a record without one can
                // never pass validation.
                if (string.IsNullOrEmpty(cfeEmitido.UrlPublicacion)) throw new ApplicationException(@"No se ha podido valir el código de seguridad.");
                // The code must be in the last comma-separated part, so a URL with no comma is
                // rejected.
                var partesUrlPublicacion = cfeEmitido.UrlPublicacion.Split(',');
                if (partesUrlPublicacion.Length <= 1) throw new ApplicationException(@"No se ha podido valir el código de seguridad.");
                var urlCodigoSeguridad = partesUrlPublicacion[partesUrlPublicacion.Length - 1];
                if (string.IsNullOrEmpty(urlCodigoSeguridad)) throw new ApplicationException(@"No se ha podido valir el código de seguridad.");
                // The last part is URL-decoded before comparing. For example, "a,b,XyZ12%3D9"
                // gives the part "XyZ12%3D9", which decodes to "XyZ12=9".
                urlCodigoSeguridad = System.Web.HttpUtility.UrlDecode(urlCodigoSeguridad);
                if (urlCodigoSeguridad == null || urlCodigoSeguridad.Length < 6) throw new ApplicationException(@"No se ha podido valir el código de seguridad.");
                // Only the first six decoded characters are compared, ignoring case. With
                // "XyZ12=9", the caller must send "xyz12=" (any case), and a code of any other
                // length fails. A null codigoSeguridad ends in the generic internal-error
                // exception.
                if (urlCodigoSeguridad.Substring(0, 6).ToLower() != codigoSeguridad.ToLower()) throw new ApplicationException(@"El código de seguridad no corresponde.");
                // Because of the negation, the amount is checked only when TipoCfe is one of the
                // types listed inside the parentheses, or NotaDebitoEFacturaCtaAjena through the
                // trailing OR. Every other type skips the amount check but has already passed the
                // security-code check.
                if (!(cfeEmitido.TipoCfe != CfeTypes.ETicket && cfeEmitido.TipoCfe != CfeTypes.NotaCreditoETicket && cfeEmitido.TipoCfe != CfeTypes.NotaDebitoETicket &&
                    cfeEmitido.TipoCfe != CfeTypes.EFactura && cfeEmitido.TipoCfe != CfeTypes.NotaCreditoEFactura && cfeEmitido.TipoCfe != CfeTypes.NotaDebitoEFactura &&
                    cfeEmitido.TipoCfe != CfeTypes.EResguardo && cfeEmitido.TipoCfe != CfeTypes.EFacturaExp && cfeEmitido.TipoCfe != CfeTypes.NotaCreditoEFacturaExp &&
                    cfeEmitido.TipoCfe != CfeTypes.NotaDebitoEFacturaExp && cfeEmitido.TipoCfe != CfeTypes.ERemitoExp && cfeEmitido.TipoCfe != CfeTypes.ETicketCtaAjena &&
                    cfeEmitido.TipoCfe != CfeTypes.NotaCreditoETicketCtaAjena && cfeEmitido.TipoCfe != CfeTypes.NotaDebitoETicketCtaAjena && cfeEmitido.TipoCfe != CfeTypes.EFacturaCtaAjena &&
                    cfeEmitido.TipoCfe != CfeTypes.NotaCreditoEFacturaCtaAjena) || cfeEmitido.TipoCfe == CfeTypes.NotaDebitoEFacturaCtaAjena)
                {
                    // The stored XML is deserialized into the CFE type so that the total can be
                    // read from the matching document kind.
                    var serializer = new XmlSerializer(typeof(CFE));
                    CFE cfeSalida;
                    try
                    {
                        cfeSalida = (CFE)serializer.Deserialize(new StringReader(cfeEmitido.Xml));
                    }
                    catch (Exception exc)
                    {
                        // A deserialization failure is logged with its cause and reported with its
                        // own message, instead of the generic internal-error one.
                        Logger.Error(@"Error interno, no se ha podido interpretar el XML del CFE.", exc);
                        throw new ApplicationException(@"Error interno, no se ha podido interpretar el XML del CFE.");
                    }
                    // Normalizes the caller's decimal mark to the current culture before parsing.
                    // Under a "." culture, "1234,50" becomes "1234.50" and parses as 1234.50.
                    // "1.234,50" becomes "1.234.50", fails TryParse and raises the amount error.
                    monto = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "."
                                                 ? monto.Replace(',', '.')
                                                 : monto.Replace('.', ',');
                    decimal montoEntrada;
                    if (!Decimal.TryParse(monto, out montoEntrada)) throw new ApplicationException(@"No se ha podido valir el monto.");
                    // Starts at zero. If Item matches none of the handled classes, the value stays
                    // 0, so only an amount equal to zero passes the check below.
                    var montoPagar = default(decimal);
                    // The as-casts are tried in a fixed order: invoice, export invoice, export
                    // remittance, withholding, ticket. The first match decides which total is
                    // used.
                    var docFactura = cfeSalida.Item as CFEDefTypeEFact;
                    if (docFactura != null)
                    {
                        var eFactura = docFactura;
                        montoPagar = eFactura.Encabezado.Totales.MntPagar;
                    }
                    else
                    {
                        var expFactura = cfeSalida.Item as CFEDefTypeEFact_Exp;
                        if (expFactura != null)
                        {
                            var efact_exp = expFactura;
                            montoPagar = efact_exp.Encabezado.Totales.MntPagar;
                        }
                        else
                        {
                            var remito = cfeSalida.Item as CFEDefTypeERem_Exp;
                            if (remito != null)
                            {
                                var eRemitoExp = remito;
                                // The export remittance is compared against MntTotal, not
                                // MntPagar.
                                montoPagar = eRemitoExp.Encabezado.Totales.MntTotal;
                            }
                            else
                            {
                                var resguardo = cfeSalida.Item as CFEDefTypeEResg;
                                if (resguardo != null)
                                {
                                    var eResguardo = resguardo;
                                    // The withholding document is compared against its total
                                    // withheld amount, MntTotRetenido.
                                    montoPagar = eResguardo.Encabezado.Totales.MntTotRetenido;
                                }
                                else
                                {
                                    var docTicket = cfeSalida.Item as CFEDefTypeETck;
                                    if (docTicket != null)
                                    {
                                        var eTicket = docTicket;
                                        montoPagar = eTicket.Encabezado.Totales.MntPagar;
                                    }
                                }
                            }
                        }
                    }
                    // An exact decimal match is required, so 100.5 and 100.50 match but 100.49
                    // does not.
                    if (montoPagar != montoEntrada) throw new ApplicationException(@"El monto indicado no corresponde con el registrado.");
                }

                // Rendering is identical to ConsultaHtmlPorNumero and uses the company's
                // stylesheet.
                var xslt = XsltCfeCompanyManager.GetInstance().GetXslTransformation(empresa);
                if (xslt == null) throw new ApplicationException(@"El sistema no se ha configurado para desplegar los CFE.");
                var sb = new StringBuilder();
                using (var reader = XmlReader.Create(new StringReader(cfeEmitido.Xml)))
                {
                    xslt.Transform(reader, null, new StringWriter(sb));
                }
                // The response echoes the request keys. FechaFirma falls back to FechaComprobante
                // when no signing date is stored.
                var res = new RespuestaConsultaCfe
                {
                    Rut = rut,
                    TipoCfe = tipoCfe,
                    Serie = serieCfe,
                    Numero = numeroCfe,
                    XmlTransformado = sb.ToString(),
                    FechaFirma = cfeEmitido.FechaFirma ?? cfeEmitido.FechaComprobante
                };
                // Register and branch codes are filled only for records with a register; otherwise
                // those fields keep their defaults.
                if (cfeEmitido.IdCaja != null)
                {
                    var caja = Caja.Get(cfeEmitido.IdCaja.Value);
                    res.CodigoTerminal = caja.CodigoTerminal;
                    var sucursal = Sucursal.Get(caja.IdSucursal);
                    res.CodigoComercio = sucursal.CodigoComercio;
                }
                return res;
            }
            catch (ApplicationException) { throw; }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException(@"Imposible procesar requerimiento, se produjo un error interno.");
            }
        }

        /// <summary>
        /// Returns only the transformed text of the shared validation and rendering path. Every
        /// validation error propagates as an ApplicationException.
        /// </summary>
        public string ConsultaHtmlConMontoYCodigo(string rut, int tipoCfe, string serieCfe, int numeroCfe, string monto, string codigoSeguridad)
        {
            return ConsultaConMontoYCodigoInterna(rut, tipoCfe, serieCfe, numeroCfe, monto, codigoSeguridad).XmlTransformado;
        }

        /// <summary>
        /// Returns the full response from the shared path, including the dates and the register and
        /// branch codes.
        /// </summary>
        public RespuestaConsultaCfe ConsultaAvanzadaConMontoYCodigo(string rut, int tipoCfe, string serieCfe, int numeroCfe, string monto, string codigoSeguridad)
        {
            return ConsultaConMontoYCodigoInterna(rut, tipoCfe, serieCfe, numeroCfe, monto, codigoSeguridad);
        }

        /// <summary>
        /// Same as ObtenerPdfConParametros with no extra print parameters.
        /// </summary>
        public byte[] ObtenerPdf(string rut, int tipoCfe, string serieCfe,
            int numeroCfe)
        {
            return ObtenerPdfConParametros(rut, tipoCfe, serieCfe, numeroCfe, null, null);
        }

        public byte[] ObtenerPdfConParametros(string rut, int tipoCfe, string serieCfe, int numeroCfe,
            string[] nombreParametros, string[] valoresParametros)
        {
            // This method and the image methods have no try/catch, so lookup and printing-service
            // exceptions reach the caller unwrapped and unlogged.
            var empresa = Empresa.Get(rut);
            if (empresa == null)
                throw new ApplicationException(string.Format("No se encontró una empresa con el RUT {0}", rut));
            // A missing EmisorReceptor row is allowed; the resolution and publication site then go
            // out as empty strings.
            var emisorReceptor = EmisorReceptor.Get(rut);
            var resolucionDgi = emisorReceptor == null ? string.Empty : emisorReceptor.ResolucionDgi;
            var sitioPublicacion = emisorReceptor == null ? string.Empty : emisorReceptor.SitioPublicacion;
            // Unlike the HTML lookups, this one passes true as the first flag.
            var cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)tipoCfe, serieCfe,
                numeroCfe, true, true, false);
            // A record that is not found returns null instead of throwing, unlike the HTML
            // queries.
            if (cfeEmitido == null)
                return null;
            System.Collections.Specialized.NameValueCollection parameters = null;
            // Parameters are built only when both arrays exist and have equal length. Otherwise
            // they are silently dropped, not rejected. Names and values are lowercased, and a
            // repeated name adds a second value under the same key in NameValueCollection. A null
            // element throws on ToLower.
            if (nombreParametros != null && valoresParametros != null && nombreParametros.Length == valoresParametros.Length)
            {
                parameters = new System.Collections.Specialized.NameValueCollection(nombreParametros.Length);
                for (var i = 0; i < nombreParametros.Length; i++)
                    parameters.Add(nombreParametros[i].ToLower(), valoresParametros[i].ToLower());
            }

            // The printing client is scoped to the company Id.
            var printingService = new RenlaNor.Client.Common.PrintingServiceClient(empresa.Id);
            // The record, its XML, adenda, security code and company print options go to the
            // printing service, which returns the PDF bytes. EsImpresionDeTest is true on
            // homologation or testing installations, and a null RechazadoPorDgi or missing print
            // options count as false.
            return printingService.Generar(new global::BelreVex.Cfe.Common.ParametrosGenRepImpCfeEmitido
            {
                CfeEntity = cfeEmitido,
                Xml = cfeEmitido.Xml,
                Adenda = cfeEmitido.Adenda,
                CodigoSeguridad = cfeEmitido.CodigoSeguridad(),
                FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                ResolucionDgi = resolucionDgi,
                SitioPublicacion = sitioPublicacion,
                Parametros = parameters,
                RepImpresasDirectory = UcfeInfo.Settings.RepImpresasDirectory,
                UrlPublicacionCfeDgi = Parametros.Get().UrlPublicacionCfeDgi,
                EsImpresionDeTest = ServiciosUcfe.EsInstalacionDeHomologacion() || ServiciosUcfe.EsInstalacionDeTesting(),
                RechazadoPorDgi = cfeEmitido.RechazadoPorDgi ?? false,
                FormateoDecimales = empresa.FormateoDecimales,
                LogoCentrado = empresa.OpcionesRepImpresa?.LogoCentrado ?? false
            });
        }

        /// <summary>
        /// Same as GenerarImagenConParametros with no extra print parameters.
        /// </summary>
        public List<byte[]> GenerarImagen(string rut, int tipoCfe, string serieCfe, int numeroCfe, string formato, int dpiX, int dpiY)
        {
            return GenerarImagenConParametros(rut, tipoCfe, serieCfe, numeroCfe, formato, dpiX, dpiY, null, null);
        }

        /// <summary>
        /// Mirrors ObtenerPdfConParametros in its lookups, null-on-missing result, parameter rules
        /// and lack of exception wrapping. Only the final printing-service call differs.
        /// </summary>
        public List<byte[]> GenerarImagenConParametros(string rut, int tipoCfe, string serieCfe, int numeroCfe, string formato, int dpiX, int dpiY, string[] nombreParametros,
            string[] valoresParametros)
        {
            var empresa = Empresa.Get(rut);
            if (empresa == null)
                throw new ApplicationException(string.Format("No se encontró una empresa con el RUT {0}", rut));
            var emisorReceptor = EmisorReceptor.Get(rut);
            var resolucionDgi = emisorReceptor == null ? string.Empty : emisorReceptor.ResolucionDgi;
            var sitioPublicacion = emisorReceptor == null ? string.Empty : emisorReceptor.SitioPublicacion;
            var cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, (CfeTypes)tipoCfe, serieCfe,
                numeroCfe, true, true, false);
            if (cfeEmitido == null)
                return null;
            System.Collections.Specialized.NameValueCollection parameters = null;
            if (nombreParametros != null && valoresParametros != null && nombreParametros.Length == valoresParametros.Length)
            {
                parameters = new System.Collections.Specialized.NameValueCollection(nombreParametros.Length);
                for (var i = 0; i < nombreParametros.Length; i++)
                    parameters.Add(nombreParametros[i].ToLower(), valoresParametros[i].ToLower());
            }

            var printingService = new RenlaNor.Client.Common.PrintingServiceClient(empresa.Id);
            // FormatoPreferido is still Pdf here. The image format and horizontal and vertical DPI
            // go to GenerarImagen as separate arguments, and the result is a list of byte arrays.
            return printingService.GenerarImagen(new global::BelreVex.Cfe.Common.ParametrosGenRepImpCfeEmitido
            {
                CfeEntity = cfeEmitido,
                Xml = cfeEmitido.Xml,
                Adenda = cfeEmitido.Adenda,
                CodigoSeguridad = cfeEmitido.CodigoSeguridad(),
                FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                ResolucionDgi = resolucionDgi,
                SitioPublicacion = sitioPublicacion,
                Parametros = parameters,
                RepImpresasDirectory = UcfeInfo.Settings.RepImpresasDirectory,
                UrlPublicacionCfeDgi = Parametros.Get().UrlPublicacionCfeDgi,
                EsImpresionDeTest = ServiciosUcfe.EsInstalacionDeHomologacion() || ServiciosUcfe.EsInstalacionDeTesting(),
                RechazadoPorDgi = cfeEmitido.RechazadoPorDgi ?? false,
                FormateoDecimales = empresa.FormateoDecimales,
                LogoCentrado = empresa.OpcionesRepImpresa?.LogoCentrado ?? false
            }, formato, dpiX, dpiY);
        }

        #endregion
    }
}
