/*
 * Implements the steps the processor runs around a CFE signing request. TryHandleExistingCfe is
 * the gate: it either turns a resent, already-issued document into a finished response, or lets
 * the caller continue issuing. RegisterReceptorClients and PrintCfeAndLog are best-effort side
 * tasks that catch and log their own exceptions, so a failure there does not abort the request.
 * PrintCfeAndLog always writes a log entry in its own committed transaction.
 * CheckConsecutiveFailures keeps a failure counter, consecutiveFailures, that is shared between
 * threads under failureLock. ExtractAddenda copies the user and addenda carried in ISO field 56
 * onto the CfeEmitido.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Trx.Messaging;
using Trx.Utilities;
using BelreVex;
using Trx.Messaging.Iso8583;
using Trx.Logging;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Dal;
using RenlaNor.Client.Common;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core
    {
    public partial class PosErpProcessor : IProcessor
        {
        /// <summary>
        /// Returns true when the request repeats a stored CFE and the message is already a complete
        /// response built from stored data. Returns false when nothing is stored under this number,
        /// or when the stored CFE carries a DGI flag that lets the number be reused; the caller
        /// then keeps processing. Throws CfeMessageException for a non-numeric number or a
        /// conflicting duplicate. The out numero is set by the parse.
        /// </summary>
        private bool TryHandleExistingCfe(
            ITransactionDescriptor td,
            Iso8583Message iso8583Message,
            Empresa empresa,
            CfeTypes tipoCfe,
            string serie,
            string numeroComoTexto,
            string uuid,
            Caja caja,
            string contenidoCfe, out int numero)
            {
            // The number must parse as an int before any database access; "00123" becomes 123, and
            // "12A" throws here.
            if (!int.TryParse(numeroComoTexto, out numero))
                throw new CfeMessageException(
                    CfeInternalMessagesManager.GetCodigoErrorMensajeInterno(CfeInternalMessagesManager.CodigoMensajeInternoNumeroInvalido),
                    CfeInternalMessagesManager.GetDescripcionMensajeInterno(CfeInternalMessagesManager.CodigoMensajeInternoNumeroInvalido));

            // The lookup uses company, type, series and number rather than Uuid, so a number
            // reused under a different Uuid is found here.
            var cfeEmitido = GetOrCreateDalServices().GetCfeEmitidoByEmpresaTipoSerieYNumero(td, empresa.Id, tipoCfe, serie, numero, false, true, false);

            if (cfeEmitido != null)
                {
                // When this is true, the stored CFE is treated as replaceable, and the method ends
                // by returning false so that issuing continues.
                var procesarComoCfeObservadoDgi = false;
                //Si existe un Cfe emitido con el mismo formato y numero, pero con distinto Uuid se rechaza
                //Se agrega CfeRechazadoXDgi para que pueda volver a utilizar la numeracion
                if (cfeEmitido.Uuid != uuid)
                    {
                    // These are the only two exemptions: an EFacturaExp rejected by DGI, or a type
                    // for which IsCfc holds that DGI observed. A null flag counts as not set.
                    if ((cfeEmitido.TipoCfe == CfeTypes.EFacturaExp && cfeEmitido.RechazadoPorDgi.HasValue && cfeEmitido.RechazadoPorDgi.Value)
                        || (cfeEmitido.TipoCfe.IsCfc() && cfeEmitido.ObservadoPorDgi.HasValue && cfeEmitido.ObservadoPorDgi.Value))
                        {
                        procesarComoCfeObservadoDgi = true;
                        // Field 4 carries the observation code back to the sender in the response
                        // that processing goes on to build.
                        iso8583Message.Fields.Add(4, CfeErpResponseMessages.CodigoDocumentoConObservacionDgi);
                        }
                    else
                        {
                        // The duplicate notification mail is sent with both the incoming content
                        // and the stored record before the rejection is thrown.
                        GeneradorNotificacionMail.CfeDuplicado(TrxService.Logger, empresa, caja, contenidoCfe, cfeEmitido);
                        throw new CfeMessageException(
                            CfeInternalMessagesManager.GetCodigoErrorMensajeInterno(CfeInternalMessagesManager.CodigoMensajeInternoDocumentoYaIngresado),
                            CfeInternalMessagesManager.GetDescripcionMensajeInterno(CfeInternalMessagesManager.CodigoMensajeInternoDocumentoYaIngresado));
                        }
                    }
                //El Uuid existe, procesado, revisamos si tiene misma informacion
                var bitacoraCfeParaFirmar = GetOrCreateDalServices().GetBitacoraCfeParaFirmar(td, cfeEmitido.Id);

                // Content is compared only when no exemption applies yet and a compressed XML
                // exists. If there is no log record or no XML, a request with the same Uuid is
                // answered as a duplicate without comparing content.
                if (!procesarComoCfeObservadoDgi && bitacoraCfeParaFirmar != null && bitacoraCfeParaFirmar.XmlComprimido != null)
                    {
                    // This is an exact string comparison against the decompressed stored XML, so
                    // any difference, including whitespace, counts as different content.
                    if (contenidoCfe != ZlibUtils.ZlibCodecDecompress(bitacoraCfeParaFirmar.XmlComprimido))
                        {
                        // This repeats the exemption test from above, so a flagged CFE whose
                        // content changed is also reprocessed instead of rejected.
                        if ((cfeEmitido.TipoCfe.IsCfc() && cfeEmitido.ObservadoPorDgi.HasValue && cfeEmitido.ObservadoPorDgi.Value)
                            || (cfeEmitido.TipoCfe == CfeTypes.EFacturaExp && cfeEmitido.RechazadoPorDgi.HasValue && cfeEmitido.RechazadoPorDgi.Value))
                            {
                            procesarComoCfeObservadoDgi = true;
                            iso8583Message.Fields.Add(4, CfeErpResponseMessages.CodigoDocumentoConObservacionDgi);
                            }
                        else
                            throw new CfeMessageException(
                                CfeInternalMessagesManager.GetCodigoErrorMensajeInterno(CfeInternalMessagesManager.CodigoMensajeInternoDocumentoYaIngresado),
                                CfeInternalMessagesManager.GetDescripcionMensajeInterno(CfeInternalMessagesManager.CodigoMensajeInternoDocumentoIdenticoYaIngresado));
                        }
                    }

                // This is a resend of the same document: the response is filled from the stored
                // CFE, so the sender sees it as approved.
                if (!procesarComoCfeObservadoDgi)
                    { //CFE en duplicado, lo devolvemos como aprobado para PosBackoffice
                    FillIso8583Fields(iso8583Message, cfeEmitido);
                    // A single signing request maps to its single response type; any other
                    // incoming type gets the batch response type.
                    iso8583Message.MessageTypeIdentifier = iso8583Message.MessageTypeIdentifier == (int)CfeMessageTypes.SolicitudDeFirmaDeCfeReq ? (int)CfeMessageTypes.SolicitudDeFirmaDeCfeRsp : (int)CfeMessageTypes.SolicitudDeFirmaDeCfeBatchRsp;
                    AddPublicationUrlField(iso8583Message, cfeEmitido);
                    return true;
                    }
                else
                    return false;
                }
            else
                return false;
            }

        /// <summary>
        /// Handles the three document families that carry a receptor. It looks the receptor up by
        /// company, document type and document number, and inserts a new Cliente only when none is
        /// found. Any exception is logged as a warning and dropped, so registration never affects
        /// the issued CFE.
        /// </summary>
        private void RegisterReceptorClients(ITransactionDescriptor td, CFE cfeParsedMessage, CfeEmitido cfeEmitido, Empresa empresa, LogUnit logContext)
            {
            try
                {
                //e-Factura, e-Remito, e-Resguardo
                if (cfeParsedMessage.Item is CFEDefTypeEFact eFactura)
                    {
                    // All five conditions must hold; if any is missing, registration is skipped
                    // without a message.
                    if (eFactura.Encabezado.Receptor != null
                        && !string.IsNullOrEmpty(eFactura.Encabezado.Receptor.DocRecep)
                        && eFactura.Encabezado.Receptor.CodPaisRecepSpecified
                        && eFactura.Encabezado.Receptor.TipoDocRecepSpecified
                        && !string.IsNullOrEmpty(eFactura.Encabezado.Receptor.RznSocRecep))
                        {
                        // The first match is used, and a null result from BuscarClientes is
                        // treated the same as no match.
                        var clienteFound = Cliente.BuscarClientes(new ClientesFilter
                            {
                            IdEmpresa = empresa.Id,
                            ColeccionTipoDocumento = new List<int>
                                {
                                    XmlUtils.GetDocType(eFactura.Encabezado.Receptor.TipoDocRecep)
                                }.ToArray(),
                            NroDocumento = eFactura.Encabezado.Receptor.DocRecep

                            }, false, false)?.FirstOrDefault();

                        if (clienteFound == null)
                            {
                            // The client type is PROVEEDOR when EsEBoleta holds for the CFE type;
                            // otherwise it is CLIENTE.
                            clienteFound = new Cliente
                                {
                                Tipo = cfeEmitido.TipoCfe.EsEBoleta() ? TipoCliente.PROVEEDOR : TipoCliente.CLIENTE,
                                TipoDocumento = XmlUtils.GetDocType(eFactura.Encabezado.Receptor.TipoDocRecep),
                                NroDocumento = eFactura.Encabezado.Receptor.DocRecep,
                                RazonSocial = eFactura.Encabezado.Receptor.RznSocRecep,
                                IdEmpresa = empresa.Id,
                                Direccion = eFactura.Encabezado.Receptor.DirRecep,
                                Ciudad = eFactura.Encabezado.Receptor.CiudadRecep,
                                DepProvEstado = eFactura.Encabezado.Receptor.DeptoRecep,
                                NombrePais = eFactura.Encabezado.Receptor.PaisRecep,
                                CodigoPais = (eFactura.Encabezado.Receptor.CodPaisRecepSpecified) ? XmlUtils.GetCodPaisType(eFactura.Encabezado.Receptor.CodPaisRecep) : null,
                                InfoAdicional = eFactura.Encabezado.Receptor.InfoAdicional,
                                CodigoPostal = eFactura.Encabezado.Receptor.CP
                                };
                            // For companies with ERP functions, this family sets only the account
                            // flag that matches Tipo, while the export and ticket branches set
                            // both flags.
                            if (empresa.TieneFuncionesErp)
                                {
                                if (clienteFound.Tipo == TipoCliente.CLIENTE)
                                    clienteFound.LlevaCuentaCorriente = true;
                                else
                                    clienteFound.LlevaCuentaCorrienteProveedor = true;
                                }
                            // This branch inserts through dalServices inside the caller's td,
                            // whereas the other two branches call Insert on the entity.
                            dalServices.InsertCliente(td, clienteFound);
                            }
                        }
                    }

                //e-Factura_Exp, e-Remito_Exp, e-Resguardo_Exp
                if (cfeParsedMessage.Item is CFEDefTypeEFact_Exp eFacturaExp)
                    {
                    // In the export receptor, the document number is read from Item rather than
                    // DocRecep.
                    if (eFacturaExp.Encabezado.Receptor != null
                        && !string.IsNullOrEmpty(eFacturaExp.Encabezado.Receptor.Item)
                        && eFacturaExp.Encabezado.Receptor.CodPaisRecepSpecified
                        && eFacturaExp.Encabezado.Receptor.TipoDocRecepSpecified
                        && !string.IsNullOrEmpty(eFacturaExp.Encabezado.Receptor.RznSocRecep))
                        {
                        var clienteFound = Cliente.BuscarClientes(new ClientesFilter
                            {
                            IdEmpresa = empresa.Id,
                            ColeccionTipoDocumento = new List<int>
                                {
                                    XmlUtils.GetDocType(eFacturaExp.Encabezado.Receptor.TipoDocRecep)
                                }.ToArray(),
                            NroDocumento = eFacturaExp.Encabezado.Receptor.Item

                            }, false, false)?.FirstOrDefault();

                        if (clienteFound == null)
                            {
                            clienteFound = new Cliente
                                {
                                Tipo = cfeEmitido.TipoCfe.EsEBoleta() ? TipoCliente.PROVEEDOR : TipoCliente.CLIENTE,
                                TipoDocumento = XmlUtils.GetDocType(eFacturaExp.Encabezado.Receptor.TipoDocRecep),
                                NroDocumento = eFacturaExp.Encabezado.Receptor.Item,
                                RazonSocial = eFacturaExp.Encabezado.Receptor.RznSocRecep,
                                IdEmpresa = empresa.Id,
                                Direccion = eFacturaExp.Encabezado.Receptor.DirRecep,
                                Ciudad = eFacturaExp.Encabezado.Receptor.CiudadRecep,
                                DepProvEstado = eFacturaExp.Encabezado.Receptor.DeptoRecep,
                                NombrePais = eFacturaExp.Encabezado.Receptor.PaisRecep,
                                CodigoPais = (eFacturaExp.Encabezado.Receptor.CodPaisRecepSpecified) ? XmlUtils.GetCodPaisType(eFacturaExp.Encabezado.Receptor.CodPaisRecep) : null,
                                InfoAdicional = eFacturaExp.Encabezado.Receptor.InfoAdicional,
                                CodigoPostal = eFacturaExp.Encabezado.Receptor.CP
                                };
                            // Both current-account flags are set regardless of Tipo.
                            if (empresa.TieneFuncionesErp)
                                {
                                clienteFound.LlevaCuentaCorriente = true;
                                clienteFound.LlevaCuentaCorrienteProveedor = true;
                                }
                            clienteFound.Insert();
                            }
                        }
                    }

                //e-Ticket
                if (cfeParsedMessage.Item is CFEDefTypeETck eTicket)
                    {
                    // The ticket receptor uses the same five conditions, with the document number
                    // taken from Item.
                    if (eTicket.Encabezado.Receptor != null
                        && !string.IsNullOrEmpty(eTicket.Encabezado.Receptor.Item)
                        && eTicket.Encabezado.Receptor.CodPaisRecepSpecified
                        && eTicket.Encabezado.Receptor.TipoDocRecepSpecified
                        && !string.IsNullOrEmpty(eTicket.Encabezado.Receptor.RznSocRecep))
                        {
                        var clienteFound = Cliente.BuscarClientes(new ClientesFilter
                            {
                            IdEmpresa = empresa.Id,
                            ColeccionTipoDocumento = new List<int>
                                {
                                    XmlUtils.GetDocType(eTicket.Encabezado.Receptor.TipoDocRecep)
                                }.ToArray(),
                            NroDocumento = eTicket.Encabezado.Receptor.Item

                            }, false, false)?.FirstOrDefault();

                        if (clienteFound == null)
                            {
                            clienteFound = new Cliente
                                {
                                Tipo = cfeEmitido.TipoCfe.EsEBoleta() ? TipoCliente.PROVEEDOR : TipoCliente.CLIENTE,
                                TipoDocumento = XmlUtils.GetDocType(eTicket.Encabezado.Receptor.TipoDocRecep),
                                NroDocumento = eTicket.Encabezado.Receptor.Item,
                                RazonSocial = eTicket.Encabezado.Receptor.RznSocRecep,
                                IdEmpresa = empresa.Id,
                                Direccion = eTicket.Encabezado.Receptor.DirRecep,
                                Ciudad = eTicket.Encabezado.Receptor.CiudadRecep,
                                DepProvEstado = eTicket.Encabezado.Receptor.DeptoRecep,
                                NombrePais = eTicket.Encabezado.Receptor.PaisRecep,
                                CodigoPais = (eTicket.Encabezado.Receptor.CodPaisRecepSpecified) ? XmlUtils.GetCodPaisType(eTicket.Encabezado.Receptor.CodPaisRecep) : null,
                                InfoAdicional = eTicket.Encabezado.Receptor.InfoAdicional,
                                CodigoPostal = eTicket.Encabezado.Receptor.CP
                                };
                            if (empresa.TieneFuncionesErp)
                                {
                                clienteFound.LlevaCuentaCorriente = true;
                                clienteFound.LlevaCuentaCorrienteProveedor = true;
                                }
                            clienteFound.Insert();
                            }
                        }
                    }
                }
            catch (Exception ex)
                {//Si hubo algún error inesperado al insertar cliente no lo consideramos
                // The catch covers the lookups and inserts of all three branches.
                TrxService.Logger.Warn(CfeInternalMessagesManager.CodigoDescripcionErrorInesperado, ex);
                }
            }

        /// <summary>
        /// The counter rises by one when errorEservicios exceeds MaxPendingRequests and resets to 0
        /// otherwise. A warning is logged on each call while the counter is at or above
        /// MaxRetryAttempts. For example, if MaxRetryAttempts were 3, the third high call in a row
        /// would warn, and a single call at or below the limit would reset the count.
        /// </summary>
        private void CheckConsecutiveFailures(int errorEservicios)
            {
            // The lock is needed because the read-modify-write on consecutiveFailures is shared by
            // concurrent requests.
            lock (failureLock)
                {
                if (errorEservicios > MaxPendingRequests)
                    consecutiveFailures += 1;
                else
                    consecutiveFailures = 0;
                if (consecutiveFailures >= MaxRetryAttempts)
                    {
                    var mensaje = $"Ambiente DGI de Produccion no disponible. Posible caida del servicio. Cantidad de errores consecutivos: {consecutiveFailures}/{MaxPendingRequests}";
                    TrxService.Logger.Warn(mensaje);
                    }
                }
            }

        /// <summary>
        /// The first segment of parametrosImpresion is the printer id passed to Imprimir; later
        /// segments are name-value pairs. The copy-count pair sets cantidadCopias, and all other
        /// pairs go, lowercased, into parametrosImp. Any exception, including a null
        /// parametrosImpresion failing at Split, is caught. The log entry is written whether
        /// printing succeeded or not.
        /// </summary>
        private void PrintCfeAndLog(
            CfeEmitido cfeEmitido, 
            string codigoSeguridad, 
            Empresa empresa,
            string parametrosImpresion)
            {
            var comentarioBitacora = "";
            try
                {
                var parametros = parametrosImpresion.Split(ParametrosBaseGenRepImpresa.SeparadorParametrosImpresora);
                if (parametros.Length == 0)
                    return;
                var cantidadCopias = 1;
                NameValueCollection parametrosImp = null;

                if (parametros.Length > 1)
                    {
                    for (var i = 1; i < parametros.Length; i++)
                        {
                        var nombreValor = parametros[i].Split(ParametrosBaseGenRepImpresa.SeparadorNombreValorParametro);
                        // A segment without a name-value separator is ignored.
                        if (nombreValor.Length < 2)
                            continue;
                        // The name is lowercased before it is compared with
                        // ParametroCantidadCopias and before it is stored; values are stored
                        // lowercased too.
                        var nombreParametro = nombreValor[0].ToLower();
                        if (nombreParametro == ParametrosBaseGenRepImpresa.ParametroCantidadCopias)
                            {
                            // If the value does not parse, cantidadCopias ends as 0, because
                            // TryParse writes 0 on failure.
                            int.TryParse(nombreValor[1], out cantidadCopias);
                            continue;
                            }

                        // The collection is created on first use, so Imprimir receives null when
                        // there are no extra parameters.
                        if (parametrosImp == null)
                            parametrosImp = new NameValueCollection();
                        parametrosImp.Add(nombreParametro, nombreValor[1].ToLower());
                        }
                    }

                var inicio = DateTime.UtcNow;

                if (TrxService.Logger.IsDebugEnabled())
                    TrxService.Logger.Debug("Generar representacion impresa");

                Sucursal sucursal = null;
                // The branch is loaded only when the CFE has a cash register; otherwise
                // CodigoComercio is sent as null.
                if (cfeEmitido.IdCaja.HasValue)
                    sucursal = Sucursal.Get(Caja.Get(cfeEmitido.IdCaja.Value).IdSucursal);

                var printingService = new PrintingServiceClient(empresa.Id);
                printingService.Imprimir(
                    new ParametrosBaseGenRepImpresa
                        {
                        Xml = cfeEmitido.Xml,
                        Adenda = cfeEmitido.Adenda,
                        CodigoSeguridad = codigoSeguridad,
                        FormatoPreferido = FormatoRepresentacionImpresa.Pdf,
                        ResolucionDgi = empresa.ResolucionDgi,
                        SitioPublicacion = empresa.SitioPublicacion,
                        Parametros = parametrosImp,
                        RepImpresasDirectory = UcfeInfo.Settings.RepImpresasDirectory,
                        UrlPublicacionCfeDgi = parametrosManager.GetParametros().UrlPublicacionCfeDgi,
                        RechazadoPorDgi = cfeEmitido.RechazadoPorDgi.HasValue ? cfeEmitido.RechazadoPorDgi.Value : false,
                        FormateoDecimales = empresa.FormateoDecimales,
                        CodigoComercio = sucursal?.CodigoComercio,
                        LogoCentrado = empresa.OpcionesRepImpresa?.LogoCentrado ?? false
                        },
                        parametros[0],
                        cantidadCopias);

                // The success comment is set only when Imprimir returns without throwing; on
                // error, the catch replaces it.
                comentarioBitacora = 
                    $"Respuesta para impresora enviada. Id impresora:{parametrosImpresion}";

                if (TrxService.Logger.IsDebugEnabled())
                    TrxService.Logger.Debug(
                    $"Tiempo de insertar en la cola de impresion:{(DateTime.UtcNow - inicio).TotalMilliseconds} ms, Id impresora:{parametrosImpresion}");
                }
            catch (Exception ex)
                {
                TrxService.Logger.Error("AgregarMensajeRespuestaImpresion", ex);
                comentarioBitacora = 
                    $"Error agregando mensaje respuesta impresora. Id impresora:{parametrosImpresion}, error:{ex.Message}";
                }

            // The log entry uses a fresh transaction committed here, separate from any transaction
            // the caller holds.
            var dal = GetOrCreateDalServices();
            using (var td = dal.GetTransactionDescriptor(true))
                {
                dal.InsertBitacoraCfeEmitido(td,
                    new BitacoraCfeEmitido
                    {
                    IdCfeEmitido = cfeEmitido.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = global::BelreVex.Cfe.Core.Services.Constantes.UsuarioAdministrador,
                    Comentario = comentarioBitacora
                    }, false);
                td.Transaction.Commit();
                }
            }

        /// <summary>
        /// Nothing changes when field 56 is absent. If the field contains a non-empty Adenda node,
        /// the user (if present) is copied and the addenda text after that node is kept. Otherwise
        /// the whole field is stored as the addenda.
        /// </summary>
        private void ExtractAddenda(Iso8583Message isoMensaje, CfeEmitido cfeEmitido)
            {
            if (isoMensaje.Fields.Contains(56))
                {
                // Singleline lets the dot match newlines, and the lazy group stops at the first
                // closing tag. No match yields an empty Groups[1].Value.
                var regexUsuario = new System.Text.RegularExpressions.Regex(@"\<Usuario\>(.*?)\</Usuario\>", System.Text.RegularExpressions.RegexOptions.Singleline);
                var regexAdenda = new System.Text.RegularExpressions.Regex(@"\<Adenda\>(.*?)\</Adenda\>", System.Text.RegularExpressions.RegexOptions.Singleline);
                var usuario = regexUsuario.Match(isoMensaje.Fields[56].ToString()).Groups[1].Value;
                var adenda = regexAdenda.Match(isoMensaje.Fields[56].ToString()).Groups[1].Value;

                // An empty node such as <Adenda></Adenda> counts as not found, so the whole field
                // is stored.
                if (!string.IsNullOrEmpty(adenda))
                    {
                    // The node is rebuilt from the captured text, and its length is removed from
                    // the start of the field. For "<Adenda>abc</Adenda>rest" the length is
                    // 8+3+9=20, which leaves "rest".
                    string nodoAdenda = @"<Adenda>" + adenda + @"</Adenda>";

                    // The user is applied only when an addenda node was found.
                    if (!string.IsNullOrEmpty(usuario))
                        cfeEmitido.Usuario = usuario;

                    //Guardar Adenda excluyendo nodo
                    cfeEmitido.Adenda = isoMensaje.Fields[56].ToString().Remove(0, nodoAdenda.Length);
                    // An empty remainder is stored as null rather than as an empty string.
                    if (cfeEmitido.Adenda == "")
                        cfeEmitido.Adenda = null;
                    }
                else
                    cfeEmitido.Adenda = isoMensaje.Fields[56].ToString();
                }
            }
        }
    }
