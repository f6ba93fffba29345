namespace BelreVex.Cfe.Common.Services
{
    using Trx.Exceptions;

    /// <summary>
    /// Provee acceso a la instancia de <see cref="IServicesFactory"/> apropiada para la comunicación con los servicios TRX.
    /// </summary>
    public static class ServicesFactoryProvider
    {
        /// <summary>
        /// Factoría de servicios TRX.
        /// </summary>
        private static IServicesFactory servicesFactory;

        /// <summary>
        /// Obtiene y establece la <see cref="IServicesFactory"/> que se está utilizando.
        /// </summary>
        public static IServicesFactory Factory
        {
            // The getter returns null while the factory is unset, unlike GetInstance, which
            // throws.
            get { return servicesFactory; }
            set { servicesFactory = value; }
        }

        /// <summary>
        /// Obtiene la instancia de <see cref="IServicesFactory"/> a utilizar.
        /// </summary>
        public static IServicesFactory GetInstance()
        {
            // This class never assigns the factory itself. Callers must set Factory first, or
            // every call here throws ConfigurationException.
            if (servicesFactory == null)
                throw new ConfigurationException();

            return servicesFactory;
        }

    }
}
