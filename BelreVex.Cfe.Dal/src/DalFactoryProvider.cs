using Trx.Exceptions;

namespace BelreVex.Cfe.Dal
{
    /// <summary>
    /// Holds the <see cref="IDalFactory"/> that the program chose at start.
    /// </summary>
    public static class DalFactoryProvider
    {
        private static IDalFactory dalFactory;

        /// <summary>
        /// Null while unset, unlike GetInstance, which throws.
        /// </summary>
        public static IDalFactory Factory
        {
            get { return dalFactory; }
            set { dalFactory = value; }
        }

        public static IDalFactory GetInstance()
        {
            if (dalFactory == null)
                throw new ConfigurationException();

            return dalFactory;
        }
    }
}
