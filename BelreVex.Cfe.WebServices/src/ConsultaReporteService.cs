/*
 * Runs the TrxServiceBase lifecycle around a WCF ServiceHost for ConsultaReporte.
 * InitializationUtils.InitializeDalAndBrl runs in the constructor, start opens the host at
 * BaseAddress and stop closes it, so a stop must follow a start.
 */
using System;
using System.ServiceModel;
using BelreVex;
using BelreVex.Cfe.Core;

namespace BelreVex.Cfe.WebServices
{
    public class ConsultaReporteService : TrxServiceBase
    {
        #region Private Fields

        private ServiceHost _host;

        #endregion

        #region Public Properties

        public string BaseAddress { get; set; }

        public string XsltDefaultUri
        {
            get { return XsltCfeCompanyManager.GetInstance().XsltDefaultUri; }
            set { XsltCfeCompanyManager.GetInstance().XsltDefaultUri = value; }
        }

        #endregion

        #region Constructors

        public ConsultaReporteService()
            : base()
        {
            InitializationUtils.InitializeDalAndBrl();
        }

        #endregion

        #region Overrides

        protected override void ProtectedStart()
        {
            base.ProtectedStart();
            // Each start creates a new host, and BaseAddress must be non-null or new Uri throws.
            _host = new ServiceHost(typeof(ConsultaReporte), new Uri(BaseAddress));
            _host.Open();
        }

        protected override void ProtectedStop()
        {
            base.ProtectedStop();
            _host.Close();
        }

        #endregion
    }
}
