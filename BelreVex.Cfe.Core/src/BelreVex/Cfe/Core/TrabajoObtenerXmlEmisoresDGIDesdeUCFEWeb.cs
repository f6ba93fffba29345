/*
 * Scheduled job that downloads the compressed XML of DGI emitters from a cloud SOAP service,
 * decompresses it and hands it to EmisorReceptor for processing. It requires the service URL and
 * the company's access key. It decrypts that key, combines it with a SHA-256 hash of the company
 * RUT into a token, and sends the encrypted token with the call. Missing configuration produces a
 * warning instead of a call, and any exception is caught and logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Security.Cryptography;
using Quartz;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.ServiciosWebVarios;
using BelreVex.Cfe.Common.Utils;



namespace BelreVex.Cfe.Core
{
    [DisallowConcurrentExecution]
    public class TrabajoObtenerXmlEmisoresDGIDesdeUCFEWeb : EsqueletoDeTrabajoPlanificable
    {
        #region Constructors
        public TrabajoObtenerXmlEmisoresDGIDesdeUCFEWeb()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Produces "&lt;clave&gt;.&lt;base64 SHA-256 of the UTF-16LE bytes of rut&gt;".
        /// </summary>
        public static string CalcularTokenAccesoRegistrarCertificadoDeFirma(string rut, string clave)
        {
            MemoryStream ms = new MemoryStream();

            byte[] bRut = System.Text.Encoding.Unicode.GetBytes(rut);
            // An empty RUT writes nothing, so the hash is taken over an empty byte array.
            if (bRut.Length > 0) ms.Write(bRut, 0, bRut.Length);

            string token = string.Format("{0}.{1}", clave, Convert.ToBase64String(CryptoHelper3.ComputeHash(ms.ToArray(), HashType.Sha256)));
            // Lowercasing covers the whole token, including the key and the base64 hash.
            return token.ToLower();
        }

        #endregion

        #region Overridden Methods

        public override void Execute(IJobExecutionContext context)
        {
            try
            {
                Logger.Info("Inicio del trabajo para obtener el XML de emisores DGI desde UCFEWeb.");
                Parametros parametros = Parametros.Get();

                // Without the URL the job returns after a warning, and no end-of-job message is
                // logged.
                if (string.IsNullOrEmpty(parametros.UrlServiciosVariosWebEnLaNube))
                {
                    Logger.Warn("La URL de Servicios Varios locales en la nube no está configurada. Este trabajo_planificable no tiene porqué estar programado. Debe ser configurada o cancelada la programación.");
                    return;
                }

                List<Empresa> empresas = Empresa.GetAll();
                if (empresas != null && empresas.Count > 0)
                {
                    // Only the first company returned is used; an empty or null list skips the
                    // download but still logs the end message.
                    Empresa empresaActiva = empresas[0];
                    if (string.IsNullOrEmpty(empresaActiva.ClaveAccesoPublicacionWebEnLaNube))
                    {
                        Logger.Warn(string.Format("La clave de acceso de Servicios Varios en la Web de UCFE para la empresa '{0}' no está configurada.", empresaActiva.RazonSocial));
                    }
                    else
                    {
                        // The decrypted key replaces the encrypted value on this in-memory object
                        // only, and the token is built from the plain key.
                        empresaActiva.ClaveAccesoPublicacionWebEnLaNube = CryptoHelper.DecryptToString(empresaActiva.ClaveAccesoPublicacionWebEnLaNube);
                        string tokenAcceso = CalcularTokenAccesoRegistrarCertificadoDeFirma(empresaActiva.Rut, empresaActiva.ClaveAccesoPublicacionWebEnLaNube);

                        var svc = CrearServicioSoap(parametros);
                        // The token is encrypted again before sending, while the RUT goes as plain
                        // text.
                        RespuestaRequerimientoObtenerArchivoDeEmisores respuesta =
                                svc.ObtenerArchivoEmisoresDeDGI(CryptoHelper.EncryptString(tokenAcceso), empresaActiva.Rut);

                        // When the response or its payload is null, nothing is processed and the
                        // job still ends normally.
                        if (respuesta != null && respuesta.XmlEmisoresDeDGIComprimido != null)
                        {
                            string xmlEmisoresDesdeCloud = ZlibUtils.ZlibCodecDecompress(respuesta.XmlEmisoresDeDGIComprimido);
                            EmisorReceptor.ProcesarArchivoEmisoresDgi(xmlEmisoresDesdeCloud);
                        }
                    }
                }

                Logger.Info("Fin del trabajo para obtener el XML de emisores DGI desde UCFEWeb.");
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Error al obtener el XML con los emisores DGI."), e);
            }
        }

        private static ServiciosWebVariosCfeClient CrearServicioSoap(Parametros p)
        {
            // The binding lifts its received-message, buffer and array limits so that the
            // compressed emitters file can be received whole.
            BasicHttpBinding binding = new BasicHttpBinding();            
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            // This is the same URL checked for emptiness at the start of Execute.
            EndpointAddress endpoint = new EndpointAddress(p.UrlServiciosVariosWebEnLaNube);

            return new ServiciosWebVariosCfeClient(binding, endpoint);
        }

        #endregion
    }
}
