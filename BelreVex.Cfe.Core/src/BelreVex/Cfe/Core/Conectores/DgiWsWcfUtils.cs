/*
 * Builds the WCF CustomBinding used to call the DGI web service. It combines a mutual-certificate
 * asymmetric message security element, a SOAP 1.1 UTF-8 text encoder and an HTTPS transport.
 * Elements are added in the order security, encoding, transport; WCF requires the transport
 * element to be last. When proxy use is enabled, it also replaces the process-wide
 * WebRequest.DefaultWebProxy, which affects every later web request in the process, not just this
 * binding.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Text;
using Reports;
using Trx.Logging;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Core.Conectores
{
    /// <summary>
    /// Servicio WCF DGI.
    /// </summary>
    public static class DgiWsWcfUtils
    {
        /// <summary>
        ///     Settea los valores necesarios para el Binding que luego utilizará para crear el canal para el
        ///     handshake con la DGI.
        /// </summary>
        /// <returns>CustomBinding Binding requerido</returns>
        public static CustomBinding SetupBinding(ILogger logger, IStringDecryptor stringDecryptor, bool includeTimeStamp = false, bool customBinding = true)
        {
            CustomBinding cb = new CustomBinding();

            // Message Security
            AsymmetricSecurityBindingElement securityBindingElement =
                (AsymmetricSecurityBindingElement)SecurityBindingElement.
                    CreateMutualCertificateBindingElement(MessageSecurityVersion.WSSecurity10WSTrustFebruary2005WSSecureConversationFebruary2005WSSecurityPolicy11BasicSecurityProfile10);

            // These settings relax what the client expects in replies. A reply may carry its
            // signing token serialized and may come back unsecured. The timestamp is included only
            // when the caller asks for it.
            securityBindingElement.AllowSerializedSigningTokenOnReply = true;
            securityBindingElement.SetKeyDerivation(false);
            securityBindingElement.IncludeTimestamp = includeTimeStamp;
            securityBindingElement.SecurityHeaderLayout = SecurityHeaderLayout.Lax;
            securityBindingElement.EnableUnsecuredResponse = true;
            securityBindingElement.LocalClientSettings.DetectReplays = false;
            securityBindingElement.LocalClientSettings.IdentityVerifier = new AllowAllIdentityVerifier();

            cb.Elements.Add(securityBindingElement);

            // Configura los encodings.
            if (customBinding)
                cb.Elements.Add(new CustomMessageEncodingBindingElement("UTF-8", "text/xml", MessageVersion.Soap11, logger));
            else
                cb.Elements.Add(new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8));

            // Configura el proxy.
            if (UcfeInfo.Settings.UseProxy)
            {
                WebProxy proxy = null;

                //1ro: Tomo los datos de configuración global del proxy.
                if (!string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalUser) && !string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalPassword) && !string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalUri))
                {
                    // A proxy with credentials is built only when user, password and URI are all
                    // non-empty. A URI alone gives an anonymous proxy. Any other combination
                    // leaves proxy null.
                    proxy = new WebProxy
                    {
                        Address = new Uri(UcfeInfo.Settings.ProxyGlobalUri),
                        Credentials = new NetworkCredential(UcfeInfo.Settings.ProxyGlobalUser, UcfeInfo.Settings.ProxyGlobalPassword),
                        BypassProxyOnLocal = UcfeInfo.Settings.ProxyBypassLocalAddress,
                    };
                }
                else if (!string.IsNullOrEmpty(UcfeInfo.Settings.ProxyGlobalUri))
                {
                    proxy = new WebProxy
                    {
                        Address = new Uri(UcfeInfo.Settings.ProxyGlobalUri),
                        BypassProxyOnLocal = UcfeInfo.Settings.ProxyBypassLocalAddress,
                    };
                }

                // When no proxy could be built, the existing default proxy is left as it was.
                if (proxy != null)
                {
                    WebRequest.DefaultWebProxy = proxy;
                }
            }

            // UseDefaultWebProxy makes the transport use the proxy assigned above. The
            // Int32.MaxValue limits lift WCF's small default message-size quotas so large DGI
            // responses are not rejected.
            HttpsTransportBindingElement httpsTransportBindingElement = new HttpsTransportBindingElement
            {
                RequireClientCertificate = false,
                UseDefaultWebProxy = UcfeInfo.Settings.UseProxy,
                BypassProxyOnLocal = UcfeInfo.Settings.UseProxy && UcfeInfo.Settings.ProxyBypassLocalAddress,
                MaxBufferPoolSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize = Int32.MaxValue
            };
            cb.Elements.Add(httpsTransportBindingElement);

            return cb;
        }
    }
}
