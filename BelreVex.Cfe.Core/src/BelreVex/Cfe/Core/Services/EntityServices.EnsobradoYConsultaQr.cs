/*
 * Re-envelopes the CFEs of emitted envelopes that were rejected, not sent or timed out, queries a
 * CFE's public verification page, and imports an emitted CFE record. Both re-envelope entry points
 * open one transaction, check the envelope's state and load its CFEs. Each CFE then goes to
 * EnvelopeCfeForDgi when the source envelope was a DGI send, or to CreateReenvelopeSobre
 * otherwise, and the transaction is committed once after the loop. EnvelopeCfeForDgi builds a new
 * one-CFE DGI envelope, and a paired receiver envelope when the source had a counterpart, writing
 * log entries on the old and new envelopes. The import method inserts the certificate, the CFE,
 * its receptor, a log entry and references, and commits only when the CFE was new.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Works inside the caller's transaction and never commits itself. It mutates both
        /// sobre.Estado and the flags of cfeEmitido, and later CFEs of the same source envelope see
        /// these changes.
        /// </summary>
        private void EnvelopeCfeForDgi(ITransactionDescriptor td, CfeEmitido cfeEmitido, SobreEmitido sobre, DateTime fechaSobre)
        {
            // Obtener certificado de firma asociado...
            var certificado =
                dalServices.GetCertificadoFirma(
                    td,
                    cfeEmitido.EmisorCertificadoFirma,
                    cfeEmitido.SerialCertificadoFirma);

            // Throwing here stops the caller before it reaches its commit.
            if (certificado == null)
                throw new BugException(string.Format(
                    "Cfe emitido {0} no posee certificado asociado. El mismo será ignorado.",
                    cfeEmitido.Id));

            // The certificate is stored as base64 text. The decoded bytes are reused for both the
            // DGI envelope and the receiver envelope.
            var certBuffer = Convert.FromBase64String(certificado.Certificado);

            // Each new envelope holds exactly one CFE in "Manual" mode with state Listo. Its
            // timestamp is the fechaSobre passed in, so in a batch call every new DGI envelope
            // shares one time.
            var sobreNuevo = new SobreEmitido
            {
                ModoDeEnvio = "Manual",
                EsEnvioADgi = true,
                IdEmpresa = cfeEmitido.IdEmpresa,
                RutReceptor = sobre.RutReceptor,
                CantidadComprobantes = 1,
                RucEmisor = sobre.RucEmisor,
                FechaHoraSobre = fechaSobre,
                Estado = EstadoSobreEmitido.Listo
            };

            // The same one-id array is passed again when the counterpart envelope is inserted, so
            // both new envelopes link this CFE.
            long[] idsCfeEmitido = new[] { cfeEmitido.Id };
            // Log entries and the XML update below read sobreNuevo.Id, so they rely on this insert
            // having given the envelope its id.
            dalServices.InsertSobreEmitido(td, sobreNuevo, idsCfeEmitido);

            // Agregar entrada de bitácora
            Usuario usuarioIngreso = GetSessionUser();
            // With no session user, log entries record "?" instead of failing.
            string login = usuarioIngreso == null ? "?" : usuarioIngreso.Login;

            dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido
            {
                IdSobreEmitido = sobreNuevo.Id,
                FechaEntrada = DateTime.Now,
                Usuario = login,
                Comentario = "Ensobrado manual."
            });

            // Marcar el sobre de origen como reensobrado.
            if (sobre.Estado != EstadoSobreEmitido.Reensobrado)
            {
                // When the source envelope holds several CFEs, this state change and its log entry
                // happen only on the first call. The per-CFE log entry below is written for every
                // CFE.
                sobre.Estado = EstadoSobreEmitido.Reensobrado;
                dalServices.UpdateSobreEmitidoEstado(td, sobre);

                // Registrar el evento.
                dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido
                {
                    IdSobreEmitido = sobre.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = login,
                    Comentario = "La totalidad de los CFE asociados fueron reensobrados manualmente."
                });
            }

            // Registrar el evento en el sobre original
            dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido
            {
                IdSobreEmitido = sobre.Id,
                FechaEntrada = DateTime.Now,
                Usuario = login,
                Comentario = $"El CFE asociado ({cfeEmitido.TipoCfe}-{cfeEmitido.Serie}-{cfeEmitido.Numero}) fue reensobrado manualmente en el sobre (id={sobreNuevo.Id}).",
            });

            // Alimentar el xml
            var xmlCabezal = new XmlDocument { PreserveWhitespace = true };
            // The stored CFE XML is loaded with whitespace preserved. The same XmlDocument is
            // reused for the receiver envelope further down.
            xmlCabezal.LoadXml(cfeEmitido.Xml);
            // The envelope XML can only be built after the insert, so it is saved with a separate
            // update.
            sobreNuevo.Xml = XmlServices.EnvelopeCfeDgi(sobreNuevo, new[] { xmlCabezal }, certBuffer);
            dalServices.UpdateSobreEmitidoXml(td, sobreNuevo);

            // The Anulado branch below needs the signing date.
            if (!cfeEmitido.FechaFirma.HasValue)
                throw new BugException();

            // Must run before Anulado is cleared below. It flags the report for the CFE's signing
            // day, with the time of day dropped, for regeneration.
            if (cfeEmitido.Anulado)
            {
                // Esto lo tenemos por los cfes anulados!!
                dalServices.MarcarReporteParaRegeneracion(td, cfeEmitido.IdEmpresa,
                    new DateTime(cfeEmitido.FechaFirma.Value.Year, cfeEmitido.FechaFirma.Value.Month,
                        cfeEmitido.FechaFirma.Value.Day));
            }

            // These in-memory changes to the CFE are written at the end by UpdateEstadoCfeEmitido.
            cfeEmitido.IdSobreEmitidoDgi = sobreNuevo.Id;
            cfeEmitido.RechazadoPorReceptor = false;
            cfeEmitido.RechazadoPorDgi = false;
            cfeEmitido.ObservadoPorDgi = false;
            cfeEmitido.Anulado = false;
            cfeEmitido.EncoladoDgi = true;

            // A counterpart is the receiver-side envelope paired with the source DGI envelope.
            // When one exists, a matching new receiver envelope is built and linked to sobreNuevo.
            if (sobre.IdSobreEmitidoContraparte != null)
            {
                var sobreContraparte = dalServices.GetSobreEmitido(td, sobre.IdSobreEmitidoContraparte.Value, false,
                    false);

                // Sending mode and parties are copied from the old counterpart. Unlike the DGI
                // envelope, it is dated DateTime.Now, marked Sincronizado and points back to
                // sobreNuevo.
                var sobreContraparteNuevo = new SobreEmitido
                {
                    ModoDeEnvio = sobreContraparte.ModoDeEnvio,
                    EsEnvioADgi = false,
                    IdEmpresa = sobreContraparte.IdEmpresa,
                    RutReceptor = sobreContraparte.RutReceptor,
                    RucEmisor = sobreContraparte.RucEmisor,
                    CantidadComprobantes = 1,
                    FechaHoraSobre = DateTime.Now,
                    Estado = EstadoSobreEmitido.Sincronizado,
                    IdSobreEmitidoContraparte = sobreNuevo.Id,
                };

                dalServices.InsertSobreEmitido(td, sobreContraparteNuevo, idsCfeEmitido);

                // Marcar el sobre de origen como reensobrado.
                if (sobreContraparte.Estado != EstadoSobreEmitido.Reensobrado)
                {
                    // Same once-only state change as for the DGI source envelope, applied to its
                    // counterpart.
                    sobreContraparte.Estado = EstadoSobreEmitido.Reensobrado;
                    dalServices.UpdateSobreEmitidoEstado(td, sobreContraparte);

                    // Registrar el evento.
                    dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido
                    {
                        IdSobreEmitido = sobreContraparte.Id,
                        FechaEntrada = DateTime.Now,
                        Usuario = login,
                        Comentario = "La totalidad de los CFE asociados fueron reensobrados manualmente."
                    });
                }

                // Registrar el evento en el sobre original
                dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido
                {
                    IdSobreEmitido = sobreContraparte.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = login,
                    Comentario = $"El CFE asociado ({cfeEmitido.TipoCfe}-{cfeEmitido.Serie}-{cfeEmitido.Numero}) fue reensobrado manualmente en el sobre (id={sobreContraparteNuevo.Id}).",
                });

                // The first log entry on the new receiver envelope, written after its insert has
                // given it an id.
                dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido
                {
                    IdSobreEmitido = sobreContraparteNuevo.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = login,
                    Comentario = "Ensobrado manual."
                });

                // Wraps the same loaded CFE document, together with the CFE's addenda, for the
                // receiver.
                sobreContraparteNuevo.Xml = XmlServices.EnvelopeCfeReceptor(sobreContraparteNuevo,
                    new[] { new CfeAdenda { CfeDocument = xmlCabezal, Adenda = cfeEmitido.Adenda } }, certBuffer);

                dalServices.UpdateSobreEmitidoXml(td, sobreContraparteNuevo);

                // Links the two envelopes both ways. sobreNuevo was inserted before this id
                // existed, so its link needs the separate update that follows.
                cfeEmitido.IdSobreEmitidoReceptor = sobreContraparteNuevo.Id;
                sobreNuevo.IdSobreEmitidoContraparte = sobreContraparteNuevo.Id;
                dalServices.UpdateSobreEmitidoIdSobreContraparte(td, sobreNuevo);

                dalServices.InsertBitacoraCfeEmitido(td, new BitacoraCfeEmitido
                {
                    IdCfeEmitido = cfeEmitido.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = login,
                    Comentario = $"Al manual de reensobrado se reemplazó el sobre contraparte original {sobreNuevo.Id} por el nuevo id {sobreContraparteNuevo.Id}"
                }, false);
            }
            else
            {
                // With no counterpart, only the DGI envelope exists, and the CFE log records it as
                // unilateral.
                dalServices.InsertBitacoraCfeEmitido(td, new BitacoraCfeEmitido
                {
                    IdCfeEmitido = cfeEmitido.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = login,
                    Comentario = $"Al manual el sobre es unilateral con id {sobreNuevo.Id}"
                }, false);
            }

            // Persists the CFE changes made above.
            dalServices.UpdateEstadoCfeEmitido(td, cfeEmitido);
        }
        /// <summary>
        /// Returns false when the envelope does not exist. It throws for any state other than
        /// Rechazado, NoEnviado or TimeOutRechazado, or when the envelope has no CFEs. Everything
        /// is committed together only after every CFE is processed.
        /// </summary>
        public bool ReensobrarCfesSobreRechazado(long idSobreEmitido, DateTime fechaSobre)
        {

            using (var td = dalServices.GetTransactionDescriptor(true))
            {
                var sobre = dalServices.GetSobreEmitido(td, idSobreEmitido, false, false);
                if (sobre == null)
                    return false;

                if (sobre.Estado != EstadoSobreEmitido.Rechazado
                    && sobre.Estado != EstadoSobreEmitido.NoEnviado
                    && sobre.Estado != EstadoSobreEmitido.TimeOutRechazado)
                    throw new ApplicationException("Esta operación solamente es válida para sobres en estado 'Rechazado'");

                // int.MaxValue as the limit loads all CFEs of the envelope.
                var cfes = dalServices.GetCfeEmitidoByIdSobreEmitidoFirst(td, idSobreEmitido, int.MaxValue, out var total);
                if (cfes == null || cfes.Count <= 0)
                    throw new BugException("La operación encontró que el sobre indicado no posee cfes asociados.");

                foreach (var cfeBasico in cfes)
                {
                    // Each summary row is reloaded by id as a full CFE before it is re-enveloped.
                    var cfe = dalServices.GetCfeEmitido(td, cfeBasico.Id, true, true, false, false);

                    // The route is chosen by the source envelope, so every CFE of one envelope
                    // takes the same path.
                    if (sobre.EsEnvioADgi)
                        EnvelopeCfeForDgi(td, cfe, sobre, fechaSobre);
                    else
                        CreateReenvelopeSobre(td, cfe);
                }

                td.Transaction.Commit();
            }

            return true;
        }

        /// <summary>
        /// Processes all ids in one transaction. Any failing id throws and ends the loop before the
        /// commit, so nothing from the batch is committed.
        /// </summary>
        public void ReensobrarCfesMultiplesSobresRechazados(List<int> idSobres, int? idEmpresa)
        {
            // One timestamp is shared by every new DGI envelope in the batch.
            var fechaSobre = DateTime.Now;

            var usuarioIngreso = GetSessionUser();
            // Unlike the single-envelope version, this requires a session user, since the user
            // type drives the company check below.
            if (usuarioIngreso == null)
            {
                throw new ApplicationException("Proceso no autorizado.");
            }

            using (var td = dalServices.GetTransactionDescriptor(true))
            {
                foreach (var idSobre in idSobres)
                {

                    var sobre = dalServices.GetSobreEmitido(td, idSobre, false, false);
                    if (sobre == null)
                        throw new ApplicationException(
                            $"Se omite el procesamiento del sobre {idSobre} porque el registro fue eliminado, no existe en la base de datos.");

                    // DgiSentinel users may process any company's envelopes. Any other user must
                    // pass a non-null idEmpresa, because .Value is read, and it must match the
                    // envelope's company.
                    if (usuarioIngreso.Tipo != TipoUsuario.DgiSentinel &&
                        sobre.IdEmpresa != idEmpresa.Value)
                        throw new ApplicationException(
                            $"Se omite el procesamiento del sobre con id {sobre.Id} y id de empresa {idEmpresa} porque el sobre no corresponde a la empresa del usuario, no existe en la base de datos.");

                    // Same allowed states as ReensobrarCfesSobreRechazado.
                    if (sobre.Estado != EstadoSobreEmitido.Rechazado
                        && sobre.Estado != EstadoSobreEmitido.NoEnviado
                        && sobre.Estado != EstadoSobreEmitido.TimeOutRechazado)
                        throw new ApplicationException(
                            $"Se omite el procesamiento del sobre {sobre.Id} porque el sobre no está Rechazado.");

                    var cfes = dalServices.GetCfeEmitidoByIdSobreEmitidoFirst(td, idSobre, int.MaxValue, out var total);
                    if (cfes == null || cfes.Count <= 0)
                        throw new ApplicationException(
                            $"Se omite el procesamiento del sobre {sobre.Id} porque el sobre no posee cfes asociados.");

                    foreach (var cfeBasico in cfes)
                    {
                        var cfe = dalServices.GetCfeEmitido(td, cfeBasico.Id, true, true, false, false);

                        if (sobre.EsEnvioADgi)
                        {
                            EnvelopeCfeForDgi(td, cfe, sobre, fechaSobre);
                        }
                        else
                        {
                            CreateReenvelopeSobre(td, cfe);
                        }
                    }
                }

                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// The CFE must exist and have a publication URL, or this throws before any request. Any
        /// exception during the request or the parsing is logged and turned into a generic Mensaje.
        /// </summary>
        public ResultadoConsultaQr EjecutarConsultaQrCfeEmitido(long idCfeEmitido)
        {
            var cfeEmitido = CfeEmitido.Get(idCfeEmitido, false, false, false, false);
            if (cfeEmitido == null)
                throw new BugException($"No se encontró el id de cfe: {idCfeEmitido}");

            if (string.IsNullOrEmpty(cfeEmitido.UrlPublicacion))
                throw new ApplicationException("La URL de publicación está vacía.");

            var result = new ResultadoConsultaQr();
            try
            {
                string htmlContent = ConsultarUrlPorGet(cfeEmitido.UrlPublicacion, 15000);

                // An empty response leaves the result unchanged.
                if (string.IsNullOrEmpty(htmlContent))
                {
                    Logger.Warn("Fallo la ejecución de la comprobación del CFE [consultando VerifyQr]");
                }
                else
                {
                    if (Logger.IsDebugEnabled())
                        Logger.Debug($"heml content: {htmlContent}");

                    var ramita = new HtmlDocument();
                    ramita.LoadHtml(htmlContent);

                    // The page result is read from the elements with ids "validaResult" and
                    // "errorMsg".
                    var validaResult = ramita.GetElementbyId("validaResult");
                    var errorMsg = ramita.GetElementbyId("errorMsg");

                    if (validaResult == null)
                        Logger.Warn("No se pudo obtener el valor de resultado");
                    else
                    {
                        // The result state is read from the class attribute of the validaResult
                        // element.
                        var titleAttribute = validaResult.Attributes["class"];
                        if (titleAttribute == null)
                            Logger.Warn("No se pudo obtener el título del resultado");
                        else
                        {
                            // This is a substring test, so a class list that includes
                            // "qr-result-ok" among other classes also sets Ok.
                            if (titleAttribute.Value != null && titleAttribute.Value.Contains("qr-result-ok"))
                                result.Ok = true;

                            // Mensaje is set whenever errorMsg exists, whatever Ok is, but only
                            // when validaResult and its class attribute were found.
                            if (errorMsg == null)
                                Logger.Warn("No se pudo obtener el mensaje de error");
                            else
                                result.Mensaje = errorMsg.InnerText;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Se produjo un error al consultar {cfeEmitido.UrlPublicacion}", ex);
                result.Mensaje = "Se produjo un error al consultar la URL del CFE";
            }

            return result;
        }

        /// <summary>
        /// Returns the new CFE id, or -1 when the CFE already existed. Only in the inserted branch
        /// are the receptor, log, client account, references and retention data written and the
        /// transaction committed.
        /// </summary>
        public long InsertCfeEmitidoImportacion(CfeEmitido cfeEmitido, CfeEmitidoReceptor receptor,
            CertificadoFirma certificado)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                // The certificate is inserted only when missing, so importing several CFEs signed
                // with one certificate doesn't duplicate it.
                bool resultado = dalServices.InsertCertificadoFirmaIfNotExists(td, certificado);

                var idCfe = dalServices.InsertCfeEmitidoIfNotExists(td, cfeEmitido, false, false);

                // Per the existing comment, -1 means nothing was inserted, and then none of the
                // follow-up writes happen.
                if (idCfe != -1) // indica que se inserto 
                {
                    cfeEmitido.Id = idCfe;

                    // The receptor is optional and is only inserted once the CFE id is known.
                    if (receptor != null)
                    {
                        receptor.IdCfeEmitido = idCfe;
                        dalServices.InsertCfeEmitidoReceptor(td, receptor, false);
                    }

                    var usuarioIngreso = GetSessionUser();
                    var login = usuarioIngreso == null ? "?" : usuarioIngreso.Login;

                    dalServices.InsertBitacoraCfeEmitido(td, new BitacoraCfeEmitido
                    {
                        IdCfeEmitido = idCfe,
                        FechaEntrada = DateTime.Now,
                        Usuario = login,
                        Comentario = "INSERCIÓN MANUAL"
                    }, false);

                    Cliente cliente;
                    // The stored XML is deserialized into the CFE type so UpdateCuentaCliente can
                    // read its contents for the client account.
                    var serializer =
                        new XmlSerializer(typeof(global::BelreVex.Cfe.Common.Xml.Types.CFE));
                    var cfeDeserializado = Deserializar(cfeEmitido.Xml, serializer);
                    UpdateCuentaCliente(td, cfeEmitido, TipoReferencia.CfeEmitido, out cliente, false, cfeDeserializado, null, false);
                    InsertReferencias(td, cfeEmitido, TipoReferencia.CfeEmitido);

                    // Only e-Resguardo CFEs, regular or contingency, get retention data loaded
                    // from their XML.
                    if (cfeEmitido.TipoCfe == CfeTypes.EResguardo || cfeEmitido.TipoCfe == CfeTypes.EResguardoContingencia)
                    {
                        dalServices.CargarDatosRetencionResguardo(td, cfeEmitido.Xml, cfeEmitido.Id, Logger);
                    }

                    td.Transaction.Commit();
                }

                return idCfe;
            }
        }
    }
}
