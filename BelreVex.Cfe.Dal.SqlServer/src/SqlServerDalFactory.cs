using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// The SQL Server DAL, chosen when the settings name no other factory. Each service is made
    /// once, over the settings' connection string and query timeout, and shared afterwards.
    /// </summary>
    public class SqlServerDalFactory : IDalFactory
    {
        private readonly object locker = new object();
        private SqlServerDalServices dalServices;
        private SqlServerDalServices securityDalServices;

        public IDalServices GetDalServices()
        {
            lock (locker)
            {
                if (dalServices == null)
                    dalServices = CreateDalServices(UcfeInfo.Settings.ConnectionString);
                return dalServices;
            }
        }

        /// <summary>
        /// Over the security connection string, or the main one when none is set.
        /// </summary>
        public IDalServices GetSecurityDalServices()
        {
            lock (locker)
            {
                if (securityDalServices == null)
                {
                    string connectionString = UcfeInfo.Settings.SecurityConnectionString;
                    if (string.IsNullOrEmpty(connectionString))
                        connectionString = UcfeInfo.Settings.ConnectionString;
                    securityDalServices = CreateDalServices(connectionString);
                }
                return securityDalServices;
            }
        }

        private static SqlServerDalServices CreateDalServices(string connectionString)
        {
            return new SqlServerDalServices
            {
                ConnectionString = connectionString,
                QueryTimeout = UcfeInfo.Settings.QueryTimeout
            };
        }
    }
}
