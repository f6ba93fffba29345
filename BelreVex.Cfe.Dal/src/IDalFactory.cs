namespace BelreVex.Cfe.Dal
{
    /// <summary>
    /// Creates the data-access services of one database engine.
    /// </summary>
    public interface IDalFactory
    {
        IDalServices GetDalServices();

        /// <summary>
        /// The services over the security database (sessions), which may be another database.
        /// </summary>
        IDalServices GetSecurityDalServices();
    }
}
