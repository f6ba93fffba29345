/*
 * Defines plain data types next to an empty part of HomeController. HomeModel bundles a NewsModel
 * with an EstadoSituacionEmpresa status, notification and category strings, and display flags; the
 * NewsModel's Feeds list holds Rss entries. ClientBillingException carries an SGS response, a
 * payment flag, a token and an endpoint string to whatever code catches it.
 */
using DevExpress.Web.Mvc;
using DevExpress.Web;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using DevExpress.Dashboard;
using DevExpress.Dashboard.Web.Mvc;
using GestionCFE.Utils;
using DevExpress.Dashboard.Common;
using DevExpress.Dashboard.Printing;
using BelreVex.Cfe.Common.Entities;
using DevExpress.Web.Internal;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Cache;
using System.Net.Http;
using System.ComponentModel;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Web.Http.Results;
using RenlaNor.Client.Common;

namespace GestionCFE.Controllers
{
    public partial class HomeController : Controller
    {
    }

    /// <summary>
    /// No member validates anything, so PubDate and DueDate stay at DateTime.MinValue when unset.
    /// </summary>
    public class Rss
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime PubDate { get; set; }
        public DateTime DueDate { get; set; }
        public string Category { get; set; }
        public string Comments { get; set; }
        public bool New { get; set; }
        public string Source { get; set; }
    }

    public class HomeModel
    {
        public NewsModel News { get; set; }

        public EstadoSituacionEmpresa EstadoSituacion { get; set; }
        /// <summary>
        /// Counts here and in NewsModel.CantNews are strings, so no numeric range is enforced.
        /// </summary>
        public string CantNotifications { get; set; }
        public string CategoriasHabilitadas { get; set; }
        public bool PanelPrincipalDeshabilitado { get; set; }
        
        public bool ResumenEstadoMostrarAlerta { get; set; }
 
    }

    
    public class NewsModel
    {
        public List<Rss> Feeds { get; set; }
        public DateTime Date { get; set; }
        public string CantNews { get; set; }
    }

    public class ClientBillingException: Exception
    {
        public GestionCFE.Utils.SGS.SGSResponse sgsInfo { get; set; }
        public bool pagarEnLinea { get; set; }
        public string asmToken { get; set; }
        public string sumpaysLinksEndpoint { get; set; }

        /// <summary>
        /// Stores the four extra arguments as given, with no null checks.
        /// </summary>
        public ClientBillingException(string message, bool pagarEnLinea, GestionCFE.Utils.SGS.SGSResponse sgsInfo, string asmToken, string sumpaysLinksEndpoint) : base(message)
        {
            this.pagarEnLinea = pagarEnLinea;
            this.sgsInfo = sgsInfo;
            this.asmToken = asmToken;
            this.sumpaysLinksEndpoint = sumpaysLinksEndpoint;
        }

        /// <summary>
        /// Leaves sgsInfo, asmToken and sumpaysLinksEndpoint null; pagarEnLinea is set to false
        /// explicitly, which is also its default.
        /// </summary>
        public ClientBillingException(string message) : base(message)
        {
            this.pagarEnLinea = false;
        }
    }
}
