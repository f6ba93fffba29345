/*
 * Sends CFE exchange documents to another party's web service over WCF and turns its XML reply
 * into a success flag plus a RespuestaWsIntercambio. Each public method follows the same path. It
 * checks the party's URL, gets the company certificate from CertificateManager, opens a signed
 * channel to the address built by FormatearUrlWebService, and posts the XML. It then searches the
 * reply for a result element and reads its code, description and detail. The CustomBinding is
 * built on the first call and then shared by all three methods of the same instance. Failures
 * inside each method's try block, exceptions included, come back as a false flag with a Spanish
 * message instead of propagating.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Xml;
using Reports;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Core.EmisorReceptorWebServices;
using BelreVex.Cfe.Core.EnvioWebService;

namespace BelreVex.Cfe.Core.Conectores
{
    /// <summary>
    /// The only instance state is the binding, and the certificate is looked up on each call for
    /// the given company, so one instance can send on behalf of different companies.
    /// </summary>
    public class ConectorReceptorWS
    {
        /// <summary>
        /// Built by EmisorReceptorWsWcfUtils.SetupBinding(logger, false, true) on the first call of
        /// any method, using that call's logger. It is kept for the instance's lifetime and no
        /// later call rebuilds it.
        /// </summary>
        private CustomBinding _customBinding;

        public ConectorReceptorWS()
        {
        }

        /// <summary>
        /// Posts an emitted envelope's XML through the IntercambioSOBRE operation to the receiver's
        /// URL. Item1 is true only when the reply's reception code is exactly COMPLETA. Item2
        /// carries the code, or CODIGO_INDETERMINADO when none was read, plus a description for the
        /// user.
        /// </summary>
        public Tuple<bool, RespuestaWsIntercambio> EnviarSobre(ILogger logger, Empresa empresa,
            SobreEmitido sobreEmitido, EmisorReceptor receptor)
        {
            var respuesta = new RespuestaWsIntercambio();
            // Every early failure below returns before Codigo is set again, so callers see
            // CODIGO_INDETERMINADO whenever no reception code was read.
            respuesta.Codigo = RespuestaWsIntercambio.CODIGO_INDETERMINADO;

            string sError = null;

            // An empty URL stops the method before the try. The ERROR_NO_HAY_URL_WS message,
            // filled in with the envelope Id, is logged, stored on sobreEmitido.ErrorEnvio and
            // returned. Of the three methods, only this one records the error on the document
            // itself.
            if (string.IsNullOrEmpty(receptor.UrlWebService))
            {
                sError = string.Format(ErrorCodes.ERROR_NO_HAY_URL_WS, sobreEmitido.Id);
                logger.Error(sError);
                sobreEmitido.ErrorEnvio = sError;
                respuesta.Descripcion = sError;
                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
            }

            try
            {
                var cByN = CertificateManager.GetInstance();
                // Only a CertificateInfo carries the X509 certificate used below. Any other holder
                // type, or null, raises BugException, which the catch turns into a false result.
                var certificado = cByN.GetCertificateHolderUnchecked(empresa);
                var c = certificado as CertificateInfo;
                if (c == null) throw new BugException();

                if (this._customBinding == null)
                    this._customBinding = EmisorReceptorWsWcfUtils.SetupBinding(logger, false, true);

                // Assigned inside the context scope but read after both using blocks end, so the
                // reply is parsed once the channel and factory are closed.
                WS_eFactura_IntercambioSOBREResponse wS_eFactura_IntercambioSOBREResponse;
                
                // The factory is disposed when this using block ends, even when the call throws.
                using (var channelFactory = new ChannelFactory<WS_efactura_intercambioChannel>(_customBinding,
                           new EndpointAddress(FormatearUrlWebService(receptor.UrlWebService))))
                {
                    channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel
                        .Sign)); //important to work with secure web services such as Dgi's.
                    if (channelFactory.Credentials == null) throw new BugException();
                    // The company's own certificate is the client credential that signs the
                    // request, and it is also set as the default service certificate. The
                    // service's certificate is validated with chain trust, so it must chain to a
                    // trusted root.
                    channelFactory.Credentials.ClientCertificate.Certificate = c.Certificate;
                    channelFactory.Credentials.ServiceCertificate.DefaultCertificate =
                        channelFactory.Credentials.ClientCertificate.Certificate;
                    channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                        X509CertificateValidationMode.ChainTrust;
                    var channel = channelFactory.CreateChannel();
                    // Each operation gets a 60-second limit. A timeout throws and ends in the
                    // catch.
                    channel.OperationTimeout = TimeSpan.FromSeconds(60);
                    // The property reaches the outgoing message only through the
                    // OperationContextScope below. Outside such a scope, OperationContext.Current
                    // is null on a client and the assignment would throw.
                    var requestMessage = new HttpRequestMessageProperty();
                    requestMessage.Headers["Content-Type"] = "text/xml";
                    using (new OperationContextScope((IContextChannel)channel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] =
                            requestMessage;
                        // Every occurrence of the exact text <CFE version="1.0"> is removed before
                        // sending. A tag written with other spacing, quotes or attributes is left
                        // untouched.
                        wS_eFactura_IntercambioSOBREResponse = channel.WS_eFactura_IntercambioSOBRE(
                            new WS_eFactura_IntercambioSOBRERequest
                            {
                                Datain = new Data
                                {
                                    xmlData = sobreEmitido.Xml.Replace("<CFE version=\"1.0\">", "")
                                }
                            });
                    }

                    // Runs only after a successful call. If the call throws, this line is skipped
                    // and only the factory's disposal runs.
                    channel.Close();
                }

                // A null response, a null Dataout or a null xmlData all lead here and return the
                // retry message with a false flag.
                if (wS_eFactura_IntercambioSOBREResponse?.Dataout?.xmlData == null)
                {
                    logger.Error(string.Concat("No se recibio respuesta del envio del sobre ", sobreEmitido.Id));
                    respuesta.Descripcion =
                        "Se obtuvo una respuesta nula, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);

                }

                // PreserveWhitespace keeps whitespace nodes, so the ChildNodes lists searched
                // below can hold #whitespace entries, which the name tests never match. A reply
                // that is not well-formed XML makes Load throw, which ends in the catch.
                var xmlResp = new XmlDocument { PreserveWhitespace = true };
                using (var xmlReader = XmlReader.Create(new StringReader(wS_eFactura_IntercambioSOBREResponse.Dataout.xmlData)))
                {
                    xmlResp.Load(xmlReader);
                }
                logger.Debug(string.Concat("XML DE RESPUESTA DE ENVIO DEL SOBRE ", sobreEmitido.Id, ". ",  wS_eFactura_IntercambioSOBREResponse.Dataout.xmlData));
                
                // Elements are matched by local name and namespace URI, so any prefix is accepted.
                // RespuestaAutorizador is tried only when no ResultadoEnvios exists, and only the
                // first match of either is read.
                var xmlNodeList = xmlResp.GetElementsByTagName("ResultadoEnvios", "http://responsewsenvio.ucfe.org.uy/");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                {
                    xmlNodeList = xmlResp.GetElementsByTagName("RespuestaAutorizador", "http://responsewsenvio.ucfe.org.uy/");
                    if (xmlNodeList == null || xmlNodeList.Count == 0)
                    {
                        respuesta.Descripcion = "No se cuenta con respuesta del WS enviado.";
                        return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                    }
                }
                // First pass: take the first child whose lower-cased name, prefix included,
                // contains resultado. For example, children Fecha, ns:Resultado and Resultado2
                // yield ns:Resultado.
                var nombreBuscar = "resultado";
                XmlNode recepcion = null;
                // Indexing [0] cannot fail here because both empty cases returned above.
                var envios = xmlNodeList[0].ChildNodes;
                foreach (XmlNode item in envios)
                {
                    if (recepcion == null)
                    {
                        if (item.Name.ToLower().Contains(nombreBuscar))
                        {
                            recepcion = item;
                        }
                    }
                }
                // recepcion is always null when envios is empty, so this rejects a root that has
                // no matching child.
                if (recepcion == null || envios.Count == 0)
                {
                    respuesta.Descripcion = "No se cuenta con respuesta del WS enviado.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                }
                // Second pass over the result's children. Unlike the first pass, it keeps the last
                // match for each of the three names, and desc and detalle stay empty strings when
                // absent. Both sides are compared lower-cased, so x:resultado_recepcioncompleta
                // also matches.
                nombreBuscar = "RESULTADO_RECEPCIONCompleta".ToLower();
                envios = recepcion.ChildNodes;
                recepcion = null;
                string desc = "", detalle = "";
                foreach (XmlNode item in envios)
                {
                    if (item.Name.ToLower().Contains(nombreBuscar))
                    {
                        recepcion = item;
                    }

                    if (item.Name.ToLower().Contains("descripcion"))
                    {
                        desc = item.InnerXml;
                    }
                    if (item.Name.ToLower().Contains("detalle"))
                    {
                        detalle = item.InnerXml;
                    }
                }
                if (recepcion == null)
                {
                    respuesta.Descripcion = "No se cuenta con respuesta de recepción del WS enviado.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                }
                // The comparison is exact and case-sensitive on InnerXml. Completa, or COMPLETA
                // with whitespace around it, gives false but is still copied into Codigo.
                var bien = recepcion.InnerXml == "COMPLETA";
                respuesta.Codigo = recepcion.InnerXml;
                respuesta.Descripcion = desc;
                respuesta.Detalle = detalle;
                return new Tuple<bool, RespuestaWsIntercambio>(bien, respuesta);
            }
            catch (Exception ex)
            {
                // Any exception in the try is logged with its details and reported as a false flag
                // with Codigo still indeterminate. This covers certificate lookup, channel setup,
                // the call itself, timeouts and XML parsing.
                logger.Error("Error al enviar el sobre al Web Service, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.",
                    ex);
                respuesta.Descripcion =
                    "Se obtuvo una respuesta nula, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.";
                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
            }
        }

        private string FormatearUrlWebService(string url)
        {
            var urlToSend = "";
            if (!url.Contains("http://") && !url.Contains("https://"))
            {
                urlToSend = "http://";
            }

            urlToSend += url;
            
            // The pattern removes :80 only when a slash or the end of the string follows, so :8080
            // is kept. The same applies to https addresses.
            if (url.Contains(":80"))
            {
                urlToSend = System.Text.RegularExpressions.Regex.Replace(urlToSend, ":80(?=/|$)", "");
            }

            // The trailing slash only decides whether a separator is added, so host and host/ both
            // end in /cfe/cfe.
            if (url.EndsWith("/"))
            {
                if (!url.Contains("/cfe/cfe"))
                {
                    urlToSend += "cfe/cfe";
                }
            }
            else
            {
                if (!url.Contains("/cfe/cfe"))
                {
                    urlToSend += "/cfe/cfe";
                }
            }

            return System.Text.RegularExpressions.Regex.Replace(urlToSend, "(?<!:)//cfe", "");
        }

        /// <summary>
        /// Sends this party's answer about a received envelope back to its emitter. With
        /// enviaPrimera, XmlRespuestaSobre goes through IntercambioRESPUESTASOBRE and succeeds on
        /// COMPLETA. Otherwise, XmlSegundaRespuesta goes through IntercambioRESPUESTACFES and
        /// succeeds on APROBADO. Both flags true raises BugException, which the catch reports as
        /// false, and both flags false selects the second answer.
        /// </summary>
        public Tuple<bool, RespuestaWsIntercambio> ResponderSobre(ILogger logger, Empresa empresa, SobreRecibido sobreRecibido,
            EmisorReceptor emisor, bool enviaPrimera, bool enviaSegunda)
        {
            var respuesta = new RespuestaWsIntercambio();
            respuesta.Codigo = RespuestaWsIntercambio.CODIGO_INDETERMINADO;
            // Unlike EnviarSobre, the missing-URL message is only logged and returned; it is not
            // stored on the received envelope.
            if (string.IsNullOrEmpty(emisor.UrlWebService))
            {

                var sError = string.Format(ErrorCodes.ERROR_NO_HAY_URL_WS, sobreRecibido.Id);
                logger.Error(sError);
                respuesta.Descripcion = sError;
                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
            }
            

            try
            {
                if (enviaPrimera && enviaSegunda)
                {
                    throw new BugException();
                }
                // If the selected XML is null, Replace throws below and the catch returns a false
                // result.
                var xmlAEnviar = enviaPrimera ? sobreRecibido.XmlRespuestaSobre : sobreRecibido.XmlSegundaRespuesta;

                var cByN = CertificateManager.GetInstance();
                var certificado = cByN.GetCertificateHolderUnchecked(empresa);
                var c = certificado as CertificateInfo;
                if (c == null) throw new BugException();

                if (this._customBinding == null)
                    this._customBinding = EmisorReceptorWsWcfUtils.SetupBinding(logger, false, true);

                // Created before the channel block because whichever branch runs loads it, and the
                // shared parsing after the block reads it.
                var xmlResp = new XmlDocument { PreserveWhitespace = true };
               
                using (var channelFactory = new ChannelFactory<WS_efactura_intercambioChannel>(_customBinding,
                           new EndpointAddress(FormatearUrlWebService(emisor.UrlWebService))))
                {
                    channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel
                        .Sign)); //important to work with secure web services such as Dgi's.
                    if (channelFactory.Credentials == null) throw new BugException();
                    channelFactory.Credentials.ClientCertificate.Certificate = c.Certificate;
                    channelFactory.Credentials.ServiceCertificate.DefaultCertificate =
                        channelFactory.Credentials.ClientCertificate.Certificate;
                    channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                        X509CertificateValidationMode.ChainTrust;
                    var channel = channelFactory.CreateChannel();
                    channel.OperationTimeout = TimeSpan.FromSeconds(60);

                    // Each branch builds its own header property and context scope. Only the
                    // operation, the request type and the log text differ between them.
                    if (enviaPrimera) // respuesta de aprobacion/rechazo de sobre
                    {
                        var requestMessage = new HttpRequestMessageProperty();
                        requestMessage.Headers["Content-Type"] = "text/xml";
                        using (new OperationContextScope((IContextChannel)channel))
                        {
                            OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] =
                                requestMessage;
                            WS_eFactura_IntercambioRESPUESTASOBREResponse wS_eFactura_IntercambioRESPUESTASOBREResponse = channel.WS_eFactura_IntercambioRESPUESTASOBRE(
                                new WS_eFactura_IntercambioRESPUESTASOBRERequest
                                {
                                    Datain = new Data
                                    {
                                        xmlData = xmlAEnviar.Replace("<CFE version=\"1.0\">", "")
                                    }
                                });

                            // Returning here exits the scope and the factory's using block, which
                            // would skip the Close after the branches, so the channel is closed
                            // first.
                            if (wS_eFactura_IntercambioRESPUESTASOBREResponse?.Dataout?.xmlData == null)
                            {
                                logger.Debug(string.Concat("No se recibio respuesta del envio del sobre ", sobreRecibido.Id));
                                channel.Close();
                                respuesta.Descripcion =
                                    "Se obtuvo una respuesta nula, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.";
                                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                            }
                            using (var xmlReader = XmlReader.Create(new StringReader(wS_eFactura_IntercambioRESPUESTASOBREResponse.Dataout.xmlData)))
                            {
                                xmlResp.Load(xmlReader);
                            }
                            logger.Debug(string.Concat("XML DE RESPUESTA DE ENVIO DE LA RESPUESTA DEL SOBRE ", sobreRecibido.Id, ". ", wS_eFactura_IntercambioRESPUESTASOBREResponse.Dataout.xmlData));

                        }
                    }
                    else // respuesta del estado del cfe
                    {
                        var requestMessage = new HttpRequestMessageProperty();
                        requestMessage.Headers["Content-Type"] = "text/xml";
                        using (new OperationContextScope((IContextChannel)channel))
                        {
                            OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] =
                                requestMessage;
                            WS_eFactura_IntercambioRESPUESTACFESResponse wS_eFactura_IntercambioRESPUESTACFESResponse = channel.WS_eFactura_IntercambioRESPUESTACFES(
                                new WS_eFactura_IntercambioRESPUESTACFESRequest
                                {
                                    Datain = new Data
                                    {
                                        xmlData = xmlAEnviar.Replace("<CFE version=\"1.0\">", "")
                                    }
                                });

                            if (wS_eFactura_IntercambioRESPUESTACFESResponse?.Dataout?.xmlData == null)
                            {
                                logger.Debug(string.Concat("No se recibio respuesta del envio de la respuesta de los CFE del sobre ", sobreRecibido.Id));
                                channel.Close();
                                respuesta.Descripcion =
                                    "Se obtuvo una respuesta nula, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.";
                                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                            }
                            using (var xmlReader = XmlReader.Create(new StringReader(wS_eFactura_IntercambioRESPUESTACFESResponse.Dataout.xmlData)))
                            {
                                xmlResp.Load(xmlReader);
                            }
                            logger.Debug(string.Concat("XML DE RESPUESTA DE ENVIO DE LA RESPUESTA DE LOS CFE AL SOBRE ", sobreRecibido.Id, ". ", wS_eFactura_IntercambioRESPUESTACFESResponse.Dataout.xmlData));

                        }
                    }


                    // Reached only when a branch has loaded a reply. It closes the channel before
                    // the factory is disposed.
                    channel.Close();
                }

                // Same two-pass search as in EnviarSobre: first the first child named like
                // resultado, then the last matching reception, descripcion and detalle children.
                var xmlNodeList = xmlResp.GetElementsByTagName("ResultadoEnvios", "http://responsewsenvio.ucfe.org.uy/");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                {
                    xmlNodeList = xmlResp.GetElementsByTagName("RespuestaAutorizador", "http://responsewsenvio.ucfe.org.uy/");
                    if (xmlNodeList == null || xmlNodeList.Count == 0)
                    {
                        respuesta.Descripcion = "No se cuenta con respuesta del WS enviado.";
                        return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                    }
                }
                var nombreBuscar = "resultado";
                XmlNode recepcion = null;
                var envios = xmlNodeList[0].ChildNodes;
                foreach (XmlNode item in envios)
                {
                    if (recepcion == null)
                    {
                        if (item.Name.ToLower().Contains(nombreBuscar))
                        {
                            recepcion = item;
                        }
                    }
                }
                if (recepcion == null || envios.Count == 0)
                {
                    respuesta.Descripcion = "No se cuenta con respuesta del WS enviado.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                }
                nombreBuscar = "RESULTADO_RECEPCIONCompleta".ToLower();
                envios = recepcion.ChildNodes;
                recepcion = null;
                string desc = "", detalle = "";
                foreach (XmlNode item in envios)
                {
                    if (item.Name.ToLower().Contains(nombreBuscar))
                    {
                        recepcion = item;
                    }
                    if (item.Name.ToLower().Contains("descripcion"))
                    {
                        desc = item.InnerXml;
                    }
                    if (item.Name.ToLower().Contains("detalle"))
                    {
                        detalle = item.InnerXml;
                    }
                }
                if (recepcion == null)
                {
                    respuesta.Descripcion = "No se cuenta con respuesta de recepción del WS enviado.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                }
                // The reception code is read from the same element in both modes. Only the value
                // counted as success differs, and it is compared exactly and case-sensitively.
                if (enviaPrimera)
                {

                    var bien = recepcion.InnerXml == "COMPLETA";
                    respuesta.Codigo = recepcion.InnerXml;
                    respuesta.Descripcion = desc;
                    respuesta.Detalle = detalle;
                    return new Tuple<bool, RespuestaWsIntercambio>(bien, respuesta);
                }
                else
                {
                    var bien = recepcion.InnerXml == "APROBADO";
                    respuesta.Codigo = recepcion.InnerXml;
                    respuesta.Descripcion = desc;
                    respuesta.Detalle = detalle;
                    return new Tuple<bool, RespuestaWsIntercambio>(bien, respuesta);
                }


            }
            catch (Exception ex)
            {
                // Exceptions, including the BugException for both flags set, are logged and
                // returned as a false flag with the code still indeterminate.
                logger.Error("XML GENERADO valida", ex);
                respuesta.Descripcion =
                    "Error al enviar el sobre al Web Service, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.";
                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
            }
        }

        /// <summary>
        /// Notifies the receiver that an emitted CFE was annulled, posting xmlCfeEmitidoAnulado.Xml
        /// through IntercambioNOTIFICACIONANULACIONCFE. Item1 is true only when the reception code
        /// equals Rechazado exactly, in that mixed case, unlike the all-caps codes the other two
        /// methods expect.
        /// </summary>
        public Tuple<bool, RespuestaWsIntercambio> InformarCfeRechazadoDgi(ILogger logger, Empresa empresa,
            CfeEmitidoAvisoAnuladoAlReceptor xmlCfeEmitidoAnulado, EmisorReceptor receptor)
        {
            var respuesta = new RespuestaWsIntercambio();
            respuesta.Codigo = RespuestaWsIntercambio.CODIGO_INDETERMINADO;
            if (string.IsNullOrEmpty(receptor.UrlWebService))
            {
                var sError = string.Format(ErrorCodes.ERROR_NO_HAY_URL_WS, xmlCfeEmitidoAnulado.Id);
                logger.Error(sError);
                respuesta.Descripcion = sError;
                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
            }
            try
            {
                var cByN = CertificateManager.GetInstance();
                var certificado = cByN.GetCertificateHolderUnchecked(empresa);
                var c = certificado as CertificateInfo;
                if (c == null) throw new BugException();

                if (this._customBinding == null)
                    this._customBinding = EmisorReceptorWsWcfUtils.SetupBinding(logger, false, true);

                // Declared outside the using block so the reply can be parsed after the channel
                // and factory are closed.
                WS_eFactura_IntercambioNOTIFICACIONANULACIONCFEResponse ws_NOTIFICACIONANULACIONCFEResponse;
                using (var channelFactory = new ChannelFactory<WS_efactura_intercambioChannel>(_customBinding,
                           new EndpointAddress(FormatearUrlWebService(receptor.UrlWebService))))
                {
                    channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel
                        .Sign)); //important to work with secure web services such as Dgi's.
                    if (channelFactory.Credentials == null) throw new BugException();
                    channelFactory.Credentials.ClientCertificate.Certificate = c.Certificate;
                    channelFactory.Credentials.ServiceCertificate.DefaultCertificate =
                        channelFactory.Credentials.ClientCertificate.Certificate;
                    channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                        X509CertificateValidationMode.ChainTrust;
                    var channel = channelFactory.CreateChannel();
                    channel.OperationTimeout = TimeSpan.FromSeconds(60);
                    var requestMessage = new HttpRequestMessageProperty();
                    requestMessage.Headers["Content-Type"] = "text/xml";
                    using (new OperationContextScope((IContextChannel)channel))
                    {
                        OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] =
                            requestMessage;
                        ws_NOTIFICACIONANULACIONCFEResponse = channel.WS_eFactura_IntercambioNOTIFICACIONANULACIONCFE(
                            new WS_eFactura_IntercambioNOTIFICACIONANULACIONCFERequest
                            {
                                Datain = new Data
                                {
                                    xmlData = xmlCfeEmitidoAnulado.Xml.Replace("<CFE version=\"1.0\">", "")
                                }
                            });
                    }

                    channel.Close();
                }

                // A missing reply is logged at debug level here rather than as an error, and the
                // method returns a false flag with the retry text.
                if (ws_NOTIFICACIONANULACIONCFEResponse?.Dataout?.xmlData == null)
                {
                    logger.Debug(string.Concat("No se recibio respuesta del informe el rechazo al dgi para el cfe anulado ", xmlCfeEmitidoAnulado.Id));
                    respuesta.Descripcion =
                        "Se obtuvo una respuesta nula, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                }
                var xmlResp = new XmlDocument { PreserveWhitespace = true };
                using (var xmlReader = XmlReader.Create(new StringReader(ws_NOTIFICACIONANULACIONCFEResponse.Dataout.xmlData)))
                {
                    xmlResp.Load(xmlReader);
                }
                logger.Debug(string.Concat("XML DE RESPUESTA DEL ENVIO DEL INFORME DE RECHAZO AL DGI DEL CFE ANULADO ", xmlCfeEmitidoAnulado.Id, ". ",  ws_NOTIFICACIONANULACIONCFEResponse.Dataout.xmlData));
                // Parsing repeats the two-pass search used by the other methods, including the
                // fallback from ResultadoEnvios to RespuestaAutorizador.
                var xmlNodeList = xmlResp.GetElementsByTagName("ResultadoEnvios", "http://responsewsenvio.ucfe.org.uy/");
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                {
                    xmlNodeList = xmlResp.GetElementsByTagName("RespuestaAutorizador", "http://responsewsenvio.ucfe.org.uy/");
                    if (xmlNodeList == null || xmlNodeList.Count == 0)
                    {
                        respuesta.Descripcion = "No se cuenta con respuesta del WS enviado.";
                        return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                    }
                }
                var nombreBuscar = "resultado";
                XmlNode recepcion = null;
                var envios = xmlNodeList[0].ChildNodes;
                foreach (XmlNode item in envios)
                {
                    if (recepcion == null)
                    {
                        if (item.Name.ToLower().Contains(nombreBuscar))
                        {
                            recepcion = item;
                        }
                    }
                }
                if (recepcion == null || envios.Count == 0)
                {
                    respuesta.Descripcion = "No se cuenta con respuesta del WS enviado.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                }
                nombreBuscar = "RESULTADO_RECEPCIONCompleta".ToLower();
                envios = recepcion.ChildNodes;
                recepcion = null;
                string desc = "", detalle = "";
                foreach (XmlNode item in envios)
                {
                    if (item.Name.ToLower().Contains(nombreBuscar))
                    {
                        recepcion = item;
                    }
                    if (item.Name.ToLower().Contains("descripcion"))
                    {
                        desc = item.InnerXml;
                    }
                    if (item.Name.ToLower().Contains("detalle"))
                    {
                        detalle = item.InnerXml;
                    }
                }
                if (recepcion == null)
                {
                    respuesta.Descripcion = "No se cuenta con respuesta de recepción del WS enviado.";
                    return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
                }
                // Any code other than exactly Rechazado yields false, yet it is still copied into
                // Codigo together with the description and detail.
                var respuestaFinal = recepcion.InnerXml == "Rechazado";
                respuesta.Codigo = recepcion.InnerXml;
                respuesta.Descripcion = desc;
                respuesta.Detalle = detalle;
                return new Tuple<bool, RespuestaWsIntercambio>(respuestaFinal, respuesta);

            }
            catch (Exception ex)
            {
                // Every exception ends here with a false flag, the generic retry text and the code
                // still indeterminate.
                logger.Error("ERROR AL RECIBIR RESPUESTA DE INFORME RECHAZO CFE ANULADO", ex);
                respuesta.Descripcion =
                    "Se obtuvo una respuesta nula, vuelva a intentarlo en unos instantes. Notifique a soporte técnico si el problema persiste.";
                return new Tuple<bool, RespuestaWsIntercambio>(false, respuesta);
            }
        }

    }
}
