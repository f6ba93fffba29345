/*
 * Serves an HTTP GET endpoint that returns a fixed list of currency strings taken from the
 * Resources.Generales resource class. Each controller instance builds the list in its constructor
 * through LoadMonedas and keeps it in the _monedas field. ListarMonedas then writes a trace log
 * entry naming the session user and hands back that same list. No state is shared between
 * instances, so every new controller object rebuilds the list. The order of the strings follows
 * the order of the Add calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using log4net;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// These class-level attributes apply to every action in the controller, and ListarMonedas adds
    /// HttpGet and Authorize on top of them.
    /// </summary>
    [ValidateJsonAntiForgeryToken]
    [ExceptionHandling]
    [SessionExpireFilter]
    public class MonedasController : ApiController
    {
        /// <summary>
        /// Holds the list built by LoadMonedas and is null until that method runs; it is an
        /// instance field, not a static one, so it lives only as long as this controller object.
        /// </summary>
        List<string> _monedas = null;

        /// <summary>
        /// Runs LoadMonedas at construction so _monedas is filled before any action method reads
        /// it; ListarMonedas depends on this and never loads the list itself.
        /// </summary>
        public MonedasController()
        {
            if (_monedas == null)
            {
                LoadMonedas();
            }
        }

        /// <summary>
        /// Builds the currency list once per instance. Because of the null guard, a later call on
        /// the same instance leaves the existing list untouched and does not add the entries a
        /// second time.
        /// </summary>
        public void LoadMonedas()
        {
            if (_monedas == null)
            {
                // The list is filled in a local variable and assigned to _monedas only at the end,
                // so the field stays null until all 171 entries have been added.
                List<string> lstMonedas = new List<string>();
                // Each entry is the resource string of the same name, and its position in this
                // sequence is its position in the response. UYU comes first, followed by XCD, CLF,
                // QAR, PYG, ZAR and EUR, and the remaining entries run in alphabetical order from
                // AED, so a new entry should be inserted where it is meant to appear.
                lstMonedas.Add(Resources.Generales.UYU);
                lstMonedas.Add(Resources.Generales.XCD);
                lstMonedas.Add(Resources.Generales.CLF);
                lstMonedas.Add(Resources.Generales.QAR);
                lstMonedas.Add(Resources.Generales.PYG);
                lstMonedas.Add(Resources.Generales.ZAR);
                lstMonedas.Add(Resources.Generales.EUR);
                lstMonedas.Add(Resources.Generales.AED);
                lstMonedas.Add(Resources.Generales.AFN);
                lstMonedas.Add(Resources.Generales.ALL);
                lstMonedas.Add(Resources.Generales.AMD);
                lstMonedas.Add(Resources.Generales.ANG);
                lstMonedas.Add(Resources.Generales.AOA);
                lstMonedas.Add(Resources.Generales.ARS);
                lstMonedas.Add(Resources.Generales.AUD);
                lstMonedas.Add(Resources.Generales.AZN);
                lstMonedas.Add(Resources.Generales.BAM);
                lstMonedas.Add(Resources.Generales.BBD);
                lstMonedas.Add(Resources.Generales.BDT);
                lstMonedas.Add(Resources.Generales.BGN);
                lstMonedas.Add(Resources.Generales.BHD);
                lstMonedas.Add(Resources.Generales.BIF);
                lstMonedas.Add(Resources.Generales.BMD);
                lstMonedas.Add(Resources.Generales.BND);
                lstMonedas.Add(Resources.Generales.BOB);
                lstMonedas.Add(Resources.Generales.BRL);
                lstMonedas.Add(Resources.Generales.BSD);
                lstMonedas.Add(Resources.Generales.BTN);
                lstMonedas.Add(Resources.Generales.BWP);
                lstMonedas.Add(Resources.Generales.BYN);
                lstMonedas.Add(Resources.Generales.BZD);
                lstMonedas.Add(Resources.Generales.CAD);
                lstMonedas.Add(Resources.Generales.CDF);
                lstMonedas.Add(Resources.Generales.CHF);
                lstMonedas.Add(Resources.Generales.CLP);
                lstMonedas.Add(Resources.Generales.CNY);
                lstMonedas.Add(Resources.Generales.COP);
                lstMonedas.Add(Resources.Generales.CRC);
                lstMonedas.Add(Resources.Generales.CUC);
                lstMonedas.Add(Resources.Generales.CUP);
                lstMonedas.Add(Resources.Generales.CVE);
                lstMonedas.Add(Resources.Generales.CZK);
                lstMonedas.Add(Resources.Generales.DJF);
                lstMonedas.Add(Resources.Generales.DKK);
                lstMonedas.Add(Resources.Generales.DOP);
                lstMonedas.Add(Resources.Generales.DZD);
                lstMonedas.Add(Resources.Generales.EGP);
                lstMonedas.Add(Resources.Generales.ERN);
                lstMonedas.Add(Resources.Generales.ETB);
                lstMonedas.Add(Resources.Generales.FJD);
                lstMonedas.Add(Resources.Generales.FKP);
                lstMonedas.Add(Resources.Generales.GBP);
                lstMonedas.Add(Resources.Generales.GEL);
                lstMonedas.Add(Resources.Generales.GHS);
                lstMonedas.Add(Resources.Generales.GIP);
                lstMonedas.Add(Resources.Generales.GMD);
                lstMonedas.Add(Resources.Generales.GNF);
                lstMonedas.Add(Resources.Generales.GTQ);
                lstMonedas.Add(Resources.Generales.GYD);
                lstMonedas.Add(Resources.Generales.HKD);
                lstMonedas.Add(Resources.Generales.HNL);
                lstMonedas.Add(Resources.Generales.HTG);
                lstMonedas.Add(Resources.Generales.HUF);
                lstMonedas.Add(Resources.Generales.IDR);
                lstMonedas.Add(Resources.Generales.ILS);
                lstMonedas.Add(Resources.Generales.INR);
                lstMonedas.Add(Resources.Generales.IQD);
                lstMonedas.Add(Resources.Generales.IRR);
                lstMonedas.Add(Resources.Generales.ISK);
                lstMonedas.Add(Resources.Generales.JMD);
                lstMonedas.Add(Resources.Generales.JOD);
                lstMonedas.Add(Resources.Generales.JPY);
                lstMonedas.Add(Resources.Generales.KES);
                lstMonedas.Add(Resources.Generales.KGS);
                lstMonedas.Add(Resources.Generales.KHR);
                lstMonedas.Add(Resources.Generales.KMF);
                lstMonedas.Add(Resources.Generales.KPW);
                lstMonedas.Add(Resources.Generales.KRW);
                lstMonedas.Add(Resources.Generales.KWD);
                lstMonedas.Add(Resources.Generales.KYD);
                lstMonedas.Add(Resources.Generales.KZT);
                lstMonedas.Add(Resources.Generales.LAK);
                lstMonedas.Add(Resources.Generales.LBP);
                lstMonedas.Add(Resources.Generales.LKR);
                lstMonedas.Add(Resources.Generales.LRD);
                lstMonedas.Add(Resources.Generales.LSL);
                lstMonedas.Add(Resources.Generales.LYD);
                lstMonedas.Add(Resources.Generales.MAD);
                lstMonedas.Add(Resources.Generales.MDL);
                lstMonedas.Add(Resources.Generales.MGA);
                lstMonedas.Add(Resources.Generales.MKD);
                lstMonedas.Add(Resources.Generales.MMK);
                lstMonedas.Add(Resources.Generales.MNT);
                lstMonedas.Add(Resources.Generales.MOP);
                lstMonedas.Add(Resources.Generales.MRU);
                lstMonedas.Add(Resources.Generales.MUR);
                lstMonedas.Add(Resources.Generales.MVR);
                lstMonedas.Add(Resources.Generales.MWK);
                lstMonedas.Add(Resources.Generales.MXN);
                lstMonedas.Add(Resources.Generales.MYR);
                lstMonedas.Add(Resources.Generales.MZN);
                lstMonedas.Add(Resources.Generales.NAD);
                lstMonedas.Add(Resources.Generales.NGN);
                lstMonedas.Add(Resources.Generales.NIO);
                lstMonedas.Add(Resources.Generales.NOK);
                lstMonedas.Add(Resources.Generales.NPR);
                lstMonedas.Add(Resources.Generales.NZD);
                lstMonedas.Add(Resources.Generales.OMR);
                lstMonedas.Add(Resources.Generales.PAB);
                lstMonedas.Add(Resources.Generales.PEN);
                lstMonedas.Add(Resources.Generales.PGK);
                lstMonedas.Add(Resources.Generales.PHP);
                lstMonedas.Add(Resources.Generales.PKR);
                lstMonedas.Add(Resources.Generales.PLN);
                lstMonedas.Add(Resources.Generales.RON);
                lstMonedas.Add(Resources.Generales.RSD);
                lstMonedas.Add(Resources.Generales.RUB);
                lstMonedas.Add(Resources.Generales.RWF); 
                lstMonedas.Add(Resources.Generales.SAR);
                lstMonedas.Add(Resources.Generales.SBD);
                lstMonedas.Add(Resources.Generales.SCR);
                lstMonedas.Add(Resources.Generales.SDG);
                lstMonedas.Add(Resources.Generales.SEK);
                lstMonedas.Add(Resources.Generales.SGD);
                lstMonedas.Add(Resources.Generales.SHP);
                lstMonedas.Add(Resources.Generales.SLL);
                lstMonedas.Add(Resources.Generales.SOS);
                lstMonedas.Add(Resources.Generales.SRD);
                lstMonedas.Add(Resources.Generales.SSP);
                lstMonedas.Add(Resources.Generales.STN);
                lstMonedas.Add(Resources.Generales.SVC);
                lstMonedas.Add(Resources.Generales.SYP);
                lstMonedas.Add(Resources.Generales.SZL);
                lstMonedas.Add(Resources.Generales.THB);
                lstMonedas.Add(Resources.Generales.TJS);
                lstMonedas.Add(Resources.Generales.TMT);
                lstMonedas.Add(Resources.Generales.TND);
                lstMonedas.Add(Resources.Generales.TOP);
                lstMonedas.Add(Resources.Generales.TRY);
                lstMonedas.Add(Resources.Generales.TTD);
                lstMonedas.Add(Resources.Generales.TWD);
                lstMonedas.Add(Resources.Generales.TZS);
                lstMonedas.Add(Resources.Generales.UAH);
                lstMonedas.Add(Resources.Generales.UGX);
                lstMonedas.Add(Resources.Generales.USD);
                lstMonedas.Add(Resources.Generales.USN);
                lstMonedas.Add(Resources.Generales.UYI);
                lstMonedas.Add(Resources.Generales.UYW);
                lstMonedas.Add(Resources.Generales.UZS);
                lstMonedas.Add(Resources.Generales.VES);
                lstMonedas.Add(Resources.Generales.VND);
                lstMonedas.Add(Resources.Generales.VUV);
                lstMonedas.Add(Resources.Generales.WST);
                lstMonedas.Add(Resources.Generales.XAF);
                lstMonedas.Add(Resources.Generales.XAG);
                lstMonedas.Add(Resources.Generales.XAU);
                lstMonedas.Add(Resources.Generales.XBA);
                lstMonedas.Add(Resources.Generales.XBB);
                lstMonedas.Add(Resources.Generales.XBC);
                lstMonedas.Add(Resources.Generales.XBD);
                lstMonedas.Add(Resources.Generales.XCG);
                lstMonedas.Add(Resources.Generales.XDR);
                lstMonedas.Add(Resources.Generales.XOF);
                lstMonedas.Add(Resources.Generales.XPD);
                lstMonedas.Add(Resources.Generales.XPF);
                lstMonedas.Add(Resources.Generales.XPT);
                lstMonedas.Add(Resources.Generales.XTS);
                lstMonedas.Add(Resources.Generales.XXX);
                lstMonedas.Add(Resources.Generales.YER);
                lstMonedas.Add(Resources.Generales.ZMW);
                // Each name added here must exist as a member of Resources.Generales, otherwise
                // the code does not compile.
                lstMonedas.Add(Resources.Generales.ZWL);              

                // Assigning the finished list in one step is what makes the null guard skip the
                // build on any later call.
                _monedas = lstMonedas;
            }
        }

        /// <summary>
        /// HttpGet limits this action to GET requests, and Authorize rejects requests without an
        /// authenticated user before the body runs.
        /// </summary>
        [HttpGet]
        [Authorize]
        public List<string> ListarMonedas()
        {
            // Reads the session entry "User". If the entry is absent, the cast yields null and the
            // login falls back in the next line. An object of another type throws
            // InvalidCastException here, outside the try block, so it is not caught by the catch
            // below.
            var lusuario = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session["User"];
            // Logs at Trace level by formatting LogListadoMonedas with the user's login. When
            // there is no session user or the login is null, the sinDatos resource text takes the
            // login's place, so an anonymous session still produces a complete message.
            Logger.Instance.Log(LogType.Trace, string.Format(Resources.LogControllerEventos.LogListadoMonedas, (lusuario?.Login ?? GestionCFE.Resources.Resource.sinDatos)));

            // Starts as an empty list so that the method returns an empty list rather than null if
            // the assignment in the try block does not complete.
            List<string> listMonedas = new List<string>();

            try
            {
                // Returns the instance's own list, not a copy, so code that changes the returned
                // list changes _monedas for this controller as well.
                listMonedas =  _monedas;                
            }
            catch (Exception ex)
            {
                // Any exception in the try block is logged at Error level, with the
                // LogEventoFeedErrorAlListarEventos message and the exception itself, and
                // execution then continues to the return instead of propagating the error.
                Logger.Instance.Log(LogType.Error, Resources.LogControllerEventos.LogEventoFeedErrorAlListarEventos, ex);
            }

            // Yields the list loaded by the constructor, or the empty list from the start of the
            // method when the try block failed.
            return listMonedas;
        }
    }
}
