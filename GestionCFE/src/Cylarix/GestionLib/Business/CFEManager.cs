/*
 * Builds a CFE from a Comprobante, assembles the pipe-separated fields of a UCFE request (adenda,
 * RechCom data and the e-mail address for the printed representation) and submits it through
 * ServiciosUcfe. EnviarCFE creates the CFE with CfeFactory and hands it to CrearEnviarCFE, which
 * sends it and returns either "00,serie,numero" or an error message. Factory exceptions and
 * rejected responses come back as message strings rather than being thrown. On an accepted
 * response the result and the chosen print format are stored in the HTTP session, so these methods
 * need a current request with a session.
 */
#region

using System;
using System.Text.RegularExpressions;
using System.Web;
using GestionCFE.GestionLib.Entities;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Inbox;
using Cylarix.GestionUcfe.Logging;
using Cylarix.LibUcfe.Xml;

#endregion

namespace Cylarix.GestionLib.Business
{
    public partial class CFEManager
    {
        public static readonly string DgiNamespace = "http://cfe.dgi.gub.uy";

        /// <summary>
        /// Any exception from CfeFactory is logged and its message returned, so callers tell
        /// success from failure by checking for the "00," prefix.
        /// </summary>
        public static string EnviarCFE(Comprobante comprobante, string usuario)
        {
            CFE cfe;
            try
            {
                cfe = CfeFactory.CrearCfe(comprobante, false);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e.Message);
                return e.Message;
            }

            return CrearEnviarCFE(cfe, comprobante, usuario);
        }
        
