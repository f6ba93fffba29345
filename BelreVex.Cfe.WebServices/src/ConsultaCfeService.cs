/*
 * Hosts the ConsultaCfe type as a WCF endpoint within the TrxServiceBase start and stop cycle,
 * after the constructor has run InitializationUtils.InitializeDalAndBrl. Stopping closes the host
 * that starting created, so a stop must follow a start.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Trx.Logging;
using BelreVex;
using BelreVex.Cfe.Core;

namespace BelreVex.Cfe.WebServices
{
    public class ConsultaCfeService : TrxServiceBase
    {
        #region Private Fields

        private ServiceHost _host;

        #endregion

        #region Public Properties

        public string BaseAddress { get; set; }

        /// <summary>
        /// Passes straight through to the instance that GetInstance returns, so this service stores
        /// no value of its own.
        /// </summary>
        public string XsltDefaultUri
        {
            get { return XsltCfeCompanyManager.GetInstance().XsltDefaultUri; }
            set { XsltCfeCompanyManager.GetInstance().XsltDefaultUri = value; }
        }

        #endregion

        #region Constructors

        public ConsultaCfeService()
            : base()
        {
            InitializationUtils.InitializeDalAndBrl();
        }

        #endregion

        #region Overrides

        protected override void ProtectedStart()
        {
            base.ProtectedStart();
            // BaseAddress must be set before starting, because new Uri throws on null.
            _host = new ServiceHost(typeof(ConsultaCfe), new Uri(BaseAddress));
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
