using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;
using Trx.Logging;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Helpers that the EntityServices pieces call and no piece holds: envelope reception, the
    /// supplier side of the account ledger and the credit-note step of a debit note.
    /// </summary>
    public partial class EntityServices
    {
        /// <summary>
        /// Stores a received envelope (EnvioCFE between companies) with its CFEs and its first
        /// answer (ACKSobre, signed with the receiving company's certificate), in state Recibido
        /// for the sender task to deliver. rutEmisor and idEmisor come from the file name; 0 (no
        /// file name) takes them from the header. An envelope already stored is answered with
        /// SobreYaExistia and the stored record. adjunto is the mail sender when the envelope came
        /// by mail. On success empresa is the receiving company. A data-layer failure is not
        /// caught: it reaches the caller (over WCF, as the service's mapped fault).
        /// </summary>
        private ResultadoProcesamientoSobre ProcesarSobre(TextReader archivo, string adjunto, string nombreArchivo, long rutEmisor, long idEmisor, string origen, ILogger logger, ref Empresa empresa)
        {
            string xml = XmlUtils.RemoveByteOrderMark(archivo.ReadToEnd());
            string error = ValidarSobreRecibido(empresa?.Id, nombreArchivo, xml);
            if (!string.IsNullOrEmpty(error))
                return new ResultadoProcesamientoSobre(false, error);

            var documento = new XmlDocument { PreserveWhitespace = true };
            documento.LoadXml(xml);
            var nodoCaratula = documento.GetElementsByTagName("Caratula", documento.DocumentElement.NamespaceURI);
            EnvioCFE_entreEmpresasCaratula caratula;
            try
            {
                using (var lector = new XmlNodeReader(nodoCaratula[0]))
                    caratula = (EnvioCFE_entreEmpresasCaratula)new XmlSerializer(typeof(EnvioCFE_entreEmpresasCaratula)).Deserialize(lector);
            }
            catch (InvalidOperationException ex)
            {
                logger.Warn("La carátula del sobre " + nombreArchivo + " no es válida", ex);
                return new ResultadoProcesamientoSobre(false, "La carátula del sobre " + nombreArchivo + " no es válida: " + (ex.InnerException ?? ex).Message);
            }

            long rucCaratula, idCaratula;
            long.TryParse(caratula.RUCEmisor, NumberStyles.Integer, CultureInfo.InvariantCulture, out rucCaratula);
            long.TryParse(caratula.Idemisor, NumberStyles.Integer, CultureInfo.InvariantCulture, out idCaratula);
            if (rutEmisor != 0 && (rutEmisor != rucCaratula || idEmisor != idCaratula))
                return new ResultadoProcesamientoSobre(false, "El nombre del archivo " + nombreArchivo + " no corresponde con la carátula del sobre");
            if (empresa != null && empresa.Rut?.Trim() != caratula.RutReceptor?.Trim())
                return new ResultadoProcesamientoSobre(false, "El sobre " + nombreArchivo + " es para el RUT " + caratula.RutReceptor + " y no para la empresa " + empresa.Rut) { EmpresaDistinta = true };

            CfeRecibido[] cfes;
            try
            {
                cfes = LeerCfesDelSobre(documento, caratula.RUCEmisor);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ApplicationException || ex is FormatException || ex is NullReferenceException)
            {
                logger.Warn("Los CFE del sobre " + nombreArchivo + " no son válidos", ex);
                return new ResultadoProcesamientoSobre(false, "Los CFE del sobre " + nombreArchivo + " no son válidos: " + (ex.InnerException ?? ex).Message);
            }

            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                Empresa empresaReceptora = empresa ?? dalServices.GetEmpresaByRut(td, caratula.RutReceptor.Trim());
                if (empresaReceptora == null)
                    return new ResultadoProcesamientoSobre(false, "No hay empresa configurada con el RUT " + caratula.RutReceptor + " del sobre " + nombreArchivo);

                EmisorReceptor emisor = dalServices.GetEmisorReceptorByRut(td, caratula.RUCEmisor);
                SobreRecibido existente = dalServices.GetSobreRecibidoByRucAndIdEmisor(td, empresaReceptora.Rut, caratula.RUCEmisor, idCaratula, caratula.Fecha, true);
                if (existente != null)
                {
                    logger.Info("El sobre " + nombreArchivo + " ya estaba recibido con Id " + existente.Id);
                    empresa = empresaReceptora;
                    return new ResultadoProcesamientoSobre(true, null, existente) { SobreYaExistia = true, Empresa = empresaReceptora, EmisorReceptor = emisor };
                }
                if (emisor == null)
                {
                    emisor = new EmisorReceptor { Rut = caratula.RUCEmisor, RazonSocial = caratula.RUCEmisor, Email = adjunto, FechaInicioEmisor = DateTime.Now };
                    dalServices.InsertEmisorReceptor(td, emisor);
                }

                DateTime alta = DateTime.Now;
                var sobre = new SobreRecibido
                {
                    ModoDeRecepcion = adjunto != null ? SobreRecibido.ModoDeEnvioEMail : origen == Strings.RecibidoPorConectorWs ? SobreRecibido.ModoDeEnvioWebService : SobreRecibido.ModoDeEnvioFileTransfer,
                    IdEmpresa = empresaReceptora.Id,
                    RutReceptor = empresaReceptora.Rut,
                    RucEmisor = caratula.RUCEmisor,
                    IdEmisor = idCaratula,
                    CantidadComprobantes = cfes.Length,
                    FechaHoraSobre = caratula.Fecha,
                    Estado = EstadoSobreRecibido.Recibido,
                    FechaHoraAlta = new DateTime(alta.Year, alta.Month, alta.Day, alta.Hour, alta.Minute, alta.Second, alta.Kind),
                    Token = Guid.NewGuid().ToByteArray(),
                    Xml = xml,
                    FileName = string.IsNullOrEmpty(nombreArchivo) ? null : nombreArchivo
                };
                foreach (var cfe in cfes)
                    cfe.IdEmpresa = empresaReceptora.Id;
                dalServices.InsertSobreRecibido(td, sobre, cfes);

                sobre.XmlRespuestaSobre = ArmarPrimeraRespuestaSobre(sobre, empresaReceptora);
                dalServices.UpdateSobreRecibidoPrimeraRespuesta(td, sobre);
                dalServices.InsertBitacoraSobreRecibido(td, new BitacoraSobreRecibido { IdSobreRecibido = sobre.Id, FechaEntrada = DateTime.Now, Usuario = "SYSTEM", Comentario = origen + (adjunto != null ? " (" + adjunto + ")" : string.Empty) });
                td.Transaction.Commit();

                empresa = empresaReceptora;
                return new ResultadoProcesamientoSobre(true, null, sobre) { Empresa = empresaReceptora, EmisorReceptor = emisor };
            }
        }

        /// <summary>
        /// The signed CFEs of an envelope, in their order (Ordinal 1, 2...), each with the addendum
        /// that follows it, waiting to be sent to the ERP.
        /// </summary>
        private static CfeRecibido[] LeerCfesDelSobre(XmlDocument documento, string rucEmisor)
        {
            var cfes = new List<CfeRecibido>();
            var serializer = new XmlSerializer(typeof(CFE));
            foreach (XmlElement nodo in documento.GetElementsByTagName("CFE", XmlUtils.DgiNamespace))
            {
                // The envelope wraps each signed CFE in an element of the same name: only the
                // innermost one is the document.
                if (nodo["CFE", XmlUtils.DgiNamespace] != null)
                    continue;
                var cfeRecibido = new CfeRecibido { Uuid = Guid.NewGuid().ToString(), Xml = nodo.OuterXml, Ordinal = cfes.Count + 1, Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp };
                string rucCfe, rutReceptor, serie, numero;
                CfeTypes tipoCfe;
                decimal montoQr;
                if (!XmlUtils.GetCfeData(Deserializar(nodo.OuterXml, serializer), cfeRecibido, out rucCfe, out rutReceptor, out tipoCfe, out serie, out numero, out montoQr))
                    throw new ApplicationException("El CFE " + cfeRecibido.Ordinal + " del sobre no es de un tipo conocido");
                cfeRecibido.RucEmisor = rucCfe ?? rucEmisor;
                cfeRecibido.TipoCfe = tipoCfe;
                cfeRecibido.Serie = serie;
                cfeRecibido.Numero = int.Parse(numero, CultureInfo.InvariantCulture);
                cfeRecibido.Adenda = (nodo.ParentNode as XmlElement)?["Adenda", XmlUtils.DgiNamespace]?.InnerText;
                cfes.Add(cfeRecibido);
            }
            return cfes.ToArray();
        }

        /// <summary>
        /// Writes the first answer. An accepted envelope's answer has no rejection reasons.
        /// </summary>
        private static readonly XmlSerializer SerializadorPrimeraRespuesta = new XmlSerializer(typeof(ACKSobredefType));

        /// <summary>
        /// The first answer to a stored envelope: accepted (the state AcknowledgementProcessor reads
        /// as accepted), with the query token, signed
        /// with the company's certificate.
        /// </summary>
        private static string ArmarPrimeraRespuestaSobre(SobreRecibido sobre, Empresa empresa)
        {
            DateTime ahora = DateTime.Now;
            var ack = new ACKSobredefType
            {
                Caratula = new ACKSobredefTypeCaratula
                {
                    RUCReceptor = sobre.RutReceptor,
                    RUCEmisor = sobre.RucEmisor,
                    IDRespuesta = sobre.Id.ToString(CultureInfo.InvariantCulture),
                    NomArch = sobre.FileName,
                    FecHRecibido = sobre.FechaHoraAlta,
                    IDEmisor = sobre.IdEmisor.ToString(CultureInfo.InvariantCulture),
                    IDReceptor = sobre.Id.ToString(CultureInfo.InvariantCulture),
                    CantidadCFE = sobre.CantidadComprobantes.ToString(CultureInfo.InvariantCulture),
                    Tmst = new DateTime(ahora.Year, ahora.Month, ahora.Day, ahora.Hour, ahora.Minute, ahora.Second, ahora.Kind)
                },
                Detalle = new ACKSobredefTypeDetalle
                {
                    Estado = EstadoACKSobreType.ACEPTADO,
                    ParamConsulta = new ParamConsultaType { Token = sobre.Token, Fechahora = sobre.FechaHoraAlta }
                }
            };

            var config = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            var documento = new XmlDocument { PreserveWhitespace = true };
            using (var ms = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(ms, config))
                    SerializadorPrimeraRespuesta.Serialize(writer, ack);
                documento.LoadXml(config.Encoding.GetString(ms.ToArray()));
            }

            CertificateManager manager = CertificateManager.GetInstance();
            var firmante = manager.GetValidCertificateHolder(empresa);
            try
            {
                firmante.SignDocument(documento, true, null);
            }
            finally
            {
                manager.ReleaseCertificateHolder(firmante);
            }
            return documento.OuterXml;
        }

        /// <summary>
        /// Envelope reception as the local connector calls it: logged before and after.
        /// </summary>
        internal ResultadoProcesamientoSobre LoguearYProcesarSobre(TextReader archivo, string adjunto, string nombreArchivo, long rutEmisor, long idEmisor, string modulo, ILogger logger, ref Empresa empresa)
        {
            logger.Info(modulo + ": se procesa el sobre " + nombreArchivo);
            var resultado = ProcesarSobre(archivo, adjunto, nombreArchivo, rutEmisor, idEmisor, modulo, logger, ref empresa);
            if (resultado.ProcesamientoExitoso)
                logger.Info(modulo + ": sobre " + nombreArchivo + " procesado" + (resultado.SobreYaExistia ? " (ya existía)" : string.Empty));
            else
                logger.Warn(modulo + ": el sobre " + nombreArchivo + " no se procesó: " + resultado.Mensaje);
            return resultado;
        }

        /// <summary>
        /// Envelope reception as the mail reader calls it: remitente is the mail's sender.
        /// </summary>
        internal ResultadoProcesamientoSobre InsertarSobreDesdeCfeString(TextReader archivo, string remitente, string nombreArchivo, long rutEmisor, long idEmisor, string modulo, ILogger logger, ref Empresa empresa)
        {
            return ProcesarSobre(archivo, remitente ?? string.Empty, nombreArchivo, rutEmisor, idEmisor, modulo, logger, ref empresa);
        }

        /// <summary>
        /// Supplier side of UpdateCuentaCliente, for a received document just stored: a document
        /// that is not an account type changes nothing (proveedor null). Otherwise, once the
        /// supplier's account has an opening balance, a credit note pays the received documents
        /// it references (up to what each still owes) and leaves the rest on account; for any
        /// document the supplier's cached debt is dropped. marcarComoAceptado also accepts the
        /// document. The caller's transaction is used as it is, test import included.
        /// </summary>
        private void UpdateCuentaProveedor(ITransactionDescriptor td, CfeRecibido comprobante, TipoReferencia tipo, out Cliente proveedor, bool testing, bool marcarComoAceptado)
        {
            proveedor = null;
            if (!XmlUtils.EsTipoEstadoCuenta(comprobante.TipoCfe))
                return;

            proveedor = dalServices.GetClienteFromCfeRecibido(td, comprobante, tipo);
            if (marcarComoAceptado && comprobante.Estado != EstadoCfeRecibido.Aceptado)
            {
                comprobante.Estado = EstadoCfeRecibido.Aceptado;
                dalServices.UpdateCfeRecibidoEstado(td, comprobante);
            }
            if (proveedor == null || comprobante.TipoMoneda == null || !dalServices.GetFechaBalanceInicialProveedor(td, proveedor.Id, comprobante.TipoMoneda).HasValue)
                return;

            if (XmlUtils.EsNotaCredito(comprobante.TipoCfe))
            {
                decimal porAplicar = Math.Abs(comprobante.MontoTotalAPagar ?? 0);
                foreach (var referido in GetCfeReferenciados(td, comprobante, true, false, false))
                {
                    if (porAplicar <= 0 || referido.Anulado || referido.TipoMoneda != comprobante.TipoMoneda || XmlUtils.EsNotaCredito(referido.TipoCfe))
                        continue;
                    decimal pendiente = (referido.MontoTotalAPagar ?? 0) - (dalServices.GetSaldoProv(td, referido.Id, tipo)?.Item2 ?? 0);
                    decimal aplicar = Math.Min(porAplicar, pendiente);
                    if (aplicar <= 0)
                        continue;
                    dalServices.InsertMovimientoPorComprobanteProv(td, new MovimientoPorComprobanteProv
                    {
                        IdReferencia = comprobante.Id,
                        TipoReferencia = tipo,
                        IdComprobante = referido.Id,
                        TipoReferenciado = tipo,
                        Monto = aplicar,
                        Fecha = DateTime.Now
                    });
                    UpdateMontoCobradoCfeProv(td, referido, aplicar, tipo);
                    porAplicar -= aplicar;
                }
                if (porAplicar > 0)
                {
                    var saldo = dalServices.GetSaldoACuentaProveedor(td, proveedor.Id, comprobante.TipoMoneda);
                    if (saldo == null)
                        dalServices.InsertSaldoACuentaProveedor(td, new SaldoACuentaProveedor { IdProveedor = proveedor.Id, Moneda = comprobante.TipoMoneda, Saldo = porAplicar }, comprobante.IdEmpresa);
                    else
                    {
                        saldo.Saldo += porAplicar;
                        dalServices.UpdateSaldoACuentaProveedor(td, saldo, comprobante.IdEmpresa);
                    }
                }
            }
            InvalidateProviderDebtLocked(td, comprobante.IdEmpresa, proveedor.Id, comprobante.TipoMoneda);
        }

        /// <summary>
        /// Step of a debit note over a credit note it references: loads the note again (of the
        /// kind comprobante is: issued or received) and its customer into the ref arguments, and
        /// marks a received note accepted. Answers 0 when the note can be discounted, 1 when it
        /// is annulled (already discounted), 2 when it or its customer is not found.
        /// </summary>
        private int MarcarAceptadoNEAnulada(ITransactionDescriptor td, long idComprobante, TipoReferencia tipo, ref Cliente cliente, ref CfeBase comprobante)
        {
            bool emitido = comprobante != null ? comprobante is CfeEmitido : tipo == TipoReferencia.CuentaPorPagerNet || tipo == TipoReferencia.CfeEmitido;
            CfeBase nota = emitido ? (CfeBase)dalServices.GetCfeEmitido(td, idComprobante, false, false) : dalServices.GetCfeRecibido(td, idComprobante, false, false);
            if (nota == null)
                return 2;
            comprobante = nota;
            var recibida = nota as CfeRecibido;
            if (nota.Anulado || (recibida != null && (recibida.Estado == EstadoCfeRecibido.Anulado || recibida.IdReporteCfeAnulado.HasValue)))
                return 1;
            cliente = emitido ? dalServices.GetClienteFromCfeEmitido(td, idComprobante) : dalServices.GetClienteFromCfeRecibido(td, nota, tipo);
            if (cliente == null)
                return 2;
            if (recibida != null && recibida.Estado != EstadoCfeRecibido.Aceptado)
            {
                recibida.Estado = EstadoCfeRecibido.Aceptado;
                dalServices.UpdateCfeRecibidoEstado(td, recibida);
            }
            return 0;
        }

        /// <summary>
        /// The step of a supplier receipt that corrects a collection document
        /// (EntityServices.ArmadoReciboProveedor.cs) over the corrected receipt's movements, split into those made
        /// when its credit balance was used (movimientosOriginal) and the others. Not written:
        /// no caller, sibling (the customer side has no such step) or data-layer member shows
        /// what the correction does with either list, so a correction that finds such movements
        /// stops here.
        /// </summary>
        private void ProcesarEjecucionSaldoFavorCorreccion(ITransactionDescriptor td, ReciboProveedor recibo, List<MovimientoPorComprobanteProv> movimientosOriginal, List<MovimientoPorComprobanteProv> movimientosEjecucion)
        {
            // Both lists are null when the receipt corrects nothing: there is nothing to execute.
            if (movimientosOriginal == null && movimientosEjecucion == null)
                return;
            throw new NotSupportedException("EntityServices." + nameof(ProcesarEjecucionSaldoFavorCorreccion) + " is not written in this build.");
        }
    }
}
