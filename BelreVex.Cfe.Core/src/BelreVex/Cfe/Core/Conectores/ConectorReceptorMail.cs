/*
 * Sends CFE documents by email to a counterpart's address. The three public methods follow the
 * same path. Each checks that the counterpart's address is present and well formed, then picks a
 * sender: the company's MailFrom, or its SmtpUsername if MailFrom fails the syntax check. Each
 * then builds a UcfeMailMessage copied to the company's witness accounts, attaches XML text
 * encoded as UTF-8 bytes, and dispatches it through the one shared UtilitariosMail instance. They
 * differ in how failure is reported. EnviarSobre records it on the envelope, ResponderSobre only
 * returns false, and InformarCfeRechazadoDgi throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Trx.Logging;
using BelreVex.Cfe.Common.Conectores;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.Mail;

namespace BelreVex.Cfe.Core.Conectores
{
    /// <summary>
    /// Email implementation of IConectorReceptor; its only state is the mailer helper that all
    /// three methods use for dispatch.
    /// </summary>
    public class ConectorReceptorMail : IConectorReceptor
    {
        // Variables locales.
        private UtilitariosMail _utilitariosMail = new UtilitariosMail();

        public ConectorReceptorMail()
        { }

        /// <summary>
        /// Returns true only when the mailer reports success. Every false path writes its reason to
        /// sobreEmitido.ErrorEnvio so the envelope itself carries why it was not sent. Validation
        /// failures are also logged here; dispatch failures are left to the mailer.
        /// </summary>
        public bool EnviarSobre(ILogger logger, string nombreModulo, Empresa empresa, SobreEmitido sobreEmitido, EmisorReceptor receptor)
        {
            string error = null;

            // Chequeo de emisor.
            if (string.IsNullOrEmpty(receptor.Email))
            {
                // A null or empty address is rejected before the syntax check, and the message
                // identifies the envelope by its Id.
                error = string.Format("El receptor IdSobre '{0}' no dispone de una dirección de correo configurada para recibir sobres CFE por medio del canal EMAIL.", sobreEmitido.Id);
                logger.Error(error);
                sobreEmitido.ErrorEnvio = error;
                return false;
            }
            if (!UtilitariosMail.SintaxisDireccionEmailEsValida(receptor.Email))
            {
                error = string.Format("El receptor IdSobre '{0}' dispone de una dirección de correo con sintaxis incorrecta. '{1}'.", sobreEmitido.Id, receptor.Email);
                logger.Error(error);
                sobreEmitido.ErrorEnvio = error;
                return false;
            }

            // Chequeo de empresa.
            string remitente = empresa.MailFrom;
            // Sender fallback: an invalid MailFrom is replaced by SmtpUsername only if that is a
            // valid address. If both fail, the error quotes the MailFrom value, not SmtpUsername.
            if (!UtilitariosMail.SintaxisDireccionEmailEsValida(remitente))
            {
                if (UtilitariosMail.SintaxisDireccionEmailEsValida(empresa.SmtpUsername))
                    remitente = empresa.SmtpUsername;
                else
                {
                    error = string.Format("No es posible enviar el mail para IdSobre '{0}' de la forma configurada. La dirección del remitente es incorrecta '{1}'.", sobreEmitido.Id, remitente);
                    logger.Error(error);
                    sobreEmitido.ErrorEnvio = error;
                    return false;
                }
            }

            // Un mail por sobre.
            string listaCopiasTestigo = UtilitariosMail.ObtenerListaDeDireccionesEmailValidas(empresa.CuentasTestigoEnvioReceptor);
            // The Cc is the subset of the witness accounts that pass validation. In the subject,
            // the date parts are not zero-padded, so month 3 and day 5 read "3-5". The last
            // placeholder receives an empty string, so the subject ends in " - ".
            UcfeMailMessage mail = new UcfeMailMessage(remitente, receptor.Email)
            {
                Cc = listaCopiasTestigo,
                Subject = string.Format("Factura electrónica '{0}' de RUT:{1} para el {2}-{3}-{4} - {5} - {6}",
                            empresa.NombreFantasia, sobreEmitido.RucEmisor, sobreEmitido.FechaHoraSobre.Year, sobreEmitido.FechaHoraSobre.Month, sobreEmitido.FechaHoraSobre.Day, sobreEmitido.Id, string.Empty),
                Body = string.Empty
            };

            // Despacho.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(sobreEmitido.Xml)))
            {
                long p = ms.Seek(0, SeekOrigin.Begin);
                // The file name follows the same pattern with unpadded date parts. The empty last
                // argument leaves it ending in "_.xml" after the envelope Id. The envelope's XML
                // text becomes the attachment bytes as UTF-8.
                mail.Attachments = new List<UcfeMailAttachment> { new UcfeMailAttachment
                {
                    Content = ms.ToArray(),
                    FileName = string.Format("FE_{0}_{1}-{2}-{3}_{4}_{5}.xml", sobreEmitido.RucEmisor, sobreEmitido.FechaHoraSobre.Year,
                                      sobreEmitido.FechaHoraSobre.Month, sobreEmitido.FechaHoraSobre.Day, sobreEmitido.Id, string.Empty)
                }};

                // The result carries the success flag, an error description and whether the
                // failure was classified as a transient Gmail error.
                MailerOperationResult enviarMailResult = _utilitariosMail.EnviarMail(empresa, mail, logger, nombreModulo);

                // On failure the transient flag is set on the envelope before ErrorEnvio is
                // overwritten with the mailer's description, so callers can tell transient
                // failures from the rest.
                if (enviarMailResult.Ok)
                    return true;
                else
                {
                    // ErrorTransitorioGmail
                    if (enviarMailResult.EsErrorTransitorioGmail)
                        sobreEmitido.ErrorTransitorioGmailAlEnviar = true;

                    sobreEmitido.ErrorEnvio = enviarMailResult.ErrorDescription;
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends the responses to a received envelope back to its issuer. The two flags choose
        /// which XML is attached. Failures are only logged and returned as false; sobreRecibido is
        /// never modified. If neither flag is true, the final else branch runs and attaches the
        /// second response.
        /// </summary>
        public bool ResponderSobre(ILogger logger, string nombreModulo, Empresa empresa, SobreRecibido sobreRecibido, EmisorReceptor emisor, bool enviaPrimera, bool enviaSegunda)
        { 
            // Chequea el emisor.
            if (string.IsNullOrEmpty(emisor.Email))
            {
                logger.Error(string.Format("El emisor IdSobre '{0}' no dispone de una dirección de correo configurada.", sobreRecibido.Id));
                return false;
            }
            if (!UtilitariosMail.SintaxisDireccionEmailEsValida(emisor.Email))
            {
                logger.Error(string.Format("El emisor IdSobre '{0}' dispone de una dirección de correo con sintaxis incorrecta. '{1}'.", sobreRecibido.Id, emisor.Email));
                return false;
            }

            // Chequea empresa
            string remitente = empresa.MailFrom;
            if (!UtilitariosMail.SintaxisDireccionEmailEsValida(remitente))
            {
                if (UtilitariosMail.SintaxisDireccionEmailEsValida(empresa.SmtpUsername))
                    remitente = empresa.SmtpUsername;
                else
                {
                    logger.Error(string.Format("No es posible enviar el mail para IdSobre '{0}' de la forma configurada. La dirección del remitente es incorrecta '{1}'.", sobreRecibido.Id, remitente));
                    return false;
                }
            }

            // Un mail por sobre.
            string listaCopiasTestigo = UtilitariosMail.ObtenerListaDeDireccionesEmailValidas(empresa.CuentasTestigoEnvioReceptor);
            // The subject names the company and the received file. The Cc reuses the same witness
            // accounts as outgoing envelopes.
            UcfeMailMessage mail = new UcfeMailMessage(remitente, emisor.Email)
            {
                Cc = listaCopiasTestigo,
                Subject = string.Format("Respuesta '{0}' a sobre '{1}' de sus comprobantes electrónicos", empresa.NombreFantasia, sobreRecibido.FileName),
                Body = string.Empty
            };

            // With both flags set, the list is created holding the first response and the second
            // is appended, so attachment order is first then second.
            if (enviaPrimera && enviaSegunda)
            {
                // Adjunta las dos respuestas.
                using (MemoryStream ms1 = new MemoryStream(Encoding.UTF8.GetBytes(sobreRecibido.XmlRespuestaSobre)))
                {
                    // Cargo la primera respuesta.
                    ms1.Seek(0, SeekOrigin.Begin);
                    // With a received file name, Id 42 and FileName "s.xml" give
                    // "Respuesta_IdSobre42_s.xml". Without one, the stored
                    // NombreArchivoPrimeraRespuesta is used.
                    UcfeMailAttachment attachment1 = new UcfeMailAttachment
                    {
                        Content = ms1.ToArray(),
                        FileName = !string.IsNullOrEmpty(sobreRecibido.FileName) ? string.Format("Respuesta_IdSobre{0}_{1}", sobreRecibido.Id, sobreRecibido.FileName) : sobreRecibido.NombreArchivoPrimeraRespuesta
                    };
                    mail.Attachments = new List<UcfeMailAttachment> { attachment1 };

                    // Cargo la segunda respuesta.
                    using (MemoryStream ms2 = new MemoryStream(Encoding.UTF8.GetBytes(sobreRecibido.XmlSegundaRespuesta)))
                    {
                        long p = ms2.Seek(0, SeekOrigin.Begin);
                        // The second response uses the "RespuestaSegunda_" prefix, or falls back
                        // to NombreArchivoSegundaRespuesta.
                        UcfeMailAttachment attachment2 = new UcfeMailAttachment
                        {
                            Content = ms2.ToArray(),
                            FileName = !string.IsNullOrEmpty(sobreRecibido.FileName) ? string.Format("RespuestaSegunda_IdSobre{0}_{1}", sobreRecibido.Id, sobreRecibido.FileName) : sobreRecibido.NombreArchivoSegundaRespuesta
                        };
                        // Add depends on the list having been created at the first attachment
                        // above.
                        mail.Attachments.Add(attachment2);
                    }
                }
            }
            else if (enviaPrimera)
            {
                // Adjunta la primera.
                using (MemoryStream ms1 = new MemoryStream(Encoding.UTF8.GetBytes(sobreRecibido.XmlRespuestaSobre)))
                {
                    ms1.Seek(0, SeekOrigin.Begin);
                    UcfeMailAttachment attachment1 = new UcfeMailAttachment
                    {
                        Content = ms1.ToArray(),
                        FileName = !string.IsNullOrEmpty(sobreRecibido.FileName) ? string.Format("Respuesta_IdSobre{0}_{1}", sobreRecibido.Id, sobreRecibido.FileName) : sobreRecibido.NombreArchivoPrimeraRespuesta
                    };
                    mail.Attachments = new List<UcfeMailAttachment> { attachment1 };
                }
            }
            else
            {
                // Adjunta la segunda.
                using (MemoryStream ms2 = new MemoryStream(Encoding.UTF8.GetBytes(sobreRecibido.XmlSegundaRespuesta)))
                {
                    long p = ms2.Seek(0, SeekOrigin.Begin);
                    // This branch is also taken when both flags are false, since only enviaPrimera
                    // is tested before it.
                    UcfeMailAttachment attachment2 = new UcfeMailAttachment
                    {
                        Content = ms2.ToArray(),
                        FileName = !string.IsNullOrEmpty(sobreRecibido.FileName) ? string.Format("RespuestaSegunda_IdSobre{0}_{1}", sobreRecibido.Id, sobreRecibido.FileName) : sobreRecibido.NombreArchivoSegundaRespuesta
                    };
                    mail.Attachments = new List<UcfeMailAttachment> { attachment2 };
                }
            }

            // Despacho.
            MailerOperationResult enviarMailResult = _utilitariosMail.EnviarMail(empresa, mail, logger, nombreModulo);

            // Ok
            return enviarMailResult.Ok;
        }

        /// <summary>
        /// Runs the same checks as EnviarSobre but throws ApplicationException on every failure,
        /// including a failed dispatch. Callers must catch rather than test a return value;
        /// returning normally means the mail was sent.
        /// </summary>
        public void InformarCfeRechazadoDgi(ILogger logger, string nombreModulo, Empresa empresa, CfeEmitidoAvisoAnuladoAlReceptor xmlCfeEmitidoAnulado, EmisorReceptor receptor)
        {
            // Chequeo de emisor.
            if (string.IsNullOrEmpty(receptor.Email))
                throw new ApplicationException(string.Format("El receptor IdSobre '{0}' no dispone de una dirección de correo configurada para recibir sobres CFE por medio del canal EMAIL.", xmlCfeEmitidoAnulado.Id));
            if (!UtilitariosMail.SintaxisDireccionEmailEsValida(receptor.Email))
                throw new ApplicationException(string.Format("El receptor IdSobre '{0}' dispone de una dirección de correo con sintaxis incorrecta. '{1}'.", xmlCfeEmitidoAnulado.Id, receptor.Email));

            // Chequeo de empresa.
            string remitente = empresa.MailFrom;
            if (!UtilitariosMail.SintaxisDireccionEmailEsValida(remitente))
            {
                if (UtilitariosMail.SintaxisDireccionEmailEsValida(empresa.SmtpUsername))
                    remitente = empresa.SmtpUsername;
                else
                    throw new ApplicationException(string.Format("No es posible enviar el mail para IdSobre '{0}' de la forma configurada. La dirección del remitente es incorrecta '{1}'.", xmlCfeEmitidoAnulado.Id, remitente));
            }

            // Un mail por sobre.
            string listaCopiasTestigo = UtilitariosMail.ObtenerListaDeDireccionesEmailValidas(empresa.CuentasTestigoEnvioReceptor);
            UcfeMailMessage mail = new UcfeMailMessage(remitente, receptor.Email)
            {
                Cc = listaCopiasTestigo,
                Subject = string.Format("Informe de envios rechazados de la empresa '{0}' a DGI - {1}", empresa.NombreFantasia, xmlCfeEmitidoAnulado.NombreArchivo),
                Body = string.Empty
            };

            // Despacho.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xmlCfeEmitidoAnulado.Xml)))
            {
                // Seek posiciona en el comienzo del stream.
                long p = ms.Seek(0, SeekOrigin.Begin);
                // The attachment keeps NombreArchivo unchanged, the same name shown in the
                // subject. ToArray copies the bytes, so the stream can be disposed before
                // dispatch, which here happens after the using block.
                mail.Attachments = new List<UcfeMailAttachment> { new UcfeMailAttachment
                {
                    Content = ms.ToArray(),
                    FileName = xmlCfeEmitidoAnulado.NombreArchivo
                }};
            }

            MailerOperationResult enviarMailResult = this._utilitariosMail.EnviarMail(empresa, mail, logger, nombreModulo);
            // The thrown message appends the mailer's error description after the envelope Id.
            if (!enviarMailResult.Ok)
                throw new ApplicationException(string.Format("No fue posible enviar el mail para IdSobre '{0}'. {1}", xmlCfeEmitidoAnulado.Id, enviarMailResult.ErrorDescription));
        }
    }
}
