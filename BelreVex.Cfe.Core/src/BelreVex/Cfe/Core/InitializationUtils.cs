/*
 * Makes sure the shared settings are loaded, then fills two static providers, the services factory
 * and the DAL factory. Each one is set only while still null, so repeated calls leave an existing
 * factory alone. An empty configured type name picks a built-in default, in-process or SQL Server;
 * otherwise the named type is loaded by reflection.
 */
namespace BelreVex.Cfe.Core
{
    public static class InitializationUtils
    {
        public static void InitializeDalAndBrl()
        {
            if (Common.UcfeInfo.Settings == null)
                Common.UcfeInfo.LoadSettings();
            // A second check is needed because LoadSettings may still leave Settings null, and
            // every later step reads from it.
            if (Common.UcfeInfo.Settings == null)
                throw new Trx.Exceptions.BugException();

            // Initialize services.
            if (Common.Services.ServicesFactoryProvider.Factory == null)
            {
                string servicesFactoryTypeName = Common.UcfeInfo.Settings.ServicesFactoryTypeName;
                if (string.IsNullOrEmpty(servicesFactoryTypeName))
                    Common.Services.ServicesFactoryProvider.Factory = new Services.InProc.InProcServicesFactory();
                else
                {
                    // Type.GetType returns null rather than throwing for an unknown name, which
                    // the next check turns into a configuration error.
                    System.Type servicesFactoryType = System.Type.GetType(servicesFactoryTypeName);
                    if (servicesFactoryType == null)
                        throw new System.Configuration.ConfigurationErrorsException("No se pudo cargar el tipo de la factoría de servicios.");
                    Common.Services.ServicesFactoryProvider.Factory = System.Activator.CreateInstance(servicesFactoryType) as Common.Services.IServicesFactory;
                }
            }

            // Initialize DAL factory.
            if (Dal.DalFactoryProvider.Factory == null)
            {
                string dalFactoryTypeName = Common.UcfeInfo.Settings.DalFactoryTypeName;
                if (string.IsNullOrEmpty(dalFactoryTypeName))
                    Dal.DalFactoryProvider.Factory = new Dal.SqlServer.SqlServerDalFactory();
                else
                {
                    // Unless the name is assembly-qualified, Type.GetType searches only the
                    // calling assembly and mscorlib.
                    System.Type dalFactoryType = System.Type.GetType(dalFactoryTypeName);
                    if (dalFactoryType == null)
                        throw new System.Configuration.ConfigurationErrorsException("No se pudo cargar el tipo de la factoría de DAL.");
                    Dal.DalFactoryProvider.Factory = System.Activator.CreateInstance(dalFactoryType) as Dal.IDalFactory;
                }
            }
        }
    }
}
