/*
 * A scheduled job that copies emitted CFEs to a remote publication service, one at a time, in
 * ascending id order. It starts after the last id stored in Parametros. It skips annulled CFEs,
 * CFEs without XML and CFEs whose company has no access key, and it can filter by CFE type. For
 * each remaining CFE it builds a SHA-256 based token and calls PublicarCfe; when the service
 * answers 1, it registers the signing certificate and publishes again. Progress is saved every ten
 * counted CFEs and at the end unless a remote call failed, and a successful run ends with an echo
 * test for each company that has a key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Quartz;
using Reports;
using Trx.Exceptions;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Core.PublicacionWeb;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Quartz will not start a second execution of this job while one is still running.
    /// </summary>
    [DisallowConcurrentExecution]
    public class TrabajoDeReplicacionCfeParaPublicacion : EsqueletoDeTrabajoPlanificable
    {
        public string ClaveAcceso { get; set; }
        /// <summary>
        /// Passed negated as the second argument of GetCfeEmitido. The adenda is compressed and
        /// sent only when the loaded CFE has a non-empty Adenda.
        /// </summary>
        public bool NoEnviarAdenda { get; set; }
        /// <summary>
        /// Null, empty, "*" or "ALL" publish every type. Otherwise the numeric type is found by
        /// substring search, so with "101,111" type 111 matches because "111" occurs in the text.
        /// </summary>
        public string ListaTiposCfeParaPublicar { get; set; }

        public TrabajoDeReplicacionCfeParaPublicacion()
        {
        }

        /// <summary>
        /// The token is built by joining the UTF-16 bytes of the text fields, then the raw
        /// compressed XML and adenda bytes. The result is hashed with SHA-256, turned into Base64,
        /// prefixed with the plain key and lowercased as a whole. No separator is written between
        /// fields, so the receiving side must join the same fields in the same order to get an
        /// equal token.
        /// </summary>
        public static String CalcularTokenAccesoPublicarCfe(string rut, int tipoCfe, string serieCfe, int numeroCfe,
            DateTime fechaFirma, DateTime fechaComprobante, string emisorCertificadoFirma, string serialCertificadoFirma,
            string codigoSeguridad, byte[] xmlComprimido, byte[] adendaComprimida, string clave)
        {
            MemoryStream ms = new MemoryStream();

            // An empty string gives zero bytes and adds nothing to the hash input, so an empty
            // field and a missing field hash the same.
            var buff = Encoding.Unicode.GetBytes(rut);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(tipoCfe.ToString(CultureInfo.InvariantCulture));
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(serieCfe);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(numeroCfe.ToString(CultureInfo.InvariantCulture));
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            // Both dates are always written, zero-padded to the pattern year-MM-ddTHH:mm:ss.fff,
            // so month 3 becomes "03" and millisecond 7 becomes "007". The Kind of the DateTime is
            // not part of the text.
            buff = Encoding.Unicode.GetBytes(String.Format(
                "{0}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}",
                fechaFirma.Year, fechaFirma.Month, fechaFirma.Day,
                fechaFirma.Hour, fechaFirma.Minute, fechaFirma.Second, fechaFirma.Millisecond));
            ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(String.Format(
                "{0}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}",
                fechaComprobante.Year, fechaComprobante.Month, fechaComprobante.Day,
                fechaComprobante.Hour, fechaComprobante.Minute, fechaComprobante.Second, fechaComprobante.Millisecond));
            ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(emisorCertificadoFirma);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(serialCertificadoFirma);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(codigoSeguridad);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            // The compressed XML is required here, since its Length is read directly. The adenda
            // is optional and is skipped when it is null or empty.
            ms.Write(xmlComprimido, 0, xmlComprimido.Length);

            if (adendaComprimida != null && adendaComprimida.Length > 0)
                ms.Write(adendaComprimida, 0, adendaComprimida.Length);

            // ToLower runs after the key is prepended, so it lowercases the key and the Base64
            // letters alike. The token cannot be checked against an un-lowercased hash.
            var hash = String.Format("{0}{1}", clave, Convert.ToBase64String(CryptoHelper3.ComputeHash(ms.ToArray(), HashType.Sha256))).ToLower();

            return hash;
        }

        /// <summary>
        /// Same scheme as the publishing token, over the certificate registration fields: rut,
        /// issuer, serial, description and certificate text.
        /// </summary>
        public static String CalcularTokenAccesoRegistrarCertificadoDeFirma(string rut, string emisor, string serial, string descripcion,
            string certificado, string clave)
        {
            MemoryStream ms = new MemoryStream();

            var buff = Encoding.Unicode.GetBytes(rut);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(emisor);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(serial);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(descripcion);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            buff = Encoding.Unicode.GetBytes(certificado);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            var hash = String.Format("{0}{1}", clave, Convert.ToBase64String(CryptoHelper3.ComputeHash(ms.ToArray(), HashType.Sha256))).ToLower();

            return hash;
        }

        /// <summary>
        /// The echo token hashes only the rut, then applies the same key prefix and lowercasing.
        /// </summary>
        public static String CalcularTokenAccesoEchoTest(string rut, string clave)
        {
            MemoryStream ms = new MemoryStream();

            var buff = Encoding.Unicode.GetBytes(rut);
            if (buff.Length > 0)
                ms.Write(buff, 0, buff.Length);

            var hash = String.Format("{0}{1}", clave, Convert.ToBase64String(CryptoHelper3.ComputeHash(ms.ToArray(), HashType.Sha256))).ToLower();

            return hash;
        }

        public override void Execute(IJobExecutionContext context)
        {
            // Declared outside the try so the catch can log the last id reached.
            long maxIdCfeEmitido = -1;

            try
            {
                DateTime inicio = DateTime.Now;

                Logger.Info("[REPLICACION: CFE's EN LA NUBE] Proceso comienza a las: ");

                Parametros parametros = Parametros.Get();
                // With no URL the method returns before any sending and before the echo test.
                if (String.IsNullOrEmpty(parametros.UrlPublicacionWebEnLaNube))
                {
                    Logger.Warn("[REPLICACION: CFE's EN LA NUBE] No se encuentra configurada la Url de la publicacion en la nube.");
                    return;
                }

                // With no stored value the walk starts from -1, which is passed as the lower bound
                // to ObtenerSiguienteIdCfeEmitido.
                if (parametros.UltimoIdCfeEmitidoPublicadoEnLaNube.HasValue)
                    maxIdCfeEmitido = parametros.UltimoIdCfeEmitidoPublicadoEnLaNube.Value;

                int cantidadEnviados = 0;

                // The proxy is created lazily on the first CFE that passes the type filter. If
                // none does, it stays null until EjecutarEchoTest needs one.
                ServicioPublicacionWebCfeClient proxy = null;

                // Company cache keyed by IdEmpresa. The key is decrypted once, when the company is
                // first loaded. The missing-key warning is logged only on that first load; later
                // CFEs of the same company are skipped silently.
                Dictionary<int, Empresa> diccEmpresas = new Dictionary<int, Empresa>();

                ControladorDeEjecucionTrabajoPlanificable ctrlEjecucionPlanificable = new ControladorDeEjecucionTrabajoPlanificable(context, this);

                // Once set, the loop stops, and neither the final id save nor the echo test runs.
                bool huboUnaFallaEnLaTransaccionRemota = false;

                while (true)
                {
                    using (ITransactionDescriptor transactionDescriptor = DalServices.GetTransactionDescriptor())
                    {
                        // The checkpoint runs at the top of the next iteration, in its own
                        // transaction. After ten counted CFEs it stores the id of the tenth one,
                        // then the twentieth, and so on.
                        if (cantidadEnviados > 0 && cantidadEnviados % 10 == 0)
                            GuardarUltimoIdPublicado(maxIdCfeEmitido);

                        long? idCfeEmitido = DalServices.ObtenerSiguienteIdCfeEmitido(transactionDescriptor, maxIdCfeEmitido);
                        if (!idCfeEmitido.HasValue)
                            break;

                        // The id advances before any skip, so the continue branches below never
                        // revisit the same CFE.
                        maxIdCfeEmitido = idCfeEmitido.Value;

                        CfeEmitido c = DalServices.GetCfeEmitido(transactionDescriptor, maxIdCfeEmitido, !NoEnviarAdenda, true, false, false);
                        if (c == null)
                            throw new BugException();

                        // A continue here skips both the stop check and the counter increment
                        // below.
                        if (c.Anulado)
                            continue;

                        if (String.IsNullOrEmpty(c.Xml))
                            continue;

                        Empresa e;
                        if (diccEmpresas.ContainsKey(c.IdEmpresa))
                        {
                            e = diccEmpresas[c.IdEmpresa];
                            if (String.IsNullOrEmpty(e.ClaveAccesoPublicacionWebEnLaNube))
                                continue;
                        }
                        else
                        {
                            e = DalServices.GetEmpresa(transactionDescriptor, c.IdEmpresa);
                            if (e == null)
                                throw new BugException();
                            diccEmpresas.Add(c.IdEmpresa, e);
                            if (String.IsNullOrEmpty(e.ClaveAccesoPublicacionWebEnLaNube))
                            {
                                Logger.Warn(String.Format("[REPLICACION: CFE's EN LA NUBE] Una Empresa tiene no configurada la Clave "
                                    + "de acceso a la publicacion en la nube. RazonSocial={0}", e.RazonSocial));
                                continue;
                            }
                            // The decrypted key replaces the encrypted value on the cached object,
                            // so later CFEs of this company reuse it as is.
                            e.ClaveAccesoPublicacionWebEnLaNube = CryptoHelper.DecryptToString(e.ClaveAccesoPublicacionWebEnLaNube);
                        }

                        int tipoCfe = (int)c.TipoCfe;

                        if (String.IsNullOrEmpty(ListaTiposCfeParaPublicar) ||
                            ListaTiposCfeParaPublicar == "*" || ListaTiposCfeParaPublicar == "ALL" ||
                            ListaTiposCfeParaPublicar.Contains(tipoCfe.ToString()))
                        {
                            if (proxy == null)
                                proxy = CrearProxy(parametros);

                            string rutEmisor = e.Rut;
                            string serieCfe = c.Serie;
                            int numeroCfe = c.Numero;
                            string codigoSeguridad = c.CodigoSeguridad();
                            string emisorCertificadoFirma = c.EmisorCertificadoFirma;
                            string serialCertificadoFirma = c.SerialCertificadoFirma;

                            if (!c.FechaFirma.HasValue)
                                throw new BugException();
                            DateTime fechaFirma = c.FechaFirma.Value;

                            DateTime fechaComprobante = c.FechaComprobante;

                            // The same compressed bytes are hashed into the token and sent, so the
                            // token covers exactly what the service receives.
                            byte[] xmlComprimido = ZlibUtils.ZlibCodecCompress(c.Xml);

                            byte[] adendaComprimida = null;
                            if (!String.IsNullOrEmpty(c.Adenda))
                                adendaComprimida = ZlibUtils.ZlibCodecCompress(c.Adenda);

                            string tokenAcceso = CalcularTokenAccesoPublicarCfe(rutEmisor, tipoCfe, serieCfe, numeroCfe,
                                fechaFirma, fechaComprobante, emisorCertificadoFirma, serialCertificadoFirma,
                                codigoSeguridad, xmlComprimido, adendaComprimida, e.ClaveAccesoPublicacionWebEnLaNube);

                            // Invocacion del servicio remoto.
                            int retVal = proxy.PublicarCfe(CryptoHelper.EncryptString(tokenAcceso), rutEmisor, tipoCfe, serieCfe, numeroCfe,
                                fechaFirma, fechaComprobante, emisorCertificadoFirma, serialCertificadoFirma, codigoSeguridad, xmlComprimido, adendaComprimida);

                            // Registration uses the stored description and certificate text. The
                            // retry reuses the original token, because the publishing fields have
                            // not changed.
                            if (retVal == 1) // 1 corresponde al error nro 1 el cual puede ser por certificado de firma de emisor no existe en Trx.
                            {
                                Logger.Debug(String.Format("[REPLICACION: CFE's EN LA NUBE] Se invoco el registro del certificado:"
                                    + " Emisor={0} SerialNumber={1}", emisorCertificadoFirma, serialCertificadoFirma));

                                CertificadoFirma cert = DalServices.GetCertificadoFirma(transactionDescriptor, emisorCertificadoFirma, serialCertificadoFirma);
                                if (cert == null)
                                    throw new BugException();

                                string tokenAccesoRemoto = CalcularTokenAccesoRegistrarCertificadoDeFirma(rutEmisor,
                                    emisorCertificadoFirma, serialCertificadoFirma, cert.Description, cert.Certificado, e.ClaveAccesoPublicacionWebEnLaNube);
                                retVal = proxy.RegistrarCertificadoDeFirma(CryptoHelper.EncryptString(tokenAccesoRemoto), rutEmisor, emisorCertificadoFirma, serialCertificadoFirma,
                                    cert.Description, cert.Certificado);

                                // A failed registration ends the whole run, not just this CFE.
                                if (retVal != 0)
                                {
                                    Logger.Warn(String.Format("[REPLICACION: CFE's EN LA NUBE] Se intento registrar el certificado de firma sin éxito: "
                                        + "EmisorCert.: {0} NumSerieCert.: {1}, ErrorCode:{2}", emisorCertificadoFirma, serialCertificadoFirma, retVal));
                                    huboUnaFallaEnLaTransaccionRemota = true;
                                    break;
                                }

                                retVal = proxy.PublicarCfe(CryptoHelper.EncryptString(tokenAcceso), rutEmisor, tipoCfe, serieCfe, numeroCfe,
                                    fechaFirma, fechaComprobante, emisorCertificadoFirma, serialCertificadoFirma, codigoSeguridad, xmlComprimido, adendaComprimida);
                            }

                            // Codes 0 and 2 count as accepted. Any other code ends the run without
                            // saving, so the next run starts again from the last checkpoint and
                            // sends this CFE again.
                            if (retVal != 0 && retVal != 2)
                            {
                                Logger.Warn(String.Format("[REPLICACION: CFE's EN LA NUBE] Fallo la invocacion al servicio de publicacion en la nube"
                                    + " para el CfeEmitido.Id={0} ; retVal={1}", c.Id, retVal));
                                huboUnaFallaEnLaTransaccionRemota = true;
                                break;
                            }

                            // One log entry is written for each CFE the service accepted.
                            DalServices.InsertBitacoraCfeEmitido(transactionDescriptor, new BitacoraCfeEmitido()
                                {
                                    IdCfeEmitido = idCfeEmitido.Value,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = Constants.UsuarioSistema,
                                    Comentario = "[CFE EN LA NUBE] Se realizó la invocación al servicio remoto de publicación."
                                }, false);
                        }

                        // A stop request ends the loop without setting the failure flag, so the id
                        // reached so far is still saved below.
                        if (!ctrlEjecucionPlanificable.ContinuarProcesoActualizacion())
                            break;

                        // CFEs filtered out by type still count here, so they take part in the
                        // every-ten checkpoint.
                        cantidadEnviados++;
                    }
                }

                // When the run fails, the id is not saved and the stored value stays at the last
                // checkpoint.
                if (!huboUnaFallaEnLaTransaccionRemota && cantidadEnviados > 0)
                    GuardarUltimoIdPublicado(maxIdCfeEmitido);

                // The echo test also runs when nothing was published.
                if (!huboUnaFallaEnLaTransaccionRemota)
                    EjecutarEchoTest(proxy, parametros);

                DateTime fin = DateTime.Now;

                TimeSpan intervalo = fin.Subtract(inicio);

                string horaFin = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", intervalo.Hours,
                    intervalo.Minutes, intervalo.Seconds, intervalo.Milliseconds / 10);

                Logger.Info("[REPLICACION: CFE's EN LA NUBE] Inicio: " + inicio.ToString("dd-MM-yyyy HH:mm:ss.ffff")
                    + ". Fin: " + fin.ToString("dd-MM-yyyy HH:mm:ss.ffff") + ". Intervalo de tiempo: " + horaFin + " .");
            }

            catch (Exception e)
            {
                Logger.Error($"[REPLICACION: CFE's EN LA NUBE] Ocurrio una excepción al tratar de replicar " +
                $"en la nube, maxIdCfeEmitido-: {maxIdCfeEmitido}", e);
            }
        }

        /// <summary>
        /// Transport security is turned on only when the URL starts with https, compared in
        /// lowercase. Any other URL gets a default BasicHttpBinding.
        /// </summary>
        private static ServicioPublicacionWebCfeClient CrearProxy(Parametros parametros)
        {
            BasicHttpBinding binding;

            if (parametros.UrlPublicacionWebEnLaNube.ToLower().StartsWith("https"))
                binding = new BasicHttpBinding
                {
                    Security = new BasicHttpSecurity { Mode = BasicHttpSecurityMode.Transport }
                };
            else
                binding = new BasicHttpBinding();

            EndpointAddress address = new EndpointAddress(parametros.UrlPublicacionWebEnLaNube);
            ServicioPublicacionWebCfeClient proxy = new ServicioPublicacionWebCfeClient(binding, address);

            return proxy;
        }

        /// <summary>
        /// The update runs in its own write transaction, which is committed and then disposed even
        /// on error. Afterward ParametrosManager is told to refresh, so later reads of Parametros
        /// see the new id.
        /// </summary>
        private void GuardarUltimoIdPublicado(long maxIdCfeEmitido)
        {
            var transactionDescriptor = DalServices.GetTransactionDescriptor(true);
            try
            {
                DalServices.ActualizarUltimoIdCfeEmitidoPublicadoEnLaNube(transactionDescriptor,
                    1, maxIdCfeEmitido);
                transactionDescriptor.Transaction.Commit();
            }
            finally
            {
                if (transactionDescriptor != null)
                    transactionDescriptor.Dispose();
            }
            ParametrosManager.GetInstance().ForzarActualizacion();
        }

        /// <summary>
        /// Companies are loaded fresh here, separate from the Execute cache, so each stored key is
        /// decrypted again. Every company with a non-empty key gets one EchoTest call, and the
        /// returned values are not checked.
        /// </summary>
        private void EjecutarEchoTest(ServicioPublicacionWebCfeClient proxy, Parametros parametros)
        {
            using (ITransactionDescriptor transactionDescriptor = DalServices.GetTransactionDescriptor())
            {
                var empresas = DalServices.GetAllEmpresa(transactionDescriptor);
                foreach (var e in empresas)
                {
                    if (String.IsNullOrEmpty(e.ClaveAccesoPublicacionWebEnLaNube))
                        continue;

                    if (proxy == null)
                        proxy = CrearProxy(parametros);

                    proxy.EchoTest(CryptoHelper.EncryptString(CalcularTokenAccesoEchoTest(e.Rut,
                        CryptoHelper.DecryptToString(e.ClaveAccesoPublicacionWebEnLaNube))), e.Rut);
                }
            }
        }
    }
}