        private static string CrearEnviarCFE(CFE cfe, Comprobante comprobante, string usuario)
        {
            if (cfe == null)
                return "ERROR AL CREAR EL CFE EN GestionCFE";

            var horaActual = DateTime.Now;
            // With IdPlantillaCorreo 0 this gives "PLANTILLA=" with an empty value; with 7 it
            // gives "PLANTILLA=7".
            var para = "PLANTILLA=" + (comprobante.IdPlantillaCorreo == 0 ? "" : "" + comprobante.IdPlantillaCorreo);

            if (!string.IsNullOrEmpty(comprobante.FormatoRepImpresa)) 
            {
                if (para.Length > 3)
                {
                    // Options after the template are joined with '|', e.g.
                    // "PLANTILLA=7|FORMATOREPIMPRESA=A4".
                    para = para + "|FORMATOREPIMPRESA=" + comprobante.FormatoRepImpresa;
                }
                else
                {
                    para += comprobante.FormatoRepImpresa;
                }
            }

            // The option string is appended directly to the address; the value stays null when
            // sending is off or no address is set.
            var emailEnvioPdfReceptor = comprobante.EnvioRepImpresa && !string.IsNullOrEmpty(comprobante.CfeBaseLocal.EmailEnvioRepImpresa)
                ? comprobante.CfeBaseLocal.EmailEnvioRepImpresa + (para.Length > 3 ? para : "")
                : null;
            string rechCom = null;

            if ((bool)HttpContext.Current.Session["USUARIO_CONSUMIDOR_FINAL"]) rechCom = "CONSUMIDOR FINAL";
            // A separator is added only when the consumer flag set a value, so this works whether
            // or not the flag is set.
            if (!string.IsNullOrEmpty(comprobante.PasswordAdenda)) rechCom += (rechCom != null ? "|" : "") + "PASSWORDADENDA=" + comprobante.PasswordAdenda + "|";

            var cfeXmlString = cfe.ToXml();
            var receptorExportacion = "";

            // For these documents the whole ReceptorExportacion block is removed from the CFE XML
            // and moved into the adenda, with CDATA markers stripped and an "<Adenda>" line in
            // front.
            if (cfeXmlString.Contains("<RUCEmisorReceptor>"))
            {
                receptorExportacion = Regex.Match(cfeXmlString, @"<ReceptorExportacion>(.|\n|\r|\r\n)*<\/ReceptorExportacion>").Value;

                if(!string.IsNullOrEmpty(receptorExportacion))
                {
                    cfeXmlString = cfeXmlString.Replace(receptorExportacion,"");
                    receptorExportacion = "<Adenda>" + Environment.NewLine + receptorExportacion.Replace("<![CDATA[","").Replace("]]>","") + Environment.NewLine;
                }
            }

            if ((comprobante.CfeBaseLocal.moneda != 0) && (comprobante.CfeBaseLocal.moneda != 153)
                                                       && (!string.IsNullOrEmpty(comprobante.OrigenTipoCambio)))
                rechCom = rechCom + (rechCom != null && !rechCom.EndsWith("|") ? "|" : "") + "ORIGENTIPOCAMBIO=" + comprobante.OrigenTipoCambio + "|";

            var leyendaFact = "";
            if (comprobante.lineasMedioPago != null)
            {
                foreach (var lineaMedioPago in comprobante.lineasMedioPago)
                {
                    if (lineaMedioPago.NameTitular != "")
                    {
                        // One entry is added per payment line whose titular name is not empty,
                        // each ending in '|'.
                        leyendaFact += "Nombre Titular de Cuenta " +
                            lineaMedioPago.Glosa + " =" + lineaMedioPago.NameTitular +
                            "|";
                    }
                }
            }

            var adenda = "NUMEROCTOEMPRESA=" + usuario + "|";

            var leyendasObligatorias = "";
            // Corrections never carry the mandatory legends.
            if (!comprobante.esCorreccion && (comprobante.LeyendasObligatoriasAdenda != null && comprobante.LeyendasObligatoriasAdenda.Count > 0))
            {
                leyendasObligatorias = "";
                for (var iLeyenda = 0; iLeyenda < comprobante.LeyendasObligatoriasAdenda.Count; iLeyenda++)
                {
                    var lo = comprobante.LeyendasObligatoriasAdenda[iLeyenda];
                    // Legends are separated by a newline, so two legends become
                    // "LEYENDAOBLIGATORIAx|", a newline, then "LEYENDAOBLIGATORIAy|".
                    if (iLeyenda != 0)
                    {
                        leyendasObligatorias += Environment.NewLine;
                    }
                    leyendasObligatorias += "LEYENDAOBLIGATORIA" + lo.Texto + "|";
                }
            }

            // A newline separates the legends from the following adenda text only when both parts
            // are non-empty.
            var anadirCorte65 = !string.IsNullOrEmpty(leyendasObligatorias) && !string.IsNullOrEmpty(receptorExportacion + comprobante.CfeBaseLocal.AdendaCompuesta);
            // The adenda is ordered as holder names, legends, the optional newline, the moved
            // export block, then the composed adenda.
            var adendaCompuesta = leyendaFact + leyendasObligatorias + (anadirCorte65 ? Environment.NewLine : "") + receptorExportacion + comprobante.CfeBaseLocal.AdendaCompuesta;

            const int timeout = 30000;
            var requerimientoParaUcfe = new RequerimientoParaUcfe
            {
                TipoMensaje = 310,
                Uuid = comprobante.Guid,
                TipoCfe = "" + comprobante.tipoCfe,
                IdReq = "" + comprobante.Id,
                HoraReq = "" + horaActual.ToString("HHmmss"),
                FechaReq = "" + horaActual.ToString("yyyyMMdd"),
                CodTerminal = comprobante.Terminal,
                CodComercio = comprobante.CodigoComercio,
                CfeXmlOTexto = cfeXmlString,
                RechCom = rechCom,
                Adenda = adenda + adendaCompuesta,
                EmailEnvioPdfReceptor = emailEnvioPdfReceptor
            };

            var respuestaUcfe = ServiciosUcfe.SometerRequerimientoUcfeGestion(timeout, requerimientoParaUcfe, usuario);

            // Codes 00 and 99 are both treated as accepted. The stored response's Adenda is
            // replaced with the composed text, without the NUMEROCTOEMPRESA prefix that was sent.
            if (respuestaUcfe.CodRta == "00" || respuestaUcfe.CodRta == "99") 
            {   
                respuestaUcfe.Adenda = adendaCompuesta;
                HttpContext.Current.Session["RespuestaUCFE"] = respuestaUcfe;
                // The comprobante's own print format wins; otherwise the company default is
                // stored.
                if (comprobante.FormatoRepImpresa != null)
                { HttpContext.Current.Session["FormatoRepImpresa"] = comprobante.FormatoRepImpresa; }
                else
                { HttpContext.Current.Session["FormatoRepImpresa"] = comprobante.EmpresaFormatoRepImpresa; }
                
                // E.g. serie "A" and number 1234 give "00,A,1234".
                return "00," + respuestaUcfe.Serie + "," + respuestaUcfe.NumeroCfe;
            }
            else
            {
                Logger.Instance.Log(LogType.Error, respuestaUcfe.MensajeRta);
                return respuestaUcfe.MensajeRta;
            }
        }
    }
}
