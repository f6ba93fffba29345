namespace Reports {
    // e-Ticket: Clase que implementa la obtencion de conectores websevice necesarios para
    // la comunicación con la DGI
    internal class SenderFactory : IGatewayProvider {

        private readonly Trx.Logging.ILogger logger;

        //instancia de conector appcfe
        private IDgiGateway  appCfeGateway = null;

        // Instancia de conector estandar
        private IDgiGateway standardGateway = null;

        /// <summary>
        /// Both connectors share this lock, so creating one blocks creating the other.
        /// </summary>
        private readonly object syncRoot = new object();

        //constructor
        public SenderFactory(Trx.Logging.ILogger logger)
        {
            this.logger = logger;
        }

        public Trx.Logging.ILogger Logger {
            get { return logger; }
        }

        public IDgiGateway CreateGateway(ICfeDocument document) {

            // CertificateInfo documents get the submission connector, Pkcs11CertificateHolder documents the
            // standard one, and any other type throws.
            if (document is CertificateInfo) {
                if (appCfeGateway == null) {

                    lock (syncRoot) {

                        // Checked again under the lock because another thread may have created the
                        // connector while this one waited, so only one instance is built and later
                        // calls reuse it.
                        if (appCfeGateway == null)
                            appCfeGateway = new DgiSubmissionService(BelreVex.Cfe.Core.Conectores.DgiWsSendingParameters.NewInstance(logger));
                    }
                }
                return appCfeGateway;
            } else if (document is Pkcs11CertificateHolder) {

                if (standardGateway == null) {

                    lock (syncRoot) {
                        if (standardGateway == null)
                            standardGateway = new DgiSubmissionClient(logger);
                    }
                }
                return standardGateway;

            } else
                throw new Trx.Exceptions.BugException();

        }
    }
}
